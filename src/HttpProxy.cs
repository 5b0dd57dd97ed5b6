using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// Requests to the app server. The reply is read into T through its JsonData constructor, and the
/// callback gets the reply's status and errmsg with it; when no reply could be read it gets
/// ResultCode.ERR_CONNECT, the error text and no data.
/// </summary>
public class HttpProxy
{
    public static void SendRequest<T>(string url, Action<int, string, T> onResp, Dictionary<string, string> headers = null) where T : ModelBase
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        if (headers != null)
        {
            foreach (var header in headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
        }
        PagesManager.GetOne().StartCoroutine(send(request, onResp));
    }

    public static void SendPost<T>(string url, byte[] body, Action<int, string, T> onResp) where T : ModelBase
    {
        UnityWebRequest request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
        request.SetRequestHeader("Content-Type", "application/json");
        PagesManager.GetOne().StartCoroutine(send(request, onResp));
    }

    protected static IEnumerator send<T>(UnityWebRequest request, Action<int, string, T> onResp) where T : ModelBase
    {
        yield return request.SendWebRequest();
        int status = ResultCode.ERR_CONNECT;
        string msg = request.error;
        T data = null;
        if (!request.isNetworkError && !request.isHttpError)
        {
            try
            {
                data = (T)Activator.CreateInstance(typeof(T), JsonMapper.ToObject(request.downloadHandler.text));
                status = data.status;
                msg = data.errmsg;
            }
            catch (Exception e)
            {
                msg = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }
        MixDebug.Log("HttpProxy " + request.url + " -> " + status + " " + msg);
        request.Dispose();
        if (onResp != null)
        {
            onResp(status, msg, data);
        }
    }
}
