/// <summary>
/// How a user signed in.
/// </summary>
public enum AuthType
{
    NONE = 0,
    CODE = 1,
}
