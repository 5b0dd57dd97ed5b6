/*
 * Shows a captured photo with share and close buttons. SetPosition stores the buttons' layout in
 * static fields, and OnEnter applies that layout and shows RalratoManager.Init.TakePhotoImg.
 * SetPosition therefore has to run before the panel is pushed; otherwise the buttons get zero size
 * at the origin. Share sends the saved screenShot.png from the persistent data path, and leaving
 * destroys the texture that was shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class UITakePhotoPanel : BasePanel
{
    public UITakePhotoPanel()
    {
       
    }


    private Button m_shareBtn;
    private Button m_closeBtn;
    private RawImage m_RawImage;

    /// <summary>
    /// These are static so they can be set before the panel instance exists. They keep their last
    /// values across visits.
    /// </summary>
    private static Vector3 closeBtnVec;
    private static Vector3 shareBtnVec;
    private static float closeBtnScale;
    private static float shareBtnScale;


    protected override void Awake()
    {
        base.Awake();
        m_shareBtn = transform.Find("shareBtn").GetComponent<Button>();
        m_shareBtn.onClick.AddListener(delegate
        {
            // Share runs as a coroutine so it starts only after the current frame has finished
            // rendering.
            StartCoroutine(share());
        });
        m_closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        m_closeBtn.onClick.AddListener(delegate
        {
            UIManager.Instance.BackToLastPanel();
        });

        m_RawImage = transform.Find("pic").GetComponent<RawImage>();
    }

    /// <summary>
    /// 分享图片
    /// </summary>
    /// <returns></returns>
    IEnumerator share()
    {
        yield return new WaitForEndOfFrame();

        // The file shared is the one under persistentDataPath, not the texture on screen, so it
        // must already have been written there.
        new NativeShare().AddFile(System.IO.Path.Combine(Application.persistentDataPath, "screenShot.png"))
            .SetSubject("Subject goes here").SetText("Hello world!")
            .Share();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GetComponent<CanvasGroup>().interactable)
            {
                UIManager.Instance.BackToLastPanel();
            }
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // Focus and pause changes are only logged.
        Debug.Log(" OnApplicationFocus:" + focus);
        if (focus)
        {
        }
    }

    private void OnApplicationPause(bool pause)
    {
        Debug.Log(" OnApplicationPause:" + pause);
        if (!pause)
        {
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


        // One scale value sets both width and height, so 80 gives an 80 by 80 button.
        m_shareBtn.GetComponent<RectTransform>().sizeDelta = Vector2.one * shareBtnScale;
        m_shareBtn.GetComponent<RectTransform>().anchoredPosition = shareBtnVec;

        m_closeBtn.GetComponent<RectTransform>().sizeDelta = Vector2.one * closeBtnScale;
        m_closeBtn.GetComponent<RectTransform>().anchoredPosition = closeBtnVec;

        Debug.Log("takePhotoImg:" + RalratoManager.Init.TakePhotoImg.width);
        transform.Find("pic").GetComponent<RawImage>().texture = RalratoManager.Init.TakePhotoImg;
    }


    public static void SetPosition(Vector3 closeVec,float closeScale, Vector3 shareVec, float shareScale)
    {
        closeBtnVec = closeVec;
        closeBtnScale = closeScale;
        shareBtnVec = shareVec;
        shareBtnScale = shareScale;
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
        if (RalratoManager.Init.TakePhotoImg != null)
        {
            // The panel owns the photo texture once it is shown. Exit destroys it, so each visit
            // needs a fresh TakePhotoImg.
            Destroy(RalratoManager.Init.TakePhotoImg);
        }
    }

    #endregion


}
