/// <summary>
/// A model's resources: its parts and materials, and the page its meta names.
/// </summary>
public class ResourseData : UICoreEventParam
{
    public string meta = "";
    public MaterialData materials = new MaterialData();
}
