using UnityEngine;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// Sign-up: the login page's form, whose request makes the account; then signed in as after a login.
/// </summary>
public class RegisterPage : LoginPage
{
	public override void OnEnable()
	{
		transform.Find ("Content/Panel/EmailInputfield/Placeholder").GetComponent<Text>().text =  MultiLang.text("login/email");
		transform.Find ("Content/Panel/PasswordInputfield/Placeholder").GetComponent<Text>().text = MultiLang.text("login/password");
		transform.Find ("Content/Panel/Login/Text").GetComponent<Text>().text =  MultiLang.text("login/sign-up");
		if (m_Status != null) {
			m_Status.text = string.Empty;
		}
	}

	protected override void doLogin(string name, string password)
	{
		JsonData json = new JsonData();
		json["user_name"] = name;
		json["user_pass"] = MixGoUtils.GetMD5 (MixGoUtils.GetMD5("BriveBex").Substring(10,20)+password);
		byte[] bytes = System.Text.Encoding.Default.GetBytes(json.ToJson().ToCharArray());
		string url = CoreConfig.HomeUrl+"/app/api/register"+"?p=1";
		url += CoreConfig.GetOne().ApiCommonParams();

		HttpProxy.SendPost<LoginData>(url, bytes, (status, msg, data) => {
			m_LoginBtn.interactable = true;
			if (status == ResultCode.SUCCESS)
			{
				msg = MultiLang.text("login/login-success");
				CoreConfig.GetOne().UpdateLoginInfo(data);
				// The login page under this one goes too: the main page is left alone, as after a login.
				MixGoSDKMain.GetOne().clearPages ();
				MixGoSDKMain.GetOne().ShowMainPage(PageTag.RegisterPage);
			}
			m_Status.text = msg;
		});
		m_Status.text =  MultiLang.text("login/connecting");
		m_LoginBtn.interactable = false;
	}

	public override void OnBackClick ()
	{
		MixGoSDKMain.GetOne ().PopPage ();
	}
}
