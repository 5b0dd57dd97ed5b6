/// <summary>
/// A loaded model's configuration.
/// </summary>
public class ConfigData
{
    public ResourseData resourse = new ResourseData();
}
