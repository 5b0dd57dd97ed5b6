using System;
using LitJson;

/// <summary>
/// The version reply; the version record itself is kept in rawdata.
/// </summary>
public class VersionData : ModelBase
{
    public VersionData() : base()
    {

    }

    public VersionData(int s, int e, String msg) : base(s, e, msg)
    {

    }

    public VersionData(JsonData data) : base(data) { }
}
