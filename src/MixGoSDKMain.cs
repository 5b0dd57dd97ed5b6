using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Loader;
using LitJson;

//主体视图
public class MixGoSDKMain : PagesManager
{
	public string TestModel = "656c4a50929241bf91954deb12af5840";
	
	//Boolean
	public bool ISDEBUG = true;
	public bool ISDLLDEBUG = true;
	public bool ISLANGDEBUG = true;
	public int DEBUGLEVEL = 0;
	public int APIVERSION = 3;
	public int MODELAPIVERSION = 3;
	public int MODELVERSION = 2;
	public string CONFIG_MAGIC = "BRIVEBEX_20170417_1";
	public string HOME_URL = "http://www.home.example";
	public string MODEL_URL = "http://www.models.example";
	public string VERSION = "60";
	public string PROJECT = "mixgo";
	public string SITE = "default";
	public string COMPANY = "mixgo";
	public string USERDIR = "public";
	
	public Color ActiveColor;
	public Color NegtiveColor;
	public Color TitleColor;
	public Color DisableColor;
	
	protected CoreConfig m_Config;
	protected bool isARKitDone = false, isARkitSupport = true;
	
	//设置timestamp
	protected float m_GameTime = 0;
	
	protected bool isARInit = false;
	protected bool isPause = false, isFocus = false, isPauseGame = false, isGamePaused = false;
	
	public List<string> LANGPACKAGES = new List<string>(){ "sdk", "mixgo" };
	
	//被打开的TAG
	public List<string> OPENEDTAG = new List<string> { "MixUIManager", "DownloadUser", "DIYViewerPage" , "DatabasePage" };

	public DatabasePage DatabaseConfig = null;
	
	protected GameObject m_GroundConfig = null;
	protected System.Action onVuforiaInited, onVuforiaStarted;
	
	public System.Action onSMSSuccessCallback, onSMSFailCallback;
	
	public Camera ARCamera = null;
	public GameObject MainObjRoot = null;
	public GameObject TargetGround = null;
	public GameObject TargetOutline = null;
	public GameObject TargetSucker = null;
	public GameObject GlobalSunlight = null;
	public OpCaptureImage MainCapture = null;

	public cn.sharesdk.unity3d.ShareSDK ShareSDK = null;
	
	private ARSessionController m_ARSessionController = null;
	public ARSessionController _ARSessionController
	{
		get { return m_ARSessionController; }
		set { m_ARSessionController = value; }
	}
	
	private ARCoreController m_ARCoreController = null;
	public ARCoreController _ARCoreController
	{
		get { return m_ARCoreController; }
		set{m_ARCoreController = value;}
	}
	
	//首页物体
	public PageTag MainViewPage = PageTag.ModelViewerPage;
	public PageTag LoginViewPage = PageTag.LoginPage;//login
	public PageTag RegisterViewPage = PageTag.RegisterPage;//register
	public PageTag RecoverViewPage = PageTag.RecoveryPage;
	public PageTag RecoverNextViewPage = PageTag.RecoveryNextPage;
	
	public PageTag ModelViewPage = PageTag.ModelViewerPage;
	public PageTag ScanViewPage = PageTag.ScanViewerPage;
	public PageTag DiyViewPage = PageTag.DiyViewerPage;
	
	public PageTag StartAdvViewPage = PageTag.StartAdvPage;
	public PageTag ConfirmViewDialog = PageTag.ConfirmDialog;
	public PageTag MessageViewDialog = PageTag.MessageDialog;
	public PageTag RecViewDialog = PageTag.RecDialog;
	public PageTag SnapViewDialog = PageTag.SnapDialog;
	public PageTag WebViewPage = PageTag.WebPage;	

	public static MixGoSDKMain GetOne()
	{
		if (mInstance == null) {
			mInstance = GameObject.FindObjectOfType (typeof(MixGoSDKMain)) as MixGoSDKMain;
		}
		return (MixGoSDKMain)mInstance;
	}

	public Camera getARCamera()
	{
		return this.ARCamera;
	}
	
	public virtual void OnEnabled()
	{
		isPause = false;
		isFocus = false;
		isPauseGame = false;
	}
	
