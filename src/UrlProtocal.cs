using System.Collections.Generic;

/// <summary>
/// A link the app can follow (PagesManager.ParaseUrl): type 1 a web address, type 2 a web view
/// message, type 3 an app link "app://method/page/page?key=value" that opens pages; 0 anything else.
/// </summary>
public class UrlProtocal
{
    public int type;
    public string method = "";
    public List<string> parts = new List<string>();
    public Dictionary<string, string> param = new Dictionary<string, string>();
}
