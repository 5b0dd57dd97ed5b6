/// <summary>
/// What the AR plane detection reports.
/// </summary>
public enum UnityARPlaneEventType
{
    NONE,
    NOINIT,
    INITED,
    TIMEOUT,
    UPDATE,
    FOUND,
    LOST,
}
