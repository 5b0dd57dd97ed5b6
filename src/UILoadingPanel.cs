using UnityEngine;
using UnityEngine.UI;

public class UILoadingPanel : MonoBehaviour
{
    float m_LastTime = 0;
    GameObject m_AnimateImage;
	// Use this for initialization
	void Start () {
	}

    float m_Speed = 5;
	// Update is called once per frame
	void Update () {
        float diff = Time.time - m_LastTime;
        // Rotates by 5 degrees at most once per 0.01 s, so the speed depends on the frame rate,
        // with one step per frame at 100 fps or below.
        if(diff > 0.01f)
        {
            transform.Rotate(-Vector3.forward * m_Speed);
            m_LastTime = Time.time;
        }
	}
}
