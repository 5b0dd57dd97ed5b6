/// <summary>
/// What ServerManager.SendServer hands back: the reply's text or its bytes (an image).
/// </summary>
public enum SendType
{
    TEXT,
    IMAGE,
}
