/*
 * Turns touch input into selecting, dragging, rotating and scaling one scene object. Update picks
 * a handler each frame from the touch count and the static OperationType. One finger in mode 0
 * picks the nearest hit (raised to its ModelInfo ancestor) and drags it across a plane through the
 * object, while mode 1 tilts and spins it. With two fingers, doTouchUpdate sorts each frame into
 * pinch or parallel move, and those counters gate rotation (mode 0) or scale and pan (mode 1). All
 * handlers share mOperateObject, oldPosition1/2 and the counters, which are reset on each touch's
 * Began phase.
 */
using UnityEngine;

public class TouchGesture : MonoBehaviour
{

    /// <summary>
    /// Transform hit by the ray when a one-finger touch begins or ends, whereas mOperateObject is
    /// what every gesture changes.
    /// </summary>
    private Transform mPickedObject;
    [HideInInspector]
    public Transform mOperateObject;

    /// <summary>
    /// Moved frames since the touch began; a release after at most SWEEP_THRESHOLD moves counts as
    /// a tap.
    /// </summary>
    private int sweepCnt;
    /// <summary>
    /// Vector3.zero marks that no earlier drag point exists, and it is set back to zero on release.
    /// </summary>
    private Vector3 lastPlanePoint;
    private float lastMoveTime;
    private Vector3 deltaPlanePoint;
    /// <summary>
    /// Dragging starts only once this reaches SWEEP_THRESHOLD, so the jitter of a tap does not move
    /// the object.
    /// </summary>
    private int skipCnt;
    /// <summary>
    /// Screen diagonal in whole pixels, used to turn finger travel into screen-independent amounts.
    /// </summary>
    private int screenBevel;

    private const int SWEEP_THRESHOLD = 3;
    /// <summary>
    /// Pinch and move counters must exceed this before their gesture acts, and they are capped at
    /// twice this value.
    /// </summary>
    private int USE_THRESHOLD = 2;

    private void Start()
    {
        // For 1080x1920 the sum is 4852800 and its root floors to 2202.
        float length = Screen.width * Screen.width + Screen.height * Screen.height;
        screenBevel = Mathf.FloorToInt(Mathf.Sqrt(length));
    }

    void OnGUI()
    {
    }

    private RaycastHit clickPoint;
    private bool isMove;
    /// <summary>
    /// 0 means one finger drags and two rotate, 1 means one finger rotates and two scale or pan,
    /// and other values do nothing.
    /// </summary>
    public static int OperationType = 0;
    // Update is called once per frame
    void Update()
    {
        // isClickUI, set from outside, stops all gesture handling while it is true.
        if (isClickUI)
        {
            return;
        }
        if (Input.touchCount == 0)
        {
            return;
        }
        if (RalratoManager.Init.IsPointerOverUIObject())
        {
            return;
        }

        if (Input.touchCount == 1)
        {
            var touch = Input.GetTouch(0);

            if (Camera.main == null) return; //For design purpose

            if (OperationType == 0)
            {
                ClickAndMovePosition(touch);
            }
            else if (OperationType == 1)
            {
                RotateModel(touch);
            }
        }
        else if (Input.touchCount == 2)
        {
            var touch = Input.GetTouch(0);
            var touch1 = Input.GetTouch(1);

            if (OperationType == 0)
            {
                UpdateRotation(touch, touch1);
            }
            else if (OperationType == 1)
            {
                UpdateScaleAndPosition(touch, touch1);
            }
        }
    }

    /// <summary>
    /// Alternates on each tap of a model between opening the goods info panel and going back to the
    /// DIY panel.
    /// </summary>
    public static bool isClick = false;
    public static bool isClickUI = false;

