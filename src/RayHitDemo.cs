/*
 * Detects clicks or taps on models. A raycast on press stores the model's GameObject and the hit
 * point. A second raycast on release counts as a click when its hit point lies within 0.1 units of
 * the press point. Update handles a single touch, and OnGUI handles mouse events on platforms
 * other than Android and iPhone. Both paths share clickRay, posPoint, clickObj and lastPlanePoint.
 * Clicks are only logged, and the Moved phase does nothing.
 */
using UnityEngine;

public class RayHitDemo : MonoBehaviour
{
   

    //射线
    private Ray clickRay;
    private RaycastHit posPoint;  // 3d点击的点

    // Use this for initialization
    void Start ()
    {
	
	}

    // Update is called once per frame
    void Update () {
		// Returns early when RalratoManager.Init reports the pointer over a UI object, so taps on
		// UI do not reach the scene.
		if (RalratoManager.Init.IsPointerOverUIObject())
        {
            return;
        }                    
      
        // Only exactly one touch is handled; multi-touch input is ignored.
        if (Input.touchCount == 0)return;
        else if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            clickRay = Camera.main.ScreenPointToRay(touch.position);
            if (touch.phase == TouchPhase.Began)
            {
                if (Physics.Raycast(clickRay, out posPoint, Mathf.Infinity))
                {
                    // Requires the hit collider to have a ModelInfo on itself or an ancestor;
                    // clickObj becomes that component's GameObject.
                    clickObj = posPoint.collider.transform.GetComponentInParent<ModelInfo>().gameObject;
                    lastPlanePoint = posPoint.point;

                    Debug.Log("touch Began 碰撞对象: "  + clickObj.name);
                
                    // DrawLine is only visible in the editor's Scene view.
                    Debug.DrawLine(clickRay.origin, posPoint.point, Color.red);
                }
               
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (clickObj != null)
                {
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (Physics.Raycast(clickRay, out posPoint, Mathf.Infinity))
                {
                    Debug.Log(" dis :" + Vector3.Distance(posPoint.point, lastPlanePoint));
                    // Example: press hit (1, 0, 2), release hit (1.05, 0, 2) gives a distance of
                    // 0.05, so the release counts as a click.
                    if (Vector3.Distance(posPoint.point, lastPlanePoint) < 0.1f)
                    {
                        clickObj = posPoint.collider.transform.GetComponentInParent<ModelInfo>().gameObject;

                        Debug.Log("touch Ended  碰撞对象: " + clickObj.name);
                      
                    }
                }
                // Clears the gesture state so the next touch starts fresh.
                beginTouchVec = Vector3.zero;
                lastPlanePoint = Vector3.zero;
                clickObj = null;
                deltaPlanePoint = Vector3.zero;
            }
        } 
    }
    private GameObject clickObj;
    private Vector3 lastPlanePoint;
    private Vector3 deltaPlanePoint;
    private Vector3 beginTouchVec;

    /// <summary>
    /// OnGUI can run several times per frame, once per event, so Event.current.type decides which
    /// branch applies.
    /// </summary>
    private void OnGUI()
    {


        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            clickRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Event.current.type == EventType.MouseDown)
            {
                if (Physics.Raycast(clickRay, out posPoint, Mathf.Infinity))
                {                    
                    clickObj = posPoint.collider.transform.GetComponentInParent<ModelInfo>().gameObject;
                    lastPlanePoint = posPoint.point;

                    Debug.Log("MouseDown 碰撞对象: " + clickObj.name);
                    Debug.DrawLine(clickRay.origin, posPoint.point, Color.red);
                }

            }
            else if (Event.current.type == EventType.Layout)
            {
            }
            else if (Event.current.type == EventType.MouseUp)
            {
                if (Physics.Raycast(clickRay, out posPoint, Mathf.Infinity))
                {
                    // Unlike the touch path, clickObj is reassigned on every mouse-up hit, and the
                    // 0.1 distance only decides whether the click is logged.
                    clickObj = posPoint.collider.transform.GetComponentInParent<ModelInfo>().gameObject;
                    if (Vector3.Distance(posPoint.point, lastPlanePoint) < 0.1f)
                    {
                        Debug.Log("MouseUp 碰撞对象: " + clickObj.name);
                    }
                    Debug.DrawLine(clickRay.origin, posPoint.point, Color.red);

                }
            }

            
        }
    }

}
