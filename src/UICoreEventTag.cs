using HeritableEnum;

/// <summary>
/// The events a loader raises on its page (BasePage.m_Events).
/// </summary>
public class UICoreEventTag : HEnum
{
    protected UICoreEventTag(string name, string type) : base(name, type) { }

    public static UICoreEventTag AssetLoaded = new UICoreEventTag("AssetLoaded", "events");
}
