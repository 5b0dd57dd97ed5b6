/*
 * Receives a scanned QR code result string, stores it as ScanCode in CoreConfig's settings, and
 * passes it to onScanDone when a handler is set.
 */
using System;
using UnityEngine;

public class ScanAPI : MonoBehaviour
{
    public Action<string> onScanDone;
    public static void startScan()
    {
        ScanAPI.startScanForResult();
    }

    private static void startScanForResult()
    {
    }

    public void OnScanQRCodeCallback(string result)
    {
        ConfigInfo config = CoreConfig.GetOne().V;
        config.ScanCode = result;
        if (this.onScanDone != null)
        {
            this.onScanDone(result);
        }
    }
}
