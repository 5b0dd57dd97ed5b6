/// <summary>
/// What a placed model stands on.
/// </summary>
public enum AttachType
{
    GROUND,
}
