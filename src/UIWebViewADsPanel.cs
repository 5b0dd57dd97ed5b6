/*
 * Shows an advertisement page in a UniWebView component on this object. Awake hides the status
 * bar, sets the ads URL as the start URL, and hooks the page, message, key and close events. The
 * page stays behind a loading indicator until it finishes loading. The back key is passed to the
 * page's script, and the page answers with an OnBack message, which pushes the web view panel just
 * as a close does.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIWebViewADsPanel : BasePanel
{
    [HideInInspector]
    public UniWebView m_Webview = null;

    public UIWebViewADsPanel()
    {
      
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    
    }
    protected override void Awake()
    {
        base.Awake();

        //隐藏状态栏
        RalratoManager.Init.appStatusBar.Hide();

        m_LoadingCenter = transform.Find("loading").gameObject;

        UniWebView.urlOnStart = RalratoManager.AdsUrl;
        m_Webview = this.gameObject.GetComponent<UniWebView>();
        // The handlers are hooked only when the component is present. Without it no page finishes,
        // so the loading object stays visible.
        if (m_Webview != null)
        {
            m_Webview.OnPageFinished += OnFinishedPage;
            m_Webview.OnMessageReceived += OnReceivedMessage;
            m_Webview.OnKeyCodeReceived += OnReceivedKeyCode;
            m_Webview.OnShouldClose += OnShouldClose;
        }
    }

    private bool OnShouldClose(UniWebView webview)
    {
        Debug.LogError("OnShouldClose");
        UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel,false);
        // Returning true lets the web view close as well.
        return true;
    }

    public void LoadJavascript(string javascript = "")
    {
        // A null or empty script is ignored.
        if (string.IsNullOrEmpty(javascript)) { return; }
        if (m_Webview != null)
        {
            m_Webview.EvaluateJavaScript(javascript, null);
        }
    }

   
    private void OnReceivedKeyCode(UniWebView webview, int keyCode)
    {
        if (keyCode == 4)
        {
            // Back is not handled here. The page decides, and it replies with an "OnBack" message.
            this.OnBackClick();
        }
    }
    public void OnBackClick()
    {
        this.LoadJavascript("window.APP.OnBackClick();");
    }

    private void OnReceivedMessage(UniWebView webview, UniWebViewMessage message)
    {
        var path = message.Path;
        Debug.LogError("msg:"+path);
        if (path.Equals("OnBack"))
        {
            UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel, false);
        }
    }

    private GameObject m_LoadingCenter;
    private void OnFinishedPage(UniWebView webview, int statuscode, string url)
    {
        // This runs on any status code, so an error page is shown too.
        m_LoadingCenter.SetActive(false);
        //结束loading

        if (m_Webview != null)
        {
            m_Webview.Show();
        }
        Debug.Log("m_webview.Show();");
    }


    #region 生命周期重定义函数

    /// <summary>
    /// 进入面板
    /// 面板可见，响应事件，行为可用，隐藏不销毁
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
    }

    /// <summary>
    /// 界面暂停
    /// 面板动画消失，行为不可用
    /// </summary>
    public override void OnPause()
    {
        base.OnPause();
    }

    /// <summary>
    /// 界面重新显示
    /// 为界面加载数据
    /// 界面显示
    /// 播放界面显示动画
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
    }

    /// <summary>
    /// 界面关闭
    /// 隐藏，界面行为不可用，等待gc回收资源
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
    }

    #endregion
}
