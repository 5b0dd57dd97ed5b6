/*
 * Drives an augmented-reality scan page that waits for an image target, shows the downloaded
 * model, and offers part, material and scene switching, snapshots, sharing and favourites. Init
 * registers the page's event handlers, binds one Loader.DownloadDevice to mModelObj, wires the
 * progress bar to it and starts the AR camera; UnInit stops the camera and hides the loader again.
 * Scan progress events switch the progress bar, hide panel and aim panel between initialising,
 * aiming and found states. OnSwitchClick builds one toggle per part from the target's config data,
 * and each part fills the texture panel with cells whose images LoadImgUrl caches on disk.
 * Clicking a cell runs the handler set up in InitMaterialEvent, which swaps renderer materials or
 * switches scenes through m_loader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;


using DG.Tweening;

public class ScanViewerPage : BasePage
{
    #region Public Property
    public GameObject mModelObj = null;
    public GameObject mHidePanel = null;
    public GameObject mAimPanel = null;
    public GameObject SelectPanel = null;
    public GameObject m_PartObj = null;
    public GameObject m_TextureObj = null;

    public Image mPartPanel;
    public Image mTexturePanel;

    public Button mBackButton;
    public Text mModelTitle;
    public Text mProgressText;
    public Text mTipsText;
    public Image mProgressBar;

    public CheckButton m_MoreButton;
    public CheckButton m_FavoriteButton;

    /// <summary>
    /// Index of the part toggle that OnSwitchClick turns on; OnPartsClick updates it, so the last
    /// chosen part is selected again next time.
    /// </summary>
    protected int mDefaultIdx;
    /// <summary>
    /// Folder for cached material thumbnails, built from the selected target's id in
    /// TriggerEnterEvent and OnModelLoaded and read by LoadImgUrl.
    /// </summary>
    protected string mLocalImagePath = null;
    /// <summary>
    /// Material data of the current target, set in OnSwitchClick and indexed by OnPartsClick, so a
    /// part click needs OnSwitchClick to have run first.
    /// </summary>
    protected MaterialData m_LoadData = null;
    protected ItemInfo m_ItemInfo = null;

    /// <summary>
    /// Created once in Init and kept across later Init/UnInit cycles, which only activate or
    /// deactivate its GameObject.
    /// </summary>
    protected Loader.DownloadDevice m_loader = null;

    #endregion
    #region Mono Methods
    public override void Awake()
    {
        base.Awake();

        // The cell click handler is static on TextureCell, so the page that last ran Awake owns
        // every cell click.
        InitMaterialEvent();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        if (mTipsText != null)
        {
            // Reset each time the page is shown, so the tips text always starts with the localised
            // default.
            mTipsText.text = MultiLang.text("scan/no-other-options");
        }
    }

    #endregion
    #region Default Methods
    public override void Init()
    {
        base.Init();

        // Each tag maps a scan or page event to its handler; the scan events move the panels
        // through loading, aiming and found states.
        m_Events.Add(EventTag.EVENT_LOAD_DB_START, new UICoreEvent("OnLoadingDB", OnLoadingDB));
        m_Events.Add(EventTag.EVENT_AIM_SCAN, new UICoreEvent("OnAimScan", OnAimScan));
        m_Events.Add(EventTag.EVENT_ACTIVATE_DB, new UICoreEvent("OnActiveDatabase", OnActiveDatabase));
        m_Events.Add(EventTag.EVENT_FOUND_TARGET, new StringEvent("OnFoundTarget", OnFoundTarget));
        m_Events.Add(EventTag.EVENT_LOST_TARGET, new StringEvent("OnLostTarget", OnLostTarget));
        m_Events.Add(EventTag.EVENT_MODEL_LOADED, new StringEvent("OnModelLoaded", OnModelLoaded));
        m_Events.Add(EventTag.EVENT_MODEL_SHOW, new ObjectEvent("OnGetModelItem", OnGetModelItem));
        m_Events.Add(EventTag.EVENT_MODEL_SWITCH, new StringEvent("OnSwitchEvent", OnModelSwitch));
        m_Events.Add(EventTag.EVENT_WEBPAGE, new StringArrEvent("OnWebPageEvent", OnWebPageEvent));
        m_Events.Add(EventTag.EVENT_NEW_PAGE, new ObjectEvent("OnNewPageEvent", OnNewPageEvent));

        MixGoSDKMain.GetOne().setDeviceMode(true);
        
        // Only the first Init creates the loader and its callbacks; a later Init finds m_loader
        // set and just reactivates it.
        if (mModelObj != null && m_loader == null)
        {
            m_loader = MixGoSDKMain.GetOne().instanceBindObj(mModelObj.name, this, typeof(Loader.DownloadDevice)) as Loader.DownloadDevice;
            if (m_loader != null)
            {
                // Before each load the bar is shown at zero and the loading text appears; the
                // after callback fills and hides it and clears the text.
                m_loader.OnBeforeEvent = (Loader.DownloadBase.LoadType type, string msg) => {
                    MixDebug.print("Begin Target:" + type.ToString() + ";Msg:" + msg);
                    if (mProgressBar != null)
                    {
                        mProgressBar.gameObject.SetActive(true);
                        mProgressBar.fillAmount = 0f;
                    }
                    if (mProgressText != null)
                    {
                        mProgressText.text = MultiLang.text("scan/loading");
                    }
                };
                m_loader.OnAfterEvent = (Loader.DownloadBase.LoadType type, string msg, int status) => {
                    MixDebug.print("After Target:" + type.ToString() + ";Msg:" + msg);
                    if (mProgressBar != null)
                    {
                        mProgressBar.fillAmount = 1f;
                        mProgressBar.gameObject.SetActive(false);
                    }
                    if (mProgressText != null)
                    {
                        mProgressText.text = string.Empty;
                    }
                };
                m_loader.OnUpdateEvent = (Loader.DownloadBase.LoadType type, string id, long cur, long total) =>
                {
                    if (mProgressBar != null)
                    {
                        // Download progress as a fraction, e.g. 512 of 2048 bytes gives a fill of
                        // 0.25.
                        mProgressBar.fillAmount = (float)cur / (float)total;
                    }
                };
            }
        }
        else if (m_loader != null)
        {
            m_loader.gameObject.SetActive(true);
        }
        else
        {
            MixDebug.LogError("Fatal Error: Init Fail!");
        }

        // The camera starts only after device mode is set and the loader exists, so tracking
        // events reach a ready page.
        MixGoSDKMain.GetOne().StartVuforiaCamera();
    }

    public override void UnInit()
    {
        base.UnInit();

        // Undoes Init in reverse: camera off, device mode off, databases deactivated, then the
        // loader hidden but kept for the next Init.
        MixGoSDKMain.GetOne().StopVuforiaCamera();
        MixGoSDKMain.GetOne().setDeviceMode(false);
        MixGoSDKMain.GetOne().DeActiviteDatabases();

        if (m_loader != null)
        {
            m_loader.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes over a model handed back from elsewhere; the item info and target must be set before
    /// the resets, because those act on the loader's selected target.
    /// </summary>
    public virtual void InitFromData(GameObject target, ItemInfo info)
    {
        if (target == null)
        {
            MixDebug.LogError("Init Data Is Empty!");
            return;
        }

        SetItemInfo(info);
        SetModel(target);
        ResetModel();
        ResetBoxCollider();
        ResetGesture();

        target.SetActive(true);
        // Replays the loaded handling with the item's image id, so the model rises into place and
        // its image folder exists.
        OnModelLoaded(new StringParam(info.image_id));
    }

    /// <summary>
    /// Resets the clear flag to 0xFF before handing the current model and item info to the
    /// callback.
    /// </summary>
    public virtual void UnIniteFromData(System.Action<GameObject, ItemInfo> method)
    {
        GameObject obj = GetModel();
        if (obj == null)
        {
            MixDebug.LogError("UnInit Data Is Empty!");
            return;
        }

        ResetClearFlag();
        method(obj, GetItemInfo());
    }
    #endregion

    #region Virtual Methods
    public override Loader.LoaderBase getLoader()
    {
        return m_loader;
    }

    /// <summary>
    /// Points the shared global loader's progress at this page's bar, then gives that loader to the
    /// caller; nothing is called when MainObjRoot is null.
    /// </summary>
    public override void On(System.Action<Loader.LoaderBase> onAction)
    {
        base.On(onAction);

        GameObject globalInst = MixGoSDKMain.GetOne().MainObjRoot;
        if (globalInst == null)
        {
            return;
        }
        // The true argument also finds the loader when its GameObject is inactive.
        Loader.DownloadGlobal loader = globalInst.GetComponentInChildren<Loader.DownloadGlobal>(true);
        loader.OnUpdateEvent = (Loader.DownloadBase.LoadType type, string id, long cur, long total) =>
        {
            if (mProgressBar != null)
            {
                mProgressBar.fillAmount = (float)cur / (float)total;
            }
        };

        onAction((Loader.LoaderBase)loader);
    }

    public override void OnSetFront()
    {
        base.OnSetFront();
    }

    public override void TriggerEnterEvent()
    {
        base.TriggerEnterEvent();

        if (m_loader != null && m_loader.getSelectTarget() != null)
        {
            // Thumbnail cache path per target id; the directory is created up front so LoadImgUrl
            // can write into it.
            mLocalImagePath = Application.persistentDataPath + "/torvatix/singar/" + m_loader.getSelectTargetId().Key + "/res/img/";
            if (!System.IO.Directory.Exists(mLocalImagePath))
            {
                System.IO.Directory.CreateDirectory(mLocalImagePath);
            }
        }
    }

    public override void TriggerBackEvent()
    {
        base.TriggerBackEvent();

    }
    #endregion

    #region UI Event Release
    public virtual void SetItemInfo(ItemInfo info)
    {
        m_ItemInfo = info;
        // Every item shown is added to history and its favourite state is read back into the
        // button.
        CoreConfig.GetOne().AddHistoryItem(info);
        if (mModelTitle != null)
        {
            mModelTitle.text = info.title;
        }

        m_FavoriteButton.CheckedOn = CoreConfig.GetOne().IsFavoritedItem(info.id);
    }

    public virtual ItemInfo GetItemInfo()
    {
        return m_ItemInfo;
    }

    public virtual void SetModel(GameObject obj)
    {
        if (m_loader != null)
        {
            m_loader.setTarget(obj);
        }
    }

    public virtual GameObject GetModel()
    {
        if (m_loader != null)
        {
            return m_loader.getSelectTarget();
        }
        return null;
    }

    public virtual void ResetModel()
    {
        if (m_loader != null)
        {
            m_loader.ResetModel();
            // Turning each mesh collider off and on again makes it re-register after the model
            // reset.
            MeshCollider[] colliders = m_loader.getSelectTarget().GetComponentsInChildren<MeshCollider>();
            for(int i = 0; i < colliders.Length; ++i)
            {
                colliders[i].enabled = false;
                colliders[i].enabled = true;
            }
        }
    }

    public virtual void ResetBoxCollider()
    {
        if (m_loader != null)
        {
            m_loader.ResetBoxCollider();
        }
    }

    public virtual void ResetGesture()
    {
        if (m_loader != null)
        {
            m_loader.ResetGesture();
        }
    }

    public virtual void ResetClearFlag()
    {

        if (m_loader != null)
        {
            // 0x0f and 0xf0 passed by SetClearObject and SetClearExcept are the low and high
            // halves of this value.
            m_loader.setClearFlag(0xFF);
        }
    }

    public virtual void SetClearObject()
    {
        if (m_loader != null)
        {
            m_loader.setClearFlag(0x0f);
        }
    }

    public virtual void SetClearExcept()
    {
        if (m_loader != null)
        {
            m_loader.setClearFlag(0xf0);
        }
    }
    #endregion

    #region UI Event Trigger
    /// <summary>
    /// Database loading: shows the progress bar with the initialising text and hides both the hide
    /// panel and the aim panel.
    /// </summary>
    protected virtual void OnLoadingDB()
    {
        MixDebug.Log("OnLoadingGlobal");
        if (mProgressBar != null)
        {
            mProgressBar.gameObject.SetActive(true);
        }
        if (mHidePanel != null)
        {
            mHidePanel.SetActive(false);
        }
        if (mAimPanel != null)
        {
            mAimPanel.SetActive(false);
        }
        if (mProgressText != null)
        {
            mProgressText.text = MultiLang.text("scan/initializing");
        }
    }

    /// <summary>
    /// Databases ready: hides progress and shows the aim panel so the user points the camera at a
    /// target.
    /// </summary>
    protected virtual void OnAimScan()
    {
        MixDebug.Log("OnAimTarget");
        if (mProgressBar != null)
        {
            mProgressBar.gameObject.SetActive(false);
        }
        if (mHidePanel != null)
        {
            mHidePanel.SetActive(false);
        }
        if (mAimPanel != null)
        {
            mAimPanel.SetActive(true);
        }
        if (mProgressText != null)
        {
            mProgressText.text = string.Empty;
        }
    }

    protected virtual void OnActiveDatabase()
    {
        MixDebug.Log("OnActiveDatabase");
        MixGoSDKMain.GetOne().ActiviteDatabases();
    }

    /// <summary>
    /// A tracked target hides every scan overlay and clears the progress text.
    /// </summary>
    protected virtual void OnFoundTarget(StringParam target)
    {
        MixDebug.Log("OnFoundTarget:" + target.stringParam);
        if (mProgressBar != null)
        {
            mProgressBar.gameObject.SetActive(false);
        }
        if (mHidePanel != null)
        {
            mHidePanel.SetActive(false);
        }
        if (mAimPanel != null)
        {
            mAimPanel.SetActive(false);
        }
        if (mProgressText != null)
        {
            mProgressText.text = string.Empty;
        }
    }

    protected virtual void OnLostTarget(StringParam target)
    {
        MixDebug.Log("OnLostTarget:" + target.stringParam);
    }

    /// <summary>
    /// Runs when a model finishes loading and from InitFromData: shows the hide panel, slides the
    /// back button in, records the model and prepares its image cache folder.
    /// </summary>
    public virtual void OnModelLoaded(StringParam param)
    {
        MixDebug.Log("OnModelLoaded:" + param.stringParam);
        if (mHidePanel != null)
        {
            mHidePanel.SetActive(true);
        }

        // The back button slides to anchored y 0 over 1.2 seconds.
        RectTransform backBtn = transform.Find("UIPanel/BackPanel/Back") as RectTransform;
        if(backBtn)
        {
            backBtn.DOAnchorPosY(0, 1.2f);
        }

        CoreConfig.GetOne().AddLoadedModel(param.stringParam);

        mLocalImagePath = Application.persistentDataPath + "/torvatix/singar/" + param.stringParam + "/res/img/";
        if (!System.IO.Directory.Exists(mLocalImagePath))
        {
            System.IO.Directory.CreateDirectory(mLocalImagePath);
        }

        // The rise animation runs only while the target is tracked and a model is selected.
        if (m_loader != null && !m_loader.isLost())
        {
            GameObject target = m_loader.getSelectTarget();
            if (target != null)
            {
                BoxCollider box = target.GetComponent<BoxCollider>();
                if (box == null)
                {
                    box = target.AddComponent<BoxCollider>();
                }
                if (box != null)
                {
                    // The box collider is used only to measure height: with size.y 0.5 the model
                    // starts at local y -0.5 and moves up to 0 over 3 seconds, then the box is
                    // removed even if it was already there.
                    float height = box.size.y;
                    target.transform.localPosition = new Vector3(0f, -height, 0f);
                    target.transform.DOLocalMoveY(0f, 3f);
                    Destroy(box);
                }
            }
        }
    }
    


    /// <summary>
    /// Like SetItemInfo, but writes the title through the UIPanel/Title path and also reports a hit
    /// for the item.
    /// </summary>
    public virtual void OnGetModelItem(UICoreEventParam info)
    {
        MixDebug.Log("OnGetModelItem!");
        if (info != null)
        {
            m_ItemInfo = info as ItemInfo;
            transform.Find("UIPanel/Title").GetComponent<Text>().text = m_ItemInfo.title;
            m_FavoriteButton.CheckedOn = CoreConfig.GetOne().IsFavoritedItem(m_ItemInfo.id);
            CoreConfig.GetOne().AddHistoryItem(m_ItemInfo);
            CoreConfig.GetOne().RequsetHit(m_ItemInfo);
        }

    }

    /// <summary>
    /// Needs at least two strings: index 0 is the site, index 1 the title; with fewer nothing
    /// opens.
    /// </summary>
    public virtual void OnWebPageEvent(StringArrParam param)
    {
        MixDebug.Log("OnOpenWebPage!");
        if (param.stringArrParam.Count < 2)
        {
            return;
        }

        BasePage popPage = MixGoSDKMain.GetOne().getTopPage();

        UniWebViewExtend uwp = MixGoSDKMain.GetOne().NewPage(PageTag.WebPage) as UniWebViewExtend;
        uwp.m_Site = param.stringArrParam[0];
        uwp.m_Title = param.stringArrParam[1];
        MixDebug.Log("OnOpenWebPage Params:site=" + uwp.m_Site+";title"+uwp.m_Title);
        // Pushed as a full page, unlike OnHelpClick, which pushes its web page as a dialog.
        MixGoSDKMain.GetOne().PushPage(uwp);
    }

    /// <summary>
    /// Web view callbacks: the AR camera is hidden once a page finishes loading and shown again
    /// when the view asks to close, which it always allows.
    /// </summary>
    private void OnFinishedPage(UniWebView webView, int statusCode, string url)
    {
        ShowARCamera(false);
    }

    private bool OnCloseShould(UniWebView webView)
    {
        ShowARCamera(true);
        return true;
    }

    private void ShowARCamera(bool isShow)
    {
        GameObject temp = MixGoSDKMain.GetOne().getARCamera().gameObject;
        if (temp != null)
        {
            temp.SetActive(isShow);
        }
    }

    /// <summary>
    /// Asks the page named by the resource's meta to close, unless that page is already on top;
    /// period -1 is passed with the message.
    /// </summary>
    public virtual void OnNewPageEvent(UICoreEventParam info)
    {
        MixDebug.Log("OnNewPageEvent!");
        ResourseData rdata = info as ResourseData;
        UICoreMsg msg = new UICoreMsg();
        msg.mPeriod = -1;
        msg.mMessage = info;
        msg.mFromPage = this;
        // An empty meta stops here, after the message has been built but before anything is sent.
        if (string.IsNullOrEmpty(rdata.meta))
        {
            MixDebug.LogError("Empty Meta!");
            return;
        }
        if (MixGoSDKMain.GetOne().getTopPage().mPageName != rdata.meta)
        {
            SendMsg(UICoreMsg.MsgType.MSG_CLOSE, rdata.meta, msg);
        }
    }

    /// <summary>
    /// Sends a set-front message carrying "exit" and the switch parameter to whichever page is
    /// currently on top.
    /// </summary>
    public virtual void OnModelSwitch(StringParam param)
    {
        HeritableEnum.HEnum curTag = MixGoSDKMain.GetOne().getTopPage().mPageName;
        UICoreMsg msg = new UICoreMsg();
        msg.mPeriod = 0;
        msg.mMessage = param;
        msg.mFromPage = this;
        msg.mMsgData = "exit";
        SendMsg(UICoreMsg.MsgType.MSG_SET_FRONT, curTag, msg);
    }

    #endregion

    #region UI Event

    public override void OnBackClick()
    {
        MixGoSDKMain.GetOne().PopPage();
    }

    /// <summary>
    /// With no parts, the button cycles scenes, toggles animations or flashes the tips; with parts,
    /// it opens the part and material picker.
    /// </summary>
    public virtual void OnSwitchClick()
    {
        MixDebug.Log("PreOne!");

        if (m_loader == null)
        {
            return;
        }
        string index = m_loader.getSelectTargetId().Key;
        ConfigData data = m_loader.getConfigData(index);
        if (data == null)
        {
            return;
        }

        m_LoadData = data.resourse.materials;
        if (m_LoadData == null || m_LoadData.parts.Count <= 0)
        {
            // A target with more than one scene steps to another scene instead of opening the
            // picker.
            if (m_loader.getAllSceneCnt(index) > 1)
            {
                MixDebug.Log("Has Count:" + m_loader.getAllSceneCnt(index));
                m_loader.SwitchScene(false);
            }
            else
            {
                bool hasAnim = false;
                GameObject target = m_loader.getSelectTarget();
                Animation[] animations = target.GetComponentsInChildren<Animation>(true);
                if (animations != null && animations.Length > 0)
                {
                    hasAnim = true;
                    for (int j = 0; j < animations.Length; ++j )
                    {
                        // Each animation's clip toggles between paused (speed 0) and playing
                        // (speed 1); a paused one is restarted with Play.
                        if (animations[j][animations[j].clip.name].speed == 0)
                        {
                            animations[j][animations[j].clip.name].speed = 1;
							animations[j].Play();
                        }
                        else
                        {
                            animations[j][animations[j].clip.name].speed = 0;
                        }
                    }
                }

                Transform tips = transform.Find("UIPanel/Tips");
                if (!hasAnim && tips != null)
                {
                    Sequence mySequence = DOTween.Sequence();
                    // With no animations, the tips scale in over 0.2 seconds and scale out again
                    // from 2 seconds on.
                    mySequence.Append(tips.DOScaleX(1, 0.2f)).Insert(2f, tips.DOScaleX(0, 0.2f));
                }
            }

            return;
        }

        SelectPanel.SetActive(true);
        // Destroy is deferred to the end of the frame, so old toggles stay until then while the
        // new ones are added.
        RefreshPartsPanel();
        for (int i = 0; i < m_LoadData.parts.Count; ++i)
        {
            // The loop index is copied so each listener keeps its own part index, not the final
            // value of i.
            int idx = i;
            MaterialData.PartData singleData = m_LoadData.parts[i];
            GameObject tempObj = GameObject.Instantiate(m_PartObj);
            tempObj.transform.parent = mPartPanel.transform;
            tempObj.transform.localScale = new Vector3(1, 1, 1);
            tempObj.GetComponent<Toggle>().group = mPartPanel.GetComponent<ToggleGroup>();
            tempObj.GetComponentInChildren<Text>().text = m_LoadData.parts[i].title;
            tempObj.SetActive(true);
            tempObj.GetComponent<Toggle>().onValueChanged.AddListener((value) =>
            {
                OnPartsClick(idx);
            });

            // Only the part at mDefaultIdx starts switched on and fills the material panel.
            if (i == mDefaultIdx)
            {
                tempObj.GetComponent<Toggle>().isOn = true;
                RefreshMaterialPanel(singleData);
            }
        }
    }

    /// <summary>
    /// Moves the model to the model viewer page and takes it back when that page returns; an item
    /// info with only an image id is made when none is set.
    /// </summary>
    public virtual void OnEnterClick()
    {
        if (m_loader == null)
        {
            return;
        }
        if(m_ItemInfo == null || string.IsNullOrEmpty(m_ItemInfo.image_id))
        {
            m_ItemInfo = new ItemInfo();
            m_ItemInfo.image_id = m_loader.getSelectTargetId().Key;
        }
        MixGoSDKMain curPage = MixGoSDKMain.GetOne();
        if (curPage == null)
        {
            return;
        }

        ModelViewerPage modelPage = curPage.NewPage(curPage.ModelViewPage) as ModelViewerPage;
        // Scale recorded now, before the model page can change the loader.
        Vector3 loaderScale = m_loader.transform.localScale;
        // On entry the AR camera stops, the model page gets the current model and item, and both
        // this page and its loader are hidden.
        modelPage.OnEnterEvent = () => 
        {
            MixGoSDKMain.GetOne().StopARCamera();
            modelPage.InitFromData(GetModel(), m_ItemInfo);
            modelPage.SetEnterFlag(true);

            if (m_loader != null)
            {
                m_loader.gameObject.SetActive(false);
            }

            gameObject.SetActive(false);
        };
        modelPage.OnBackEvent = () => 
        {
            // Both handlers clear themselves, so each push of the model page runs them once.
            modelPage.OnEnterEvent = null;
            modelPage.OnBackEvent = null;
            MixGoSDKMain.GetOne().StartARCamera();

            if (m_loader != null)
            {
                m_loader.gameObject.SetActive(true);
            }

            gameObject.SetActive(true);

            modelPage.SetClearNone();
            modelPage.SetEnterFlag(false);

            // The item and model come back from the model page, since that page may have changed
            // them.
            SetItemInfo(modelPage.GetItemInfo());

            SetModel(modelPage.GetModel());
            ResetModel();
            // The loader gets back the scale it had before the model page, however often it returns.
            m_loader.transform.localScale = loaderScale;
            ResetGesture();
        };
        curPage.PushPage(modelPage);
    }

    public virtual void OnRevertClick()
    {
        ResetModel();
    }

    /// <summary>
    /// The More button's Button children fold into, or unfold from, a point 50 units above it;
    /// other children are left alone.
    /// </summary>
    public virtual void OnMoreClick()
    {
        if(m_MoreButton == null)
        {
            return;
        }
        Transform more = m_MoreButton.transform;
        if (m_MoreButton.CheckedOn)
        {
            // Finishing all running tweens first means the positions read below are final
            // positions, not points mid-animation.
            DOTween.CompleteAll(false);
            for (int i = 0; i < more.childCount; ++i)
            {
                Transform child = more.GetChild(i);
                if(child.GetComponent<Button>() == null)
                {
                    continue;
                }
                if (DOTween.IsTweening(child ))
                {
                    continue;
                }
                Vector3 childPos = child.position;
                Vector3 childScale = child.localScale;
                Vector3 destPos = new Vector3(more.position.x, more.position.y + 50f, more.position.z);

                Sequence mySequence = DOTween.Sequence();
                // Each child moves to the fold point while shrinking to zero over 0.5 seconds,
                // then jumps back to its old position at zero scale, ready for the next unfold.
                mySequence.Append(child.transform.DOMove(destPos, 0.5f)).Insert(0f, child.transform.DOScale(Vector3.zero, 0.5f))
                    .Insert(0.5f, child.transform.DOMove(childPos, 0f));
            }
        }
        else
        {
            DOTween.CompleteAll(false);
            for (int i = 0; i < more.childCount; ++i)
            {
                Transform child = more.GetChild(i);
                if (child.GetComponent<Button>() == null)
                {
                    continue;
                }

                Vector3 childPos = child.position;
                Vector3 destPos = new Vector3(more.position.x, more.position.y + 50f, more.position.z);

                // Unfolding places each child at the fold point at zero scale, then tweens it to
                // where it was and to full scale over 0.5 seconds.
                child.position = destPos;
                child.transform.localScale = Vector3.zero;

                child.gameObject.SetActive(true);

                Sequence mySequence = DOTween.Sequence();
                mySequence.Append(child.transform.DOMove(childPos, 0.5f)).Insert(0f, child.transform.DOScale(Vector3.one, 0.5f));
                              
            }
        }


    }

    public virtual void OnSnapClick()
    {
        // The snapshot uses the main camera and is not kept in memory; the callback gets the saved
        // path and the texture.
        OpCaptureImage opSnap =  MixGoSDKMain.GetOne().MainCapture as OpCaptureImage;
        if (opSnap == null)
        {
            return;
        }

        opSnap.isDiyPage = (false);
        opSnap.storeToMemory = (false);
        opSnap.captureCamera = (Camera.main);

        opSnap.startCapture((string path , Texture2D tex) => 
        {
            // The snap dialog gets the capture path, fixed 115 by 155 button sizes and white
            // button images, then shows the texture in its first RawImage.
            SnapDialog snapDialog = MixGoSDKMain.GetOne().NewPage(MixGoSDKMain.GetOne().SnapViewDialog) as SnapDialog;
            snapDialog.mCapturePath = path;

            Image shareImg = snapDialog.transform.Find("Share/Image").GetComponent<Image>();
            Image closeImg = snapDialog.transform.Find("Close/Image").GetComponent<Image>();
            shareImg.color = new Color(255, 255, 255);
            closeImg.color = new Color(255, 255, 255);
            snapDialog.m_ShareBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(115, 155);
            snapDialog.m_CloseBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(115, 155);

            MixGoSDKMain.GetOne().PushDialogPage(snapDialog);


            GameObject obj = snapDialog.gameObject;
            RawImage ri = obj.GetComponentInChildren<RawImage>();
            if (ri != null && tex != null)
            {
                ri.texture = tex;
            }
        }
        );
    }

    public virtual void OnShareClick()
    {
        Debug.Log(m_ItemInfo.desc);
        // The share link is HomeUrl plus "/app/share?id=", the item id and the common API
        // parameters; the first image URL serves as both image arguments.
        MixGoSDKMain.GetOne().ShowShareDialog(m_ItemInfo.title, MultiLang.text("share/webpage"), m_ItemInfo.desc,
            m_ItemInfo.image_urls[0], m_ItemInfo.image_urls[0], CoreConfig.HomeUrl + "/app/share?id=" + m_ItemInfo.id + CoreConfig.GetOne().ApiCommonParams() , CoreConfig.GetOne().V.Site, (int)ItemInfo.TYPE.WEB);
    }

    public virtual void OnFavoriteClick()
    {
        CoreConfig cm = CoreConfig.GetOne();
        // With a user id set, the request asks for the opposite of the current favourite state;
        // error code 2 in the reply logs the user out.
        if (cm.V.UserId != string.Empty)
        {
            cm.RequsetFavoriteOp(m_ItemInfo, !m_FavoriteButton.CheckedOn, (ModelBase model) => {
                if (model.errcode == 2)
                {
                    MixGoSDKMain.GetOne().Logout();
                }
            });
        }
        else
        {
            // Without a user id, a sign-in message is shown instead.
            MessageDialog.Show(MultiLang.text("xxx/signin"), MultiLang.text("xxx/signin-detail"));
        }
    }

    public virtual void OnHelpClick()
    {
        // Help opens HomeUrl in a web page pushed as a dialog.
        UniWebViewExtend uwp = MixGoSDKMain.GetOne().NewPage(PageTag.WebPage) as UniWebViewExtend;
        uwp.m_Site = CoreConfig.HomeUrl;
        uwp.m_Title = MultiLang.text("scan/help");
        MixGoSDKMain.GetOne().PushDialogPage(uwp);
    }

    public virtual void OnRecClick()
    {

    }


    #endregion

    #region Helper Methods

    /// <summary>
    /// Sets the static TextureCell click handler: material cells change materials on the matching
    /// parts, and scene cells switch the loader's scene.
    /// </summary>
    protected virtual void InitMaterialEvent()
    {
        TextureCell.OnCellClick = (TextureCell cell) =>
        {
            if (cell.type == (int)MaterialData.TYPE.MATERIAL)
            {
                int fixShaderIdx = 2;
                // Whether the loader has a LineRenderer, including inactive ones, decides the
                // path: without one, materials come from each part's Optionals list; with one, by
                // name from the LineRenderer's materials.
                LineRenderer check = m_loader.GetComponentInChildren<LineRenderer>(true);
                if (check != null)
                {
                    fixShaderIdx = 1;
                }
                if (fixShaderIdx == 2)
                {
                    List<PickPart> tempParts = getParts(cell.partname);
                    if (m_loader == null || tempParts.Count == 0)
                    {
                        return;
                    }
                    GameObject temp = m_loader.getSelectTarget();
                    if (temp == null)
                    {
                        return;
                    }

                    foreach (var part in tempParts)
                    {
                        Renderer render = part.GetComponent<Renderer>();
                        if (render == null)
                        {
                            continue;
                        }
                        Material[] optionals = part.Optionals;

                        Material[] materials = render.materials;
                        int idx = 0;
                        // The material name gives the option index: "3.mat" gives 3; a name that
                        // does not parse leaves 0.
                        int.TryParse(cell.matname.Replace(".mat", string.Empty), out idx);
                        int count = materials.Length;
                        if (count == 0)
                        {
                            count = 1;
                        }
                        // Options are stored in groups of one per material slot: with 2 slots and
                        // index 3, slot 0 takes option 6 and slot 1 takes option 7; with one slot,
                        // option 3 is set directly.
                        Material[] temps = new Material[materials.Length];
                        for (int i = 0; i < materials.Length; ++i)
                        {
                            if (count == 1)
                            {
                                render.material = optionals[count * idx + i];
                            }
                            else
                            {
                                temps[i] = optionals[count * idx + i];
                            }
                        }
                        if (temps.Length > 1)
                        {
                            render.materials = temps;
                        }
                    }
                }
                else
                {
                    List<MeshRenderer> singles = getPartRenders(cell.partname);
                    if (m_loader == null || singles.Count == 0)
                    {
                        return;
                    }
                    GameObject temp = m_loader.getSelectTarget();
                    if (temp == null)
                    {
                        return;
                    }
                    foreach (var single in singles)
                    {
                        Transform highPoly = single.transform;
                        // Climbs to the ancestor that is a direct child of the selected target, so
                        // the LineRenderer search covers that whole branch.
                        while (highPoly.parent != temp.transform)
                        {
                            highPoly = highPoly.parent;
                        }

                        LineRenderer lineCheck = highPoly.GetComponentInChildren<LineRenderer>(true);
                        if (lineCheck == null)
                        {
                            // A top-level child with no LineRenderer is skipped; later parts still change.
                            continue;
                        }
                        Material[] renders = lineCheck.materials;
                        foreach (Material single2 in renders)
                        {
                            // Matches the cell's material name against the material's name with
                            // "(Instance)" removed, trimmed, lowercased and ".mat" added, so "Red
                            // (Instance)" matches "red.mat".
                            if (cell.matname.ToLower().Equals(single2.name.Replace("(Instance)", string.Empty).Trim().ToLower() + ".mat"))
                            {
                                single.material = single2;
                                break;
                            }
                        }
                    }
                }
            }
            else if (cell.type == (int)MaterialData.TYPE.SCENE)
            {
                if (m_loader != null)
                {
                    string index = m_loader.getSelectTargetId().Key;
                    // The scene name is the part of matname before the first dot, e.g.
                    // "scene2.unity" gives "scene2"; box colliders are reset for the new scene.
                    m_loader.SwitchScene(index, cell.matname.Split('.')[0]);
                    m_loader.ResetBoxCollider();
                }

            }
        };
    }

	/// <summary>
	/// Returns every PickPart under the selected target, root included, whose "part_" plus PartID
	/// equals the name, e.g. PartID 3 matches "part_3"; with no target the list is empty.
	/// </summary>
	public virtual List<PickPart> getParts(string partname )
	{
		GameObject temp = m_loader.getSelectTarget();
		if (temp == null)
		{
			return new List<PickPart>();
		}
		List<PickPart> pickParts = new List<PickPart>();
		PickPart[] parts = temp.GetComponentsInChildren<PickPart>();
		foreach (var part in parts)
		{
			string tempPart = "part_" + part.PartID;
			if (partname.Equals(tempPart))
			{
				pickParts.Add(part );
			}
		}
		return pickParts;
	}

    [System.Obsolete("Function getPartRenders is Obsolete", false)]
	public virtual List<MeshRenderer> getPartRenders(string partname)
	{
		GameObject temp = m_loader.getSelectTarget();
		if (temp == null)
		{
			return new List<MeshRenderer>();
		}
		List<MeshRenderer> singles = new List<MeshRenderer>();
		PickPart[] parts = temp.GetComponentsInChildren<PickPart>();
		foreach (var part in parts)
		{
			string tempPart = "part_" + part.PartID;
			if (partname.Equals(tempPart))
			{
				MeshRenderer single = part.GetComponent<MeshRenderer>();
				singles.Add(single);
			}
		}
		return singles;
	}

	/// <summary>
	/// Hashes the UTF-16 bytes of the string, so the result differs from a hash of its UTF-8 bytes,
	/// and returns the 16-byte hash as 32 lowercase hex characters.
	/// </summary>
	public static string GetMD5(string myString)
	{
		var fromData = System.Text.Encoding.Unicode.GetBytes(myString);
		var target = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(fromData);

		string byte2String = null;

		for (int i = 0; i < target.Length; i++)
		{
			byte2String += target[i].ToString("x2");
		}

		return byte2String;
	}

    /// <summary>
    /// Loads an image, from the local cache when a file named after the URL's hash exists and
    /// otherwise from the URL, and calls onSuccess with the texture or onFail on error.
    /// </summary>
    protected virtual IEnumerator LoadImgUrl(string url, string name, GameObject obj, System.Action<GameObject, Texture> onSuccess, System.Action onFail)
    {
        // The cache file name is the URL's hash plus ".jpg" inside mLocalImagePath, so the same
        // URL always maps to the same file.
        string localImg = mLocalImagePath + GetMD5(url) + ".jpg";
        string localUrl = "file:///" + localImg;
        WWW www = null;
        if (System.IO.File.Exists(localImg))
        {
            www = new WWW(localUrl);
        }
        else
        {
            www = new WWW(url);
        }
        yield return www;
        if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.texture;
            // A download that was not cached yet is written to the cache PNG-encoded, so the next
            // load reads the file.
            if (!System.IO.File.Exists(localImg))
            {
                byte[] bytes = tex.EncodeToPNG();
                System.IO.FileStream stream = System.IO.File.Open(localImg, System.IO.FileMode.Create);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
                writer.Write(bytes);
                stream.Close();
            }
            if (onSuccess != null)
            {
                onSuccess(obj, tex);
            }
        }
        else
        {
            if (onFail != null)
            {
                onFail();
            }
        }
    }

    /// <summary>
    /// Destroy runs at the end of the frame, so the child count and indexes stay valid throughout
    /// the loop.
    /// </summary>
    protected virtual void RefreshPartsPanel()
    {
        if (mPartPanel != null)
        {
            int childCount = mPartPanel.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                Destroy(mPartPanel.transform.GetChild(i).gameObject);
            }
        }
    }

    protected virtual void RefreshMaterialPanel(MaterialData.PartData part)
    {
        if (mTexturePanel != null)
        {
            int childCount = mTexturePanel.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                Destroy(mTexturePanel.transform.GetChild(i).gameObject);
            }
        }
        // One cell per material, carrying the part name, material name and type that the cell
        // click handler reads.
        for (int i = 0; i < part.mats.Count; ++i)
        {
            GameObject tempObj = GameObject.Instantiate(m_TextureObj);
            tempObj.transform.parent = mTexturePanel.transform;
            tempObj.transform.localScale = new Vector3(1, 1, 1);
            TextureCell tCell = tempObj.GetComponent<TextureCell>();
            if (tCell != null)
            {
                tCell.partname = part.name;
                tCell.matname = part.mats[i].name;
                tCell.type = part.type;
            }

            // Each cell is activated only once its image has loaded; on failure it stays as
            // instantiated and an error is logged.
            StartCoroutine(LoadImgUrl(part.mats[i].img, part.mats[i].name, tempObj,
                (GameObject obj, Texture texture) =>
                {
                    if (obj == null)
                    {
                        return;
                    }
                    obj.GetComponent<RawImage>().texture = texture;
                    obj.SetActive(true);

                }, () => { MixDebug.LogError("Download Error!"); }));
        }
    }

    /// <summary>
    /// Remembers the chosen part for the next picker opening and shows its materials.
    /// </summary>
    public virtual void OnPartsClick(int idx)
    {
        mDefaultIdx = idx;
        RefreshMaterialPanel(m_LoadData.parts[idx]);
    }

    public virtual void OnCancelModelPanel()
    {
        if (SelectPanel != null)
        {

            SelectPanel.SetActive(false);
        }
    }

    #endregion
}
