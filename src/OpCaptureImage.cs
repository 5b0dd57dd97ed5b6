/*
 * Takes screenshots in a coroutine. startCapture stores the callback and sets a flag, and the next
 * Update clears the flag and starts TakeShot. With useReadPixels, the finished frame is read into
 * a texture, through captureCamera's render texture when one is set, and saved as PNG under the
 * persistent data path unless storeToMemory is set. Otherwise ScreenCapture writes the file, which
 * is then loaded back. Either way the callback receives the path and texture, and stopCapture
 * destroys the texture.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class OpCaptureImage : CaptureImage
{
    public string prefix = "ScreenShots";
    public bool useReadPixels = false;
    public bool storeToMemory = false; // 截图直接存储到内存
    public bool triggerCapture = false;
    /// <summary>
    /// Supersize factor passed to ScreenCapture; only the non-ReadPixels path uses it.
    /// </summary>
    public int scale = 1;
    public bool isDiyPage = false;  
    public Camera captureCamera;    // for deferred rendering, if set, use it to capture screen shot

    /// <summary>
    /// Texture from the latest shot, handed to the callback and destroyed by stopCapture.
    /// </summary>
    private Texture2D texture;

    private string MOBILE_LOCAL_ROOT_PATH;

    private System.Action<string, Texture2D> OnCaptureFinished;

    public OpCaptureImage(bool isMem)
    {
        storeToMemory = isMem;
    }

    public override void Start()
    {
        MOBILE_LOCAL_ROOT_PATH = Application.persistentDataPath;
    }

    public void OnEnable()
    {
        // Also set here because OnEnable runs before Start, so the path is ready before any Update
        // starts a shot.
        MOBILE_LOCAL_ROOT_PATH = Application.persistentDataPath;
    }

    public override void Update()
    {
        if (triggerCapture)
        {
            // Cleared before starting, so each request starts exactly one coroutine.
            triggerCapture = false;
            StartCoroutine(TakeShot());
        }
    }

    public override void startCapture(System.Action<string, Texture2D> onCaptrueDone)
    {
        triggerCapture = true;
        OnCaptureFinished = onCaptrueDone;
    }

    public override void stopCapture()
    {
        // Clearing the flag cancels a request that Update has not picked up yet; a shot already
        // running still finishes.
        triggerCapture = false;
        if (texture != null)
        {
            Destroy(texture);
        }
    }

    IEnumerator TakeShot()
    {
        string date = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;


        Rect screenRect;
        if (isDiyPage)
        {
            screenRect = new Rect(Screen.width * 0, Screen.height * 0f, Screen.width * 1.0f, Screen.height * 1.0f);   //设置好要截的图片大小
        }
        else
        {
            screenRect = new Rect(0f, 0f, screenWidth, screenHeight);
        }

        if (useReadPixels)
        {
            // ReadPixels copies from the active render target, so the frame must finish drawing
            // first.
            yield return new WaitForEndOfFrame();

            if (isDiyPage)
            {
                texture = new Texture2D((int)screenRect.width,(int)screenRect.height,TextureFormat.RGB24,false);
                texture.ReadPixels(screenRect, 0, 0);
                texture.Apply();
            }
            else
            {
                RenderTexture rt = null;
                if (captureCamera != null)
                {
                    rt = new RenderTexture(screenWidth, screenHeight, 24);
                    captureCamera.targetTexture = rt;
                    captureCamera.Render();
                    yield return new WaitForEndOfFrame();
                    // Makes the camera's render texture, not the screen, the source for
                    // ReadPixels.
                    RenderTexture.active = rt;
                }
                texture = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);// 这里的screenWidth,screenHeight是最终的靠佛有输出大小
                texture.ReadPixels(screenRect, 0, 0);
                texture.Apply();

                if (captureCamera != null)
                {
                    // Points the camera back at the screen before its render texture is freed.
                    captureCamera.targetTexture = null;
                    RenderTexture.active = null;
                    if (rt != null)
                    {
                        Destroy(rt);
                    }

                    yield return new WaitForEndOfFrame();
                }
            }
            // Stays empty when storing to memory, so the callback then receives an empty path.
            string localpath = string.Empty;
            if (storeToMemory == false)
            {
                // 写文件
                byte[] ByteArr = texture.EncodeToPNG();
                string name = prefix + date + ".png";
                // local path
                localpath = MOBILE_LOCAL_ROOT_PATH + Path.DirectorySeparatorChar + name;
                MixDebug.Log("ScreenShots save:" + localpath);
                File.WriteAllBytes(localpath, ByteArr);

                if (Application.platform == RuntimePlatform.IPhonePlayer)// 增加保存到相册
                {
                    PhotoInterface.SaveImageToPhotosAlbum_W(localpath);
                }
            }

            // 回调图像数据
            if (OnCaptureFinished != null)
            {
                OnCaptureFinished(localpath, texture);
            }
        }
        else
        {
            string path = MOBILE_LOCAL_ROOT_PATH + Path.DirectorySeparatorChar + prefix + date + ".png";
            ScreenCapture.CaptureScreenshot(path, scale); // 保存为png
            // The file is written after the frame has been drawn, so it is read once it is there.
            while (!File.Exists(path))
            {
                yield return null;
            }
            // local path
            string filePath = "file://" + path;
            // Loads the written PNG back through a file URL to get it as a texture.
            WWW www = new WWW(filePath);
            yield return www;

            // The shot is read once and kept, like the ReadPixels one, for stopCapture to destroy.
            texture = www.texture;
            www.Dispose();
            // In this branch the callback is skipped when the texture failed to load.
            if (OnCaptureFinished != null && texture != null)
            {
                OnCaptureFinished(path, texture);
            }
        }
    }
}
