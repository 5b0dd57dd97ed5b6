/// <summary>
/// A gesture on a model.
/// </summary>
public enum ActionType
{
    TAP,
}
