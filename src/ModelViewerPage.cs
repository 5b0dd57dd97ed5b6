/*
 * Drives a page that shows one downloaded 3D model and lets the user swap materials, scenes and
 * animation states, adjust the light, take snapshots, share, favorite and enter an AR view. A
 * Loader.DownloadModel bound to mModelObj holds the selected model; nearly every action goes
 * through m_loader, and the progress callbacks set in Init feed the progress bar. OnSwitchClick
 * reads the model's material config into m_LoadData and builds part toggles; picking a part fills
 * the texture panel, and a click on a texture cell reaches the static TextureCell.OnCellClick
 * handler set in OnEnable. Images for the cells are cached on disk under mLocalImagePath, which
 * OnModelLoaded or TriggerEnterEvent must set first.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ModelViewerPage : BasePage
{
    /// <summary>
    /// 模型父结点
    /// </summary>
    public GameObject mModelObj;
    /// <summary>
    /// 模型素材面板预制
    /// </summary>
    public GameObject m_PartObj;
    /// <summary>
    /// 模型具体素材材质预制
    /// </summary>
    public GameObject m_TextureObj;
    /// <summary>
    /// 底部隐藏面板
    /// </summary>
    public GameObject mHidePanel;
    /// <summary>
    /// 模型选择面板
    /// </summary>
    public GameObject SelectPanel;
    /// <summary>
    /// 模型描述
    /// </summary>
    public Text mModelTitle;
    /// <summary>
    /// 模型进度描述
    /// </summary>
    public Text mProgressText;
    /// <summary>
    /// 模型提示
    /// </summary>
    public Text mTipsText;
    /// <summary>
    /// 模型进度条
    /// </summary>
    public Image mProgressBar;
    /// <summary>
    /// 模型部件面板
    /// </summary>
    public Image mPartPanel;
    /// <summary>
    /// 模型部件素材面板
    /// </summary>
    public Image mTexturePanel;
    /// <summary>
    /// 模型视图右侧更多按钮
    /// </summary>
    public CheckButton m_MoreButton;
    /// <summary>
    /// 模型视图右侧收藏按钮
    /// </summary>
    public CheckButton m_FavoriteButton;

    /// <summary>
    /// Index into m_LoadData.parts of the part last chosen; it is kept between opens of the select
    /// panel and used to preselect that part's toggle.
    /// </summary>
    protected int mDefaultIdx = 0;//模型的部件索引

    protected bool m_EnterQuit = false;//是否进入模式

    /// <summary>
    /// Set per model by OnModelLoaded and TriggerEnterEvent; LoadImgUrl builds cache file paths
    /// from it.
    /// </summary>
    protected string mLocalImagePath;//本地图片储存路径

    /// <summary>
    /// Filled by OnSwitchClick from the selected model's config; OnPartsClick reads its parts by
    /// index.
    /// </summary>
    protected MaterialData m_LoadData;//模型素材数据

    protected ItemInfo m_ItemInfo;//模型接口数据

    protected Loader.DownloadModel m_loader;//下载的模型对象

    public GameObject t_yidong;
    public GameObject t_scale;
    public GameObject t_rotate;
    public GameObject t_SwitchModel;
    public GameObject t_ModelResetl;
    public GameObject t_More;
    public GameObject t_EnterAR;
    public GameObject t_mask;

    protected int mTechStep = 1;


    /// <summary>
    /// 重写Awake
    /// </summary>
    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 重写Start
    /// </summary>
    public override void Start()
    {
        base.Start();

        mTechStep = 1;

        // Places the three gesture guide objects at fixed local offsets each time the page starts.
        t_yidong.transform.localPosition = new Vector3(0, 0, 0);
        t_rotate.transform.localPosition = new Vector3(-50, 0, 0);
        t_scale.transform.localPosition = new Vector3(-6, 7, 0);
    }

    /// <summary>
    /// 重写Update
    /// </summary>
    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 重写OnEnable
    /// </summary>
    public override void OnEnable()
    {
        // TextureCell.OnCellClick is static, so this replaces any handler set before; the page
        // enabled most recently handles all cell clicks.
        InitMaterialEvent();

        //显示提示
        if (mTipsText != null)
        {
            mTipsText.text = MultiLang.text("scan/no-other-options");
        }

        // Guide labels are found by fixed child paths and relocalized on every enable; if any path
        // is missing, GetComponent is called on null and throws.
        transform.Find("UIPanel/TeachPanel/Image_1/Text").GetComponent<Text>().text = MultiLang.text("guide/switch-text");
        transform.Find("UIPanel/TeachPanel/Image_2/Text").GetComponent<Text>().text = MultiLang.text("guide/enter-text");
        transform.Find("UIPanel/TeachPanel/Image_3/Text").GetComponent<Text>().text = MultiLang.text("guide/model-text");
        transform.Find("UIPanel/TeachPanel/Image_4/Text").GetComponent<Text>().text = MultiLang.text("guide/more-text");
        transform.Find("UIPanel/TeachPanel/MoveBackground/Text").GetComponent<Text>().text = MultiLang.text("guide/move-text");
        transform.Find("UIPanel/TeachPanel/RotateBackground/Text").GetComponent<Text>().text = MultiLang.text("guide/rotate-text");
        transform.Find("UIPanel/TeachPanel/ScaleBackground/Text").GetComponent<Text>().text = MultiLang.text("guide/scale-text");
    }

    /// <summary>
    /// 重写Init
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Web page and model-loaded notifications reach this page through the event table that
        // base.Init prepared.
        m_Events.Add(EventTag.Open_WebPage, new StringArrEvent("OnOpenWebPage", OnOpenWebPage));
        m_Events.Add(EventTag.Model_Loaded, new StringEvent("OnModelLoaded", OnModelLoaded));

        // The loader is created once and bound to the mModelObj name; later Init calls reuse it
        // and only reactivate its object.
        if (mModelObj != null && m_loader == null)
        {
            m_loader = MixGoSDKMain.GetOne().instanceBindObj(mModelObj.name, this, typeof(Loader.DownloadModel)) as Loader.DownloadModel;
            if (m_loader != null)
            {
                Camera loaderCamera = m_loader.getCamera();
                if (loaderCamera != null)
                {
                    // Clears to white with zero alpha so the model camera draws over the UI with a
                    // transparent background.
                    loaderCamera.backgroundColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                    loaderCamera.gameObject.SetActive(true);
                }

                // Before a load the bar is shown and reset to empty; after it the bar is filled,
                // hidden and the text cleared.
                m_loader.OnBeforeEvent = (type, msg) =>
                {
                    MixDebug.print("Begin Target:" + type + ";Msg:" + msg);

                    if (mProgressBar != null)
                    {
                        mProgressBar.gameObject.SetActive(true);
                        mProgressBar.fillAmount = 0;
                    }
                    if (mProgressText != null)
                    {
                        mProgressText.text = MultiLang.text("scan/loading");
                    }                 
                };

                m_loader.OnAfterEvent = (type, msg, status) =>
                {
                    MixDebug.print("After Target:" + type + ";Msg:" + msg);

                    if (mProgressBar != null)
                    {
                        mProgressBar.fillAmount = 1;
                        mProgressBar.gameObject.SetActive(false);
                    }
                    if (mProgressText != null)
                    {
                        mProgressText.text = string.Empty;
                    }
                };

                m_loader.OnUpdateEvent = (type, id, cur, total) =>
                {
                    if (mProgressBar != null)
                    {
                        // Multiplying by 1f makes the division floating point, so cur 3 of total 4
                        // gives a fill of 0.75.
                        mProgressBar.fillAmount = cur * 1f / total;
                    }
                };
            }
        }
        else
        {
            // Reached on re-entry when the loader already exists; it is also reached when
            // mModelObj is null, and then with no loader only the error is logged.
            if (m_loader != null)
            {
                m_loader.gameObject.SetActive(true);
            }
            else
            {
                MixDebug.LogError("Fatal Error: Init Fail!");
            }
        }

        if (mHidePanel != null)
        {
            mHidePanel.SetActive(false);
        }
        if (mProgressBar != null)
        {
            mProgressBar.gameObject.SetActive(false);
        }

        // Sets the sun to the default intensity 0.6 first, then SetLightSeekSlider moves the
        // slider to 0.6 / 3 = 0.2 so both agree.
        OnLightSeekSlider(true);
        SetLightSeekSlider();
    }

    /// <summary>
    /// 重写UnInit
    /// </summary>
    public override void UnInit()
    {
        base.UnInit();
        if (m_loader != null)
        {
            // The loader is only deactivated, not destroyed, so the next Init can reactivate it
            // with its model.
            m_loader.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 外部初始化操作
    /// </summary>
    /// <param name="target"></param>
    /// <param name="info"></param>
    public virtual void InitFromData(GameObject target, ItemInfo info)
    {
        if (target == null)
        {
            MixDebug.LogError("Init Data Is Empty!");
            return;
        }
        // Order matters: item data first, then the loader's target, then pose, collider and
        // gestures are reset on that target before it is shown.
        SetItemInfo(info);
        SetModel(target);
        ResetModel();
        ResetBoxCollider();
        ResetGesture();
        target.SetActive(true);
        //避免事件方法没有注册的情况
        OnModelLoaded(new StringParam(info.image_id));
    }

    /// <summary>
    /// 外部退出操作
    /// </summary>
    /// <param name="method"></param>
    public virtual void UnIniteFromData(Action<GameObject, ItemInfo> method)
    {
        GameObject target = GetModel();
        if (target == null)
        {
            MixDebug.LogError("UnInit Data Is Empty!");
            return;
        }
        // The clear flag is reset before the model is handed back to the caller's method.
        ResetClearFlag();
        method(target, GetItemInfo());
    }

    /// <summary>
    /// 获取加载对象
    /// </summary>
    /// <returns></returns>
    public override Loader.LoaderBase getLoader()
    {
        return m_loader;
    }

    /// <summary>
    /// 打开产品WEB页面事件
    /// </summary>
    /// <param name="param"></param>
    public virtual void OnOpenWebPage(StringArrParam param)
    {
        // Needs at least two strings: element 0 is the site and element 1 the title; shorter
        // arrays are ignored.
        if (param.stringArrParam.Count < 2)
        {
            return;
        }

        MixDebug.print(string.Format("OnOpenWebPage: Data: {0}-{1}", param.stringArrParam[0], param.stringArrParam[1]));

        BasePage page = MixGoSDKMain.GetOne().getTopPage();
        UniWebViewExtend webpageExt = MixGoSDKMain.GetOne().NewPage(PageTag.WebPage) as UniWebViewExtend;
        webpageExt.m_Site = param.stringArrParam[0];
        webpageExt.m_Title = param.stringArrParam[1];
        // The AR camera is hidden once the web page finishes loading and shown again when the web
        // view asks to close.
        webpageExt.m_Webview.OnPageFinished += OnFinishedPage;
        webpageExt.m_Webview.OnShouldClose += OnCloseShould;
        MixGoSDKMain.GetOne().PushPage(webpageExt);
    }

    private void OnFinishedPage(UniWebView webView, int statusCode, string url)
    {
        ShowARCamera(false);
    }

    private bool OnCloseShould(UniWebView webView)
    {
        ShowARCamera(true);
        // Returning true lets the web view close.
        return true;
    }

    private void ShowARCamera(bool isShow)
    {
        GameObject arcamera = MixGoSDKMain.GetOne().getARCamera().gameObject;
        if (arcamera != null)
        {
            arcamera.SetActive(isShow);
        }
    }

    /// <summary>
    /// 模型加载
    /// </summary>
    /// <param name="param"></param>
    public virtual void OnModelLoaded(StringParam param)
    {
        MixDebug.print("OnModelLoaded:" + param.stringParam);

        if (mHidePanel != null)
        {
            // Shows the bottom panel that Init hid, then slides the back button to anchored Y 0
            // over 1.2 seconds.
            mHidePanel.SetActive(true);
        }

        var back_btn = transform.Find("UIPanel/BackPanel/Back") as RectTransform;
        if (back_btn)
        {
            MixDebug.print("Trigger Back Button Anim!");
            ShortcutExtensions46.DOAnchorPosY(back_btn, 0f, 1.2f);
        }
        // Builds a per-model image cache folder under persistentDataPath keyed by the model id and
        // creates it if absent.
        mLocalImagePath = Application.persistentDataPath + "/torvatix/singar/" + param.stringParam + "/res/img/";
        if (!Directory.Exists(mLocalImagePath))
        {
            Directory.CreateDirectory(mLocalImagePath);
        }
        CoreConfig.GetOne().AddLoadedModel(param.stringParam);
    }

    /// <summary>
    /// 设置Item数据
    /// </summary>
    /// <param name="info"></param>
    public virtual void SetItemInfo(ItemInfo info)
    {
        m_ItemInfo = info;

        // Only items with a non-empty id are added to history and checked for favorite state.
        if (!string.IsNullOrEmpty(info.id))
        {
            CoreConfig.GetOne().AddHistoryItem(info);
        }

        if (mModelTitle != null)
        {
            mModelTitle.text = info.title;
        }
        if (m_FavoriteButton != null && m_FavoriteButton.isActiveAndEnabled && !string.IsNullOrEmpty(info.id))
        {
            // The favorite button mirrors the stored state only when it is active and enabled at
            // the time the info is set.
            m_FavoriteButton.CheckedOn = CoreConfig.GetOne().IsFavoritedItem(info.id);
        }
    }

    /// <summary>
    /// 获取Item数据
    /// </summary>
    /// <returns></returns>
    public virtual ItemInfo GetItemInfo()
    {
        return m_ItemInfo;
    }

    /// <summary>
    /// 设置模型
    /// </summary>
    /// <param name="obj"></param>
    public virtual void SetModel(GameObject obj)
    {
        if (m_loader != null)
        {
            m_loader.setTarget(obj);
        }
    }

    /// <summary>
    /// 获取模型
    /// </summary>
    /// <returns></returns>
    public virtual GameObject GetModel()
    {
        if (m_loader != null)
        {
            return m_loader.getSelectTarget();
        }
        return null;
    }

    /// <summary>
    /// 重设模型位置
    /// </summary>
    public virtual void ResetModel()
    {
        if (m_loader != null)
        {
            m_loader.ResetModel();
        }
    }

    /// <summary>
    /// 重置碰撞器大小和模型的交互操作
    /// </summary>
    public virtual void ResetBoxCollider()
    {
        if (m_loader != null)
        {
            m_loader.ResetBoxCollider();
        }
    }

    /// <summary>
    /// 重设模型交互操作
    /// </summary>
    public virtual void ResetGesture()
    {
        if (m_loader != null)
        {
            m_loader.ResetGesture();
        }
    }

    /// <summary>
    /// 重设清除模式
    /// </summary>
    public virtual void ResetClearFlag()
    {
        if (m_loader != null)
        {
            // Applies clear flag 255 to the loader; SetClearNone applies -1 instead.
            m_loader.setClearFlag(255);
        }
    }

    public virtual void SetClearNone()
    {
        if (m_loader != null)
        {
            m_loader.setClearFlag(-1);
        }
    }

    /// <summary>
    /// 设置进入类型
    /// </summary>
    /// <param name="isQuit"></param>
    public virtual void SetEnterFlag(bool isQuit)
    {
        // When true, the AR button acts as a back button (see OnEnterClick).
        m_EnterQuit = isQuit;
    }

    public virtual void SetLightSeekSlider()
    {
        var lights = MixGoSDKMain.GetOne().GlobalSunlight;
        if (lights != null)
        {
            var light = lights.GetComponent<Light>();
            var slider = gameObject.GetComponentInChildren<Slider>(true);
            if (light != null && slider != null)
            {
                // The slider covers intensity divided by 3, so an intensity of 1.5 shows as 0.5;
                // OnLightSeekSlider applies the inverse.
                slider.value = light.intensity / 3;
            }
        }
    }

    /// <summary>
    /// 模型浏览模式
    /// </summary>
    public override void TriggerEnterEvent()
    {
        base.TriggerEnterEvent();

        // When a model is already selected, the image cache path follows its key rather than
        // m_ItemInfo.
        if (m_loader != null && m_loader.getSelectTarget() != null)
        {
            mLocalImagePath = Application.persistentDataPath + "/torvatix/singar/" + m_loader.getSelectTargetId().Key + "/res/img/";
            if (!Directory.Exists(mLocalImagePath))
            {
                Directory.CreateDirectory(mLocalImagePath);
            }
        }

        //当前是否在加载模型以及是否跳转的同一个模型
        if (m_ItemInfo != null && m_loader != null)
        {
            // With no model selected yet the item is loaded by image_id and a hit request is sent;
            // a selected model is treated as already loaded.
            if (m_loader.getSelectTarget() == null)
            {
                m_loader.LoadTarget(m_ItemInfo.image_id);
                CoreConfig.GetOne().RequsetHit(m_ItemInfo, null);
            }
            else
            {
                OnModelLoaded(new StringParam(m_ItemInfo.image_id));
            }
        }
        else if (m_ItemInfo == null)
        {
            // Without item data a placeholder item pointing at the test model is created and
            // loaded, and error code 1 is logged.
            m_ItemInfo = new ItemInfo();
            m_ItemInfo.image_id = MixGoSDKMain.GetOne().TestModel;
            if (m_loader != null)
            {
                m_loader.LoadTarget(MixGoSDKMain.GetOne().TestModel);
            }
            MixDebug.LogError(string.Format("ModelViewerPage Init Error: {0}-{1}", "Error Code:1", "Item Info Is Empty!"));
        }
        else
        {
            // Reached when item data exists but the loader does not; the item is replaced by the
            // test placeholder, nothing can be loaded, and error code 2 is logged.
            m_ItemInfo = new ItemInfo();
            m_ItemInfo.image_id = MixGoSDKMain.GetOne().TestModel;
            if (m_loader != null)
            {
                m_loader.LoadTarget(MixGoSDKMain.GetOne().TestModel);
            }
            MixDebug.LogError(string.Format("ModelViewerPage Init Error: {0}-{1}", "Error Code:2", "Loader Is Empty!"));
        }
    }

    public override void TriggerBackEvent()
    {
        base.TriggerBackEvent();
    }

    public override void OnSelectObject(Transform selectObj, ClickType click)
    {
        base.OnSelectObject(selectObj, click);
    }

    public override void OnUnSelectObject(Transform unselectObj, Transform selectObj, ClickType click)
    {
        base.OnUnSelectObject(unselectObj, selectObj, click);
    }

    /// <summary>
    /// 初始化模型材质事件
    /// </summary>
    protected virtual void InitMaterialEvent()
    {
        TextureCell.OnCellClick = (TextureCell cell) =>
        {
            // Material cells pick one of two paths: if any LineRenderer exists under the loader,
            // path 1 copies materials from it; otherwise path 2 indexes PickPart.Optionals.
            if (cell.type == (int)MaterialData.TYPE.MATERIAL)
            {
                int part_type = 2;
                LineRenderer debug = m_loader.GetComponentInChildren<LineRenderer>(true);
                if (debug != null)
                {
                    part_type = 1;
                }

                if (part_type == 2)
                {
                    List<PickPart> parts = getParts(cell.partname);
                    if (m_loader == null || parts.Count == 0)
                    {
                        return;
                    }

                    GameObject target = m_loader.getSelectTarget();
                    if (target == null)
                    {
                        return;
                    }

                    foreach (PickPart part in parts)
                    {
                        Renderer ret = part.GetComponent<Renderer>();
                        if (ret == null)
                        {
                            continue;
                        }

                        Material[] optionals = part.Optionals;
                        Material[] materials = ret.materials;
                        int idx = 0;
                        // The cell's material name minus ".mat" is the option index, so "2.mat"
                        // gives 2; a name that does not parse leaves idx at 0.
                        int.TryParse(cell.matname.Replace(".mat", string.Empty), out idx);
                        // Options are stored in blocks of the renderer's material count: with 3
                        // materials and idx 2 the slots optionals[6], [7] and [8] are used.
                        int cnt = materials.Length;
                        if (cnt == 0)
                        {
                            cnt = 1;
                        }

                        Material[] temMats = new Material[materials.Length];
                        for (int i = 0; i < materials.Length; ++i)
                        {
                            // A renderer with one material gets optionals[idx] straight through
                            // ret.material; with more, the block is gathered in temMats and
                            // assigned once below.
                            if (cnt == 1)
                            {
                                ret.material = optionals[cnt * idx + i];
                            }
                            else
                            {
                                temMats[i] = optionals[cnt * idx + i];
                            }
                        }

                        if (temMats.Length > 1)
                        {
                            ret.materials = temMats;
                        }
                    }
                }
                else
                {
                    List<MeshRenderer> parts = getPartRenders(cell.partname);
                    if (m_loader == null || parts.Count == 0)
                    {
                        return;
                    }

                    GameObject target = m_loader.getSelectTarget();
                    if (target == null)
                    {
                        return;
                    }

                    foreach (MeshRenderer mesh in parts)
                    {
                        Transform parent = mesh.transform;
                        // Walks up to the ancestor that is a direct child of the selected model,
                        // so the LineRenderer is looked up within that whole branch.
                        while (parent.parent != target.transform)
                        {
                            parent = parent.transform.parent;
                        }

                        LineRenderer back_mesh = parent.GetComponentInChildren<LineRenderer>(true);
                        if (back_mesh == null)
                        {
                            // A part with no LineRenderer is skipped; the later parts still change.
                            continue;
                        }
                        Material[] mats = back_mesh.materials;

                        foreach (Material mat in mats)
                        {
                            // Unity instance suffixes are stripped and both sides lowered, so a
                            // material named "Red (Instance)" matches a cell matname of "red.mat".
                            if (cell.matname.ToLower().Equals(mat.name.Replace("(Instance)", string.Empty).Trim().ToLower() + ".mat"))
                            {
                                mesh.material = mat;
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
                    string selectkey = m_loader.getSelectTargetId().Key;
                    // The part of the cell's matname before the first dot, "2" for "2.mat", is the
                    // scene name; the collider is rebuilt to fit the new scene.
                    m_loader.SwitchScene(selectkey, cell.matname.Split('.')[0]);
                    m_loader.ResetBoxCollider();
                }
            }
            else if (cell.type == 603)
            {
                // Cells with type 603 drive PickAnim animators whose id matches the cell's part
                // name.
                List<PickAnim> anims = getAnims(cell.partname);
                foreach (PickAnim anim in anims)
                {
                    Animator target = anim.mAnimator;
                    int idx = 0;
                    // The option index comes from the matname in the same way as for materials,
                    // defaulting to 0.
                    int.TryParse(cell.matname.Replace(".mat", string.Empty), out idx);
                    GameObject[] shadows = anim.mShadows;
                    string[] opts = anim.Option_Names;
                    string trigger = anim.Trigger_Name;
                    if (!string.IsNullOrEmpty(trigger))
                    {
                        // The trigger fires only when the PickAnim names one.
                        target.SetTrigger(trigger);
                    }
                    // The option named by the cell's index is set to true.
                    target.SetBool(opts[idx], true);
                }
            }
        };
    }

    /// <summary>
    /// 获取活动部件
    /// </summary>
    /// <param name="animname"></param>
    /// <returns></returns>
    public virtual List<PickAnim> getAnims(string animname)
    {
        // Matches "anim_" plus AnimID, so AnimID 3 matches "anim_3"; GetComponentsInChildren
        // without true skips inactive objects, and m_loader must be set.
        GameObject target = m_loader.getSelectTarget();
        if (target == null)
        {
            return new List<PickAnim>();
        }

        List<PickAnim> anims = new List<PickAnim>();
        PickAnim[] part_anims = target.GetComponentsInChildren<PickAnim>();
        foreach (PickAnim anim in part_anims)
        {
            string anim_name = "anim_" + anim.AnimID;
            if (animname.Equals(anim_name))
            {
                anims.Add(anim);
            }
        }

        return anims;
    }

    /// <summary>
    /// 获取模型部件所有PickPart组件
    /// </summary>
    /// <param name="partname"></param>
    /// <returns></returns>
    public virtual List<PickPart> getParts(string partname)
    {
        GameObject target = m_loader.getSelectTarget();
        if (target == null)
        {
            return new List<PickPart>();
        }

        List<PickPart> parts = new List<PickPart>();
        // Matches "part_" plus PartID against every active PickPart under the selected model;
        // several parts may share one id and all are returned.
        PickPart[] part_parts = target.GetComponentsInChildren<PickPart>();
        foreach (PickPart part in part_parts)
        {
            string part_name = "part_" + part.PartID;
            if (partname.Equals(part_name))
            {
                parts.Add(part);
            }
        }

        return parts;
    }

    /// <summary>
    /// 获取模型部件所有GameObject组件
    /// </summary>
    /// <param name="partname"></param>
    /// <returns></returns>
    [Obsolete("Function getPartRenders is Obsolete")]
    public virtual List<MeshRenderer> getPartRenders(string partname)
    {
        GameObject target = m_loader.getSelectTarget();
        if (target == null)
        {
            return new List<MeshRenderer>();
        }

        List<MeshRenderer> back_parts = new List<MeshRenderer>();
        PickPart[] part_parts = target.GetComponentsInChildren<PickPart>();
        foreach (PickPart part in part_parts)
        {
            string part_name = "part_" + part.PartID;
            if (partname.Equals(part_name))
            {
                // Parts without a MeshRenderer add a null entry to the list.
                MeshRenderer mesh = part.GetComponent<MeshRenderer>();
                back_parts.Add(mesh);
            }
        }

        return back_parts;
    }

    /// <summary>
    /// 计算哈希值
    /// </summary>
    /// <param name="myString"></param>
    /// <returns></returns>
    public static string GetMD5(string myString)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        // Hashes the UTF-16 bytes of the string, so the result differs from an MD5 of the same
        // text in UTF-8; the 16-byte digest yields 32 hex characters.
        byte[] fromData = Encoding.Unicode.GetBytes(myString);
        byte[] targetData = md5.ComputeHash(fromData);
        string byte2String = null;

        for (int i = 0; i < targetData.Length; i++)
        {
            // Each byte is written as two hex digits, so 0x0A gives "0a". Cached file names only
            // match names produced by this same method.
            byte2String += targetData[i].ToString("x2");
        }
        return byte2String;
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="url"></param>
    /// <param name="name"></param>
    /// <param name="obj"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    /// <returns></returns>
    protected virtual IEnumerator LoadImgUrl(string url, string name, GameObject obj, Action<GameObject, Texture> onSuccess, Action onFail)
    {
        // The cache file name is the MD5 of the URL, so one URL always maps to one file in the
        // current model's folder.
        string localImg = mLocalImagePath + GetMD5(url) + ".jpg";
        string localUrl = "file:///" + localImg;
        WWW www = null;
        // A cached copy is read through a file URL; otherwise the image is downloaded from the
        // network.
        if (File.Exists(localImg))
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
            Texture2D texture = www.texture;
            // Only freshly downloaded images are written; the texture is re-encoded with
            // EncodeToPNG and written to the localImg path.
            if (!File.Exists(localImg))
            {
                byte[] byteV = texture.EncodeToPNG();
                FileStream fs = File.Open(localImg, FileMode.Create);
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(byteV);
                fs.Close();
            }

            // Callbacks run only for a completed request with no error; otherwise onFail is
            // called.
            if (onSuccess != null)
            {
                onSuccess(obj, texture);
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
    /// 刷新模型部件面板
    /// </summary>
    protected virtual void RefreshPartsPanel()
    {
        if(mPartPanel != null)
        {
            int childCount = mPartPanel.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                // Destroy is deferred to the end of the frame, so children keep their indexes
                // while this loop runs.
                GameObject.Destroy(mPartPanel.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 刷新模型材质面板
    /// </summary>
    /// <param name="part"></param>
    protected virtual void RefreshMaterialPanel(MaterialData.PartData part)
    {
        if(mTexturePanel != null)
        {
            int childCount = mTexturePanel.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                GameObject.Destroy(mTexturePanel.transform.GetChild(i).gameObject);
            }
        }
        
        // One cell per material of the part; the texture panel is cleared first so cells of a
        // previously chosen part are removed.
        for (int i = 0; i < part.mats.Count; ++i)
        {
            GameObject texture = GameObject.Instantiate(m_TextureObj);
            // Reparenting keeps world scale, so local scale is reset to 1 to fit the panel layout.
            texture.transform.parent = mTexturePanel.transform;
            texture.transform.localScale = new Vector3(1, 1, 1);
            TextureCell cell = texture.GetComponent<TextureCell>();
            if (cell != null)
            {
                cell.partname = part.name;
                cell.matname = part.mats[i].name;
                cell.type = part.type;
            }

            // Each cell's image loads in its own coroutine; the cell gets the texture and is
            // activated once its image arrives, and a failure only logs.
            StartCoroutine(
                LoadImgUrl(part.mats[i].img, part.mats[i].name, texture,
                delegate (GameObject obj, Texture retTexture)
                {
                    if (obj == null)
                    {
                        return;
                    }
                    obj.GetComponent<RawImage>().texture = retTexture;
                    obj.SetActive(true);
                },
                 delegate ()
                 {
                     MixDebug.LogError("Download Error!");
                 }
            ));
        }
    }
    
    /// <summary>
    /// 模型部件点击事件
    /// </summary>
    /// <param name="idx"></param>
    public virtual void OnPartsClick(int idx)
    {
        mDefaultIdx = idx;
        // m_LoadData must already be set by OnSwitchClick, and idx must be a valid index into its
        // parts.
        RefreshMaterialPanel(m_LoadData.parts[mDefaultIdx]);
    }

    /// <summary>
    /// 取消选材面板按钮事件
    /// </summary>
    public virtual void OnCancelModelPanel()
    {
        if (SelectPanel != null)
        {
            SelectPanel.SetActive(false);
        }
    }

    /// <summary>
    /// 模型界面左上返回按钮事件
    /// </summary>
    public override void OnBackClick()
    {
        MixGoSDKMain.GetOne().PopPage();
        // The page is popped first, then the loader's clear flag is restored.
        ResetClearFlag();
    }

    /// <summary>
    /// 切换模型按钮事件
    /// </summary>
    public virtual void OnSwitchClick()
    {
        MixDebug.Log("PreOne!");
        if (m_loader == null)
        {
            return;
        }

        string selectkey = m_loader.getSelectTargetId().Key;

        // Without a config for the selected model nothing happens.
        ConfigData config = m_loader.getConfigData(selectkey);
        if (config == null) return;
        m_LoadData = config.resourse.materials;
        if (m_LoadData == null || m_LoadData.parts.Count <= 0)
        {
            //没有素材信息所以只是加载不同场景
            if (m_loader.getAllSceneCnt(selectkey) > 1)
            {
                MixDebug.Log("Has Count:" + m_loader.getAllSceneCnt(selectkey));
                // With no material data but more than one scene, the button just switches to
                // another scene.
                m_loader.SwitchScene(false);
            }
            else
            {
                bool hasAnim = false;
                GameObject selectTarget = m_loader.getSelectTarget();
                Animation[] anims = selectTarget.GetComponentsInChildren<Animation>(true);
                if (anims != null && anims.Length > 0)
                {
                    hasAnim = true;
                    foreach (Animation anim in anims)
                    {
                        // With a single scene each animation toggles between paused (speed 0) and
                        // playing (speed 1), restarting playback when resumed.
                        if (anim[anim.clip.name].speed == 0)
                        {
                            anim[anim.clip.name].speed = 1;
                            anim.Play();
                        }
                        else
                        {
                            anim[anim.clip.name].speed = 0;
                        }
                    }
                }

                Transform tips = transform.Find("UIPanel/Tips");
                if (!hasAnim && tips != null)
                {
                    // With nothing to animate, the tips panel scales in over 0.2 seconds and
                    // scales out again starting at 2 seconds.
                    DOTween.Sequence()
                    .Append(tips.DOScaleX(1.0f, 0.2f))
                    .Insert(2.0f, tips.DOScaleX(0f, 0.2f));
                }
            }

            return;
        }

        SelectPanel.SetActive(true);
        RefreshPartsPanel();
        for (int i = 0; i < m_LoadData.parts.Count; ++i)//加载部件
        {
            // A copy of i is captured so each toggle's listener reports its own index rather than
            // the loop's final value.
            int idx = i;
            MaterialData.PartData part = m_LoadData.parts[i];
            GameObject item = GameObject.Instantiate(m_PartObj);
            item.transform.parent = mPartPanel.transform;
            item.transform.localScale = new Vector3(1, 1, 1);
            // All part toggles share the panel's ToggleGroup so only one part is on at a time.
            item.GetComponent<Toggle>().group = mPartPanel.GetComponent<ToggleGroup>();
            item.GetComponentInChildren<Text>().text = m_LoadData.parts[i].title;
            item.SetActive(true);
            item.GetComponent<Toggle>().onValueChanged.AddListener(
                delegate (bool value)
                {
                    OnPartsClick(idx);
                });

            // mDefaultIdx persists between opens, so the last chosen part is preselected; its
            // listener shows its materials.
            if (i == mDefaultIdx)
            {
                item.GetComponent<Toggle>().isOn = true;
            }
        }
    }

    /// <summary>
    /// 进入增强现实模式实际动作
    /// </summary>
    /// <param name="isFinish"></param>
    void HandleAction(bool isFinish)
    {
        // The flag is the AR compatibility result passed in by CheckCompatibility.
        if (isFinish) //成功则进入扫描页面
        {
            MixGoSDKMain soneback = MixGoSDKMain.GetOne();
            DIYViewerPage diypage = (DIYViewerPage)soneback.NewPage(soneback.DiyViewPage);
            diypage.OnEnterEvent = delegate
            {
                // On entering the AR page the screen turns landscape, the current model and item
                // move there, and this page and its loader are hidden.
                Screen.orientation = ScreenOrientation.LandscapeRight;
                diypage.InitFromData(GetModel(), m_ItemInfo);
                if (m_loader != null)
                {
                    m_loader.gameObject.SetActive(false);
                }
                gameObject.SetActive(false);
            };

            diypage.OnBackEvent = delegate
            {
                // On back the screen returns to portrait, both callbacks are cleared, this page
                // and its loader are shown again, and the model comes back through InitFromData.
                Screen.orientation = ScreenOrientation.Portrait;
                diypage.OnEnterEvent = null;
                diypage.OnBackEvent = null;
                if (m_loader != null)
                {
                    m_loader.gameObject.SetActive(true);
                }
                gameObject.SetActive(true);

                diypage.UnInitFromData(delegate (GameObject obj, ItemInfo info)
                {
                    InitFromData(obj, info);
                });
            };
            soneback.PushPage(diypage);
        }
        else //失败
        {
            MixGoSDKMain.GetOne()._ShowAndroidToastMessage(MultiLang.text("tips/arcore-not-support"));
        }
    }

    /// <summary>
    /// 增强现实按钮事件
    /// </summary>
    public virtual void OnEnterClick()
    {
        if (m_loader == null)
        {
            return;
        }

        // In quit mode set by SetEnterFlag(true) the AR button just goes back; otherwise AR
        // support is checked first and HandleAction receives the result.
        if (m_EnterQuit)
        {
            OnBackClick();
        }
        else
        {
            StartCoroutine(FindObjectOfType<ARManagerCtrl>().CheckCompatibility(HandleAction));
        }
    }

    /// <summary>
    /// 恢复模型操作按钮事件
    /// </summary>
    public virtual void OnRevertClick()
    {
        if (m_loader == null)
        {
            return;
        }
        // Restores the model's pose through the loader.
        m_loader.ResetModel();
    }

    /// <summary>
    /// 灯光滑动条改变事件
    /// </summary>
    /// <param name="isDefault"></param>
    public virtual void OnLightSeekSlider(bool isDefault = false)
    {
        var lights = MixGoSDKMain.GetOne().GlobalSunlight;
        if(lights != null)
        {
            var light = lights.GetComponent<Light>();
            var slider = gameObject.GetComponentInChildren<Slider>(true);
            if (light != null && slider != null && !isDefault)
            {
                // Slider values map to intensity times 3, so a slider at 0.5 gives an intensity of
                // 1.5; the default path sets 0.6 regardless of the slider.
                light.intensity = slider.value * 3;
            }else if(light != null && slider != null && isDefault)
            {
                light.intensity = 0.6f;
            }
        }
    }

    /// <summary>
    /// 其它操作按钮事件
    /// </summary>
    public virtual void OnMoreClick()
    {
        if (m_MoreButton == null)
        {
            return;
        }
        Transform target = m_MoreButton.transform;
        if (m_MoreButton.CheckedOn)
        {
            // Running tweens are completed first so the positions read below are final and not
            // mid-animation.
            DOTween.CompleteAll(false);
            for (int i = 0; i < target.childCount; ++i)
            {
                Transform child = target.GetChild(i);
                if (child.GetComponent<Button>() == null || DOTween.IsTweening(child))
                {
                    continue;
                }
                Vector3 oldPos = child.position;
                Vector3 oldScale = child.localScale;
                // Buttons collapse toward a point 50 units above the More button while shrinking
                // to zero over 0.5 seconds, then snap back to their old position still at zero
                // scale.
                Vector3 tarPos = new Vector3(target.position.x, target.position.y + 50, target.position.z);
                DOTween.Sequence()
                .Append(child.transform.DOMove(tarPos, 0.5f))
                .Insert(0.0f, child.transform.DOScale(Vector3.zero, 0.5f))
                .Insert(0.5f, child.transform.DOMove(oldPos, 0f));
            }
        }
        else
        {
            DOTween.CompleteAll(false);
            for (int i = 0; i < target.childCount; ++i)
            {
                Transform child = target.GetChild(i);
                // The child named "Rec" is never expanded.
                if (child.GetComponent<Button>() == null || child.name == "Rec")
                {
                    continue;
                }
                Vector3 oldPos = child.position;
                Vector3 tarPos = new Vector3(target.position.x, target.position.y + 50, target.position.z);
                // Each button starts at the point above the More button with zero scale and is
                // tweened back to its old position and full scale over 0.5 seconds.
                child.position = tarPos;
                child.localScale = Vector3.zero;
                child.gameObject.SetActive(true);
                DOTween.Sequence()
                .Append(child.transform.DOMove(oldPos, 0.5f))
                .Insert(0.0f, child.transform.DOScale(Vector3.one, 0.5f));
            }
        }
    }

    /// <summary>
    /// 快照按钮事件
    /// </summary>
    public virtual void OnSnapClick()
    {
        OpCaptureImage capture = MixGoSDKMain.GetOne().MainCapture;
        if (capture == null)
        {
            return;
        }

        // Capture settings are reset before each snapshot.
        capture.isDiyPage = false;
        capture.storeToMemory = false;
        capture.captureCamera = null;
        capture.startCapture(delegate (string path, Texture2D tex)
        {
            //分享弹窗处理
            SnapDialog dialog = (SnapDialog)MixGoSDKMain.GetOne().NewPage(MixGoSDKMain.GetOne().SnapViewDialog);
            // The dialog's share and close icons are tinted black and both buttons set to 115 by
            // 155 before it is pushed.
            dialog.transform.Find("Share/Image").GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f);
            dialog.transform.Find("Close/Image").GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f);
            dialog.m_ShareBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(115, 155);
            dialog.m_CloseBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(115, 155);
            dialog.mCapturePath = path;
            MixGoSDKMain.GetOne().PushDialogPage(dialog);

            GameObject dialogRoot = dialog.gameObject;
            RawImage preview = dialogRoot.GetComponentInChildren<RawImage>();
            // The preview shows the captured texture only when both the RawImage and the texture
            // exist.
            if (preview != null && tex != null)
            {
                preview.texture = tex;
            }
        });
    }

    /// <summary>
    /// 分享按钮
    /// </summary>
    public virtual void OnShareClick()
    {
        // Requires m_ItemInfo with at least one image URL, used both as image and thumbnail; the
        // share link is the home URL with this item's id and the common API parameters.
        MixGoSDKMain.GetOne().ShowShareDialog(m_ItemInfo.title, MultiLang.text("share/webpage"), m_ItemInfo.desc, m_ItemInfo.image_urls[0], m_ItemInfo.image_urls[0], CoreConfig.HomeUrl + "/app/share?id=" + m_ItemInfo.id + CoreConfig.GetOne().ApiCommonParams(), CoreConfig.GetOne().V.Site, 4);
    }

    /// <summary>
    /// 模型界面右侧收藏按钮事件
    /// </summary>
    public virtual void OnFavoriteClick()
    {
        CoreConfig config = CoreConfig.GetOne();
        // An empty user id or "0" counts as not signed in and shows the sign-in dialog instead.
        if (config.V.UserId != string.Empty && config.V.UserId != "0")
        {
            //真正的用户，需要保存记录
            config.RequsetFavoriteOp(m_ItemInfo, !m_FavoriteButton.CheckedOn, delegate (ModelBase model)
            {
                if (model.errcode == 2)
                {
                    MixGoSDKMain.GetOne().Logout();
                }
            });
        }
        else
        {
            //打开相关Panel
            MessageDialog.Show(MultiLang.text("xxx/signin"), MultiLang.text("xxx/signin-detail"), null);
        }
    }


    /// <summary>
    /// 移除模型
    /// </summary>
    public virtual void OnRecClick()
    {

    }
}