    private void RotateModel(Touch touch)
    {
        if (mOperateObject == null)
        {
            return;
        }
        if (touch.phase == TouchPhase.Began)
        {
            oldPosition1 = touch.position;
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            var delta = touch.position - oldPosition1;
            // A vertical drag across the full screen height gives 200 degrees, so 54 px on a 1080
            // px screen tilts by 10 degrees.
            float rotateX = 200 * delta.y / Screen.height;
            // Signed tilt of the object's up from world up; the tilt is applied only while the
            // result stays within 45 degrees either way.
            float angle = Vector3.Angle(mOperateObject.up, Vector3.up) * (mOperateObject.up.z > 0 ? 1 : -1);
            if (Mathf.Abs(angle + rotateX) < 45)
            {
                mOperateObject.Rotate(RalratoManager.Init.Model3DCamera.transform.right * rotateX, Space.World);
            }
            // A horizontal drag across the full screen width spins the object 200 degrees about
            // its own up axis.
            mOperateObject.Rotate(-Vector3.up * 200 * delta.x / Screen.width, Space.Self);
            oldPosition1 = touch.position;
        }
    }

    private void ClickAndMovePosition(Touch touch)
    {
        Ray ray = Camera.main.ScreenPointToRay(touch.position);
        if (touch.phase == TouchPhase.Began)
        {
            sweepCnt = 0;
            skipCnt = 0;
            mPickedObject = getRaycastPick(ray);
            if (mPickedObject != null)
            {
                mOperateObject = mPickedObject;
                // Point where the touch ray meets the plane through the object that is normal to
                // its up axis.
                lastPlanePoint = getCastPostion(mOperateObject.up, ray);
                lastMoveTime = Time.time;
                deltaPlanePoint = Vector3.zero;

                Messenger.Broadcast(EventCMD.SelectModel, mOperateObject.gameObject);
            }

        }
        else if (touch.phase == TouchPhase.Moved)
        {
            sweepCnt++;
            skipCnt++;
            if (mPickedObject != null)
            {
                mOperateObject = mPickedObject;
                Vector3 planePoint = getCastPostion(mOperateObject.up, ray);

                // Keeps the previous height so the drag stays level; this is skipped when the
                // stored point is the zero marker.
                if (lastPlanePoint != Vector3.zero)
                {
                    planePoint.y = lastPlanePoint.y;
                }
                deltaPlanePoint = planePoint - lastPlanePoint;
                // Steps of 2.5 units or more are dropped, but lastPlanePoint is still updated
                // below, so the next step measures from the new point.
                if (deltaPlanePoint.magnitude < 2.5f && skipCnt >= SWEEP_THRESHOLD)
                {
                    float degree = Vector3.Angle(ray.direction, Vector3.down);
                    // Within 15 degrees of horizontal (75 to 105 degrees from down) the plane hit
                    // shifts a lot, so the object moves along the step direction by finger speed
                    // instead.
                    if (Mathf.Abs(90 - degree) < 15)
                    {
                        float deltaTime = Time.time - lastMoveTime;

                        // 1 at a 0.02 s frame, so a 22 px finger move on a 2202 px diagonal moves
                        // about 0.1 units.
                        float acceslater = deltaTime / 0.02f;
                        mOperateObject.position += deltaPlanePoint.normalized * acceslater * 10 * touch.deltaPosition.magnitude / screenBevel;
                    }
                    else
                    {
                        mOperateObject.position += deltaPlanePoint;
                    }
                }

                lastPlanePoint = planePoint;
                lastMoveTime = Time.time;
            }
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            if (RalratoManager.Init.IsPointerOverUIObject())
            {
                return;
            }
            mPickedObject = getRaycastPick(ray);
            // A short tap released on another object, or on none, deselects and returns from the
            // goods info panel to the DIY panel.
            if (mOperateObject != null && mOperateObject != mPickedObject && sweepCnt <= SWEEP_THRESHOLD)
            {
                if (GameObject.FindObjectOfType<UIGoodsInfoPanel>() != null)
                {
                    UIManager.Instance.PushPanel(UIPanelType.UIDiyPanel, false);
                }

                isClick = false;
                Debug.Log("UnSelect Object:" + mPickedObject);
            }
            // A short tap released on an object selects it, shows its goods info, and announces
            // the selection.
            if (mOperateObject != null && mPickedObject != null && sweepCnt <= SWEEP_THRESHOLD)
            {
                Debug.Log("Select Object:" + mPickedObject.name);
                mOperateObject = mPickedObject;
                var modelInfo = mPickedObject.transform.GetComponentInParent<ModelInfo>();
                if (modelInfo != null)
                {
                    UIGoodsInfoPanel.SetGoodsInfo(modelInfo.goodsName, modelInfo.goodsImageUrl, modelInfo.goodsID);

                    if (!isClick)
                    {
                        isClick = true;
                        UIManager.Instance.PushPanel(UIPanelType.UIGoodsInfoPanel);
                    }
                    else
                    {
                        isClick = false;
                        UIManager.Instance.PushPanel(UIPanelType.UIDiyPanel, false);
                    }
                }

                Messenger.Broadcast(EventCMD.SelectGoodsInfoModel, mOperateObject.gameObject);
            }

            // Resets the drag state so the next touch begins with no previous point.
            sweepCnt = 0;
            lastPlanePoint = Vector3.zero;
        }
    }

