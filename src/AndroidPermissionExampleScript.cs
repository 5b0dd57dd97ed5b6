/*
 * On startup, asks for camera, storage read and write, and phone-call permissions, but only where
 * AndroidPermissionManager reports a runtime-permission device.
 */
using UnityEngine;

public class AndroidPermissionExampleScript : MonoBehaviour 
{
    void Start()
    {
        if (AndroidPermissionManager.IsRuntimePermissionDevice())
        {
            // All four permissions go in a single request.
            AndroidPermissionManager.RequestPermissions(new[] { AndroidPermission.CAMERA, AndroidPermission.READ_EXTERNAL_STORAGE, AndroidPermission.WRITE_EXTERNAL_STORAGE, AndroidPermission.CALL_PHONE });
        }
    }

    void Update () {
    }
}
