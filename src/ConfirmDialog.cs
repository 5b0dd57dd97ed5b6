/*
 * Yes/No confirmation page. The static Show builds a page from the configured confirm prefab,
 * fills in the title, message and yes callback, and pushes it as a dialog. On enable it recolors
 * the panel and localizes the button labels, and on start it sizes the panel by screen
 * orientation. Either button closes the page through OnBackClick, and only Yes then runs the
 * stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDialog : BasePage
{

    public Text m_Title;

    public Text m_Message;
    
    protected Action m_YesFunc;

    public override void Start()
    {
        base.Start();
        // Landscape screens get a wider panel than portrait; the height is the same in both.
        if (Screen.width > Screen.height)
        {
            transform.Find("Panel/Confirm").GetComponent<RectTransform>().sizeDelta = new Vector2(1200f, 325f);
        }
        else
        {
            transform.Find("Panel/Confirm").GetComponent<RectTransform>().sizeDelta = new Vector2(520f, 325f);
        }
    }

    public override void Update()
    {
        base.Update();


    }

    public override void OnEnable()
    {
        base.OnEnable();
        transform.Find("Panel/Confirm").GetComponent<Image>().color = MixGoSDKMain.GetOne().ActiveColor;
        transform.Find("Panel/Confirm/NoButton/Text").GetComponent<Text>().text = MultiLang.text("xxx/no");
        transform.Find("Panel/Confirm/YesButton/Text").GetComponent<Text>().text = MultiLang.text("xxx/yes");
    }

    public static void Show(string title, string message, Action yesFunc)
    {
        BasePage page = MixGoSDKMain.GetOne().NewPage(MixGoSDKMain.GetOne().ConfirmViewDialog);
        if (page == null)
        {
            return;
        }
        // The page is pushed only when the prefab carries this component; otherwise Show returns
        // without showing anything.
        ConfirmDialog dialog = page.GetComponent<ConfirmDialog>();
        if (dialog != null)
        {
            dialog.m_Title.text = title;
            dialog.m_Message.text = message;
            dialog.m_YesFunc = yesFunc;
            MixGoSDKMain.GetOne().PushDialogPage(page);
        }
    }

    public virtual void NoClick()
    {
        OnBackClick();
    }

    public virtual void YesClick()
    {
        // Closes the page before running the callback given to Show.
        OnBackClick();
        m_YesFunc();
    }
}
