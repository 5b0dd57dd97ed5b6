/*
 * Asks whether to download a resource pack and then unpacks it. Confirming downloads
 * RalratoManager.resourceUrl into ConfigInfo.jsFilePath and shows the download percentage on the
 * slider. Once the download completes, the pack is unpacked in the same folder. The unpack
 * callback writes the progress field, and Update copies it to the slider each frame. Cancelling
 * goes on with the local resources.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

using YZL.Compress.UPK;
using YZL.Compress.Info;
using DG.Tweening;

/// <summary>
/// 更新提示
/// </summary>
public class UIUpdatePanel : BasePanel
{
    public UIUpdatePanel()
    {

    }
    private Slider m_Slider;
    private Text m_progress;
    /// <summary>
    /// Unpack fraction from 0 to 1. The download callback's parameter of the same name shadows this
    /// field, so only unpacking updates it.
    /// </summary>
    private float progress;
    private Text m_tips;



    // Update is called once per frame
    void Update()
    {
        // This runs only once unpacking has started; 512 processed of 2048 gives 0.25, shown as
        // "25%".
        if (progress>0&&progress<=1)
        {
            m_tips.text = "正在解压资源...";
            m_Slider.value = progress;
            m_progress.text = (int)(progress * 100) + "%";
        }
        
    }

    protected override void Awake()
    {
        base.Awake();

        m_Slider = transform.Find("bg/progress").GetComponent<Slider>();
        m_progress = transform.Find("bg/progress/Handle Slide Area/Handle/Text").GetComponent<Text>();
        m_tips = transform.Find("bg/tip").GetComponent<Text>();

        //获取确定按钮
        Button sureBtn = transform.Find("bg/sureBtn").GetComponent<Button>();
        sureBtn.onClick.AddListener(delegate {
            //设置进度条可见
            m_Slider.gameObject.SetActive(true);

            m_tips.text = "正在更新资源...";

            startDown();
        });

        //获取取消按钮
        Button cancelBtn = transform.Find("bg/cancelBtn").GetComponent<Button>();
        cancelBtn.onClick.AddListener(delegate {
            RalratoManager.isloadLocalJS = true;
            RalratoManager.Init.GetAppStart();
        });
    }

    /// <summary>
    /// 开始下载资源包
    /// </summary>
    private void startDown()
    {
        // The last URL segment is the pack's file name, so ".../res/pack.upk" gives "pack.upk".
        // The unpack step opens that name under jsFilePath.
        string[] resourceName = RalratoManager.resourceUrl.Split('/');
        StartCoroutine(ServerManager.DownloadFile(RalratoManager.resourceUrl, true, delegate (float progress)
        {

            // Download progress arrives as a percentage, hence the division by 100 for the
            // slider's 0 to 1 range.
            m_Slider.value = progress / 100;
            m_progress.text = progress + "%";

        }, delegate (List<GameObject> list)
        {
            UnityEngine.Debug.Log("resourceName:" + resourceName[resourceName.Length - 1]);
            UnityEngine.Debug.Log("resourceFilePath:" + ConfigInfo.jsFilePath + "/" + resourceName[resourceName.Length - 1]);


            UPKFolder.UnPackFolderAsync(ConfigInfo.jsFilePath + "/" + resourceName[resourceName.Length - 1], ConfigInfo.jsFilePath + "/", delegate (long size, long processSize)
            {
                //更新进度
                progress = (float)processSize / size;
                
                if (progress>=1)
                {
                    //更新完成文件名，创建本地js版本信息文件
                    RalratoManager.Init.CreateModelVersionFile(ConfigInfo.jsFilePath + "/jsVersion.txt", RalratoManager.resourceVer);
                    RalratoManager.isUpdateResourceFinish = true;
                }

            });
        }
       , delegate (string s)
       {
           // A failed download goes on with the local resources, as the cancel button does.
           RalratoManager.isloadLocalJS = true;
           RalratoManager.Init.GetAppStart();
       }, ConfigInfo.jsFilePath));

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
