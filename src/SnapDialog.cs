/*
 * A dialog page that shares a captured screenshot or closes. Start wires the two buttons, and
 * OnEnable sets their localized labels each time the page is shown. Share passes mCapturePath to
 * the share dialog, together with a share link built from the home URL and the API's common
 * parameters. Closing restores the main panel of the DIY viewer page if one exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnapDialog : BasePage {

    public Button m_ShareBtn;
	public Button m_CloseBtn;

    public string mCapturePath;

    public override void Start()
    {
        base.Start();
        m_ShareBtn.onClick.AddListener(ShareClick);
        m_CloseBtn.onClick.AddListener(CloseClick);

    }


	
	public override void Update()
    {
        base.Update();
    }

   
    public override void OnEnable()
    {
        base.OnEnable();        
        transform.Find("Share/Text").GetComponent<Text>().text = MultiLang.text("scan/share");
        transform.Find("Close/Text").GetComponent<Text>().text = MultiLang.text("scan/close");
    }

    protected virtual void ShareClick()
    {
        //截图分享url ShareType=1
        if (string.IsNullOrEmpty(mCapturePath))
        {
            return;
        }
        // The capture path is passed for both image arguments.
        MixGoSDKMain.GetOne().ShowShareDialog(MultiLang.text("share/imgtitle"), MultiLang.text("share/imgdesc"), MultiLang.text("share/imgcomment"), mCapturePath, mCapturePath,
            CoreConfig.HomeUrl + "/app/share?sharetype=1&path=" + CoreConfig.GetOne().ApiCommonParams(),CoreConfig.GetOne().V.Site, 2);
    }


    protected virtual IEnumerator PostData(WWW www)
    {
        yield return www;
        // An empty response skips the share dialog, but the response is still logged.
        if (www.text != string.Empty)
        {
            MixGoSDKMain.GetOne().ShowShareDialog(MultiLang.text("share/imgtitle"), MultiLang.text("share/imgdesc"), MultiLang.text("share/imgcomment"), www.text, www.text,
                CoreConfig.HomeUrl + "/app/share?sharetype=1&path=" + www.text + CoreConfig.GetOne().ApiCommonParams(),CoreConfig.GetOne().V.Site, 2);
        }
        MixDebug.Log(www.text);
    }



    protected virtual void CloseClick()
    {
        OnBackClick();
    }

    public override void OnBackClick()
    {
        base.OnBackClick();
        // FindObjectOfType returns null when no DIY viewer page is active, so the panel swap is
        // skipped.
        var diy = UnityEngine.Object.FindObjectOfType<DIYViewerPage>();
        if (diy != null)
        {
            diy.mMainPanel.gameObject.SetActive(true);
            diy.mPosterPanel.gameObject.SetActive(false);
        }
    }

   


}
