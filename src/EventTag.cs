/// <summary>
/// The app's events, beside the framework's UICoreEventTag ones.
/// </summary>
public class EventTag : UICoreEventTag
{
    /// <summary>
    /// Protected, so tags come only from the static fields here or from subclasses; the name and
    /// type go to UICoreEventTag.
    /// </summary>
    protected EventTag(string name, string type) : base(name, type) { }

    /// <summary>
    /// Every tag here has type events and a name equal to its field name.
    /// </summary>
    public static EventTag ACTIVE_DATABASE = new EventTag("ACTIVE_DATABASE", "events");
    public static EventTag Model_Loaded = new EventTag("Model_Loaded", "events");
    public static EventTag Open_WebPage = new EventTag("Open_WebPage", "events");
    public static EventTag EVENT_LOAD_DB_START = new EventTag("EVENT_LOAD_DB_START", "events");
    public static EventTag EVENT_AIM_SCAN = new EventTag("EVENT_AIM_SCAN", "events");
    public static EventTag EVENT_ACTIVATE_DB = new EventTag("EVENT_ACTIVATE_DB", "events");
    /// <summary>
    /// DownloadDevice raises found and lost with a StringParam of the target id.
    /// </summary>
    public static EventTag EVENT_FOUND_TARGET = new EventTag("EVENT_FOUND_TARGET", "events");
    public static EventTag EVENT_LOST_TARGET = new EventTag("EVENT_LOST_TARGET", "events");
    /// <summary>
    /// DownloadDevice's LoadedEvent, raised when an already loaded target object is shown again.
    /// </summary>
    public static EventTag EVENT_MODEL_LOADED = new EventTag("EVENT_MODEL_LOADED", "events");
    /// <summary>
    /// Carries the first item of the lists reply for a newly found target.
    /// </summary>
    public static EventTag EVENT_MODEL_SHOW = new EventTag("EVENT_MODEL_SHOW", "events");
    public static EventTag EVENT_MODEL_SWITCH = new EventTag("EVENT_MODEL_SWITCH", "events");
    public static EventTag EVENT_WEBPAGE = new EventTag("EVENT_WEBPAGE", "events");
    public static EventTag EVENT_NEW_PAGE = new EventTag("EVENT_NEW_PAGE", "events");
}
