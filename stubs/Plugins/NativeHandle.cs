// Stand-in for the native avatar picker (NativeHandle): the picture is a file the host or a test
// sets (PickedPicture); it is copied to persistentDataPath/fileName and the result's name is sent
// to the caller's GameObject method, as the native side does with UnitySendMessage. With no
// picture set the user is taken to have cancelled.
using UnityEngine;

public enum ENUM_AVATAR_RESULT { eResult_Success, eResult_Cancel, eResult_Failed }

public class NativeHandle
{
    /// <summary>The picture the user picks (set by the host or a test); null: the user cancels.</summary>
    public static string PickedPicture;

    public void SettingAvaterFormMobile(string gameObjectName, string callbackMethod, string fileName)
    {
        ENUM_AVATAR_RESULT result = ENUM_AVATAR_RESULT.eResult_Cancel;
        if (PickedPicture != null)
        {
            try
            {
                System.IO.File.Copy(PickedPicture, System.IO.Path.Combine(Application.persistentDataPath, fileName), true);
                result = ENUM_AVATAR_RESULT.eResult_Success;
            }
            catch (System.IO.IOException) { result = ENUM_AVATAR_RESULT.eResult_Failed; }
        }
        GameObject target = GameObject.Find(gameObjectName);
        if (target != null) target.SendMessage(callbackMethod, result.ToString());
    }
}
