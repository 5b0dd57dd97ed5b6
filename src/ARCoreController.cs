/*
 * Each frame this casts an ARCore ray from the screen centre. On the first hit against a tracked
 * surface it moves groundPlane to the hit pose, hides the ARCore helper objects and raises
 * OnFindEvent with FOUND. The isFind latch stops later hits from moving the plane. ShowARCoreObjs
 * clears the latch two seconds after it is called and shows the helpers again. The helpers belong
 * to the ARManagerCtrl on this same GameObject, which is where ARManagerCtrl adds this component.
 */
using System.Collections;
using System.Collections.Generic;
using GoogleARCore;
using UnityEngine;
using UnityEngine.XR.iOS;

public class ARCoreController : MonoBehaviour
{
    public System.Action<UnityARPlaneEventType, GameObject> OnFindEvent;

    public LayerMask collisionLayerMask;  

    private bool isFind;

    public GameObject groundPlane;

    public float findingSquareDist = 0.5f;
    public float maxRayDistance = 30f;
    private ARCoreSession m_ARCoreSession;
    
    void Start()
    {
        m_ARCoreSession = FindObjectOfType<ARCoreSession>();
        // Start needs an ARCoreSession in the scene, and it limits that session to horizontal
        // planes.
        m_ARCoreSession.SessionConfig.PlaneFindingMode = DetectedPlaneFindingMode.Horizontal;
    }

    public void HideARCoreObjs()
    {
        GetComponent<ARManagerCtrl>().m_ARCoreObjs.SetActive(false);
    }

    public void ShowARCoreObjs()
    {
        StartCoroutine(waitfor());
    }

    private IEnumerator waitfor(){
        yield return new WaitForSeconds(2.0f);
        isFind = false; 
        GetComponent<ARManagerCtrl>().m_ARCoreObjs.SetActive(true);
    } 
    
    void Update () 
    { 
        // Takes integer halves of the screen size, e.g. 1080x1920 gives (540, 960). Only x and y
        // are passed to Frame.Raycast.
        Vector3 point = new Vector3(Screen.width/ 2, Screen.height/ 2, findingSquareDist); 
        if(!MixGoSDKMain.GetOne().ARCamera.isActiveAndEnabled) { return;} 
        TrackableHit hit;
        TrackableHitFlags raycastFilter = TrackableHitFlags.Default;
        
        if (Frame.Raycast(point.x, point.y, raycastFilter, out hit))
        {
            //如果碰撞检测到AR底层的tracked planes
            var trackedPlane = hit.Trackable;
            if (isFind == false) 
            { 
                isFind = true; 
                groundPlane.transform.localPosition = hit.Pose.position; 
                groundPlane.transform.localRotation = hit.Pose.rotation;

                Debug.Log(string.Format("x:{0:0.######} y:{1:0.######} z:{2:0.######}", hit.Pose.position.x, hit.Pose.position.y, hit.Pose.position.z));

                HideARCoreObjs(); 
                if (OnFindEvent != null) 
                { 
                    OnFindEvent(UnityARPlaneEventType.FOUND, groundPlane); 
                } 
            } 
        } 
        
    }
}
