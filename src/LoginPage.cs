/*
 * Email login screen. Login checks the email format and that a password was typed, then doLogin
 * posts the name and a hashed password as JSON to the login API. While the request runs, the
 * button is disabled and the status text shows progress. On success the login info is stored, this
 * page is popped and the main page is shown. OnEnable refills the localized labels each time the
 * page is shown, and back asks for confirmation before quitting.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class LoginPage : BasePage
{

	// Use this for initialization
    public LoginPage():base() { }
    public InputField m_EmailInputField;
	public InputField m_PasswordInputField;
	public Text m_Status;

	protected Button m_LoginBtn;

	public override void Start ()
	{
		base.Start();
		// Cached here because doLogin toggles its interactable state; the path must match the
		// prefab hierarchy or GetComponent fails.
		m_LoginBtn = transform.Find ("Content/Panel/Login").GetComponent<Button>();
	}

    protected virtual void doLogin(string name, string password)
    {
        JsonData json = new JsonData();
	    json["user_name"] = name;
		// The password field holds MD5 of a 20-character slice (from offset 10) of the MD5 of a
		// fixed string, followed by the raw password.
		json["user_pass"] = MixGoUtils.GetMD5 (MixGoUtils.GetMD5("BriveBex").Substring(10,20)+password);
        MixDebug.print("login: " + name);
        // Encoded with the platform's default encoding, not explicitly UTF-8.
        byte[] bytes = System.Text.Encoding.Default.GetBytes(json.ToJson().ToCharArray());
        string url = CoreConfig.HomeUrl+"/app/api/login"+"?p=1";//名字为登陆
        url += CoreConfig.GetOne().ApiCommonParams();

        HttpProxy.SendPost<LoginData>(url, bytes, (status, msg, data) => {
            // Re-enabled whatever the status; on failure the server's message is shown as
            // received.
            m_LoginBtn.interactable = true;
            if (status == ResultCode.SUCCESS)
            {
                msg = MultiLang.text("login/login-success");
                //记录配置信息
                CoreConfig.GetOne().UpdateLoginInfo(data);
				MixGoSDKMain.GetOne().PopPage ();
				MixGoSDKMain.GetOne().ShowMainPage(PageTag.LoginPage);
            }
			m_Status.text = msg;
        });
		// These run right after the request is issued, so the button stays disabled until the
		// callback fires.
		m_Status.text =  MultiLang.text("login/connecting");
		m_LoginBtn.interactable = false;
    }

	public override void OnEnable()
	{
		base.OnEnable ();
		transform.Find ("Content/Skip/Text").GetComponent<Text>().text =  MultiLang.text("login/skip-login");
		transform.Find ("Content/Panel/EmailInputfield/Placeholder").GetComponent<Text>().text =  MultiLang.text("login/email");
		transform.Find ("Content/Panel/PasswordInputfield/Placeholder").GetComponent<Text>().text = MultiLang.text("login/password");
		transform.Find ("Content/Panel/Login/Text").GetComponent<Text>().text =  MultiLang.text("login/sign-in");
		transform.Find ("Content/Panel/Forget/Text").GetComponent<Text>().text =  MultiLang.text("login/forgot-password");
		transform.Find ("Content/Panel/Signup/Text").GetComponent<Text>().text = MultiLang.text("login/sign-up");

		if (m_Status != null) {
			m_Status.text = string.Empty;
		}
	}

	//登录按钮
	public virtual void Login()
	{
		// Email is checked first, so an invalid email masks an empty-password error.
		if (!MixGoUtils.IsValidEmailAddress (m_EmailInputField.text)) {
			m_Status.text = MultiLang.text("login/email-invalid");
			return;
		}

		if (m_PasswordInputField.text == string.Empty) {
			m_Status.text = MultiLang.text("login/pass-invalid");
			return;
		}

		doLogin (m_EmailInputField.text, m_PasswordInputField.text);
	}

	//点击skip
	public virtual void SkipClick()
	{
		MixGoSDKMain.GetOne ().PopPage ();
		MixGoSDKMain.GetOne().ShowMainPage (PageTag.LoginPage);
	}

	public virtual void ForgetClick()
	{
		MixGoSDKMain.GetOne ().PushPage (MixGoSDKMain.GetOne().RecoverViewPage);
	}

	public virtual void RegisterClick()
	{
        MixGoSDKMain.GetOne().PushPage(MixGoSDKMain.GetOne().RegisterViewPage);
    }

	/// <summary>
	/// Quits the application only if the user confirms the dialog.
	/// </summary>
	public override void OnBackClick ()
	{
		ConfirmDialog.Show (MultiLang.text("xxx/quit"), MultiLang.text("xxx/quit-detail"), () => {
			Application.Quit ();
		});
	}
}
