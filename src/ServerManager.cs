/*
 * Static coroutine helpers for network I/O, meant to run with StartCoroutine, which report results
 * through callbacks. DownloadModel fetches an AssetBundle, optionally caches its bytes under
 * ConfigInfo.FilePath/goodsID, and passes every asset, loaded as a GameObject, to a callback.
 * DownloadFile downloads and optionally saves bytes without loading them. SendServer makes a GET
 * for text or image bytes with a 10-second TimeoutAsyncOperation, and SendPost posts a WWWForm
 * with the legacy WWW class. CreatFile writes bytes to disk for both download methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public static class ServerManager
{

    /// <summary>
    /// 加载模型
    /// </summary>
    /// <param name="url"></param>
    /// <param name="isUpdata"></param>
    /// <param name="progressAction"></param>
    /// <param name="SuccessAction"></param>
    /// <returns></returns>
    public static IEnumerator DownloadModel(string url, string goodsID, bool isUpdata, System.Action<float> progressAction, System.Action<List<GameObject>> SuccessAction = null, System.Action<string> faileAction = null)
    {
        
        
        Debug.Log("DownloadModel Url ->"+ url);
        // The using block disposes the request when the coroutine finishes or is stopped.
        using (var request = UnityWebRequest.Get(url))
        {
            request.SendWebRequest();
            while (!request.isDone)
            {
                try
                {
                    // Reports whole percent, e.g. downloadProgress 0.4567 gives 45; any parse
                    // exception is logged and polling continues.
                    float progress = float.Parse(Math.Floor(request.downloadProgress * 100f) + string.Empty);
                    if (progressAction != null)
                        progressAction(progress);
                }
                catch (Exception ex)
                {
                    Debug.Log("ex:"+ex.Message);
                }
                // Yielding a non-null value waits one frame before polling again.
                yield return 1;
            }
            if (request.isDone)
            {
                // 100 is sent here on completion and again on success, so the callback can receive
                // 100 twice.
                if (progressAction != null) progressAction(100);
            }
            // A network error or an HTTP error status counts as failure.
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
                if (faileAction != null) faileAction("download error");
            }
            else
            {
                Debug.Log("download is finish");
                if (progressAction != null) progressAction(100);
                Debug.Log(ConfigInfo.FilePath);
                Debug.Log(request.downloadHandler.data.Length);
                // The bundle is built from the in-memory bytes whether or not they are also saved
                // to disk.
                var ab = AssetBundle.LoadFromMemory(request.downloadHandler.data);
                if (isUpdata)
                {
                    string[] urlParts = url.Split('/');
                    // The file name is the last URL segment, e.g. ".../chair.ab" is saved as
                    // ConfigInfo.FilePath/goodsID/chair.ab.
                    CreatFile(ConfigInfo.FilePath + "/" + goodsID, urlParts[urlParts.Length - 1], request.downloadHandler.data);
                }
                var allAsset = ab.LoadAllAssets();
                List<GameObject> gameObjectsList = new List<GameObject>();
                gameObjectsList.Clear();
                Debug.Log("download is finish Count:"+allAsset.Length);
                for (int i = 0; i < allAsset.Length; i++)
                {
                    Debug.Log(allAsset[i].name);
                    // Each asset is loaded again by name as a GameObject and added to the list in
                    // bundle order.
                    GameObject g = ab.LoadAsset<GameObject>(allAsset[i].name);                    
                    gameObjectsList.Add(g);
                }
                if (SuccessAction != null)
                {
                    SuccessAction(gameObjectsList);
                }
                // Unload(false) frees the bundle but keeps the loaded objects, so the list already
                // passed to the callback stays usable.
                ab.Unload(false);
                                
                // Waits briefly before unloading unused assets, so the callback's work in this
                // frame finishes first.
                yield return new WaitForSeconds(0.01f);
                Resources.UnloadUnusedAssets();
            }
            request.Dispose();
            Debug.Log("request dispose....");
        }
    }

    /// <summary>
    /// 存数据到本地 svePath 文件夹路径 ， name 文件名 ，bytes 数据
    /// </summary>
    /// <param name="savePath"></param>
    /// <param name="name"></param>
    /// <param name="bytes"></param>
    public static void CreatFile(string savePath, string name, byte[] bytes)
    {

        // Any IO exception is only logged, so callers get no signal that saving failed.
        Stream sw;
        try
        {
            string path = savePath + "/" + name;
           
            //如果此文件夹不存在
            if (!Directory.Exists(savePath))
            {
                //创 建文件夹
                Directory.CreateDirectory(savePath);
            }
            
            // An existing file is deleted first, so the new bytes fully replace it.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            FileInfo file = new FileInfo(path);
            sw = file.Create();
            sw.Write(bytes, 0, bytes.Length);

            sw.Close();
            sw.Dispose();
            
        }
        catch (Exception ex)
        {
            Debug.Log("ex:"+ex.Message);
        }
    }

   
    public static IEnumerator SendServer(string url, Action<string> action, SendType sendType = SendType.TEXT,Action<byte[]> imageAction = null)
    {
        string error = "error";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            TimeoutAsyncOperation asynOpr = new TimeoutAsyncOperation(www.SendWebRequest(), 10000);
            yield return asynOpr;
            if (asynOpr.IsTimeout)
                Debug.Log("www isTimeOut.............");
            if (www.error != null)
            {
                if (action != null)
                {
                    action("error");                    
                }
                Debug.Log(www.error);
            }
            else
            {
                // Only status 200 counts as success; any other code sends "error" to the text
                // callback and the bytes of "error" to the image callback.
                if (www.responseCode == 200)
                {
                    if (sendType == SendType.TEXT)
                    {
                        string text = www.downloadHandler.text;
                        // Each JSON null value is replaced, e.g. {"a":null} becomes {"a":''}; the
                        // letters inside a string value stay.
                        text = System.Text.RegularExpressions.Regex.Replace(text, @"(?<=[:\[,]\s*)null(?=\s*[,\]}])", "''");
                        Debug.Log(text);

                        // A response containing "-101" anywhere, or an empty one, is turned into
                        // "error" before the callback.
                        if (text.Contains("-101") ||string.IsNullOrEmpty(text))
                        {
                            text = "error";
                        }
                        if (action != null) action(text);
                    }
                    else if (sendType == SendType.IMAGE)
                    {
                        byte[] bytes = www.downloadHandler.data;
                        if (imageAction != null) imageAction(bytes);
                    }
                }
                else
                {
                    if (action != null) action(error);
                    if (imageAction != null) imageAction( System.Text.Encoding.Default.GetBytes(error));
                }
            }
            
            www.Dispose();

        }
    }

    /// <summary>
    /// Post发送
    /// </summary>
    /// <param name="_url"></param>
    /// <param name="name"></param>
    /// <param name="_wForm"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    /// <returns></returns>
    public static IEnumerator SendPost(string _url, string name, WWWForm _wForm, Action onSuccess, System.Action<string> onFail)
    {
        Debug.Log("sendurl:" + _url);
        // The legacy WWW class sends the form as a POST; onSuccess receives no data, and the reply
        // is only logged.
        WWW postData = new WWW(_url, _wForm);
        yield return postData;
        if (postData.error != null)
        {
            Debug.LogError("Error:" + postData.error);
            if (onFail != null)
                onFail.Invoke(postData.error);
        }
        else
        {
            Debug.Log("Return:" + postData.text);
            //接收伺服器返回的JSON字串           
            if (onSuccess != null)
                onSuccess();
        }
        postData.Dispose();
        postData = null;
    }

    /// <summary>
    /// 从远程AssetBundle 加载的文件, url（包含文件名）
    /// </summary>
    /// <param name="url"></param>
    /// <param name="isUpdata"></param>
    /// <param name="progressAction"></param>
    /// <param name="SuccessAction"></param>
    /// <returns></returns>
    public static IEnumerator DownloadFile(string url, bool isUpdata,System.Action<float> progressAction, System.Action<List<GameObject>> SuccessAction = null, System.Action<string> faileAction = null,string filePath = "")
    {


        // Follows DownloadModel's polling and progress flow, but never loads an AssetBundle.
        Debug.Log("DownloadFile Url ->" + url);
        using (var request = UnityWebRequest.Get(url))
        {
            request.SendWebRequest();
            while (!request.isDone)
            {
                try
                {
                    float progress = float.Parse(Math.Floor(request.downloadProgress * 100f) + string.Empty);
                    if (progressAction != null)
                        progressAction(progress);
                }
                catch (Exception ex)
                {
                    Debug.Log("ex:" + ex.Message);
                }
                yield return 1;
            }
            if (request.isDone)
            {
                if (progressAction != null) progressAction(100);
            }
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
                if (faileAction != null) faileAction("download error");
            }
            else
            {
                Debug.Log("download is finish");
                if (progressAction != null) progressAction(100);
                Debug.Log(ConfigInfo.FilePath);
                Debug.Log(request.downloadHandler.data.Length);
                
                if (isUpdata)
                {
                    string[] urlParts = url.Split('/');
                    // An empty filePath saves into ConfigInfo.FilePath itself, with no goodsID
                    // folder.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        CreatFile(ConfigInfo.FilePath, urlParts[urlParts.Length - 1], request.downloadHandler.data);
                    }
                    else
                    {
                        CreatFile(filePath, urlParts[urlParts.Length - 1], request.downloadHandler.data);
                    }



                }
                if (SuccessAction != null)
                {
                    // No objects are loaded, so SuccessAction always receives null.
                    SuccessAction(null);
                }

                yield return new WaitForSeconds(0.01f);
                Resources.UnloadUnusedAssets();
            }
            request.Dispose();
            Debug.Log("request dispose....");
        }
    }
}
