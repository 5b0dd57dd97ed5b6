/*
 * Assigns m_CamRenderTexture to this object's material; with m_StaticShadow set, it assigns it
 * again once after half a second and deactivates m_ShadowCamera, otherwise it reassigns it every
 * frame.
 */
using UnityEngine;

public class FakeShadow : MonoBehaviour {

    public RenderTexture m_CamRenderTexture;
    public GameObject m_ShadowCamera;
    public bool m_StaticShadow;
	// Use this for initialization
	void Awake () {

        GetComponent<Renderer>().material.mainTexture = m_CamRenderTexture;
        if(m_StaticShadow)
            Invoke("UpdateTexture", 0.5f);
    }

    void UpdateTexture()
    {
        GetComponent<Renderer>().material.mainTexture = m_CamRenderTexture;
        m_ShadowCamera.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        if (!m_StaticShadow)
            GetComponent<Renderer>().material.mainTexture = m_CamRenderTexture;
    }
}