	public override void Start ()
	{
		base.Start ();
		
		StartAPP ();

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Invoke("DelayInit", 0.5f);
        }
    }

    // Update is called once per frame
    public override void Update () {
		base.Update ();
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
	
	public override void OnBack()
	{
		base.OnBack ();
	}
	
	public virtual void OnApplicationPause(bool hasFocus)
	{
		if (!isPause)
		{
			if (isPauseGame)
			{
				isPauseGame = false;
				isGamePaused = true;
				
				BasePage topPage = this.getTopPage();
				if (topPage != null)
				{
					topPage.OnSetBackground();
				}
			}
		}
		else
		{
			isFocus = true;
		}
		isPause = true;
	}
	
	
	public virtual void OnApplicationFocus(bool pauseStatus)
	{
		if (isFocus)
		{
			isPause = false;
			isFocus = false;
			if (isGamePaused)
			{
				isGamePaused = false;
				BasePage topPage = this.getTopPage();
				if (topPage != null)
				{
					topPage.OnSetFront();
				}
			}
		}
		
		if (isPause)
		{
			isFocus = true;
		}
	}
	
	public virtual void OnApplicationQuit()
	{
		isPause = false;
		isFocus = false;
		
		if (isPauseGame)
		{
			isPauseGame = false;
		}
	}
	
	public virtual void DelayInit()
	{
		InitAR(() => {
			UnInitAR(null);
		});
	}
	
	public virtual void StartAPP()
	{
        Debug.Log("MixGoAR StartAPP()");
        MixDebug.Log("MixUIManager Start()");

        ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
        ApplicationChrome.navigationBarState = ApplicationChrome.States.Hidden;
		
		MainCapture = GetComponent<OpCaptureImage> ();


        MainCanvas.gameObject.SetActive(true);

        MixDebug.Log("MixUIManager Start()---->ssdk");
		ShareSDK = this.GetComponent<cn.sharesdk.unity3d.ShareSDK> ();
        ShareSDK.shareHandler = OnShareResultHandler;
        SetInitFlag(true);
        
      base.PushPage (PageTag.EmptyPage);
	}
	
	public virtual void InitConfig(string json = "")
	{
		Debug.Log ("MixGoAR : InitConfig()");

		MixDebug.isDebug = ISDEBUG;
		MixDebug.isDLLDebug = ISDLLDEBUG;
		MixDebug.isLangDebug = ISLANGDEBUG;
		MixDebug.logLevel = DEBUGLEVEL;
		MixDebug.OpendTags = OPENEDTAG;
		
		ConfigInfo configInfo = new ConfigInfo ();
		
		configInfo.ConfigMagic = CONFIG_MAGIC;
		configInfo.Version = VERSION;
		configInfo.APIVersion = APIVERSION;
		configInfo.ModelAPIVersion = MODELAPIVERSION;
        configInfo.ModelVersion = MODELVERSION;
		configInfo.Site = SITE;
		configInfo.Project = PROJECT;
		configInfo.CompanyDir = COMPANY;
		configInfo.UserDir = USERDIR;
		configInfo.HomeUrl = HOME_URL;
		configInfo.ModelUrl = MODEL_URL;
		configInfo.m_LangPackages = LANGPACKAGES;
		
		if (!string.IsNullOrEmpty (json)) {
			JsonData configData = JsonMapper.ToObject (new JsonReader(json));
			ConfigParamData paramData = new ConfigParamData (configData);
			
			MixDebug.isDebug = paramData.isDebug;
			MixDebug.isDLLDebug = paramData.isDllDebug;
			MixDebug.isLangDebug = paramData.isLangDebug;
			MixDebug.logLevel = paramData.DebugLevel;
			MixDebug.OpendTags = paramData.OpenedTags;
			
			configInfo.ConfigMagic = paramData.Config_Magic;
			configInfo.Version = paramData.Version;
			configInfo.APIVersion = paramData.APIVersion;
			configInfo.ModelAPIVersion = paramData.ModelAPIVersion;
            configInfo.ModelVersion = paramData.ModelVersion;
			configInfo.Site = paramData.Site;
			configInfo.Project = paramData.Project;
			configInfo.CompanyDir = paramData.Company;
			configInfo.UserDir = paramData.UserDir;
			configInfo.HomeUrl = paramData.Home_Url;
			configInfo.ModelUrl = paramData.Model_Url;
			configInfo.m_LangPackages = paramData.LangPackages;
		}
		configInfo.Coroutine_Event = (m, u, v) => { StartCoroutine(m(u,v)); };
		m_Config = CoreConfig.GetOne ();
		m_Config.InitConfig (configInfo);
	}
	
	public virtual void StartUI(string json = "")
	{
		Debug.Log ("MixGoAR : StartUI()");
		
		if (string.IsNullOrEmpty (json)) {
			base.PushPage (this.MainViewPage);
		} else {
			JsonData jsonData = JsonMapper.ToObject (new JsonReader(json));
			StartParamData paramData = new StartParamData(jsonData);
			
			if (paramData.type.Equals ("3d")) {
				ModelViewerPage page = this.NewPage(this.ModelViewPage) as ModelViewerPage;
				page.SetItemInfo(paramData.param);
				MixGoSDKMain.GetOne ().PushPage (page);
			} else if (paramData.type.Equals ("ar")) {
				DIYViewerPage page = this.NewPage(this.DiyViewPage) as DIYViewerPage;
				page.SetItemInfo(paramData.param, true);
				MixGoSDKMain.GetOne ().PushPage (page);
			} else if (paramData.type.Equals ("scan")) {
				ScanViewerPage page = this.NewPage(this.ScanViewPage) as ScanViewerPage;
				page.SetItemInfo(paramData.param);
				MixGoSDKMain.GetOne ().PushPage (page);
			}
		}
	}
	
	public void setTimeStamp(float stamp)
	{
		m_GameTime = stamp;
	}
	
	public float getTimeStamp()
	{
		return m_GameTime;
	}
	
	public Canvas GetMainCanvas()
	{
		return MainCanvas;
	}
	
	public void ShareToAppByName (string name, string title, string content, string comment, string thumbUrl, string imgurl, string url, string site, int stype)
	{
#if UNITY_ANDROID || UNITY_IOS
		//微信分享
		cn.sharesdk.unity3d.ShareContent shareContent = new cn.sharesdk.unity3d.ShareContent ();
		shareContent.SetAppButtonTitle (title);
		shareContent.SetImagePath (imgurl);
		shareContent.SetUrl (url);
		shareContent.SetComment (comment);
		shareContent.SetSite (site);
		shareContent.SetSiteUrl (CoreConfig.HomeUrl);
		if (name.Equals ("weixin") || name.Equals ("weixinline")) {
			cn.sharesdk.unity3d.ShareContent weixincontent = new cn.sharesdk.unity3d.ShareContent ();
			weixincontent.SetText (title);
			weixincontent.SetImageUrl (imgurl);
			weixincontent.SetShareType (stype);
			weixincontent.SetObjectID ("Weixin");
			
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChat, weixincontent);
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChatMoments, weixincontent);
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChatFavorites, weixincontent);

            if (name.Equals ("weixin")) {
                ShareSDK.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, weixincontent);
            } else {
				ShareSDK.ShowShareContentEditor (cn.sharesdk.unity3d.PlatformType.WeChatMoments, weixincontent);
            }
        } else if (name.Equals ("qq") || name.Equals ("qqzone")) {
			shareContent.SetShareType (stype);
			if (name.Equals ("qq")) ShareSDK.ShowShareContentEditor (cn.sharesdk.unity3d.PlatformType.QQ, shareContent);
            else ShareSDK.ShowShareContentEditor(cn.sharesdk.unity3d.PlatformType.QZone, shareContent);
        }
