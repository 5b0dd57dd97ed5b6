// Stand-in for the UniWebView plug-in (a native web view over the Unity view). Load fetches the
// page for real (UnityWebRequest) and raises OnPageStarted/OnPageFinished or OnPageErrorReceived;
// a navigation to a uniwebview://PATH?k=v URL raises OnMessageReceived, as the plug-in does.
// EvaluateJavaScript prints the script: nothing runs it, the page's answer is what a user would see.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public struct UniWebViewNativeResultPayload
{
    public string identifier;
    public string resultCode;
    public string data;
}

public class UniWebViewMessage
{
    public string RawMessage { get; private set; }
    public string Scheme { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    public UniWebViewMessage(string rawMessage)
    {
        RawMessage = rawMessage;
        int schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
        Scheme = schemeEnd > 0 ? rawMessage.Substring(0, schemeEnd) : "";
        string rest = schemeEnd > 0 ? rawMessage.Substring(schemeEnd + 3) : rawMessage;
        int q = rest.IndexOf('?');
        Path = Uri.UnescapeDataString((q >= 0 ? rest.Substring(0, q) : rest).TrimEnd('/'));
        Args = new Dictionary<string, string>();
        if (q >= 0)
            foreach (string pair in rest.Substring(q + 1).Split('&'))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                if (kv[0].Length > 0) Args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void OrientationChangedDelegate(UniWebView webView, ScreenOrientation orientation);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event KeyCodeReceivedDelegate OnKeyCodeReceived;
    public event ShouldCloseDelegate OnShouldClose;
    public event OrientationChangedDelegate OnOrientationChanged;

    /// <summary>The address and text of the page now loaded.</summary>
    public string Url { get; private set; }
    public string PageText { get; private set; } = "";
    public bool IsShowing { get; private set; }
    /// <summary>Every script evaluated in the page, in order.</summary>
    public readonly List<string> Scripts = new List<string>();
    ScreenOrientation m_Orientation;

    void Awake() { m_Orientation = Screen.orientation; }

    void Update()
    {
        if (Screen.orientation != m_Orientation)
        {
            m_Orientation = Screen.orientation;
            OnOrientationChanged?.Invoke(this, m_Orientation);
        }
    }

    public void Load(string url)
    {
        if (url.StartsWith("uniwebview://", StringComparison.Ordinal))
        {
            OnMessageReceived?.Invoke(this, new UniWebViewMessage(url));
            return;
        }
        // Unlike the plug-in, which loads the page in a native web view, Load fetches the page in
        // a coroutine on this component. So no page event fires unless the component is active and
        // frames are running.
        StartCoroutine(Fetch(url));
    }

    IEnumerator Fetch(string url)
    {
        OnPageStarted?.Invoke(this, url);
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                OnPageErrorReceived?.Invoke(this, request.isNetworkError ? -1 : (int)request.responseCode, request.error);
                yield break;
            }
            Url = url;
            PageText = request.downloadHandler.text;
            OnPageFinished?.Invoke(this, (int)request.responseCode, url);
        }
    }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        // Fade, edge and duration are ignored and the completion handler runs at once. The plug-in
        // animates the view and calls the handler when the transition ends.
        IsShowing = true;
        completionHandler?.Invoke();
        return true;
    }

    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        IsShowing = false;
        completionHandler?.Invoke();
        return true;
    }

    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        Scripts.Add(jsString);
        Debug.Log("UniWebView JS: " + jsString);
        // No script runs. The handler always gets resultCode "0" with no data, whereas the plug-in
        // hands back what the script returned.
        completionHandler?.Invoke(new UniWebViewNativeResultPayload { resultCode = "0" });
    }

    /// <summary>A key the device sends while the web view has the focus (4 is Android's back key).</summary>
    public void ReceiveKeyCode(int keyCode) { OnKeyCodeReceived?.Invoke(this, keyCode); }

    /// <summary>The user asks to close the web view; it closes unless a handler answers false.</summary>
    public void RequestClose()
    {
        if (OnShouldClose == null || OnShouldClose(this)) Hide();
    }

    /// <summary>
    /// Empty here; the plug-in clears the web view's cache.
    /// </summary>
    public void CleanCache() { }

    /// <summary>
    /// Empty here; the plug-in removes the web view's cookies.
    /// </summary>
    public static void ClearCookies() { }
}
