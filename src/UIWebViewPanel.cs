/*
 * Hosts the app's main web page in a UniWebView and bridges that page and the native app. Awake
 * starts either an advert splash with a skip countdown or a plain loading view. OnLoadComplete,
 * reached by page finish, countdown end, skip or advert failure, hides that view and shows the web
 * view. Page messages are dispatched by path to handlers that decode Base64 JSON, update
 * ConfigInfo and push other panels, and replies go back through LoadJavascript into window
 * functions. The lifecycle overrides hide and reshow the web view as other panels cover it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using UnityEngine.SpatialTracking;

public class UIWebViewPanel : BasePanel
{
    [HideInInspector]
    public UniWebView m_Webview;

    /// <summary>
    /// Set once OnLoadComplete runs. It stops the countdown from completing a second time and gates
    /// showing the web view in OnEnter.
    /// </summary>
    private bool isLoadComplete;
    private GameObject m_LoadingCenter;
    /// <summary>
    /// Time of the first back-key press, where 0 means no press is pending; Update resets it 2
    /// seconds after it was set.
    /// </summary>
    public float CountDown { get; private set; }
    public bool IsTiming { get; private set; }
    /// <summary>
    /// Assigned only after an advert image loads; while it is null, Update runs no countdown.
    /// </summary>
    private Text CountdownText;
    private bool isShowAD;
    /// <summary>
    /// Seconds left on the advert skip countdown, reduced by the frame time in Update.
    /// </summary>
    private float skipTime = 6;
    protected override void Awake()
    {
        base.Awake();
        m_LoadingCenter = transform.Find("loadingPanel").gameObject;

        Debug.Log("adsImageUrl:" + RalratoManager.AdsImageURl);
        // With an advert URL, completion waits for the countdown, the skip button or a failed
        // download. Without one, the plain loading view shows and OnFinishedPage completes
        // loading.
        if (!string.IsNullOrEmpty(RalratoManager.AdsImageURl))
        {
            m_LoadingCenter.transform.Find("adsPanel").gameObject.SetActive(true);

            Button skipbtn = m_LoadingCenter.transform.Find("adsPanel/skipBtn").GetComponent<Button>();

            Debug.Log("skipbtn:" + skipbtn);

            // Skipping hides the splash at once; isLoadComplete then keeps the running countdown
            // from completing again when it reaches zero.
            skipbtn.onClick.AddListener(delegate
            {
                m_LoadingCenter.SetActive(false);
                OnLoadComplete();
            });

            StartCoroutine(ServerManager.SendServer(RalratoManager.AdsImageURl, null, SendType.IMAGE, delegate (byte[] results)
            {
                // The downloaded bytes are compared as text with the literal error reply to decide
                // whether an image arrived.
                if (Encoding.Default.GetString(results).Equals("error"))
                {
                    // Without an advert image there is no countdown, so the page shows at once.
                    OnLoadComplete();
                    return;
                }
                else
                {
                    RawImage bg = m_LoadingCenter.transform.Find("adsPanel/bg").GetComponent<RawImage>();
                    if (bg != null)
                    {
                        // The starting size is replaced once LoadImage decodes the bytes, which
                        // resizes the texture to the image.
                        Texture2D texture = new Texture2D(850, 1136);
                        texture.LoadImage(results);
                        bg.texture = texture;

                        Button bgbtn = m_LoadingCenter.transform.Find("adsPanel/bg").GetComponent<Button>();
                        // Tapping the advert hides the splash and pushes the advert web panel
                        // without marking loading complete.
                        bgbtn.onClick.AddListener(delegate
                        {
                            m_LoadingCenter.SetActive(false);
                            UIManager.Instance.PushPanel(UIPanelType.UIWebViewADsPanel);
                        });

                        CountdownText = m_LoadingCenter.transform.Find("adsPanel/skipBtn/Text").GetComponent<Text>();
                    }
                }
            }));
        }
        else
        {
            m_LoadingCenter.transform.Find("loading").gameObject.SetActive(true);
        }

        UniWebView.urlOnStart = RalratoManager.Init.GetProjectURL();

        Debug.Log("urlOnStart:" + UniWebView.urlOnStart);
        // Handlers are wired only if a UniWebView sits on this GameObject; otherwise
        // LoadJavascript and the show and hide calls do nothing.
        m_Webview = this.gameObject.GetComponent<UniWebView>();
        if (m_Webview != null)
        {
            m_Webview.OnPageStarted += OnStartPage;
            m_Webview.OnPageFinished += OnFinishedPage;
            m_Webview.OnMessageReceived += OnReceivedMessage;
            m_Webview.OnKeyCodeReceived += OnReceivedKeyCode;
            m_Webview.OnOrientationChanged += OnOrientationChanged;
        }
    }

    private void OnOrientationChanged(UniWebView webView, ScreenOrientation orientation)
    {
        Debug.Log("orientation:" + orientation.ToString());
    }

    private void OnReceivedKeyCode(UniWebView webView, int keyCode)
    {
        // Key code 4 is handled as a back press: the first press records the time and forwards the
        // back action to the page, and a second press within 2 seconds quits. For example, presses
        // at t=10 and t=11 quit, while a press at t=13 starts a new cycle because Update cleared
        // CountDown near t=12.
        if (keyCode == 4)
        {
            if (CountDown == 0)
            {
                CountDown = Time.time;
                IsTiming = true;
                OnBackClick();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    public void OnBackClick()
    {
        LoadJavascript("window.APP.OnBackClick();");
    }

    /// <summary>
    /// 从js获取的数据
    /// </summary>
    /// <param name="message"></param>
    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        var path = message.Path;

        Debug.LogError("msg:" + path);
        // Dispatches on the message path. "share" and "scan" are accepted but do nothing, and
        // unknown paths are ignored.
        if (path.Equals("match"))
        {
            try
            {
                // A match applies the page's config and then opens the AR editor; decode or parse
                // errors are only logged.
                RalratoManager.isVuforiaRecognition = false;
                var json = message.Args["json"];//json
                Debug.Log("args:" + json);
                LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(DecryptBase64(json)));
                Debug.Log("match:" + jsonData.ToJson());
                SetConfigInfo(jsonData);
                OpenDiyViewerPage();
            }
            catch (Exception ex)
            {
                Debug.Log("ex msg:" + ex.Message);
            }
        }
        else if (path.Equals("model"))
        {
            // "model" and "unit" both open the model viewer; they differ in isHouseType and in
            // which name field is read from the JSON.
            RalratoManager.Init.isHouseType = false;
            var json = message.Args["json"];//json
            RalratoManager.isVuforiaRecognition = false;
            OpenModelViewerPage(json);
        }
        else if (path.Equals("unit"))
        {
            RalratoManager.Init.isHouseType = true;
            var json = message.Args["json"];//json
           OpenHouseType(json);
        }
        else if (path.Equals("login"))
        {
            var json = message.Args["data"];//json
            OnLogin(json);
        }
        else if (path.Equals("logout"))
        {
            OnSignOut();
        }
        else if (path.Equals("share"))
        {

        }
        else if (path.Equals("photo"))
        {
            OnOpenPhoto();
        }
        else if (path.Equals("clear"))
        {
            OnClearCache();
        }
        else if (path.Equals("lang"))
        {
            var json = message.Args["name"];
            OnSetlanguage(json);
        }
        else if (path.Equals("contact"))
        {
            var json = message.Args["phone"];
            OnCallPhone(json);
        }
        else if (path.Equals("meset"))
        {
            OnSetCacheSize();
        }
        else if (path.Equals("checkUpdate"))
        {
            // Replies with the app version through a page function.
            LoadJavascript("window.Meset.alertVersions('" + Application.version + "');");
        }
        else if (path.Equals("updateVersion"))
        {
            try
            {
                Debug.Log(message.Args["json"]);
                // One '=' is appended before decoding, so the argument must be Base64 that is one
                // padding character short; a bad length throws and is logged.
                Application.OpenURL(DecryptBase64(message.Args["json"] + "="));
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

        }
        else if (path.Equals("qrCodeScanner"))
        {
            OnStartUpScanner();
        }
        else if (path.Equals("scan"))
        {

        }
        else if (path.Equals("OpenExternalLink"))
        {
            try
            {
                var json= message.Args["json"];//json
                Debug.Log("args:" + json);
                LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(DecryptBase64(json)));
                Debug.Log("match:" + jsonData.ToJson());
                // Opens the url field of the decoded JSON with the system handler.
                Application.OpenURL(jsonData["url"].ToString());
            }
            catch (Exception e)
            {
                Debug.Log("ex:" + e.Message);
            }

        }
    }

    private void OnOpenVuforiaAR()
    {
        UIManager.Instance.PushPanel(UIPanelType.UIARScanImagePanel);
    }

    private void OnStartUpScanner()
    {
        UIManager.Instance.PushPanel(UIPanelType.UIQRCodeScannerPanel);
    }

    private void OnSendQRCode(string codeMsg)
    {
        // The scanned text is escaped because it is spliced into a single-quoted JavaScript
        // string.
        LoadJavascript("window.Home.getQrcode('" + EscapeJavascript(codeMsg) + "');");
    }

    private void OnFinishedPage(UniWebView webView, int statusCode, string url)
    {
        // When an advert is configured, a finished page load does not complete loading; the
        // countdown or skip button does.
        if (string.IsNullOrEmpty(RalratoManager.AdsImageURl))
        {
            OnLoadComplete();
        }
    }
    private void OnStartPage(UniWebView webView, string url)
    {
    }

    private void OpenDiyViewerPage()
    {
        // CheckCompatibility runs as a coroutine and answers through the callback. Only a
        // supported device switches cameras, forces landscape and pushes the editor panel;
        // otherwise the page shows a localized toast.
        StartCoroutine(RalratoManager.Init.GetARManagerCtrl().CheckCompatibility(isSupport =>
        {
            if (isSupport == true)
            {
                RalratoManager.Init.isBeginDiyPanel = true;
                RalratoManager.Init.appStatusBar.Hide();
                RalratoManager.Init.ARCamera.SetActive(true);
                RalratoManager.Init.Model3DCamera.SetActive(false);
                TouchGesture.OperationType = (int)OperationType.Move;
                RalratoManager.Init.ARCoreController.ShowARCoreObjs();
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                UIManager.Instance.PushPanel(UIPanelType.UIDiyPanel);
            }
            else
            {
                string language = LocalizationManager.GetInstance.GetValue("UnsupportedAR");
                LoadJavascript("window.APP.ShowToast('" + language + "');");
            }
        }));
    }

    private void OnSetCacheSize()
    {
        // The total is the config file directory plus the space every Unity cache reports,
        // formatted for display.
        long directoryLength = RalratoManager.Init.GetDirectoryLength(ConfigInfo.FilePath);
        int ccount = Caching.cacheCount;
        for (int i = 0; i < ccount; ++i)
        {
            directoryLength += Caching.GetCacheAt(i).spaceOccupied;
        }

        string size = RalratoManager.Init.HumanReadableFilesize(directoryLength);

        LoadJavascript("window.Meset.setSize('" + size + "');");
    }

    private void OnCallPhone(string phone)
    {
        // A plus sign is prefixed, so 441234 is dialled as tel:+441234.
        phone = "+" + phone;
        Debug.Log("OpenPhoneCall:" + phone);
        Application.OpenURL("tel:" + phone);
    }

    private void OnSetlanguage(string name)
    {
        Debug.Log("setLanguage:" + name);
        // Only the exact string zh-CN selects Chinese; any other value, including zh, falls back
        // to English and en-US.
        if (name.Equals("zh-CN"))
        {
            LocalizationManager.GetInstance.SetLanguage(languageType.Chinese);
            ConfigInfo.lang = "zh-CN";

        }
        else
        {
            LocalizationManager.GetInstance.SetLanguage(languageType.English);
            ConfigInfo.lang = "en-US";
        }
    }

    private void OnClearCache()
    {
        // Clears Unity's cache, the web view cache and cookies, and deletes the config file
        // directory recursively before notifying the page.
        Caching.ClearCache();
        if (m_Webview != null)
        {
            m_Webview.CleanCache();
            UniWebView.ClearCookies();
        }

        if (System.IO.Directory.Exists(ConfigInfo.FilePath))
        {
            System.IO.Directory.Delete(ConfigInfo.FilePath, true);
        }
        LoadJavascript("window.APP.ShowToast('数据清除完成!');");
    }

    private void OnOpenPhoto()
    {
        RalratoManager.Init.PickImage(256, new Action<string>((path)=>
        {
            try
            {
                // An empty path means no image was chosen, so nothing is uploaded.
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                string url = ConfigInfo.URL(ConfigInfo.UploadImage) + "&customerId=" + ConfigInfo.GetCustomerId();
                WWWForm form = new WWWForm();
                Debug.Log("url:" + url);
                Debug.Log("path:" + path);

                // ReadAllBytes throws for a missing file, and the catch below logs it.
                byte[] pngData = System.IO.File.ReadAllBytes(path);
                Debug.Log("image size:" + pngData.Length);
                string file_name = string.Empty;

                // Only a path ending in jpg gets a JPEG name; every other file is sent under a png
                // name.
                if (path.EndsWith("jpg"))
                {
                    file_name = "userpic.jpg";
                }
                else
                {
                    file_name = "userpic.png";
                }
                if (System.IO.File.Exists(path))
                {
                    form.AddBinaryData("userpic", pngData, file_name, "multipart/form-data");
                }

                // Success and failure are reported back to the account page, and the failure text
                // is escaped for the JavaScript string.
                StartCoroutine(ServerManager.SendPost(url, "userpic", form, delegate ()
                {
                    LoadJavascript("window.Account.OnAvatarSuccess();");
                }, delegate (string msg)
                {
                    LoadJavascript("window.Account.OnAvatarFail('" + EscapeJavascript(msg) + "');");
                }));
            }
            catch (Exception e)
            {
                Debug.Log("ex:" + e.Message);
            }
        
        }), delegate ()
        {
        });
    }

    private void OnSignOut()
    {
        Debug.Log("OnSignOut");
        // Signing out stores an empty customer id rather than deleting the key.
        PlayerPrefs.SetString(ConfigInfo.customerId, string.Empty);
    }

    private void OnLogin(string args)
    {
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(DecryptBase64(args)));
        Debug.Log("onlogin:" + jsonData.ToJson());

        string userId = jsonData["id"].ToString();
        // An empty id leaves any stored customer id unchanged.
        if (!string.IsNullOrEmpty(userId))
        {
            PlayerPrefs.SetString(ConfigInfo.customerId, userId);
        }
    }

    private void OpenModelViewerPage(string message)
    {
        try
        {
            RalratoManager.Init.Model3DCamera.SetActive(true);

            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(DecryptBase64(message)));

            Debug.Log("modeview:" + jsonData.ToJson());
            SetConfigInfo(jsonData);

            Debug.Log(jsonData["isEnshrine"].ToString());
            UIModelViewPanel.goodsLogoUrl =  jsonData["logo"].ToString();
            UIManager.Instance.PushPanel(UIPanelType.UIModelViewPanel);
            // Broadcast after the panel is pushed, carrying id, goods name and the isEnshrine
            // value as strings.
            Messenger.Broadcast<string, string, string>(EventCMD.sendModelJson, jsonData["id"].ToString(), jsonData["goodsName"].ToString(), jsonData["isEnshrine"].ToString());
        }
        catch (Exception ex)
        {
            Debug.Log("ex:" + ex.Message);
        }
    }

    private void OpenHouseType(string message)
    {
        try
        {
            RalratoManager.Init.Model3DCamera.SetActive(true);

            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(DecryptBase64(message)));

            Debug.Log("modeview:" + jsonData.ToJson());
            SetConfigInfo(jsonData);

            UIModelViewPanel.goodsLogoUrl = jsonData["logo"].ToString();
            UIManager.Instance.PushPanel(UIPanelType.UIModelViewPanel);
            // Unlike the model path, the third argument here is always the string false.
            Messenger.Broadcast<string, string, string>(EventCMD.sendModelJson, jsonData["id"].ToString(), jsonData["houseTypeName"].ToString(), "false");
        }
        catch (Exception ex)
        {
            Debug.Log("ex:" + ex.Message);
        }
    }

    private string DecryptBase64(string msg)
    {
        byte[] bytes = Convert.FromBase64String(msg);
        // After Base64 and UTF-8 decoding, bare null values in objects or arrays become two single
        // quotes, so {"a":null,"b":[null]} becomes {"a":'',"b":['']}. Invalid Base64 throws
        // FormatException to the caller.
        string str = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.GetEncoding("utf-8").GetString(bytes), @"(?<=[:\[,]\s*)null(?=\s*[,\]}])", "''");
        return str;
    }

    private string EscapeJavascript(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        // Backslashes are doubled first so the ones added for quotes and line breaks are not
        // doubled again; it's becomes it\'s.
        return text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    private void SetConfigInfo(LitJson.JsonData json)
    {
        try
        {
            ConfigInfo.lang = json["lang"].ToString();

            // Only the short code zh is mapped to zh-CN and Chinese; any other value keeps its
            // text but selects English. An exception partway is logged and leaves the later fields
            // unchanged.
            if (ConfigInfo.lang.Equals("zh"))
            {
                ConfigInfo.lang = "zh-CN";

                LocalizationManager.GetInstance.SetLanguage(languageType.Chinese);
            }
            else
            {
                LocalizationManager.GetInstance.SetLanguage(languageType.English);
            }

            ConfigInfo.companyId = json["companyId"].ToString();
            ConfigInfo.country = json["country"].ToString();
            ConfigInfo.sign = json["sign"].ToString();
        }
        catch (Exception e)
        {
            Debug.Log("setconfiginfo:" + e.Message);
        }
    }
    public void LoadJavascript(string javascript="")
    {
        // Does nothing for an empty script or when no web view was found, and the script result is
        // not awaited.
        if (!string.IsNullOrEmpty(javascript) && m_Webview != null)
        {
            m_Webview.EvaluateJavaScript(javascript, null);
        }
    }
     
    private void OnLoadComplete()
    {
        Debug.Log("OnLoadComplete");

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The native status bar call is made only on iPhone players.
            SetIOSStatusBar._Show();
        }
        m_LoadingCenter.SetActive(false);
        isLoadComplete = true;
        // The version reaches the page 3 seconds later through updateVersion, and the web view is
        // shown without a transition edge.
        StartCoroutine(updateVersion());
        StartCoroutine(RalratoManager.Init.appStatusBar.startup());
        if (m_Webview != null)
        {
            m_Webview.Show(false, UniWebViewTransitionEdge.None, 0.4f,null);
        }
        Debug.Log("m_webview.Show();");        
    }

    private IEnumerator updateVersion()
    {
        yield return new WaitForSeconds(3);
        LoadJavascript("window.Home.getVersion('" + Application.version + "');");
    }

    void Update()
    {
        // Clears the back-press window 2 seconds after the first press.
        if (IsTiming && (Time.time - CountDown > 2))
        {
            CountDown = 0;
            IsTiming = false;
        }


        // The countdown waits while another panel, such as the advert's own, is on top of this one.
        if (m_LoadingCenter != null && CountdownText != null && GetComponent<CanvasGroup>().interactable)
        {
            // Shows whole seconds left, so 5.7 displays as 5. Once the value drops below 0, the
            // next frame completes loading unless loading already completed.
            if (skipTime >= 0)
            {
                skipTime -= Time.deltaTime;
                CountdownText.text = "跳过(" + (int)skipTime + "S)";
            }
            else if(!isLoadComplete)
            {
                CountdownText.text = "跳过";
                skipTime = 0;
                OnLoadComplete();
            }
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        if (m_Webview != null)
        {
            StartCoroutine(RalratoManager.Init.appStatusBar.startup());
            Debug.Log("webview enter............");
            // The web view is shown only after loading completed, so re-entering during the splash
            // keeps it hidden.
            if (isLoadComplete)
            {
                m_Webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
            }

            // A pending QR scan result is sent to the page once and then cleared.
            if (!string.IsNullOrEmpty(RalratoManager.Init.QrcodeScannerMsg))
            {
                OnSendQRCode(RalratoManager.Init.QrcodeScannerMsg);
                RalratoManager.Init.QrcodeScannerMsg = string.Empty;
            }
        }
    }

    public override void OnPause()
    {
        base.OnPause();

        if (m_Webview != null)
        {
            // Hidden while another panel covers this one; OnEnter shows it again.
            m_Webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        }
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnExit()
    {
        base.OnExit();

        if (m_Webview != null)
        {
            m_Webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        }
    }
}
