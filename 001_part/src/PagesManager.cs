using UnityEngine;

/// <summary>
/// The scene root's page manager; MixGoSDKMain builds on it.
/// </summary>
public class PagesManager : MonoBehaviour
{
    protected static PagesManager mInstance = null;

    /// <summary>
    /// 100 selects the flat login/profile form of the server replies.
    /// </summary>
    public int SDK_VERSION = 100;

    public static PagesManager GetOne()
    {
        if (mInstance == null)
        {
            mInstance = FindObjectOfType<PagesManager>();
        }
        return mInstance;
    }
}
