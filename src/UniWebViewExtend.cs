/*
 * Runs a page that hosts a UniWebView and bridges it to native app features. Awake subscribes to
 * the web view's events, and Start loads either m_Site or the home URL with start parameters. When
 * a page starts loading, the loading panel is shown; when it finishes, the panel is hidden, the
 * web view is shown, location is started and the status bar is enabled later. The page calls back
 * through messages whose Path picks an action: opening a native page, logging in, sharing,
 * clearing or measuring the cache, switching language or dialing. Results go back through
 * LoadJavascript, which evaluates calls on window objects in the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class UniWebViewExtend : BasePage
{
    /// <summary>
    /// SiteName
    /// </summary>
    public string m_Site;
    /// <summary>
    /// TitleName
    /// </summary>
    public string m_Title;
    /// <summary>
    /// Found by type in Awake, shown by OnStartPage and hidden in OnLoadComplete; both handlers
    /// expect such a panel to exist in the scene.
    /// </summary>
    protected LoadingPanel m_LoadingCenter = null;
    /// <summary>
    /// 记录界面是否加载完成
    /// </summary>
    bool isLoadComplete = false;
    /// <summary>
    /// 倒计时
    /// </summary>
    public float CountDown = 0f;
    /// <summary>
    /// Set together with CountDown by the first back press. Update clears both once more than 2
    /// seconds have passed, which ends the window in which a second press quits.
    /// </summary>
    bool IsTiming = false;

    /// <summary>
    /// Fetched in Start, so it is unset before then. It is re-laid out on return to portrait,
    /// enabled three seconds after load and hidden before the landscape DIY page opens.
    /// </summary>
    AppStatusBar _appStatusBar;
    /// <summary>
    /// Webview
    /// </summary>
    [HideInInspector]
    public UniWebView m_Webview = null;

    /// <summary>
    /// Re-runs the status bar's Start when the web view reports portrait; other orientations are
    /// only logged.
    /// </summary>
    private void M_Webview_OnOrientationChanged(UniWebView webView, ScreenOrientation orientation)
    {
        Debug.Log("M_Webview_OnOrientationChanged:" + orientation);
        if (orientation == ScreenOrientation.Portrait)
        {
            _appStatusBar.Start();
            Debug.Log("width:" + Screen.width + " height:" + Screen.height);
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Handlers are attached only when a UniWebView sits on the same object. OnDestroy detaches
        // the same seven, so both lists must change together.
        m_Webview = gameObject.GetComponent<UniWebView>();
        if (m_Webview != null)
        {
            m_Webview.OnPageStarted += OnStartPage;
            m_Webview.OnPageFinished += OnFinishedPage;
            m_Webview.OnPageErrorReceived += OnErrorPage;
            m_Webview.OnMessageReceived += OnReceivedMessage;
            m_Webview.OnKeyCodeReceived += OnReceivedKeyCode;
            m_Webview.OnShouldClose += OnClosePage;

            m_Webview.OnOrientationChanged += M_Webview_OnOrientationChanged;
        }
        // The loading panel is looked up here, before Start triggers the first load, so
        // OnStartPage can use it.
        m_LoadingCenter = FindObjectOfType<LoadingPanel>();
    }

    public override void Start()
    {
        base.Start();

        _appStatusBar = GetComponent<AppStatusBar>();
        if (m_Webview != null)
        {
            // An empty m_Site loads CoreConfig.HomeUrl, then '?' and the query from getStartParam,
            // e.g. HomeUrl?HomeUrl=...&ModelUrl=.... A set m_Site is loaded as given, without
            // parameters.
            m_Webview.Load(string.IsNullOrEmpty(m_Site) ? CoreConfig.HomeUrl + "?" + getStartParam() : m_Site);
        }
    }


    public override void OnEnable()
    {
        base.OnEnable();
        if (m_Webview != null)
        {
            // Before the first page finishes, showing is left to OnLoadComplete. After that,
            // enabling and disabling the page shows and hides the view with fade off and no
            // transition edge.
            if (isLoadComplete)
            {
                m_Webview.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            }
        }
        Debug.Log("uniwebview onenable");
    }

    /// <summary>
    /// 关闭页面
    /// </summary>
    /// <param name="webView"></param>
    private bool OnClosePage(UniWebView webView)
    {
        Debug.Log("onClosepage..");
        // Quit is requested before false is returned to the web view's close request.
        Application.Quit();
        return false;
    }
    /// <summary>
    /// 监听页返回键
    /// </summary>
    /// <param name="webView"></param>
    /// <param name="keyCode"></param>
    private void OnReceivedKeyCode(UniWebView webView, int keyCode)
    {
        Debug.Log("onreceivedKeyCode:" + keyCode);
        // Trace: a press at Time.time 10 stores 10 and forwards the back action to the page, and
        // another press at 11 quits. Once Update has cleared CountDown after 12, the next press
        // counts as a first press again.
        if (keyCode == 4)//返回
        {
            if (CountDown == 0)
            {
                CountDown = Time.time;
                IsTiming = true;
                this.OnBackClick();
            }
            else
            {
                Application.Quit();
            }
        }
    }
    public override void OnBackClick()
    {
        // Back handling is delegated to the page's own window.APP.OnBackClick; nothing happens
        // natively here.
        this.LoadJavascript("window.APP.OnBackClick();");
    }
    public override void OnDisable()
    {
        base.OnDisable();
        if (m_Webview != null)
        {
            if (isLoadComplete)
            {
                m_Webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
            }
        }

        Debug.Log("uniwebview OnDisable");
    }

    /// <summary>
    /// 销毁
    /// </summary>
    void OnDestroy()
    {
        if (m_Webview != null)
        {
            // Mirrors Awake's subscriptions. Clearing m_Webview afterwards makes LoadJavascript
            // and the other null checks skip any late calls.
            m_Webview.OnPageStarted -= OnStartPage;
            m_Webview.OnPageFinished -= OnFinishedPage;
            m_Webview.OnPageErrorReceived -= OnErrorPage;
            m_Webview.OnMessageReceived -= OnReceivedMessage;
            m_Webview.OnKeyCodeReceived -= OnReceivedKeyCode;
            m_Webview.OnShouldClose -= OnClosePage;

            m_Webview.OnOrientationChanged -= M_Webview_OnOrientationChanged;
            m_Webview = null;
        }
    }


    public override void Update()
    {
        if (IsTiming)
        {
            if (Time.time - CountDown > 2.0f)
            {
                CountDown = 0f;
                IsTiming = false;
            }
        }
        base.Update();
    }

    /// <summary>
    /// 开始加载
    /// </summary>
    /// <param name="webView"></param>
    /// <param name="url"></param>
    void OnStartPage(UniWebView webView, string url)
    {
        // Runs for every navigation start, not just the first, so each load shows the panel until
        // OnFinishedPage hides it.
        m_LoadingCenter.gameObject.SetActive(true);
    }
    /// <summary>
    /// 加载完成
    /// </summary>
    /// <param name="webView"></param>
    /// <param name="statusCode"></param>
    /// <param name="url"></param>
    void OnFinishedPage(UniWebView webView, int statusCode, string url)
    {
        // The full-screen rect is only logged. statusCode and url are ignored, so any finished
        // load, whatever its status, goes through OnLoadComplete.
        Rect insets = new Rect(0, 0, Screen.width, Screen.height);

        Debug.Log("rect:" + insets);

        this.OnLoadComplete();
    }

    /// <summary>
    /// 设置经纬度
    /// </summary>
    private void OnSetLocation()
    {
        LocationAPI api = MixUIManager.GetOne().getLocationAPI();
        // Assigning rather than adding replaces any earlier callback on the LocationAPI, so
        // repeated loads leave a single handler.
        api.OnLocatedDone = delegate (bool isSuccess)
        {
            if (isSuccess)
            {
                ConfigInfo configInfo = CoreConfig.GetOne().V;

                // An 'unknow' city is replaced in the shared config itself, not only in the
                // script, before the three values are passed to window.Home as quoted strings.
                if (configInfo.City.Equals("unknow"))
                {
                    configInfo.City = "未知";
                }
                LoadJavascript("window.Home.setCity('" + configInfo.City + "');");
                LoadJavascript("window.Home.setLongitude('" + configInfo.Longitude + "');");
                LoadJavascript("window.Home.setLatitude('" + configInfo.Latitude + "');");
            }
        };

        // Location starts after the callback is set. The status bar coroutine starts right away,
        // whether or not location succeeds.
        api.StartLocation();

        //启动状态栏
        StartCoroutine(ShowStartusBar());
    }

    private void OnSetCacheSize()
    {
        string currentDataPath = Application.persistentDataPath;

        // Total of the torvatix folder plus every Unity Caching cache.
        long cacheSize = GetDirectoryLength(currentDataPath + "/torvatix");
        //获取缓存
        for (int i = 0, max = Caching.cacheCount; i < max; i++)
        {
            // spaceOccupied is counted in bytes, like GetDirectoryLength, so the sum can be
            // formatted directly.
            cacheSize += Caching.GetCacheAt(i).spaceOccupied;
        }

        // e.g. 1,572,864 bytes gives 1536 KB, then 1.5 MB, rounded to 2, so the page receives
        // '2MB'.
        string sizeText = HumanReadableFilesize(cacheSize);

        LoadJavascript("window.Meset.setSize('" + sizeText + "');");
    }

    IEnumerator ShowStartusBar()
    {
        // The delay counts from OnSetLocation, which runs after each finished page load, so each
        // load schedules another enable.
        yield return new WaitForSeconds(3);
        _appStatusBar.enabled = true;
    }
    /// <summary>
    /// 错误
    /// </summary>
    /// <param name="webView"></param>
    /// <param name="errorCode"></param>
    /// <param name="errorMessage"></param>
    void OnErrorPage(UniWebView webView, int errorCode, string errorMessage)
    {

    }

    /// <summary>
    /// 监听接受信息
    /// </summary>
    /// <param name="webView"></param>
    /// <param name="message"></param>
    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        string path = message.Path;
        Debug.LogError("msg:" + path);

        // Path selects the action, and unknown paths are ignored. Each Args lookup uses the
        // indexer, so the named key must be present; share's data is the only optional key and
        // defaults to an empty string.
        if (path.Equals("match"))
        {
            this.OpenDiyViewerPage();
        }
        else if (path.Equals("scan"))
        {
            this.OpenScanViewerPage();
        }
        else if (path.Equals("model") || path.Equals("unit"))//根据模型对象进入模型详情页
        {
            // 'model' and 'unit' share one handler. json carries base64-encoded UTF-8 JSON, which
            // OpenModelViewerPage decodes.
            string json = message.Args["json"];
            this.OpenModelViewerPage(json);
        }
        else if (path.Equals("login"))
        {
            string json = message.Args["data"];
            this.OnLogin(json);
        }
        else if (path.Equals("logout"))
        {
            this.OnLogOut();
        }
        else if (path.Equals("share"))
        {
            string type = message.Args["type"];
            string name = message.Args["name"];
            string url = message.Args["url"];

            this.OnShare(type, name, url, message.Args.ContainsKey("data") ? message.Args["data"] : "");
        }
        else if (path.Equals("photo"))
        {
            this.OnOpenPhoto();
        }
        else if (path.Equals("clear"))
        {
            this.OnClearCache();
        }
        else if (path.Equals("lang"))
        {
            string lang = message.Args["name"];
            this.OnSetlanguage(lang);
        }
        else if (path.Equals("contact"))
        {
            string phone = message.Args["phone"];
            this.OnCallPhone(phone);
        }
        else if (path.Equals("meset"))
        {
            this.OnSetCacheSize();
        }
    }

    private void OnCallPhone(string message)
    {
        // A '+' is prefixed, so the page sends the number without it. The number is dialed only on
        // Android and iOS; elsewhere it is just logged.
        message = "+" + message;
        Debug.Log("phone:" + message);
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            MixUIManager.GetOne().OpenPhoneCall(message);
        }
    }

    private void OnSetlanguage(string message)
    {
        // Only 'us-en' selects English; any other value, including unknown codes, selects Chinese.
        if (message.Equals("us-en"))
        {
            CoreConfig.GetOne().SetLang(MultiLang.LangType.ENGLISH);
        }
        else
        {
            CoreConfig.GetOne().SetLang(MultiLang.LangType.CHINESE);
        }

        // Every language package URL is requested again after the switch, using the config's
        // coroutine event.
        foreach (string url in CoreConfig.GetOne().V.m_LangPackages)
        {
            MultiLang.requestWebLangInfo(url, CoreConfig.GetOne().V.Coroutine_Event);
        }
    }

    private void OnClearCache()
    {
        // Clears the Unity, web view and cookie caches, then five torvatix subfolders. Other files
        // under torvatix remain, so the reported size may not drop to zero.
        Caching.ClearCache();
        // The web view cache and cookies are cleared only when a web view is attached.
        if (m_Webview != null)
        {
            m_Webview.CleanCache();
            UniWebView.ClearCookies();
        }

        string currentDataPath = Application.persistentDataPath;
        if (Directory.Exists(currentDataPath + "/torvatix/caches/"))
        {
            Directory.Delete(currentDataPath + "/torvatix/caches/", true);
        }
        if (Directory.Exists(currentDataPath + "/torvatix/diy/"))
        {
            Directory.Delete(currentDataPath + "/torvatix/diy/", true);
        }
        if (Directory.Exists(currentDataPath + "/torvatix/singar/"))
        {
            Directory.Delete(currentDataPath + "/torvatix/singar/", true);
        }
        if (Directory.Exists(currentDataPath + "/torvatix/img/"))
        {
            Directory.Delete(currentDataPath + "/torvatix/img/", true);
        }
        if (Directory.Exists(currentDataPath + "/torvatix/rec/"))
        {
            Directory.Delete(currentDataPath + "/torvatix/rec/", true);
        }

        // Loaded models are dropped after their files are deleted. The toast is sent last, after
        // every other step has run.
        CoreConfig.GetOne().ClearLoadedModels();

        this.LoadJavascript("window.APP.ShowToast('数据清除完成!');");
    }

    private void OnOpenPhoto()
    {
        NativeHandle handle = new NativeHandle();
        // Passes this object's name and the callback method's name with the file name photo.png;
        // OnAvaterCallBack later reads photo.png from persistentDataPath.
        handle.SettingAvaterFormMobile(this.name, "OnAvaterCallBack", "photo.png");
    }

    private void OnShare(string type, string strName, string URL, string data = "")
    {
        if (type == "app")
        {
            // App shares join the instance config's HomeUrl with the path the page gives, while
            // webpage shares below build their link from CoreConfig.HomeUrl.
            string url = CoreConfig.GetOne().V.HomeUrl + URL;
            Debug.Log("type:" + type + "\nurl:" + url + "\nname:" + strName);

            //进行分享链接操作
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                MixUIManager.GetOne().ShareToAppByName(strName, "下载名家景选APP查看更多炫酷功能！", "下载名家景选APP查看更多炫酷功能！", "下载名家景选APP查看更多炫酷功能！", url, url, url, CoreConfig.GetOne().V.Site, 2);
            }
        }
        else if (type == "webpage")
        {
            // data is base64 of UTF-8 JSON describing an item. Its first image URL is used for
            // both image arguments, and the link is built from the item id plus the common API
            // parameters.
            byte[] decbuff = Convert.FromBase64String(data);
            string res = System.Text.Encoding.GetEncoding("utf-8").GetString(decbuff);

            JsonData itemData = LitJson.JsonMapper.ToObject(new JsonReader(res));

            ItemInfo item = new ItemInfo(itemData);

            MixUIManager.GetOne().ShowShareDialog(item.title, MultiLang.text("share/webpage"), item.desc, item.image_urls[0], item.image_urls[0], CoreConfig.HomeUrl + "/app/share?id=" + item.id + CoreConfig.GetOne().ApiCommonParams(), CoreConfig.GetOne().V.Site, 4);
        }
        else if (type == "text")
        {

        }
    }

    /// <summary>
    /// Logging out stores an empty LoginData in place of the current one.
    /// </summary>
    void OnLogOut()
    {
        //更新登陆状态
        CoreConfig.GetOne().UpdateLoginInfo(new LoginData(), null);
    }
    void OnLogin(string message)
    {
        // message is base64 of UTF-8 JSON. It is decoded, parsed by LitJson and wrapped in
        // LoginData before the shared login state is updated.
        byte[] decbuff = Convert.FromBase64String(message);
        string res = System.Text.Encoding.GetEncoding("utf-8").GetString(decbuff);
        JsonData jsonData = LitJson.JsonMapper.ToObject(new JsonReader(res));
        Debug.Log("json: login data received");
        LoginData loginData = new LoginData(jsonData);

        Debug.LogError("token: received");
        //更新登陆状态
        CoreConfig.GetOne().UpdateLoginInfo(loginData, null);
    }

    void OpenModelViewerPage(string message)
    {
        byte[] decbuff = Convert.FromBase64String(message);
        string res = System.Text.Encoding.GetEncoding("utf-8").GetString(decbuff);

        JsonData itemData = LitJson.JsonMapper.ToObject(new JsonReader(res));

        ItemInfo item = new ItemInfo(itemData);

        // The page is created from the ModelViewPage template and gets its item through
        // SetItemInfo before PushPage runs.
        ModelViewerPage view = MixGoSDKMain.GetOne().NewPage(MixGoSDKMain.GetOne().ModelViewPage) as ModelViewerPage;
        view.SetItemInfo(item);
        MixGoSDKMain.GetOne().PushPage(view);
    }

    void OpenScanViewerPage()
    {
        MixGoSDKMain.GetOne().PushPage(MixGoSDKMain.GetOne().ScanViewPage);
    }

    void OpenDiyViewerPage()
    {
        Debug.Log("xxxxx:" + MultiLang.text("tips/arcore-not-support"));

        // The compatibility check runs as a coroutine on this page, using the ARManagerCtrl found
        // in the scene, and reports its result to HandleAction.
        StartCoroutine(FindObjectOfType<ARManagerCtrl>().CheckCompatibility(HandleAction));
    }

    private void HandleAction(bool isSupport)
    {
        if (isSupport == true)
        {
            // On a supported device, the status bar is hidden and the screen switches to landscape
            // before the DIY page is pushed. Otherwise a localized toast is shown.
            _appStatusBar.Hide();
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            MixUIManager.GetOne().PushPage(PageTag.DiyViewerPage);
        }
        else
        {
            MixGoSDKMain.GetOne()._ShowAndroidToastMessage(MultiLang.text("tips/arcore-not-support"));
        }
    }

    /// <summary>
    /// 给网页发送消息
    /// </summary>
    /// <param name="javascript"></param>
    public void LoadJavascript(string javascript = "")
    {
        // Empty scripts are skipped, and so is every call when no web view is attached. The result
        // of the evaluation is not read.
        if (!string.IsNullOrEmpty(javascript) && m_Webview != null)
        {
            m_Webview.EvaluateJavaScript(javascript, null);
        }

    }

    public string getStartParam()
    {
        // Builds the query without a leading '?', which Start adds: 'HomeUrl=' comes first, then
        // each further pair prefixed by '&' in this fixed order, with values appended as they are.
        string res = string.Empty;

        res += "HomeUrl=" + CoreConfig.GetOne().V.HomeUrl;
        res += "&ModelUrl=" + CoreConfig.GetOne().V.ModelUrl;
        res += "&Site=" + CoreConfig.GetOne().V.Site;
        res += "&Project=" + CoreConfig.GetOne().V.Project;
        res += "&Version=" + CoreConfig.GetOne().V.Version;
        res += "&APIVersion=" + CoreConfig.GetOne().V.APIVersion;
        res += "&SDKVersion=" + MixUIManager.GetOne().SDK_VERSION;
        res += "&CompanyDir=" + CoreConfig.GetOne().V.CompanyDir;
        res += "&UserDir=" + CoreConfig.GetOne().V.UserDir;
        res += "&Country=" + CoreConfig.GetOne().V.Country;
        res += "&City=" + CoreConfig.GetOne().V.City;
        res += "&Location=" + CoreConfig.GetOne().V.Location;
        res += "&SerialNb=" + CoreConfig.GetOne().V.SerialNb;
        res += "&Language=" + CoreConfig.GetOne().GetLangName();
        res += "&IP=" + CoreConfig.GetOne().V.IP;
        res += "&Platform=" + CoreConfig.GetOne().V.Platform;
        res += "&Siz=" + CoreConfig.GetScreenSize();
        res += "&ConfigMagic=" + CoreConfig.GetOne().V.ConfigMagic;

        return res;
    }

    public long GetDirectoryLength(string dirPath)
    {
        //判断给定的路径是否存在,如果不存在则退出
        if (!Directory.Exists(dirPath))
            return 0;
        // Recursion: a folder's size is its own files plus each subfolder's total, so files at any
        // depth count; a missing path gives 0.
        long len = 0;

        //定义一个DirectoryInfo对象
        DirectoryInfo di = new DirectoryInfo(dirPath);

        //通过GetFiles方法,获取di目录中的所有文件的大小
        foreach (FileInfo fi in di.GetFiles())
        {
            len += fi.Length;
        }

        //获取di中所有的文件夹,并存到一个新的对象数组中,以进行递归
        DirectoryInfo[] dis = di.GetDirectories();
        if (dis.Length > 0)
        {
            for (int i = 0; i < dis.Length; i++)
            {
                len += GetDirectoryLength(dis[i].FullName);
            }
        }
        return len;
    }

    public string HumanReadableFilesize(double size)
    {
        string[] units = new string[] { "B", "KB", "MB", "GB", "TB", "PB" };
        double mod = 1024.0;
        int i = 0;
        // Divides by 1024 and moves to the next unit while the value is at least 1024; e.g. 1023
        // stays '1023B' and 2048 becomes '2KB'.
        while (size >= mod)
        {
            size /= mod;
            i++;
        }
        // Math.Round rounds halves to even, so 1.5 gives 2 and 2.5 also gives 2; no decimals are
        // kept.
        return Math.Round(size) + units[i];
    }

    private void OnAvaterCallBack(string strResult)
    {
        // strResult is matched against the enum member names; a value that matches none does
        // nothing.
        if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Success.ToString()))
        {
            // 发送网络请求
            string headUrl = CoreConfig.HomeUrl + "/app/api/updateprofile?p=1" + CoreConfig.GetOne().ApiCommonParams();
            WWWForm wForm = new WWWForm();
            string path = Application.persistentDataPath + "/photo.png";
            // If photo.png is absent, the form is still posted, only without the userpic field.
            if (File.Exists(path))
            {
                wForm.AddBinaryData("userpic", File.ReadAllBytes(path), "userpic.png");
            }
            // Success calls window.Account.OnAvatarSuccess, and failure passes the request's error
            // text to OnAvatarFail; no progress callback is given.
            StartCoroutine(
                SendPost(headUrl, "userpic", wForm,
                (name, msg) =>
                {
                    this.LoadJavascript("window.Account.OnAvatarSuccess();");
                }
            ,
            null,
            (name, msg) =>
            {
                this.LoadJavascript("window.Account.OnAvatarFail('" + msg + "');");
            }
            ));
        }
        else if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Cancel.ToString()))
        {
            this.LoadJavascript("window.Account.OnAvatarFail('cancel');");
        }
        else if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Failed.ToString()))
        {
            this.LoadJavascript("window.Account.OnAvatarFail('fail');");
        }

    }

    IEnumerator SendPost(string _url, string name, WWWForm _wForm, Action<string, string> onSuccess, Action<string, float> onUpdate, Action<string, string> onFail)
    {
        Debug.Log("sendurl:" + _url);
        WWW postData = new WWW(_url, _wForm);
        // Waits until the request completes. A non-null error goes to onFail, otherwise onSuccess
        // gets the response text, and either callback may be null. The request is disposed on both
        // paths.
        yield return postData;
        if (postData.error != null)
        {
            Debug.LogError("Error:" + postData.error);
            if (onFail != null)
            {
                onFail(name, postData.error);
            }
        }
        else
        {
            Debug.Log("Return:" + postData.text);
            if (onSuccess != null)
                onSuccess(name, postData.text);
        }
        postData.Dispose();
        postData = null;
    }

    private void OnLoadComplete()
    {
        Debug.Log("OnLoadComplete");
        m_LoadingCenter.gameObject.SetActive(false);
        // The flag lets later OnEnable and OnDisable calls show and hide the view. Location setup
        // follows on every finished load.
        isLoadComplete = true;
        if (m_Webview != null)
        {
            m_Webview.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
        Debug.Log("m_webview.Show();");
        this.OnSetLocation();
    }
}
