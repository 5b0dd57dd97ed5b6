/// <summary>
/// The scan page's recognition mode.
/// </summary>
public enum RecogMode
{
    NORMAL = 0,
}
