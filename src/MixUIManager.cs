/*
 * Drives the app's page flow on top of the SDK base class. StartAPP runs the base start, then
 * InitConfig, which maps each page role to a tag, then database setup, then StartUI. StartUI shows
 * the intro on first launch and otherwise the start advert. The advert's done event swaps it for
 * the main loader page, and its trigger event swaps it for a URL jump. Back is ignored while the
 * loader page is on top.
 */
using UnityEngine;

/// <summary>
///  UI页面主管理器
/// </summary>
public class MixUIManager : MixGoSDKMain {
	public ProfileData m_Profile = null;
	public Camera m_MainCamera = null;
    public CategoryData m_Categories = new CategoryData();
    public NotifyItem m_Notifications = new NotifyItem();

    public static MixUIManager GetOne()
	{
		// Searches the scene on every call and stores the result in the shared instance field, so
		// the result is null when no MixUIManager exists.
		mInstance = FindObjectOfType<MixUIManager>();
        return (MixUIManager)mInstance;
	}
    //获取定位API
    public LocationAPI getLocationAPI()
    {

        LocationAPI api = this.GetComponent<LocationAPI>();
        if (api != null)
        {
            return api;
        }

        return null;
    }
	//获取扫码API
	public ScanAPI getScanCodeAPI(){

		ScanAPI api = this.GetComponent<ScanAPI>();
		if (api != null) {
			return api;
		}

		return null;
	}

	//事件函数******************************

	public override void OnEnabled() {
		base.OnEnabled ();
	}
    
    public override void Start() {
		base.Start ();
		Application.targetFrameRate = 45;
    }
	public override void OnDestroy() {
		base.OnDestroy ();
	}

	public override void Update()
	{	
		base.Update ();
	}

	//重写返回按钮动作
	public override void OnBack()
	{
		BasePage page = getTopPage (); 
		// Keeps the main loader page from being backed out of; when there is no top page, nothing
		// happens.
		if (page != null && page.mPageName != MixPageTag.AppViewLoader) {
			base.OnBack ();
		}
	}

	public override void OnApplicationFocus(bool pauseStatus)
	{
		base.OnApplicationFocus (pauseStatus);
	}

	public override void OnApplicationPause(bool hasFocus)
	{
		base.OnApplicationPause (hasFocus);
	}

	public override void OnApplicationQuit()
	{
		base.OnApplicationQuit ();
	}

	public override void InitConfig(string json = "")
	{
		base.InitConfig ();
		MainViewPage = MixPageTag.AppViewLoader;
		LoginViewPage = PageTag.LoginPage;
		RegisterViewPage = PageTag.RegisterPage;
		RecoverViewPage = PageTag.RecoveryPage;
		RecoverNextViewPage = PageTag.RecoveryNextPage;
		ModelViewPage = PageTag.ModelViewerPage;
		ScanViewPage = PageTag.ScanViewerPage;
		DiyViewPage = PageTag.DiyViewerPage;
		StartAdvViewPage = PageTag.StartAdvPage;
		ConfirmViewDialog = PageTag.ConfirmDialog;
		MessageViewDialog = PageTag.MessageDialog;
		SnapViewDialog = PageTag.SnapDialog;
		RecViewDialog = PageTag.RecDialog;
		WebViewPage = PageTag.WebPage;
	}

	public override void StartUI(string json = "")
	{
		if (m_Config.CheckFirstLaunch ()) {
			base.PushPage (MixPageTag.IntroducePage);
		} else {
			ShowAdvPage ();
		}
	}

	public override void StartAPP()
	{
		base.StartAPP ();
		InitConfig ();
		SetupDatabaseConfig ();
		StartUI ();
	}

	public void InitLanguage()
	{
		// Deleting the key first means the emptiness check below always passes, so the device
		// language is re-saved on every call.
		PlayerPrefs.DeleteKey ("lang");
		Debug.Log ("lang:" + PlayerPrefs.GetString ("lang"));
		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("lang"))) {
			string lang = Application.systemLanguage.ToString ();
			PlayerPrefs.SetString ("lang", lang.ToLower ());
			Debug.Log ("lang:" + lang);
		}
		// ChineseSimplified is saved as "chinesesimplified", which contains "chinese", so Chinese
		// is chosen; any other language gives English.
		if (PlayerPrefs.GetString ("lang", "chinese").Contains ("chinese")) {
			MultiLang.setLanguage (MultiLang.LangType.CHINESE);
			Debug.Log ("lang:" + PlayerPrefs.GetString ("lang", "chinese"));
		}
		else {
			MultiLang.setLanguage (MultiLang.LangType.ENGLISH);
			Debug.Log ("lang:" + PlayerPrefs.GetString ("lang", "chinese"));
		}
	}

    protected void ShowAdvPage()
	{
		ApplicationChrome.navigationBarState = ApplicationChrome.States.Visible;
		StartAdvPage adv = GetOne().NewPage(StartAdvViewPage) as StartAdvPage;
		// Both handlers pop the advert before moving on; an empty trigger URL is ignored and
		// leaves the advert in place.
		adv.OnDoneEvent = delegate () 
		{
			MixUIManager.GetOne ().PopPage ();
			this.PushPage(MainViewPage);
		};
		adv.OnTriggerEvent = delegate (string url) 
		{
			if (string.IsNullOrEmpty (url)) return;
			MixUIManager.GetOne ().PopPage ();
			JumpToUrl (url);
		};
		PushPage(adv);
	}

	public Camera GetMainCamera()
	{
		return m_MainCamera;
	}

	public override void Logout()
	{
		base.Logout ();
        GetOne().clearPages();
		GetOne().PushPage(LoginViewPage);
	}

	public void SetupDatabaseConfig()
	{
		// When DatabaseConfig is unset, database setup is skipped.
		if (DatabaseConfig != null) {
			DatabaseConfig.Init ();
		}
	}

}
