/*
 * Bridges Unity code to a Java helper class on Android through AndroidJavaClass. It asks whether
 * runtime permission prompts apply, requests a batch of permissions, checks one permission, and
 * asks whether a rationale should be shown. Each call opens and disposes its own handle to the
 * same Java class, so there is no shared state and no required call order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// AndroidPermission unityフレームワーク
/// </summary>
public class AndroidPermissionManager
{
    /// <summary>
    /// パッケージネームを含んだクラスパス名
    /// </summary>
    private const string ANDROID_PERMISSION_CLASS_NAME = "com.ralrato.androidpermission.AndroidPermission";

    /// <summary>
    /// ランタイムでの利用権限の取得が必要な端末かを調査
    /// </summary>
    /// <returns></returns>
    public static bool IsRuntimePermissionDevice()
    {
        bool result = false;
        using (AndroidJavaClass androidPermissionClass = new AndroidJavaClass(ANDROID_PERMISSION_CLASS_NAME))
        {
            result = androidPermissionClass.CallStatic<bool>("isRuntimePermissionDevice");
        }
        return result;
    }

    /// <summary>
    /// 利用権限の取得をリクエストする
    /// </summary>
    /// <param name="_permissions">利用権限群</param>
    public static void RequestPermissions(IEnumerable<AndroidPermission> _permissions)
    {
        // Joins the permission strings with commas, so two values become "A,B". Aggregate throws
        // on an empty sequence, and this happens before the device check below.
        string permissionNames = _permissions.Select(permission => permission.permissionValue).Aggregate((sum, next) => { return sum + "," + next; });

        // On devices that need no runtime prompt, the request is skipped entirely and nothing
        // reaches the Java side.
        if (!AndroidPermissionManager.IsRuntimePermissionDevice())
        {
            return;
        }

        using (AndroidJavaClass androidPermissionClass = new AndroidJavaClass(ANDROID_PERMISSION_CLASS_NAME))
        {
            // The joined string goes as one argument, so all permissions reach the Java side in a
            // single call.
            androidPermissionClass.CallStatic("requestPermissions", permissionNames);
        }
    }

    /// <summary>
    /// 指定した利用権限の利用が可能かを調査
    /// </summary>
    /// <param name="permission">利用権限</param>
    /// <returns></returns>
    public static bool CheckSelfPermission(AndroidPermission permission)
    {
        bool result = true;
        using (AndroidJavaClass androidPermissionClass = new AndroidJavaClass(ANDROID_PERMISSION_CLASS_NAME))
        {
            int checkResult = androidPermissionClass.CallStatic<int>("checkSelfPermission",permission.permissionValue);

            // Any value other than 0, the Android granted code, is reported as not granted.
            if (checkResult != 0)
            {
                result = false; // 指定した利用権限が有効でなかった
            }
        }
        return result;
    }

    /// <summary>
    /// 機能を使うために説明が必要なパーミッションかどうかを確認する
    /// https://developer.android.com/reference/android/app/Activity.html#shouldShowRequestPermissionRationale(java.lang.String) 参照
    /// </summary>
    /// <param name="permission"></param>
    /// <returns></returns>
    public static bool ShouldShowRequestPermissionRationale(AndroidPermission permission)
    {
        bool result = false;
        using (AndroidJavaClass androidPermissionClass = new AndroidJavaClass(ANDROID_PERMISSION_CLASS_NAME))
        {
            result = androidPermissionClass.CallStatic<bool>("shouldShowRequestPermissionRationale", permission.permissionValue);
        }
        return result;
    }
}
