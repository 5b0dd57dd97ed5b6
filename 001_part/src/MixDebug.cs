using UnityEngine;

/// <summary>
/// The app's log switch.
/// </summary>
public class MixDebug
{
    public static bool isDebug = true;
    public static bool isLangDebug = false;

    public static void Log(string msg)
    {
        if (isDebug)
        {
            Debug.Log(msg);
        }
    }
}
