// Stand-ins for the Android system-bar helpers (ApplicationChrome, AndroidStatusBar): they keep the
// state the app asks for; there are no system bars here.
public static class ApplicationChrome
{
    public enum States { Unknown, Visible, VisibleOverContent, TranslucentOverContent, Hidden }
    public static States statusBarState = States.Visible;
    public static States navigationBarState = States.Visible;
}

public static class AndroidStatusBar
{
    public enum States { Unknown, Visible, VisibleOverContent, TranslucentOverContent, Hidden }
    public static States statusBarState = States.Visible;
    public static bool dimmed;
}
