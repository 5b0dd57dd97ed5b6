/// <summary>
/// How a scanned model is split into parts.
/// </summary>
public enum SplitMode
{
    ORIGIN = 0,
}
