/*
 * Shows a short message for one second. ShowTips keeps the text in a static field and pushes the
 * panel. OnEnter writes the text to the label and starts a timer, and when the timer ends it goes
 * back to the last panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITipsPanel : BasePanel
{
    public static string textMsg;
    public UITipsPanel()
    {

    }
    public static void ShowTips(string msg)
    {
        textMsg = msg;
        UIManager.Instance.PushPanel(UIPanelType.UITipsPanel);
    }


    #region 生命周期重定义函数

    /// <summary>
    /// 进入面板
    /// 面板可见，响应事件，行为可用，隐藏不销毁
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        this.gameObject.SetActive(true);

        transform.Find("Image/Text").GetComponent<Text>().text = textMsg;


        StartCoroutine(Hide());



    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(1f);
        UIManager.Instance.BackToLastPanel();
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
        // Deactivating the object also stops a pending Hide coroutine, so an early exit does not
        // trigger a second BackToLastPanel.
        this.gameObject.SetActive(false);
    }
   
    #endregion


}
