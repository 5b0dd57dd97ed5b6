using HeritableEnum;

/// <summary>
/// The pages and dialogs the page manager can make; a tag's prefab is loaded from
/// Resources/&lt;type&gt;/&lt;name&gt;.
/// </summary>
public class PageTag : HEnum
{
    protected PageTag(string name, string type) : base(name, type) { }

    public static PageTag EmptyPage = new PageTag("EmptyPage", "pages");
    public static PageTag LoginPage = new PageTag("LoginPage", "pages");
    public static PageTag RegisterPage = new PageTag("RegisterPage", "pages");
    public static PageTag RecoveryPage = new PageTag("RecoveryPage", "pages");
    public static PageTag RecoveryNextPage = new PageTag("RecoveryNextPage", "pages");
    public static PageTag ModelViewerPage = new PageTag("ModelViewerPage", "pages");
    public static PageTag ScanViewerPage = new PageTag("ScanViewerPage", "pages");
    public static PageTag DiyViewerPage = new PageTag("DiyViewerPage", "pages");
    public static PageTag StartAdvPage = new PageTag("StartAdvPage", "pages");
    public static PageTag WebPage = new PageTag("WebPage", "pages");
    public static PageTag ConfirmDialog = new PageTag("ConfirmDialog", "dialogs");
    public static PageTag MessageDialog = new PageTag("MessageDialog", "dialogs");
    public static PageTag RecDialog = new PageTag("RecDialog", "dialogs");
    public static PageTag SnapDialog = new PageTag("SnapDialog", "dialogs");
    public static PageTag LoadingCenter = new PageTag("LoadingCenter", "widgets");
    public static PageTag TableViewLayout = new PageTag("TableViewLayout", "widgets");

    /// <summary>
    /// The tag of that name; a name no tag has is taken as a page of that name.
    /// </summary>
    public static explicit operator PageTag(string name)
    {
        return find(name) as PageTag ?? new PageTag(name, "pages");
    }
}
