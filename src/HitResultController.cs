/*
 * Moves a prefab to the first ARKit feature point under the first touch while that touch begins or
 * moves. The prefab is instantiated the first time a touch arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.iOS;

// Touch Screen to Hit Result
public class HitResultController : MonoBehaviour
{
    GameObject groundObj;
    public GameObject prefabObj;
    
    public float maxRayDistance = 30f;
    public LayerMask collisionLayer = 1 << 10;  //ARKitPlane layer
    
    // Use this for initialization
    void Start()
    {
    }
        
    // Update is called once per frame
    void Update () { 
        if(Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved))
        {
            // Turns the touch's screen position into a 0 to 1 viewport point for the ARKit hit
            // test.
            Vector3 temp = Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position);
            ARPoint aRPoint = new ARPoint{x=temp.x, y=temp.y};
            
            ARHitTestResultType[] resultTypes = {
                ARHitTestResultType.ARHitTestResultTypeFeaturePoint
            };

            List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface ().HitTest (aRPoint, resultTypes[0]);

            // The object is created even when the touch hits nothing. It then keeps its prefab
            // pose until a hit arrives.
            if (groundObj == null) 
            {
                groundObj = Instantiate (prefabObj);
            }

            if (hitResults.Count > 0)
            {
                groundObj.transform.position = UnityARMatrixOps.GetPosition (hitResults[0].worldTransform);
                groundObj.transform.rotation = UnityARMatrixOps.GetRotation (hitResults[0].worldTransform);
            }
        }
    }
}
