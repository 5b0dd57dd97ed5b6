// Stand-in for the BestHTTP plug-in: HTTPManager.SendRequest runs a real GET through the engine's
// web request and calls back with the request (State) and the response.
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace BestHTTP
{
    public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public string DataAsText { get; internal set; }
        public byte[] Data { get; internal set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
    }

    public class HTTPRequest
    {
        public string Uri { get; internal set; }
        public HTTPRequestStates State { get; internal set; }
        public System.Exception Exception { get; internal set; }
    }

    public static class HTTPManager
    {
        class Runner : MonoBehaviour { }
        static Runner s_Runner;

        public static HTTPRequest SendRequest(string url, OnRequestFinishedDelegate callback)
        {
            var req = new HTTPRequest { Uri = url, State = HTTPRequestStates.Processing };
            if (s_Runner == null) s_Runner = new GameObject("[BestHTTP]").AddComponent<Runner>();
            s_Runner.StartCoroutine(Run(req, callback));
            return req;
        }

        static IEnumerator Run(HTTPRequest req, OnRequestFinishedDelegate callback)
        {
            using (UnityWebRequest web = UnityWebRequest.Get(req.Uri))
            {
                yield return web.SendWebRequest();
                HTTPResponse resp = null;
                if (web.isNetworkError)
                {
                    req.State = HTTPRequestStates.Error;
                    req.Exception = new System.Exception(web.error);
                }
                else
                {
                    req.State = HTTPRequestStates.Finished;
                    // Message is the engine's error text or "OK", not the server's status message
                    // as BestHTTP gives.
                    resp = new HTTPResponse { StatusCode = (int)web.responseCode, Message = web.error ?? "OK", Data = web.downloadHandler.data, DataAsText = web.downloadHandler.text };
                }
                callback?.Invoke(req, resp);
            }
        }
    }
}
