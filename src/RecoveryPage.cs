/*
 * First recovery step: a valid e-mail is posted to the forget API, and on success a
 * RecoveryNextPage carrying that address is pushed.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// Password recovery, first step: the server mails a code to the e-mail; the next page takes it.
/// </summary>
public class RecoveryPage : LoginPage
{
	public override void OnEnable()
	{
		transform.Find ("Content/Panel/EmailInputfield/Placeholder").GetComponent<Text>().text =  MultiLang.text("login/email");
		transform.Find ("Content/Panel/Login/Text").GetComponent<Text>().text =  MultiLang.text("login/next");
		if (m_Status != null) {
			m_Status.text = string.Empty;
		}
	}

	public override void Login()
	{
		// Invalid addresses stop here with a message and send nothing.
		if (!MixGoUtils.IsValidEmailAddress (m_EmailInputField.text)) {
			m_Status.text = MultiLang.text("login/email-invalid");
			return;
		}

		JsonData json = new JsonData();
		json["user_name"] = m_EmailInputField.text;
		byte[] bytes = System.Text.Encoding.Default.GetBytes(json.ToJson().ToCharArray());
		string url = CoreConfig.HomeUrl+"/app/api/forget"+"?p=1";
		url += CoreConfig.GetOne().ApiCommonParams();

		HttpProxy.SendPost<ForgetData>(url, bytes, (status, msg, data) => {
			m_LoginBtn.interactable = true;
			if (status == ResultCode.SUCCESS)
			{
				// Cleared so the status line is empty on success; on failure it shows the server's
				// message.
				msg = string.Empty;
				RecoveryNextPage page = MixGoSDKMain.GetOne().NewPage(MixGoSDKMain.GetOne().RecoverNextViewPage) as RecoveryNextPage;
				// Copied before pushing, since the next page sends this address with the code.
				page.m_EmailInputField.text = m_EmailInputField.text;
				MixGoSDKMain.GetOne().PushPage(page);
			}
			m_Status.text = msg;
		});
		// Set after sending; the callback runs later and re-enables the button.
		m_Status.text =  MultiLang.text("login/connecting");
		m_LoginBtn.interactable = false;
	}

	public override void OnBackClick ()
	{
		MixGoSDKMain.GetOne ().PopPage ();
	}
}
