/// <summary>
/// How a model was picked.
/// </summary>
public enum ClickType
{
    CLICK,
}
