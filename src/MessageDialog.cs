/*
 * Modal message box with a title, a text and one OK button. Show creates a dialog page, fills its
 * texts and optional callback, pushes it as a dialog and moves it to the last sibling so it draws
 * above other UI. OKClick closes the dialog and then runs the callback.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class MessageDialog : BasePage
{
	public Text m_Title;
	public Text m_Message;

	protected System.Action m_OkFunc;

	// Use this for initialization
	public MessageDialog():base() { }
	public override void Start ()
	{
		base.Start();
        // Wider panel in landscape (1200 versus 520 units); the height stays 325 either way.
        if ( Screen.width > Screen.height)
        {
            transform.Find ("Panel").GetComponent<RectTransform> ().sizeDelta = new Vector2(1200.0f, 325.0f);
        }
        else
        {
            transform.Find ("Panel").GetComponent<RectTransform> ().sizeDelta = new Vector2(520.0f, 325.0f);
        }
	}

	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}

	public override void OnEnable()
	{
		base.OnEnable ();
		transform.Find ("Panel/Message").GetComponent<Image>().color = MixGoSDKMain.GetOne().ActiveColor;
		transform.Find ("Panel/Message/Button/Text").GetComponent<Text>().text = MultiLang.text("xxx/yes");
	}

	public static void Show(string title, string message, System.Action onOk = null)
	{
        BasePage newPanel = MixGoSDKMain.GetOne().NewPage(MixGoSDKMain.GetOne().MessageViewDialog);
		// If no page can be created, Show returns silently and onOk is never called.
		if (newPanel == null) {
			return;
		}
		MessageDialog panel = newPanel.GetComponent<MessageDialog> ();
		if (panel != null) {
			panel.m_Title.text = title;
			panel.m_Message.text = message;
			panel.m_OkFunc = onOk;
			MixGoSDKMain.GetOne ().PushDialogPage (newPanel);
			panel.transform.SetAsLastSibling ();
		}
	}

	public void OKClick()
	{
		// The dialog closes before the callback runs.
		this.OnBackClick ();
		if (m_OkFunc != null) {
			m_OkFunc ();
		}
	}

	public override void TriggerEnterEvent ()
	{
		base.TriggerEnterEvent ();
	}


}
