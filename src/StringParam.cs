/// <summary>
/// Event parameter carrying one string, such as a target id.
/// </summary>
public class StringParam : UICoreEventParam
{
    public string stringParam;

    public StringParam(string value)
    {
        stringParam = value;
    }
}