#endif
    }
	
	public void ShowShareDialog(string title, string content, string comment, string thumbUrl, string imgurl, string url, string site, int stype)
	{
		Debug.Log ("MixgoSDKMain:ShowShareDialog");
		Debug.Log ("title:" + title + " content:" + content + " comment: thumburl:" + thumbUrl + " imgurl:" + imgurl + " url:" + url + " site:" + site + " stype:" + stype);
		
		cn.sharesdk.unity3d.ShareContent shareContent = new cn.sharesdk.unity3d.ShareContent ();
		
		switch (stype) {
		case 1:
			
			shareContent.SetText (content);
			shareContent.SetTitle (title);
			shareContent.SetTitleUrl (url);
			shareContent.SetThumbImageUrl (thumbUrl);
			shareContent.SetImagePath (imgurl);
			shareContent.SetUrl (url);
			shareContent.SetComment (comment);
			shareContent.SetSite (site);
			shareContent.SetSiteUrl (CoreConfig.HomeUrl);
			break;
		case 2:
			shareContent.SetImagePath (imgurl);
			shareContent.SetUrl (url);
			shareContent.SetComment (comment);
			shareContent.SetSite (site);
			shareContent.SetSiteUrl (CoreConfig.HomeUrl);
			
			cn.sharesdk.unity3d.ShareContent weixincontent = new cn.sharesdk.unity3d.ShareContent ();
			weixincontent.SetText (title);
			weixincontent.SetImagePath (imgurl);
			weixincontent.SetShareType (2);
			weixincontent.SetObjectID ("Weixin");
			
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChat, weixincontent);
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChatMoments, weixincontent);
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChatFavorites, weixincontent);
			
			break;
		case 7:
			shareContent.SetAppButtonTitle (comment);
			shareContent.SetImagePath (imgurl);
			shareContent.SetUrl (url);
			shareContent.SetComment (comment);
			shareContent.SetSite (site);
			shareContent.SetSiteUrl (CoreConfig.HomeUrl);
			
			weixincontent = new cn.sharesdk.unity3d.ShareContent ();
			weixincontent.SetText (title);
			weixincontent.SetImagePath (imgurl);
			weixincontent.SetShareType (7);
			weixincontent.SetObjectID ("Weixin");
			
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChat, weixincontent);
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChatMoments, weixincontent);
			shareContent.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChatFavorites, weixincontent);
			
			break;
		case 4:
			shareContent.SetText (content);
			shareContent.SetImageUrl (imgurl);
			shareContent.SetTitle (title);
			shareContent.SetTitleUrl (url);
			shareContent.SetSite (site);
			shareContent.SetSiteUrl (CoreConfig.HomeUrl);
			shareContent.SetUrl (url);
			shareContent.SetThumbImageUrl(thumbUrl);
			shareContent.SetComment (comment);
			shareContent.SetShareType (stype);
			
			break;
		default:
			
			shareContent.SetText (content);
			shareContent.SetImageUrl (imgurl);
			shareContent.SetTitle (title);
			shareContent.SetTitleUrl (url);
			shareContent.SetSite (site);
			shareContent.SetSiteUrl (CoreConfig.HomeUrl);
			shareContent.SetUrl (url);
			shareContent.SetThumbImageUrl(thumbUrl);
			shareContent.SetComment (comment);
			
			break;
		}
		shareContent.SetShareType (stype);

        Debug.Log("share end");
		ShareSDK.ShowPlatformList (null, shareContent, 100, 100);
	}

    protected void OnShareResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, System.Collections.Hashtable result)
    {
        string text = string.Empty;
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            text += "share\u00A0result\u00A0:";
            text += MiniJSON.jsonEncode(result);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            text = text + "fail!\u00A0error\u00A0code\u00A0=\u00A0" + result["error_code"] + ";\u00A0error\u00A0msg\u00A0=\u00A0" + result["error_msg"];
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            text += "cancel\u00A0!";
        }
        MixDebug.Log(text);
    }

    public virtual void ShowMainPage(PageTag from)
	{
		base.PushPage (MainViewPage);
	}
	
	public virtual void Logout()
	{
		CoreConfig.GetOne ().UpdateLoginInfo (new LoginData());
	}

    public override void JumpToUrl(string url)
    {
		base.JumpToUrl (url);
		UrlProtocal urlProtocal = ParaseUrl (url);
        switch (urlProtocal.type)
        {
			case 1:
                base.PushPage (MainViewPage);
		        break;
			case 2:
                base.PushPage (MainViewPage);
                break;
			case 3:
				string method = urlProtocal.method;
				List<string> parts = urlProtocal.parts;
                base.PushPage (MainViewPage);
				foreach (string part in parts) {
					if (string.IsNullOrEmpty(part)) {
						continue;
					}
					base.PushPage ((PageTag)part);
				}

				BasePage topPage = base.getTopPage();
                BasePage[] topPageChildren = topPage.GetComponentsInChildren<BasePage>(true);
				if (topPage.mPageName.ToString().Equals(method))
				{
					topPage.HandleJumpUrl(urlProtocal.param);
				}
				else
				{
					topPage.HandleJumpUrl(urlProtocal.param);
                    foreach (BasePage p in topPageChildren)
					{
						if (p.mPageName.ToString().Equals(method))
						{
							p.HandleJumpUrl(urlProtocal.param);
							break;
						}
					}
				}
				break;
		}
    }


	public void OpenPhoneCall(string number)
	{
		Debug.Log ("OpenPhoneCall:" + number);
		#if UNITY_IOS || UNITY_ANDROID
		Application.OpenURL ("tel:" + number);
		#endif
	}

	public void InitAR(System.Action onInited = null)
	{
    }
	
	public void UnInitAR(System.Action onAction = null)
	{
	}

	public void SetInitFlag(bool isInited)
	{
		if (isInited)
		{
			SetVuforiaARInited();
		}
		else
		{
			SetVuforiaARUnInited();
		}
	}

	public void StartARCamera(System.Action<UnityARPlaneEventType, GameObject> onAction = null)
	{
		StartVuforiaCamera(onAction);
	}

	public void StopARCamera()
	{
		StopVuforiaCamera();
	}

	public bool isARInited()
	{
		return isARInit;
	}
	
	public void InitVuforiaAR(System.Action onAction = null)
	{
	}
	
	public void UnInitVuforiaAR(System.Action onAction = null)
	{
        isARInit = false;
        if (onAction != null)
        {
            onAction();
        }
    }
	
	public void SetVuforiaARInited()
	{
		if(m_GroundConfig != null)
		{
		}
	}
	
	public void SetVuforiaARUnInited()
	{
		if(m_GroundConfig != null)
		{
		}
	}
	
	public void StartVuforiaCamera(System.Action<UnityARPlaneEventType, GameObject> onAction = null)
	{
		Debug.Log ("StartVuforiaCamera");

        if (ARCamera != null)
        {
            ARCamera.gameObject.SetActive(true);
            if (IsARKitSupported())
            {
                m_ARCoreController.ShowARCoreObjs();
                if (onAction != null)
                {
                    m_ARCoreController.OnFindEvent = onAction;
                }
            }
            else
            {
                if (onAction != null)
                {
                    onAction(UnityARPlaneEventType.NONE, null);
                }
            }
        }
    }
	
	public void StopVuforiaCamera()
	{
		if (ARCamera != null)
		{
			ARCamera.gameObject.SetActive(false);
			if (m_ARCoreController != null)
				m_ARCoreController.HideARCoreObjs();
		}
	}
	

    public void _ShowAndroidToastMessage(string message)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        if (unityActivity != null)
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                    AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>("makeText", unityActivity, message, 0);
                    toastObject.Call("show");
            }
                ));
        }
    }

    public override bool IsARKitSupported()
    {
        if (ARManagerCtrl.isSupportARCore)
        {
            return true;
        }
        else
        {
            _ShowAndroidToastMessage("ARCore在本机上不受支持或配置错误！");
        }

        return false;
    }
	
	public void ActiviteDatabases()
	{
		if (this.MainObjRoot != null)
		{
			Loader.DownloadGlobal bindObj = this.MainObjRoot.GetComponentInChildren<Loader.DownloadGlobal>(true);
			if (bindObj != null)
			{
				bindObj.gameObject.SetActive(true);
			}
		}
	}
	
	public void DeActiviteDatabases()
	{
		if (this.MainObjRoot != null)
		{
			Loader.DownloadGlobal bindObj = this.MainObjRoot.GetComponentInChildren<Loader.DownloadGlobal>(true);
			if (bindObj != null)
			{
				bindObj.gameObject.SetActive(false);
			}
		}
	}
	
	public Loader.DownloadBase instanceBindObj(string bindObjName, BasePage page, System.Type type)
	{
		if (!string.IsNullOrEmpty (bindObjName)) {
			GameObject bindGameObj = null;
			bool realFirst = false;
			Component existing = this.MainObjRoot.GetComponentInChildren(type, true);
			if (existing != null  && !existing.name.Replace("(Clone)", string.Empty).Equals(bindObjName))
			{
				existing = null;
			}
			if(existing != null)
			{
				realFirst = false;
				bindGameObj = existing.gameObject;
			} else {
				realFirst = true;
				bindGameObj = Instantiate(Resources.Load("objs/" + bindObjName)) as GameObject;
			}
			
			if (bindGameObj != null && this.MainObjRoot != null)
			{
				bindGameObj.SetActive(true);
				bindGameObj.transform.parent = this.MainObjRoot.transform;
				bindGameObj.transform.localPosition = new Vector3(0, 0, 0);
				bindGameObj.transform.localRotation = Quaternion.identity;
				bindGameObj.transform.localScale = new Vector3(1, 1, 1);
				Loader.DownloadBase bindObj = bindGameObj.GetComponentInChildren<Loader.DownloadBase>(true);
				if (bindObj != null)
				{
					bindObj.Init(page, this.getARCamera());
					if (realFirst)
					{
						bindObj.OnFirstCreate();
					}
					else
					{
						bindObj.OnNonFirstCreate();
					}
				}
				return bindObj;
			}
		}
		return null;
	}


	public static bool IsConnectionOk()
	{
#if UNITY_IPHONE || UNITY_ANDROID
		bool networkStatus = true;
		switch (Application.internetReachability)
		{
			case NetworkReachability.NotReachable:
				networkStatus = false;
				break;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				break;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				break;
		}
		return networkStatus;
#else
        return true;
#endif
    }


}
