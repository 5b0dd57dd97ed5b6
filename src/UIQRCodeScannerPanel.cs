/*
 * Runs a QR scan while the panel is shown. Entering loads a camera object and a decoder controller
 * from Resources the first time, and reactivates them on later visits. Leaving stops the decoder
 * and hides both. A finished scan stores its text on RalratoManager.Init and pushes the web view
 * panel. The back button and the Escape key push that same panel, so every way out lands there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// 二维码扫描面板
/// </summary>
public class UIQRCodeScannerPanel : BasePanel
{
    private GameObject QRcodeCamera;
    private GameObject QRCtl;
    private QRCodeDecodeController qRCodeDecodeController;
    public UIQRCodeScannerPanel()
    {

    }


    // Use this for initialization
    void Start()
    {
        //声明返回按钮
        Button backBtn = transform.Find("backBtn").GetComponent<Button>();
        //给返回按钮绑定返回事件
        backBtn.onClick.AddListener(delegate ()
        {
            UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel, false);
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does nothing while this panel's CanvasGroup is not interactable.
            if (GetComponent<CanvasGroup>().interactable)
            {
                UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel, false);   
            }
        }
    }

    #region 生命周期重定义函数

    /// <summary>
    /// 进入面板
    /// 面板可见，响应事件，行为可用，隐藏不销毁
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        if (QRcodeCamera==null)
        {
            QRcodeCamera = Instantiate(Resources.Load<GameObject>("QRcode/DeviceCamera"));
        }
        else
        {
            QRcodeCamera.SetActive(true);
        }


        if (QRCtl == null)
        {
            QRCtl = Instantiate(Resources.Load<GameObject>("QRcode/QRController"));
            // Reset followed by StartWork runs on the first entry and on every later one, so each
            // visit begins a fresh scan.
            qRCodeDecodeController = QRCtl.GetComponent<QRCodeDecodeController>();
            qRCodeDecodeController.Reset();
            qRCodeDecodeController.StartWork();

            if (qRCodeDecodeController != null)
            {
                // The scan handler is subscribed only when the controller is first created. Later
                // entries reuse the same controller, so the handler is never added twice and one
                // scan pushes the panel only once.
                qRCodeDecodeController.onQRScanFinished += QRScanFinished;
            }
        }
        else
        {
            QRCtl.SetActive(true);
            qRCodeDecodeController.Reset();
            qRCodeDecodeController.StartWork();
        }
    }
    /// <summary>
    /// 扫描完成回调
    /// </summary>
    /// <param name="msg"></param>
    private void QRScanFinished(string msg)
    {
        Debug.Log("QRScan msg:"+ msg);

        // The scanned text stays on the manager for code that runs after the web view panel is
        // pushed.
        RalratoManager.Init.QrcodeScannerMsg = msg;
       
        UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel, false);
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

        if (qRCodeDecodeController != null)
        {
            // Both objects are hidden, not destroyed, so the next OnEnter takes the reactivate
            // branch instead of loading them again.
            qRCodeDecodeController.StopWork();

            QRCtl.SetActive(false);
        }
      

        if (QRcodeCamera != null)
        {
            QRcodeCamera.SetActive(false);
        }
    }

    #endregion


}
