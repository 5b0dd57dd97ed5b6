/*
 * A coroutine checks whether ARCore is available. When ARCore is installed and supported, it
 * builds the ARCore scene: it instantiates the device and light prefabs, points the SDK's ARCamera
 * at the device's first-person camera, and adds an ARCoreController wired to groundPlane. The
 * caller's callback gets true once setup is done and false otherwise. After setup, isInitDone
 * makes later calls report true without building anything again.
 */
using System.Collections;
using GoogleARCore;
using UnityEngine;

public class ARManagerCtrl : MonoBehaviour {
	public Camera m_ARCamera;
    public GameObject groundPlane;
    public GameObject m_ARKitObjs;
    public Material m_ClearMaterial;

    public GameObject ARCoreDevicePrefab;
    public GameObject EnvironmentalLightPrefab;

    public GameObject m_ARCoreObjs;

    [HideInInspector]
    public static bool isSupportARCore;
    
    public bool isInitDone = false;

    void Awake () {
	}

    // Use this for initialization
    void Start () {
    }

    public IEnumerator CheckCompatibility(System.Action<bool> action) {
        // Begin asynchronous check to see if AR Core is supported on the device.
        AsyncTask<ApkAvailabilityStatus> checkTask = Session.CheckApkAvailability();

        // Wait for the asynchronous task to complete and check its result.
        yield return checkTask.WaitForCompletion();
        // Only SupportedInstalled enables setup. Every other status just logs and leaves the flag
        // as it was. SupportedApkTooOld also requests the ARCore APK installation.
        switch (checkTask.Result)
        {
            case ApkAvailabilityStatus.SupportedInstalled:
                Debug.Log("SupportedInstalled");
                isSupportARCore = true;
                break;
            case ApkAvailabilityStatus.UnknownTimedOut:
                Debug.Log("UnknownTimedOut");
                break;
            case ApkAvailabilityStatus.UnsupportedDeviceNotCapable:
                Debug.Log("Unsupported device");
                break;
            case ApkAvailabilityStatus.UnknownChecking:
                Debug.Log("UnknownChecking");
                break;
            case ApkAvailabilityStatus.UnknownError:
                Debug.Log("UnknownError");
                break;
            case ApkAvailabilityStatus.SupportedNotInstalled:
                Debug.Log("SupportedNotInstalled");
                break;
            case ApkAvailabilityStatus.SupportedApkTooOld:
                Debug.Log("SupportedApkTooOld");
                Session.RequestApkInstallation(false);
                break;
            default:
                break;
        }
        Debug.Log("xxxxxxxxxx");
        // This runs after the availability query, so a repeat call still waits for the check and
        // then reports true without instantiating anything.
        if (isInitDone) {
            if (action != null) {
                action(true);
            }
            yield break;
        } 
        if (isSupportARCore)
        {
            GameObject arcoreDevice = Instantiate(ARCoreDevicePrefab);
            GameObject envirLight = Instantiate(EnvironmentalLightPrefab);
            m_ARCoreObjs.SetActive(true);
            // Finds the camera by the child name "First Person Camera" in the newly instantiated
            // device.
            MixGoSDKMain.GetOne().ARCamera = arcoreDevice.transform.Find("First Person Camera").GetComponent<Camera>();
            MixGoSDKMain.GetOne()._ARCoreController = gameObject.AddComponent<ARCoreController>();
            MixGoSDKMain.GetOne()._ARCoreController.groundPlane = groundPlane;
            // Builds a single-bit mask from the ARKitPlane layer index, e.g. layer 10 gives 1 <<
            // 10 = 1024.
            MixGoSDKMain.GetOne()._ARCoreController.collisionLayerMask = 1 << LayerMask.NameToLayer("ARKitPlane");
            
            
            isInitDone = true;
            if (action != null) {
                action(isSupportARCore);
            }
        }
        else
        {
            if (action != null) {
                action(false);
            }
        }

    }

    // Update is called once per frame
    void Update () {
        
    }
}