    Vector2 oldPosition1;
    Vector2 oldPosition2;
    private int pinchCnt;
    private int moveCnt;

    void UpdateScaleAndPosition(Touch touch1, Touch touch2)
    {
        if (mOperateObject == null)
        {
            return;
        }
        if (touch1.phase == TouchPhase.Began)
        {
            pinchCnt = moveCnt = 0;
        }
        else
        {

            // After doTouchUpdate at most one counter is nonzero, so pinch and pan never run in
            // the same frame.
            if (pinchCnt > USE_THRESHOLD)
            {
                doScale(touch1, touch2);
            }
            else if (moveCnt > USE_THRESHOLD)
            {
                Vector3 normal = RalratoManager.Init.Model3DCamera.transform.forward;
                // Pan amount is finger one's move projected onto a camera-facing plane through the
                // object, measured from last frame's oldPosition1.
                var deltaPosition = getCastPostion(normal, touch1.position) - getCastPostion(normal, oldPosition1);
                mOperateObject.position += deltaPosition;
            }

            if (touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved)
            {
                doTouchUpdate(touch1, touch2);
            }

            oldPosition1 = touch1.position;
            oldPosition2 = touch2.position;
        }
    }

    protected Vector3 getCastPostion(Vector3 normal, Vector2 pos)
    {
        // Returns where the ray from a screen point crosses the plane with the given normal that
        // passes through mOperateObject.
        Plane plane = new Plane(normal, mOperateObject.position);
        var ray = Camera.main.ScreenPointToRay(pos);
        float rayDistance = 0;
        plane.Raycast(ray, out rayDistance);
        return ray.GetPoint(rayDistance);
    }

    void UpdateRotation(Touch touch1, Touch touch2)
    {
        if (mOperateObject == null)
        {
            return;
        }
        if (touch1.phase == TouchPhase.Began)
        {
            pinchCnt = moveCnt = 0;
        }
        else
        {
            if (moveCnt > USE_THRESHOLD)
            {
                // Finger one's move from last frame turns the object 480 degrees per screen width
                // and 620 degrees per screen height.
                mOperateObject.Rotate(Vector3.up, -(touch1.position - oldPosition1).x * 480 / Screen.width, Space.Self);
                mOperateObject.Rotate(mOperateObject.up, -(touch1.position - oldPosition1).y * 620 / Screen.height, Space.Self);
            }

            if (touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved)
            {
                doTouchUpdate(touch1, touch2);
            }
            oldPosition1 = touch1.position;
            oldPosition2 = touch2.position;
        }
    }

