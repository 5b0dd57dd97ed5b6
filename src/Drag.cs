/*
 * Lets one finger drag the nearest object under the touch across a plane that passes through this
 * component's own position and is perpendicular to the picked object's up axis. Update reads touch
 * 0 once per frame. On Began it picks the object and records the plane point. On Moved it turns
 * the change in plane point into a move, either directly or, when the ray is almost horizontal, as
 * a speed scaled by finger travel and screen diagonal. On Ended or Canceled it picks again and
 * treats a short gesture as a selection. The counters and the last plane point carry state between
 * these phases.
 */
using UnityEngine;
public class Drag : MonoBehaviour
{
    private int sweepCnt = 0;
    private int skipCnt = 0;
    /// <summary>
    /// Used two ways: movement starts only once skipCnt reaches 3, and a release counts as a
    /// selection only if sweepCnt is at most 3.
    /// </summary>
    private const int SWEEP_THRESHOLD = 3;
    // 保存拖动的物体
    private Transform mPickedObject;
    // 保存操作的物体
    private Transform mOperateObject;
    private Vector3 lastPlanePoint;
    private float lastMoveTime;
    private Vector3 deltaPlanePoint;    
    // 屏幕对角线长度
    private int screenBevel;
    private void Awake()
    {
        float screenSize = Screen.width * Screen.width + Screen.height * Screen.height;
        // Screen diagonal in pixels, e.g. 1920x1080 gives sqrt(4852800) ≈ 2202.9, floored to 2202.
        screenBevel = Mathf.FloorToInt(Mathf.Sqrt(screenSize));
    }
    // 求点
    protected Vector3 getCastPostion(Vector3 normal, Ray ray)
    {
        // The plane is anchored at this component's transform, not at the picked object; the bool
        // from Raycast is ignored, so the point comes from whatever distance Raycast leaves.
        Plane p = new Plane(normal, transform.position);
        float distance = 0;
        p.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    void Update()
    {		

        if (Input.touchCount == 0) return;
		Touch touch = Input.GetTouch(0);        
        Ray ray = Camera.main.ScreenPointToRay(touch.position);
        // 按下
        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            sweepCnt = 0;
            skipCnt = 0;
            // getRaycastPick returns the closest hit within 1000 units, or null when nothing is
            // hit.
            mPickedObject = getRaycastPick(ray);
            if (mPickedObject != null)
            {
                mOperateObject = mPickedObject;
                // 记录当时落脚点
                lastPlanePoint = getCastPostion(mOperateObject.up, ray);
                //记录当前时间
                lastMoveTime = Time.time;
                // 默认地面落脚点位移为0
                deltaPlanePoint = Vector3.zero;
            }


        }
        // 持续拖动
        if (touch.phase == TouchPhase.Moved)
        {
            // Both counters grow on every Moved frame, whether or not an object was picked.
            sweepCnt++;
            skipCnt++;
            // 根据射线拾取的物体，保存为mOperateObject
            if (mPickedObject != null)
            {
                // 每次操作的物体记录一下
                mOperateObject = mPickedObject;
                // 落脚点 = 射线法线 和 物体上方向上的投影
                Vector3 currentPlanePoint = getCastPostion(mOperateObject.up, ray);
                // 绝对消除斜面过大时，导致的高度问题
                if (lastPlanePoint != Vector3.zero)
                {
                    // Keeps y fixed at the previous height so the drag stays horizontal;
                    // Vector3.zero marks "no previous point", the value set on release.
                    currentPlanePoint.y = lastPlanePoint.y;
                }
                // 检测是否需要更新拖动物体的位置
                deltaPlanePoint = currentPlanePoint - lastPlanePoint;
                // Steps of 2.5 units or more are discarded as jumps. The first two Moved frames
                // (skipCnt 1 and 2) only record the point, so motion begins on the third.
                if (deltaPlanePoint.magnitude < 2.5f && skipCnt >= SWEEP_THRESHOLD)
                {
                    // Angle between the ray and straight down; 90 degrees means the ray is
                    // horizontal.
                    float fDot = Vector3.Angle(ray.direction, Vector3.down);
                    //当射线和地面呈90度时处理（建造模式）


                    if (Mathf.Abs(90 - fDot) < 15)
                    {
                        // Within 75 to 105 degrees the plane hit jumps far for small finger
                        // motion, so speed is taken from finger travel instead.
                        float deltaTime = Time.time - lastMoveTime;
                        //deltaTime／固定帧率
                        float t = deltaTime / 0.02f;

						// Example: t = 1, finger moved 22 px, screenBevel 2202, so the step is 10
						// * 22 / 2202 ≈ 0.1 units along the drag direction.
						mOperateObject.position += deltaPlanePoint.normalized * t * 10 * (touch.deltaPosition.magnitude) / screenBevel;
                        
                    }
                    else
                    {
                        // Otherwise the object follows the plane displacement exactly.
                        mOperateObject.position += deltaPlanePoint;
                    }
                }
                ////记录当前落脚点                                        
                lastPlanePoint = currentPlanePoint;
                lastMoveTime = Time.time;


            }

        }
        // 抬起 或 取消
        else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
        {
            mPickedObject = getRaycastPick(ray);
            // A tap selects only when something is under the finger at release and there were at
            // most 3 Moved frames.
            if (mOperateObject != null && mPickedObject != null && sweepCnt <= SWEEP_THRESHOLD)
            {
                Debug.Log("Select Object:" + mPickedObject.name);
                mOperateObject = mPickedObject;
            }
            sweepCnt = 0;
            lastPlanePoint = Vector3.zero;//清除上次地面落脚点记录
        }
    }

    protected Transform getRaycastPick(Ray ray)
    {
        // The loop keeps the hit with the smallest distance; the 1001 start value is above the
        // 1000-unit cast range, so any hit replaces it.
        RaycastHit[] hits = Physics.RaycastAll(ray, 1000);
        RaycastHit targetHit = new RaycastHit();
        // 射线拾取到的物体，寻找距离射线原点最近的物体
        float nearestDistance = 1001;
        float dis = 1001;
        foreach (RaycastHit hit in hits)
        {
            if (hit.distance < dis)
            {
                dis = hit.distance;
                targetHit = hit;
            }
        }
        if (hits.Length > 0)
        {
            Transform transform = targetHit.transform;
            Debug.Log("hit obj:"+ transform);
            return transform;
        }
        return null;

    }
}
