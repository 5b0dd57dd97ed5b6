// Stand-in for the phone's runtime permissions behind the native plug-in class
// com.ralrato.androidpermission.AndroidPermission: the user grants what is requested. The host
// installs it; a test may install a device without runtime permissions.
using System.Collections.Generic;
using UnityEngine;

public static class PermissionDevice
{
    const string Plugin = "com.ralrato.androidpermission.AndroidPermission.";
    /// <summary>The permissions granted so far.</summary>
    public static readonly HashSet<string> Granted = new HashSet<string>();

    public static void Install(bool runtimePermissions)
    {
        Granted.Clear();
        AndroidJavaClass.Register(Plugin + "isRuntimePermissionDevice", args => runtimePermissions);
        AndroidJavaClass.Register(Plugin + "requestPermissions", args =>
        {
            foreach (string p in ((string)args[0]).Split(',')) Granted.Add(p);
            return null;
        });
        AndroidJavaClass.Register(Plugin + "checkSelfPermission", args => !runtimePermissions || Granted.Contains((string)args[0]) ? 0 : -1);
        AndroidJavaClass.Register(Plugin + "shouldShowRequestPermissionRationale", args => false);
    }
}