    float lastOffset;
    private void doTouchUpdate(Touch touch1, Touch touch2)
    {
        var xOffset1 = touch1.position.x - oldPosition1.x;
        var xOffset2 = touch2.position.x - oldPosition2.x;

        var yOffset1 = touch1.position.y - oldPosition1.y;
        var yOffset2 = touch2.position.y - oldPosition2.y;
        // Opposite signs on both axes count as a pinch, same signs as a move, and a zero offset
        // meets both tests.
        if (xOffset1 * xOffset2 <= 0.0f && yOffset1 * yOffset2 <= 0.0f)
        {
            pinchCnt++;
        }
        if (xOffset1 * xOffset2 >= 0.0f && yOffset1 * yOffset2 >= 0.0f)
        {
            moveCnt++;
        }

        // The counters cancel each other, so pinch 3 and move 1 become pinch 2 and move 0, and a
        // tie clears both.
        if (pinchCnt > moveCnt)
        {
            pinchCnt -= moveCnt;
            moveCnt = 0;
        }
        else if (pinchCnt < moveCnt)
        {
            moveCnt -= pinchCnt;
            pinchCnt = 0;
        }
        else
        {
            moveCnt = 0;
            pinchCnt = 0;
        }
        pinchCnt = Mathf.Min(USE_THRESHOLD * 2, pinchCnt);
        moveCnt = Mathf.Min(USE_THRESHOLD * 2, moveCnt);
    }

    void doScale(Touch touch1, Touch touch2)
    {
        if (mOperateObject == null)
        {
            return;
        }
        var tempLen1 = Vector2.Distance(touch1.position, touch2.position);
        var tempLen2 = Vector2.Distance(oldPosition1, oldPosition2);
        var xTempOffset = Mathf.Abs(tempLen1 - tempLen2);
        var offset = (tempLen1 - tempLen2);
        // Scaling happens only when the finger spread changes the same way on two frames in a row,
        // and lastOffset holds the previous frame's change.
        if (lastOffset * offset > 0)
        {
            // A 22 px spread change on a 2202 px diagonal gives 0.04, so each axis grows 4
            // percent.
            var lenScale = offset * 4 / screenBevel;
            var temp = mOperateObject.localScale;
            Vector3 scale = new Vector3(temp.x * (1 + lenScale), temp.y * (1 + lenScale), temp.z * (1 + lenScale));
            // A result below 0.1 on any axis is rejected, and the scale stays as it was.
            if (scale.x > 0.1f && scale.y > 0.1f && scale.z > 0.1f)
            {
                mOperateObject.localScale = scale;
            }
        }
        lastOffset = offset;
    }

    protected Vector3 getCastPostion(Vector3 normal, Ray ray)
    {
        // Same plane crossing as the screen-point overload, but it takes a ray that is already
        // built.
        Plane plane = new Plane(normal, mOperateObject.position);
        float rayDistance = 0;
        plane.Raycast(ray, out rayDistance);
        return ray.GetPoint(rayDistance);
    }

    /// <summary>
    /// Gets the raycast pick by mouse and touch.
    /// </summary>
    /// <returns>The raycast pick.</returns>
    protected Transform getRaycastPick(Ray ray)
    {
        // RaycastAll returns hits in no set order, so the loop keeps the nearest hit within 1000
        // units.
        RaycastHit[] hits = Physics.RaycastAll(ray, 1000.0f);
        RaycastHit returnInfo = new RaycastHit();
        float nearst = 1001;
        float pickedInfoDis = 1001;
        foreach (var hitinfo in hits)
        {
            if (hitinfo.distance < pickedInfoDis)
            {
                pickedInfoDis = hitinfo.distance;
                returnInfo = hitinfo;
            }
        }
        if (hits.Length > 0)
        {
            // Returns the ModelInfo ancestor when there is one, so the whole model is operated and
            // not just the child that was hit.
            if (returnInfo.transform.GetComponentInParent<ModelInfo>() != null)
            {
                Debug.Log("hits len:" + hits.Length + " nearst:" + returnInfo.transform.GetComponentInParent<ModelInfo>().gameObject);
                return returnInfo.transform.GetComponentInParent<ModelInfo>().transform;
            }
            return returnInfo.transform;
        }
        return null;
    }
}
