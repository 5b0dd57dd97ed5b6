/*
 * Handles one-finger taps and drags on models. Start removes every BoxCollider under this object.
 * On Began, a raycast stores the hit in clickPoint. On Moved, the ModelInfo owner of that hit is
 * dragged toward the finger at its current height. On Ended, a new raycast counts as a tap when it
 * lands within 0.1 units of the start point, no drag happened and the collider has a ModelInfo. A
 * tap broadcasts SelectModel and opens the goods info panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchEvent : MonoBehaviour
{
    //射线
    private Ray clickRay;
    //射线打到的点
    private RaycastHit clickPoint;
    private bool isCollided = false;


    private RaycastHit posPoint;  // 3d点击的点
    private GameObject parent;    //要修改的对象
    public Vector3 old;           //上次点击的坐标 

    private Vector3 lastPlanePoint;    
    private bool isMove;
    //射线过滤层级
    LayerMask mask = 1 << 8;
    /// <summary>
    /// 拖拽停止
    /// </summary>
    bool canMove = true;

  

    void Start()
    {
        Debug.Log("TouchEvent start");
        var bs = transform.GetComponentsInChildren<BoxCollider>();

        for(int i=0;i<bs.Length;i++)
        {
            // Destroying the BoxColliders leaves only other collider types under this object for
            // raycasts to hit.
            Destroy(bs[i]);
        }
    }
    public float speed = 1000f;

    // 求点
    protected Vector3 getCastPostion(Vector3 normal, Ray ray)
    {
        // The plane passes through this object's position, not the dragged model's.
        Plane p = new Plane(normal, transform.position);
        float distance = 0;
        p.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    void OnGUI()
    {
        if (RalratoManager.Init.IsPointerOverUIObject())
        {
            return;
        }
    }

    // Update is called once per frame
    void Update ()
    {
		if (Input.touchCount == 0) return;
		// Touch input is skipped when there is no main camera or the pointer is over UI.
		if(Camera.main == null || RalratoManager.Init.IsPointerOverUIObject())
		{
			return;
		}

        clickRay = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        if(Input.GetTouch(0).phase == TouchPhase.Began)
		{
            if (Physics.Raycast(clickRay, out clickPoint, Mathf.Infinity))
            {
				Debug.Log("碰撞对象: " + clickPoint.collider.name);
				lastPlanePoint = clickPoint.point;// 记录当时落脚点
				Debug.DrawLine(clickRay.origin, clickPoint.point, Color.red);
				// Each new hit on press starts as a possible tap until a drag occurs.
				isMove = false; // 默认为单机选中模式
            }
            else
            {
				Debug.Log("TouchPhase.Began click null");
            }
        }
        else if(Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            if (clickPoint.collider != null)
            {
                ModelInfo modelInfo = clickPoint.collider.transform.GetComponentInParent<ModelInfo>();
                if (modelInfo != null)
                {
                    Debug.Log(modelInfo.name + " gameObject:" + gameObject.name);
					// Once any Moved frame drags a model, the release is no longer treated as a
					// tap.
					isMove = true;//移动模式
					OnMouseDrag(modelInfo.gameObject);
                }
            }
        }
		else if(Input.GetTouch(0).phase == TouchPhase.Ended)
		{
            //射线检测是否击中物体

            if (Physics.Raycast(clickRay, out clickPoint, Mathf.Infinity))
            {
                Debug.Log(" dis :" + Vector3.Distance(clickPoint.point, lastPlanePoint));
                // All three conditions must hold: the release point is within 0.1 units of the
                // press point, there was no drag, and the collider has a ModelInfo.
                if (Vector3.Distance(clickPoint.point, lastPlanePoint) < 0.1f && !isMove && clickPoint.collider.transform.GetComponentInParent<ModelInfo>() != null)
                {
                    Debug.Log("碰撞对象: " + clickPoint.collider.name);

					// The tap only counts on a collider with a ModelInfo on it or a parent.
					string goodsName = clickPoint.collider.transform.GetComponentInParent<ModelInfo>().goodsName;
					string goodsUrl = clickPoint.collider.transform.GetComponentInParent<ModelInfo>().goodsImageUrl;
					string goodsID = clickPoint.collider.transform.GetComponentInParent<ModelInfo>().goodsID;

                    Debug.DrawLine(clickRay.origin, clickPoint.point, Color.blue);
					
					if (clickPoint.collider != null)
                    {
						// Broadcasts the collider's direct parent GameObject, which may differ
						// from the ModelInfo's GameObject.
						Messenger.Broadcast(EventCMD.SelectModel, clickPoint.collider.transform.parent.gameObject);
					}

					UIGoodsInfoPanel.SetGoodsInfo(goodsName,goodsUrl, goodsID);
	                // Goods info is set before the panel is pushed, so the panel can read it when
	                // it opens.
	                UIManager.Instance.PushPanel(UIPanelType.UIGoodsInfoPanel);



                }
            }
			else
			{
				Debug.Log("TouchPhase.Ended click null");
			}
		}


	}    

    private void OnMouseDrag(GameObject moveObj)
    {


        if (moveObj == null) return;
        //获取物体的Up方向和位置创建一个3d平面

        Plane op = new Plane(moveObj.transform.up, moveObj.transform.position);

        //记录射线点击的2d点

        Physics.Raycast(clickRay, out posPoint, Mathf.Infinity);

        Vector3 pickedUp = posPoint.point;
        // The target keeps the model's own y and takes x and z from the raycast hit, so the drag
        // is horizontal.
        Vector3 currentPlanePoint =  new Vector3(pickedUp.x, moveObj.transform.position.y, pickedUp.z);
        // With speed 1000 at 60 fps the step is about 16.7 units, so the model usually reaches the
        // target in one frame; MoveTowards never overshoots.
        float step = speed * Time.deltaTime;
        moveObj.transform.position = Vector3.MoveTowards(moveObj.transform.position, currentPlanePoint, step);

        Debug.Log("postion:" + moveObj.transform.position);
    }
}
