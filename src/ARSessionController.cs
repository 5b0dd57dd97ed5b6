/*
 * Drives an ARKit world-tracking session. StartUp runs it with gravity alignment and horizontal
 * plane detection, and Update hit-tests the screen centre against detected planes within their
 * extent. On the first hit it reruns the session with plane detection off and existing anchors
 * removed, moves groundPlane to the hit pose and raises OnFindEvent with FOUND.
 * ResetARSessionConfig only clears the isFind latch, so plane detection stays off until StartUp
 * runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.iOS;

// ticking session
public class ARSessionController

: MonoBehaviour
{
    public System.Action<UnityARPlaneEventType, GameObject> OnFindEvent;
    UnityARSessionNativeInterface m_ARSession;

    public LayerMask collisionLayerMask;
    public Camera m_Camera;

    private bool isFind;
    public GameObject groundPlane;

    public float maxRayDistance = 30f;
    public float findingSquareDist = 0.5f;

    // Use this for initialization
    void Start()
    {
        m_ARSession = UnityARSessionNativeInterface.GetARSessionNativeInterface();
    }

    // start 
    public void StartUp()
    {
        UnityARSessionRunOption runOption = UnityARSessionRunOption.ARSessionRunOptionResetTracking;  
        ARKitWorldTrackingSessionConfiguration config = new ARKitWorldTrackingSessionConfiguration(UnityARAlignment.UnityARAlignmentGravity, UnityARPlaneDetection.Horizontal, true, false);
        m_ARSession.RunWithConfigAndOptions(config, runOption);
    }

    //Reset
    public void ResetARSessionConfig()
    {
        Debug.Log("ResetARSessionConfig");
        isFind = false;
    }

    public bool ISSupported()
    {        
        ARKitSessionConfiguration config = new ARKitSessionConfiguration();
        Debug.Log("isSupport:" + config.IsSupported);
        return config.IsSupported;
    }

    public void RemoveAndClose()
    {
        UnityARSessionRunOption runOption = UnityARSessionRunOption.ARSessionRunOptionRemoveExistingAnchors;
        ARKitWorldTrackingSessionConfiguration config = new ARKitWorldTrackingSessionConfiguration(UnityARAlignment.UnityARAlignmentGravity, UnityARPlaneDetection.None, false, false);
        m_ARSession.RunWithConfigAndOptions(config, runOption);
    }
    

    //Update
    void Update()
    {
        Vector3 point = new Vector3(Screen.width / 2, Screen.height / 2, findingSquareDist);
        if(!MixGoSDKMain.GetOne().ARCamera.isActiveAndEnabled) { return;} 
        // Converts the integer screen centre to 0 to 1 viewport coordinates with Camera.main, e.g.
        // (540, 960) on a 1080x1920 screen becomes (0.5, 0.5).
        Vector3 temp = Camera.main.ScreenToViewportPoint(point);
        ARPoint aRPoint = new ARPoint { x = temp.x, y = temp.y };

        // Prioritize reults types
        ARHitTestResultType[] resultTypes = { 
            ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent,
        }; 
        foreach (ARHitTestResultType resultType in resultTypes) 
        {
            // Stops at the first result type that produced any hit. The array holds one type.
            if (HitTestWithResultType (aRPoint, resultType))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Returns true whenever the hit test finds anything, even after placement is latched. Only the
    /// first result is ever used, because the loop returns on its first pass.
    /// </summary>
    private bool HitTestWithResultType (ARPoint point, ARHitTestResultType resultTypes)
    {
        List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface ().HitTest (point, resultTypes);
        if (hitResults.Count > 0) {
            foreach (var hitResult in hitResults) {
                if (isFind == false) 
                {
                    isFind = true; 
                    RemoveAndClose();
                    // Position and rotation both come from the hit's world transform matrix.
                    groundPlane.transform.localPosition = UnityARMatrixOps.GetPosition (hitResult.worldTransform);
                    groundPlane.transform.localRotation = UnityARMatrixOps.GetRotation (hitResult.worldTransform);
                    if (OnFindEvent != null)
                    {
                        OnFindEvent(UnityARPlaneEventType.FOUND, groundPlane);
                    }
                }
                return true;
            }
        }
        return false;
    }
    
}
