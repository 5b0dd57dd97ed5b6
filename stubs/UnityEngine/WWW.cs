// Stand-in for the Unity engine: WWW, the old download class, on top of UnityWebRequest (real
// HTTP, and file:// from disk).
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly UnityWebRequest m_Request;
        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }
        public WWW(string url, WWWForm form)
        {
            m_Request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data));
            m_Request.uploadHandler.contentType = form.headers["Content-Type"];
            m_Request.SendWebRequest();
        }
        public override bool keepWaiting { get { return !m_Request.isDone; } }
        public bool isDone { get { return m_Request.isDone; } }
        public float progress { get { return m_Request.downloadProgress; } }
        public string url { get { return m_Request.url; } }
        public string error { get { return m_Request.isDone ? m_Request.error : null; } }
        public string text { get { return isDone ? m_Request.downloadHandler.text ?? "" : ""; } }
        public byte[] bytes { get { return isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public long responseCode { get { return m_Request.responseCode; } }
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }
        public void Dispose() { m_Request.Dispose(); }
    }
}
