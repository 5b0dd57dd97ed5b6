/*
 * Rotates mOperateObject by one-finger drags. Horizontal motion spins it about world up, and
 * vertical motion tilts it around the camera's right axis, with the tilt kept within ±45 degrees.
 * It needs mOperateObject and m_Camera assigned, and it skips input over UI.
 */
using UnityEngine;

public class ScaleAndRotate : MonoBehaviour
{
    private Touch oldTouch1;//上次触摸点1(手指1)  
    private Touch oldTouch2;//上次触摸点2(手指2)  
    private Vector2 oldPosition1;

    public Transform mOperateObject;    
    public Camera m_Camera;

    private float lastOffset;
    
    
    void Update()
    {
        if (RalratoManager.Init.IsPointerOverUIObject())
        {
            return;
        }
        if (mOperateObject == null)
        {
            
            return; 
        }	
        if (Input.touchCount <= 0)return;
		else if(Input.touchCount == 1)
		{
            Touch touch = Input.GetTouch(0);
            if(Input.GetTouch(0).phase == TouchPhase.Began){
				oldPosition1 = touch.position;
			}
			else if(Input.GetTouch(0).phase == TouchPhase.Moved){
				Vector3 delta = touch.position - oldPosition1;	

                // Maps a full screen height to 200 degrees, e.g. a 54 px move on a 1080 px screen
                // gives 10 degrees.
                float dt = 200 * delta.y / Screen.height;
				//检测角度
				float currentAngle = (Vector3.Angle(mOperateObject.up, Vector3.up)) 
                    * (mOperateObject.up.z > 0 ? 1 : -1);


                // currentAngle is signed by up.z, and the tilt is applied only if the result stays
                // within ±45; at 40 degrees, a +10 step is refused.
                if (Mathf.Abs(currentAngle + dt) < 45)
                {
                    mOperateObject.Rotate(m_Camera.transform.right * dt, Space.World);
				}
				mOperateObject.Rotate(-Vector3.up * 200 * delta.x / Screen.width, Space.World);
                // Stores this frame's position so the next frame uses only the incremental delta.
                oldPosition1 = touch.position;
            }
			else if(Input.GetTouch(0).phase == TouchPhase.Ended )
			{
			}
        }
    }
}
