/*
 * Second recovery step: it sends the e-mail address, the mailed code and the new password to the
 * reset API, then returns to the login page with a success note.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// Password recovery, second step: the code from the e-mail and a new password; then back on the
/// login page.
/// </summary>
public class RecoveryNextPage : LoginPage
{
	public InputField m_CodeInputField;

	/// <summary>
	/// Texts are read from MultiLang on every enable, so a language change shows the next time the
	/// page opens.
	/// </summary>
	public override void OnEnable()
	{
		transform.Find ("Content/Panel/CodeInputfield/Placeholder").GetComponent<Text>().text =  MultiLang.text("login/code");
		transform.Find ("Content/Panel/PasswordInputfield/Placeholder").GetComponent<Text>().text = MultiLang.text("login/new-password");
		transform.Find ("Content/Panel/Login/Text").GetComponent<Text>().text =  MultiLang.text("login/reset-password");
		if (m_Status != null) {
			m_Status.text = string.Empty;
		}
	}

	public override void Login()
	{
		if (m_PasswordInputField.text == string.Empty) {
			m_Status.text = MultiLang.text("login/pass-invalid");
			return;
		}

		// The e-mail field is filled in by RecoveryPage before it pushes this page.
		doLogin (m_EmailInputField.text, m_PasswordInputField.text);
	}

	protected override void doLogin(string name, string password)
	{
		JsonData json = new JsonData();
		json["user_name"] = name;
		json["code"] = m_CodeInputField.text;
		// The server gets an MD5 of a fixed derived prefix followed by the password, not the
		// password itself.
		json["user_pass"] = MixGoUtils.GetMD5 (MixGoUtils.GetMD5("BriveBex").Substring(10,20)+password);
		byte[] bytes = System.Text.Encoding.Default.GetBytes(json.ToJson().ToCharArray());
		string url = CoreConfig.HomeUrl+"/app/api/reset"+"?p=1";
		url += CoreConfig.GetOne().ApiCommonParams();

		HttpProxy.SendPost<ResetData>(url, bytes, (status, msg, data) => {
			// The button is disabled once the request is sent, so it is switched back on whatever
			// the reply.
			m_LoginBtn.interactable = true;
			if (status == ResultCode.SUCCESS)
			{
				// After MSG_SET_FRONT the top page is cast to LoginPage, and the note goes into
				// its status line.
				SendMsg(UICoreMsg.MsgType.MSG_SET_FRONT, MixGoSDKMain.GetOne().LoginViewPage, null);
				(MixGoSDKMain.GetOne().getTopPage() as LoginPage).m_Status.text = MultiLang.text("login/password-changed");
				return;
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
