using System.Collections.Generic;

/// <summary>
/// A loaded model's configuration: its resources and the names of its scenes.
/// </summary>
public class ConfigData
{
    public ResourseData resourse = new ResourseData();
    public List<string> scenes = new List<string>();
}
