using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

#if UNITY_IOS || UNITY_ANDROID
using UnityEngine.XR.iOS;
#endif

using UnityEngine.UI;

using Loader;

using LitJson;
using DG.Tweening;

public class DIYViewerPage : BasePage
{
    public GameObject mModelObj;

    public GameObject mDetectPanel;
    public GameObject mMainPanel;
    public GameObject mSelectPanel;
    public GameObject m_SharePanel;
    public GameObject mFilterPanel;
    public GameObject mHelpPanel;

    public SpaceCell mSpaceCell;
    public StyleCell mStyleCell;
    public CategoryCell mCategoryCell;
    public VendorCell mVendorCell;
    public BrandCell mBrandCell;
    public AlbumCell mAlbumCell;
    public FavoriteCell mFavoriteCell;

    public Color mHighlightColor = Color.green;
    public Color mNormalColor = Color.gray;

    public List<ItemInfo> ProductList;
    public Transform mPosterPanel;

    public CataPartCell mCataPartCell;
    public CataSedCell mCataSedCell;

    public BrandIcon mBrandIcon;
    
    protected DownloadUser m_loader = null;

    protected string        m_SelectCate    = "all";
    protected string        m_SelectStyle   = "all";
    protected string        m_SelectSpace   = "all";
    protected string        m_SelectVendor  = "all";
    protected string        m_SelectBrand   = "all";

    protected int           m_SelectCateId  = 1;
    protected int           m_SelectStyleId = 1;
    protected int           m_SelectSpaceId = 1;
    protected int           m_SelectBrandId = 1;
    protected int           m_SelectAlbumId = 1;

    public Component        m_FilterPanel;
    protected ItemInfo m_item;
    Button m_StoreFilter;
    Button m_LastFilter;

    protected string        m_PickedItemId  = string.Empty;     // 选中的场景标志
    protected string        m_RestoreItemId = string.Empty;     // 正常的场景标志
    protected int           m_SwitchObjCount= 1;
    protected int           m_FirstMarginTop=-30;
    protected float         m_MaxGroundHeight = 5;              // AR中最大高度
    protected float         m_DefaultLightIntensity = 0.6f;     // 默认环境光强度
    protected float         m_MaxLightIntensity = 3.0f;         // AR中最大环境光强度
    protected float         m_InitObjectHeight = 0.0f;
    protected Vector2       m_SwitchDragVector = Vector2.zero;
    protected UITableView   m_HomeTable;
    protected UITableView   m_SpaceTable;
    protected UITableView   m_StyleTable;
    protected UITableView   m_CategoryTable;
    protected UITableView   m_VendorTable;
    protected UITableView   m_BrandTable;
    protected UITableView   m_FavoriteTable;
    protected UITableView   m_ObjSearchTable;
    protected UITableView   m_VendorSearchTable;
    protected List<string>  mNoticeItems    = new List<string>() { "hello", "move", "click", "slow", "wait" };
    protected List<string>  mNotice1Items   = new List<string>() { "place", "aim", "around" };
    protected Dictionary<string, ItemInfo> mLoadedItems = new Dictionary<string, ItemInfo>();

    protected int flag;
    protected Tween m_tween;
    private float time = 0;

    protected InputField    mCachedSearchInput;
    protected InputField    mCachedVendorInput;
    protected Transform     mCachedSearchMask;
    protected Transform     mCachedVendorMask;

    public string country;
    private Tween m_RecordTween;
    private int loadModelCount;

    #region Custom Edit.

    // 各层级面板
    public GameObject SelectPanel;
    public GameObject m_PartObj;
    public GameObject m_TextureObj;

    // 提示添加列表成功UI
    public Text mTipsText;

    public Image mPartPanel;
    public Image mTexturePanel;

    protected int mDefaultIdx = 0;
    protected Dictionary<string, int> mDefaultMatIdx;
    protected string mLocalImagePath;

    protected MaterialData m_LoadData;

    public Image MyImage;

    public Button m_lockBtn;
    public Button m_unLockBtn;

    #endregion

    #region Private Accessor.

    public DIYViewerPage()
    {
    }

    public override void Awake()
    {
        Screen.orientation = ScreenOrientation.Landscape;
        base.Awake();
        Debug.Log("Diy.....Awake......");
        ProductList = new List<ItemInfo>();

        // 初始化事件
        InitMaterialEvent();

        mDefaultMatIdx = new Dictionary<string, int>();

        // 请求下我的收藏列表，进入页面请求，这个数据将做最终的收藏列表数据
        RequsetFavoritesList();
        initProduct();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        if (mCachedSearchInput == null)
        {
            mCachedSearchInput = getFilterHome_SearchInput();
        }

        if (mCachedVendorInput == null)
        {
            mCachedVendorInput = getFilterVendor_SearchInput();
        }

        if (mCachedSearchInput != null && mCachedSearchInput.isFocused)
        {
            if (mCachedSearchMask == null)
            {
                mCachedSearchMask = this.transform.Find("Portrait/UIPanel/FilterPanel/Container/HomePanel/MaskPanel");
            }
            if (mCachedSearchMask != null)
            {
                mCachedSearchMask.gameObject.SetActive(true);
            }
        }

        if (mCachedVendorInput != null && mCachedVendorInput.isFocused)
        {
            if (mCachedVendorMask == null)
            {
                mCachedVendorMask = getFilterVendor_SearchMask();
            }
            if (mCachedVendorMask != null)
            {
                mCachedVendorMask.gameObject.SetActive(true);
            }
        }

        if (Everyplay.IsRecording())
        {
            time += Time.deltaTime;
            mMainPanel.transform.Find("Image/Text").GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}", (int)time / 60, (int)time % 60);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // 防止报错
        if (mTipsText != null)
        {
            mTipsText.text = "加入清单成功！";
        }
        if (mFavoriteCell != null)
        {
            mFavoriteCell.MultiLang_Prefix = string.Empty;
        }
        if (mCategoryCell != null)
        {
            mCategoryCell.MultiLang_Prefix = "category/";
        }

        // 多语言动态设置
        mSelectPanel.transform.Find("FunPanel/BtnPanel/Rotate/Text").GetComponent<Text>().text      = MultiLang.text("diy/rotate");
        mSelectPanel.transform.Find("FunPanel/BtnPanel/Favorite/Text").GetComponent<Text>().text    = MultiLang.text("diy/list");
        mSelectPanel.transform.Find("FunPanel/BtnPanel1/Fanzhuang/Text").GetComponent<Text>().text  = MultiLang.text("diy/fanzhuan");
        mSelectPanel.transform.Find("FunPanel/BtnPanel1/Copy/Text").GetComponent<Text>().text        = MultiLang.text("diy/copy");
        mSelectPanel.transform.Find("FunPanel/BtnPanel1/Delete/Text").GetComponent<Text>().text      = MultiLang.text("favorites/delete");

        getFilter_HomePanel().Find("Head/Button/Text").GetComponent<Text>().text            = MultiLang.text("diy/china");
        getFilter_HomePanel().Find("Head/Back/Text").GetComponent<Text>().text              = MultiLang.text("diy/back");
        getFilter_HomePanel().Find("BrandPanel/CPanel/ZongHe/Text").GetComponent<Text>().text      = MultiLang.text("diy/zonghe");
        getFilter_HomePanel().Find("BrandPanel/CPanel/MingJiaJu/Text").GetComponent<Text>().text   = MultiLang.text("diy/mingjiaju");
        getFilter_HomePanel().Find("BrandPanel/SPanel/Category/Text").GetComponent<Text>().text    = MultiLang.text("diy/zonghe");
        getFilter_HomePanel().Find("BrandPanel/FilterPanel/Filter/Target/Singapore/Text").GetComponent<Text>().text     = MultiLang.text("diy/singapore");
        getFilter_HomePanel().Find("BrandPanel/FilterPanel/Filter/Target/China/Text").GetComponent<Text>().text         = MultiLang.text("diy/china");

        // 侧栏
        transform.Find("Portrait/UIPanel/MainPanel/Back/Text").GetComponent<Text>().text    = MultiLang.text("diy/back");

        //新手引导页
        transform.Find("Portrait/UIPanel/GuidePanel/Button/Text").GetComponent<Text>().text    = MultiLang.text("diy/guide/know");
        transform.Find("Portrait/UIPanel/GuidePanel/Panel/one").GetComponent<Text>().text    = MultiLang.text("diy/guide/scan");
        transform.Find("Portrait/UIPanel/GuidePanel/Panel/two").GetComponent<Text>().text    = MultiLang.text("diy/guide/click");
        transform.Find("Portrait/UIPanel/GuidePanel/Panel/three").GetComponent<Text>().text    = MultiLang.text("diy/guide/move");
        transform.Find("Portrait/UIPanel/GuidePanel/Panel/four").GetComponent<Text>().text    = MultiLang.text("diy/guide/rotate");
        transform.Find("Portrait/UIPanel/GuidePanel/Panel/five").GetComponent<Text>().text    = MultiLang.text("diy/guide/add");

        mMainPanel.transform.Find("LightPanel/Text").GetComponent<Text>().text      = MultiLang.text("diy/light");
        mMainPanel.transform.Find("HeightPanel/Text").GetComponent<Text>().text     = MultiLang.text("diy/height");

        getFilter_HomePanel().Find("Panel/Category/Text").GetComponent<Text>().text      = MultiLang.text("diy/category");
        getFilter_HomePanel().Find("Panel/Space/Text").GetComponent<Text>().text         = MultiLang.text("diy/space");
        getFilter_HomePanel().Find("Panel/Style/Text").GetComponent<Text>().text         = MultiLang.text("diy/style");
        getFilter_HomePanel().Find("Panel/Brand/Text").GetComponent<Text>().text         = MultiLang.text("diy/brand");
        getFilter_HomePanel().Find("Head/SearchInput/PlaceHolder").GetComponent<Text>().text = MultiLang.text("diy/search");

        transform.Find("Portrait/UIPanel/PosterPanel/Text").GetComponent<Text>().text  = MultiLang.text("diy/download");

        if (CoreConfig.GetOne().V.Language.Equals("us-en/"))
        {
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/close/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/product/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/hight/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/right/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/reset/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/haibao/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/video/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/list/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/Stop/Text").GetComponent<Text>().text  = "";
            transform.Find("Portrait/UIPanel/MainPanel/Close/Panel/close/Text").GetComponent<Text>().text  = "";
        }

        if (CoreConfig.GetOne().V.Language.Equals("zh-cn/"))
        {
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/close/Text").GetComponent<Text>().text  = MultiLang.text("diy/close");
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/product/Text").GetComponent<Text>().text  = MultiLang.text("diy/product");
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/hight/Text").GetComponent<Text>().text  = MultiLang.text("diy/height");
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/right/Text").GetComponent<Text>().text  = MultiLang.text("diy/lighting");
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/reset/Text").GetComponent<Text>().text  = MultiLang.text("diy/reset");
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/haibao/Text").GetComponent<Text>().text  = MultiLang.text("diy/poster");
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/video/Text").GetComponent<Text>().text  = MultiLang.text("diy/record");
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/list/Text").GetComponent<Text>().text  = MultiLang.text("diy/list");
            transform.Find("Portrait/UIPanel/MainPanel/Close/Panel/close/Text").GetComponent<Text>().text  = MultiLang.text("diy/open");
            transform.Find("Portrait/UIPanel/MainPanel/Open/RightBtn/Stop/Text").GetComponent<Text>().text  = MultiLang.text("diy/stop");

            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/lock/Text").GetComponent<Text>().text  = MultiLang.text("diy/lock");
            transform.Find("Portrait/UIPanel/MainPanel/Open/LeftBtn/unlock/Text").GetComponent<Text>().text  = MultiLang.text("diy/unlock");
        }
    }

    public override void Init()
    {
        base.Init();

        m_Events.Add(UICoreEventTag.AssetLoaded, new StringEvent("OnModelLoaded", OnModelLoaded));

        if (mModelObj != null && m_loader == null)
        {
            m_loader = MixGoSDKMain.GetOne().instanceBindObj(mModelObj.name, this, typeof(DownloadUser)) as DownloadUser;
        }
        else if (m_loader != null)
        {
            m_loader.gameObject.SetActive(true);
        }
        else
        {
            MixDebug.LogError("Fatal Error: Init Fail!");
        }

        StartAR();
        OnLightSeekSlider(true);
        SetLightSeekSlider();

        InitAllClickEvents();
    }

    public override void UnInit()
    {
        base.UnInit();
        m_RestoreItemId = string.Empty;
        m_PickedItemId = string.Empty;
        MixGoSDKMain.GetOne().StopARCamera();
        ReturnSucker();

        if (m_HomeTable != null)
            Destroy(m_HomeTable.transform.gameObject);
        if (m_CategoryTable != null)
            Destroy(m_CategoryTable.transform.gameObject);
        if (m_SpaceTable != null)
            Destroy(m_SpaceTable.transform.gameObject);
        if (m_StyleTable != null)
            Destroy(m_StyleTable.transform.gameObject);
        if (m_VendorTable != null)
            Destroy(m_VendorTable.transform.gameObject);
        if (m_BrandTable != null)
            Destroy(m_BrandTable.transform.gameObject);
        if (m_FavoriteTable != null)
            Destroy(m_FavoriteTable.transform.gameObject);
        if (m_ObjSearchTable != null)
            Destroy(m_ObjSearchTable.transform.gameObject);
        if (m_VendorSearchTable != null)
            Destroy(m_VendorSearchTable.transform.gameObject);
        if (m_loader != null)
            m_loader.gameObject.SetActive(false);
        m_HomeTable         = null;
        m_CategoryTable     = null;
        m_SpaceTable        = null;
        m_StyleTable        = null;
        m_VendorTable       = null;
        m_BrandTable        = null;
        m_FavoriteTable     = null;
        m_ObjSearchTable    = null;
        m_VendorSearchTable = null;

        // clear cell pool
        BrandCell.ClearAll();
        CategoryCell.ClearAll();
        FavoriteCell.ClearAll();
        SpaceCell.ClearAll();
        StyleCell.ClearAll();
        VendorCell.ClearAll();
        // Init adds the search listeners again.
        getFilterHome_SearchInput().onEndEdit.RemoveListener(OnSearchList);
        getFilterVendor_SearchInput().onEndEdit.RemoveListener(OnSearchVendor);
    }

    // 用于搜索页面一次性初始化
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

        if (MixGoSDKMain.GetOne().IsARKitSupported())
        {
            target.SetActive(false);
        }
        else
        {
            DelayResetModel();
        }

        if (m_loader != null)
        {
            Dictionary<string, int> loaded_list = m_loader.getLoadedItems();
            if (loaded_list.ContainsKey(info.image_id))
            {
                loaded_list[info.image_id] += 1;
            }
            else
            {
                loaded_list.Add(info.image_id, 1);
            }
        }

        OnModelLoaded(new StringParam(info.image_id));
    }

    private void RequsetFavoritesList()
    {
        string requrl = CoreConfig.HomeUrl + "/app/api/getfav?p=1" + CoreConfig.GetOne().ApiCommonParams();

        MixDebug.print(requrl);

        BestHTTP.HTTPManager.SendRequest(requrl, OnFavoritesListResp);
    }

    private void OnFavoritesListResp(BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp)
    {
        if (req.State == BestHTTP.HTTPRequestStates.Finished)
        {
            MixDebug.print(string.Format("Status Code: {0}-{1} Message: {2}", resp.StatusCode, resp.Message, resp.DataAsText));
            if (resp.IsSuccess)
            {
                JsonReader reader = new JsonReader(resp.DataAsText);
                JsonData jsonData = JsonMapper.ToObject(reader);
                if ((int)jsonData["status"] == ResultCode.SUCCESS)
                {
                    JsonData dataList = jsonData["lists"];
                    if (dataList.Count > 0)
                    {
                        CoreConfig.GetOne().V.m_Favorites.Clear();
                        for (int i = 0; i < dataList.Count; i++)
                        {
                            CoreConfig.GetOne().V.m_Favorites.Add(new ItemInfo(dataList[i]));
                        }
                    }
                }
                else
                {
                    // 未登录
                    if ((int)jsonData["errcode"] == 2)
                    {
                        //Ignore
                    }
                }
            }
        }
    }

    // for 获取model回调函数
    public virtual void UnInitFromData(Action<GameObject, ItemInfo> method)
    {
        GameObject target = GetModel();
        if (target == null)
        {
            MixDebug.LogError("UnInit Data Is Empty!");
            return;
        }
        target.SetActive(true);
        SetClearExcept();
        method(target, GetItemInfo());
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        m_PickGround = null;
    }

    public override Loader.LoaderBase getLoader()
    {
        return m_loader;
    }

    public override void On(Action<GameObject> onAction)
    {
        onAction(m_PickGround);
    }

    public override void TriggerEnterEvent()
    {
        base.TriggerEnterEvent();
        if (m_loader != null && m_loader.getSelectTarget() != null)
        {
            mLocalImagePath = Application.persistentDataPath + "/torvatix/singar/" +
                m_loader.getSelectTargetId().Key + "/res/img/";
            if (!Directory.Exists(mLocalImagePath))
            {
                Directory.CreateDirectory(mLocalImagePath);
            }
        }
    }

    public override void TriggerBackEvent()
    {
        base.TriggerBackEvent();
        MixGoSDKMain.GetOne().SetInitFlag(true);
    }


    #endregion

    public virtual void OnModelLoaded(StringParam param)
    {
        MixDebug.Log("OnModelLoaded:" + param.stringParam);
        CoreConfig.GetOne().AddLoadedModel(param.stringParam);
        mLocalImagePath = Application.persistentDataPath + "/torvatix/singar/" +
            param.stringParam + "/res/img/";
        if (!Directory.Exists(mLocalImagePath))
        {
            Directory.CreateDirectory(mLocalImagePath);
        }
    }

    public void SetItemInfo(ItemInfo info, bool isUpdateRestore = true)
    {
        if (info == null) return;
        if (!mLoadedItems.ContainsKey(info.image_id))
        {
            mLoadedItems.Add(info.image_id, info);
        }
        if (isUpdateRestore)
        {
            m_RestoreItemId = info.image_id;
        }
        m_PickedItemId = info.image_id;
    }

    public ItemInfo GetItemInfo()
    {
        if (string.IsNullOrEmpty(m_RestoreItemId)) return null;
        if (!mLoadedItems.ContainsKey(m_RestoreItemId)) return null;
        return mLoadedItems[m_RestoreItemId];
    }

    public void SetModel(GameObject obj)
    {
        if (m_loader != null)
        {
            m_loader.setTarget(obj);
        }
    }

    public GameObject GetModel(bool isRestore = true)
    {
        if (m_loader != null)
        {
            if (!string.IsNullOrEmpty(m_RestoreItemId) && isRestore && m_loader.getTarget(m_RestoreItemId) != null)
            {
                m_loader.setTarget(m_loader.getTarget(m_RestoreItemId));
                return m_loader.getTarget(m_RestoreItemId);
            }
            else
            {
                return m_loader.getSelectTarget();
            }
        }
        return null;
    }

    public void DelayResetModel()
    {
        float delayTime = 0.5f;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // iPhone X Protected Area.
            delayTime += 0.2f;
        }

        Invoke("ResetModel", delayTime);
    }

    public void ResetModel()
    {
        if (m_loader != null)
        {
            m_loader.ResetModel();

            // Add: Aim object always to camera in DiyViewer.cs
            AimToCamera(m_loader.getSelectTarget());
        }
    }

    /// <summary>
    /// 重置模型的手势控制
    /// </summary>
    public void ResetGesture()
    {
        if (m_loader != null)
        {
            m_loader.ResetGesture();
        }
    }

    public void ResetBoxCollider()
    {
        if (m_loader != null)
        {
            m_loader.ResetBoxCollider();
        }
    }

    public void ResetClearFlag()
    {
        if (m_loader != null)
        {
            m_loader.setClearFlag(0xff);
        }
    }

    public void SetClearExcept()
    {
        if (m_loader != null)
        {
            m_loader.setClearFlag(0xf0);
        }
    }

    public override void OnBackClick()
    {
        mBackClickFlag = true;

        Transform homeSearchPanel       = getFilterHome_SearchPanel();
        Transform vendorSearchPanel     = getFilterVendor_SearchPanel();
        bool isSearchCancel             = false;
        if (homeSearchPanel.gameObject.activeSelf)
        {
            isSearchCancel              = true;
            CancelSearchList();
        }
        if (vendorSearchPanel.gameObject.activeSelf)
        {
            isSearchCancel              = true;
            CancelSearchVendor();
        }

        if (!isSearchCancel)
        {
            Invoke("PopDiyPage", 0.5f);
            ResetClearFlag();
        }

        DestoryTable();
    }

    public void backClick()
    {
        Invoke("PopDiyPage", 0.5f);
    }

    private void PopDiyPage()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        MixGoSDKMain.GetOne().PopPage();
    }

    public void OnResetClick()
    {
        if (m_loader == null) return;

        if (!string.IsNullOrEmpty(m_RestoreItemId))
        {
            GameObject rstObj = m_loader.getTarget(m_RestoreItemId);
            m_loader.setTarget(rstObj);
            SetClearExcept();
            m_loader.ClearCache(0xff);
            if (mLoadedItems.ContainsKey(m_RestoreItemId))
            {
                ItemInfo rstObjItemInfo = mLoadedItems[m_RestoreItemId];
                mLoadedItems.Clear();
                mLoadedItems.Add(m_RestoreItemId, rstObjItemInfo);
            }
        }
        else
        {
            m_loader.clearTargets();
            mLoadedItems.Clear();
        }

        if (mHelpPanel != null)
        {
            mHelpPanel.SetActive(false);
        }
    }

    public void OnResetGround()
    {
        OnResetClick();
        StartAR();
    }

    // Search Action
    public virtual void OnSearchList(string keywords)
    {
        mFavoriteCell.GetComponent<UIAutoHeight>().divideBy = 3.5f;


		Transform searchPanel = getFilterHome_SearchPanel();
        Transform closeBtn = getFilterHome_SearchClose();
        Transform cpanel = getFilter_HomePanel().Find("MaskPanel");
        
        Transform searchFav = getFilterHome_SearchFavorite();

		if (searchPanel == null || closeBtn == null)
			return;

		if (m_ObjSearchTable == null) {
			string tablePath = CoreConfig.GetOne ().getPageLoadPath (PageTag.TableViewLayout);
			GameObject objtable = Instantiate (Resources.Load (tablePath)) as GameObject;
			m_ObjSearchTable = objtable.GetComponent<UITableView> ();
            m_ObjSearchTable.m_CellPrefab = mFavoriteCell;
            m_ObjSearchTable.m_DoubleCell = true;
            m_ObjSearchTable.m_ReqUrl = string.Empty;
			m_ObjSearchTable.m_ReqNum = 20;

			m_ObjSearchTable.transform.SetParent (searchPanel.transform, false);
			m_ObjSearchTable.gameObject.SetActive (true);
		}

		if (keywords != string.Empty) {
			searchPanel.gameObject.SetActive (true);
			closeBtn.gameObject.SetActive (true);
            searchFav.gameObject.SetActive(false);
			RefreshSearchList ();
		} else {
			searchPanel.gameObject.SetActive (false);
			closeBtn.gameObject.SetActive (false);
            searchFav.gameObject.SetActive(false);
		}

        if (cpanel != null)
        {
            cpanel.gameObject.SetActive(false);
        }
    }

	public virtual void CancelSearchList()
	{
		Transform searchPanel = getFilterHome_SearchPanel();
		Transform closeBtn = getFilterHome_SearchClose();
        Transform searchFav = getFilterHome_SearchFavorite();
        InputField input = getFilterHome_SearchInput();
		input.text = string.Empty;

		searchPanel.gameObject.SetActive (false);
		closeBtn.gameObject.SetActive (false);
        searchFav.gameObject.SetActive(false);

		if (m_ObjSearchTable != null)
			Destroy(m_ObjSearchTable.gameObject);
		m_ObjSearchTable = null;

		Resources.UnloadUnusedAssets();

        mFavoriteCell.GetComponent<UIAutoHeight>().divideBy = 4f;
	}

    // Search Action
    public virtual void OnSearchVendor(string keywords)
    {
        Transform searchPanel       = getFilterVendor_SearchPanel();
        Transform closeBtn          = getFilterVendor_SearchClose();
        Transform cpanel            = getFilter_HomePanel().Find("MaskPanel");

        if (searchPanel == null || closeBtn == null) return;

        if (m_VendorSearchTable == null)
        {
            string tablePath        = CoreConfig.GetOne().getPageLoadPath(PageTag.TableViewLayout);
            GameObject objtable     = Instantiate(Resources.Load(tablePath)) as GameObject;
            m_VendorSearchTable     = objtable.GetComponent<UITableView>();
            if (MixGoSDKMain.GetOne().SDK_VERSION == 100)
            {
                m_VendorSearchTable.m_CellPrefab    = mVendorCell;
            }
            else
            {
                m_VendorSearchTable.m_CellPrefab    = mBrandCell;
            }
            m_VendorSearchTable.m_DoubleCell        = true;
            m_VendorSearchTable.m_ReqNum            = 20;
            
            m_VendorSearchTable.transform.SetParent(searchPanel.transform, false);
            m_VendorSearchTable.gameObject.SetActive(true);
        }

        if (keywords != string.Empty)
        {
            searchPanel.gameObject.SetActive(true);
            closeBtn.gameObject.SetActive(true);
            RefreshSearchVendors();
        }
        else
        {
            searchPanel.gameObject.SetActive(false);
            closeBtn.gameObject.SetActive(false);
        }

        if (cpanel != null)
        {
            cpanel.gameObject.SetActive(false);
        }
    }

    public virtual void CancelSearchVendor()
    {
        Transform searchPanel       = getFilterVendor_SearchPanel();
        Transform closeBtn          = getFilterVendor_SearchClose();
        InputField input            = getFilterVendor_SearchInput();
        input.text                  = string.Empty;

        searchPanel.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);

        if (m_VendorSearchTable != null)
            Destroy(m_VendorSearchTable.gameObject);
        m_VendorSearchTable = null;

        Resources.UnloadUnusedAssets();
    }

    public virtual void CancelHelpPanel()
    {
        if (mHelpPanel != null)
        {
            mHelpPanel.SetActive(false);
        }
    }

    // 点击屏幕后，切换ui
    public virtual void OnShowConfirmUI()
    {
        Transform detectUI  = getDetect_DetectUI();
        Transform confirmUI = getDetect_ConfirmUI();

        if (detectUI != null)
        {
            detectUI.gameObject.SetActive(false);
        }

        if (confirmUI != null)
        {
            confirmUI.gameObject.SetActive(true);
        }
    }

    public virtual void OnDeleteSurface()
    {
        MixGoSDKMain.GetOne().SetInitFlag(false);

        Transform detectUI  = getDetect_DetectUI();
        Transform confirmUI = getDetect_ConfirmUI();

        if (detectUI != null)
        {
            detectUI.gameObject.SetActive(true);
        }

        if (confirmUI != null)
        {
            confirmUI.gameObject.SetActive(false);
        }

        GameObject target = GetModel(false);

        if (target != null)
        {
            target.SetActive(false);
        }
    }

    public virtual void OnConfirmSurface()
    {
        GameObject target = GetModel();
        MixGoSDKMain.GetOne().SetInitFlag(true);

        InitARGroundContent();

        Transform detectUI  = getDetect_DetectUI();
        Transform confirmUI = getDetect_ConfirmUI();

        if (detectUI != null)
        {
            detectUI.gameObject.SetActive(true);
        }

        if (confirmUI != null)
        {
            confirmUI.gameObject.SetActive(false);
        }

        if (mDetectPanel != null)
        {
            mDetectPanel.SetActive(false);
        }
        if (mMainPanel != null)
        {
            mMainPanel.SetActive(true);
        }

        if (target != null)
        {
            target.SetActive(false);
        }

        Transform notice = getDetect_Notice();
        if (notice != null)
        {
            notice.gameObject.SetActive(false);
        }

        AimToCamera(target);

    }

    public virtual void OnUseLastSurface()
    {
        if (m_PickGround == null)
        {
            return;
        }

        MixGoSDKMain.GetOne().SetInitFlag(true);

        InitARGroundContent();

        Transform detectUI = getDetect_DetectUI();
        Transform confirmUI = getDetect_ConfirmUI();

        if (detectUI != null)
        {
            detectUI.gameObject.SetActive(true);
        }

        if (confirmUI != null)
        {
            confirmUI.gameObject.SetActive(false);
        }

        if (mDetectPanel != null)
        {
            mDetectPanel.SetActive(false);
        }
        if (mMainPanel != null)
        {
            mMainPanel.SetActive(true);
        }

        GameObject target = GetModel();

        if (target != null)
        {
            target.SetActive(true);
        }

        AimToCamera(target);

    }


    public virtual void OnRetryClick()
    {
        if (mHelpPanel != null)
        {
            mHelpPanel.SetActive(true);
        }
    }

    public virtual void OnSnapClick()
    {
        mMainPanel.gameObject.SetActive(false);
        mPosterPanel.gameObject.SetActive(true);
        Invoke("Snap", 0.1f);
    }

    void Snap()
    {
        OpCaptureImage caper = MixGoSDKMain.GetOne().MainCapture;

        if (caper == null)
        {
            return;
        }

        caper.isDiyPage = true;
        caper.storeToMemory	 = false;
        caper.captureCamera	 = Camera.main;

        caper.startCapture((path, tex) =>
        {

            SnapDialog dlg = (SnapDialog)MixGoSDKMain.GetOne().NewPage(MixGoSDKMain.GetOne().SnapViewDialog);

            dlg.mCapturePath	= path;
            MixGoSDKMain.GetOne().PushDialogPage(dlg);

            GameObject imageObj = dlg.gameObject;
            RawImage captureView = imageObj.GetComponentInChildren<RawImage>();
            if (captureView != null && tex != null)
            {
                captureView.texture = tex;
            }
        });
    }

    public virtual void SetLightSeekSlider()
    {
        GameObject globalSunlight   = MixGoSDKMain.GetOne().GlobalSunlight;

        if (globalSunlight != null)
        {
            Light sunLight          = globalSunlight.GetComponent<Light>();
            Slider sunSlider        = getMain_LightSlider();

            if (sunLight != null && sunSlider != null)
            {
                sunSlider.value = sunLight.intensity / m_MaxLightIntensity;
            }
        }
    }

    public virtual void OnLightSeekSlider(bool isDefault = false)
    {
        GameObject globalSunlight   = MixGoSDKMain.GetOne().GlobalSunlight;

        if (globalSunlight != null)
        {
            Light sunLight          = globalSunlight.GetComponent<Light>();
            Slider sunSlider        = getMain_LightSlider();

            if (sunLight != null && sunSlider != null && isDefault == false)
            {
                sunLight.intensity  = sunSlider.value * m_MaxLightIntensity;
            }
            else if (sunLight != null && sunSlider != null && isDefault == true)
            {
                sunLight.intensity  = m_DefaultLightIntensity;
            }
        }
    }

    public virtual void OnGroundSeekSlider()
    {
        if (m_loader != null)
        {
            GameObject target       = m_loader.getSelectTarget();
            Slider groundSlider     = getMain_HeightSlider();
            Transform transBtn      = groundSlider.transform.Find("Handle Slide Area/Handle/HValue");
            Text text               = transBtn.GetComponent<Text>();

            if (target != null && groundSlider != null)
            {
                text.text = (float.Parse(groundSlider.value.ToString("F2")) * m_MaxGroundHeight * 100).ToString() + "CM"; ;
                Vector3 tempSel = target.transform.localPosition;
                target.transform.localPosition = new Vector3(tempSel.x, m_InitObjectHeight + m_MaxGroundHeight * groundSlider.value, tempSel.z);
            }
        }
    }

    public virtual void SetGroundSeekSlider()
    {
        if (m_loader != null)
        {
            GameObject target       = m_loader.getSelectTarget();
            Slider groundSlider     = getMain_HeightSlider();
            Transform transBtn      = groundSlider.transform.Find("Handle Slide Area/Handle/HValue");
            Text text               = transBtn.GetComponent<Text>();

            if (target != null && groundSlider != null)
            {
                float distance = target.transform.localPosition.y - m_InitObjectHeight;
                if (distance < 0)
                {
                    distance = 0;
                }
                float value = distance / m_MaxGroundHeight;
                groundSlider.value = value;
                text.text = (float.Parse(groundSlider.value.ToString("F2")) * m_MaxGroundHeight * 100).ToString() + "CM"; ;
            }
        }
    }

    public void UpdateCountryPanel()
    {
        if (m_FilterPanel.gameObject.activeSelf)
        {
            m_FilterPanel.gameObject.SetActive(false);
            return;
        }
        else
        {
            m_FilterPanel.gameObject.SetActive(true);
            return;
        }

    }

    public void OnFilterChange(Button target)
    {
        if (m_LastFilter != target)
        {
            if (m_LastFilter != null)
                m_LastFilter.GetComponentInChildren<Text>().color = Color.HSVToRGB(0, 0, 0.29f);
            target.GetComponentInChildren<Text>().color = MixUIManager.GetOne().ActiveColor;
            m_LastFilter = target;
            country = m_LastFilter.name;
            CoreConfig.GetOne().SetCountry(country.ToLower());
            RefreshVendorList();
        }
        UpdateCountryPanel();
    }

    public virtual void OnOpenBrandPanel()
    {
        Transform transMain = getFilter_BrandPanel();
        if (transMain != null)
        {
            transMain.gameObject.SetActive(true);
            BetweenPosition t = transMain.GetComponent<BetweenPosition>();
            t.From = new Vector3(0, -Screen.height, 0);
            t.To = new Vector3(0, 0, 0);
            t.OnFinish.RemoveAllListeners();
            t.PlayForward();

            if (m_BrandTable == null)
            {
                Transform title = getFilterBrand_Title();
                Transform content = getFilterBrand_ContentView();

                if (content == null)
                    return;
                if (title != null)
                {
                    title.GetComponent<Text>().text = m_SelectVendor;
                }

                string tablePath = CoreConfig.GetOne().getPageLoadPath(PageTag.TableViewLayout);
                GameObject obj = Instantiate(Resources.Load(tablePath)) as GameObject;

                m_BrandTable = obj.GetComponent<UITableView>();

                if (MixGoSDKMain.GetOne().SDK_VERSION == 100)
                {
                    m_BrandTable.m_CellPrefab = mBrandCell;
                }
                else
                {
                    m_BrandTable.m_CellPrefab = mAlbumCell;
                }

                m_BrandTable.transform.SetParent(content, false);
                m_BrandTable.transform.SetSiblingIndex(1);
                m_BrandTable.gameObject.SetActive(true);

                Invoke("RefreshBrandList", 0.5f);
            }
        }
    }

    protected virtual void initProduct()
    {
        if (mFilterPanel != null
            && m_HomeTable == null)
        {
            Transform group = getFilterHome_ContentView();
            if (group == null)
                return;

            string tablePath = CoreConfig.GetOne().getPageLoadPath(PageTag.TableViewLayout);
            GameObject obj = Instantiate(Resources.Load(tablePath)) as GameObject;

            m_HomeTable = obj.GetComponent<UITableView>();
            m_HomeTable.m_CellPrefab = mFavoriteCell;

            m_HomeTable.transform.SetParent(group, false);
            m_HomeTable.transform.SetSiblingIndex(1);
            m_HomeTable.gameObject.SetActive(true);

            Invoke("RefreshHomeList", 0.5f);
        }

        getFilter_HomePanel().Find("Panel").gameObject.SetActive(true);
        getFilter_HomePanel().Find("B_Panel").gameObject.SetActive(false);

        #region 手机分类
        string requrl = CoreConfig.HomeUrl + "/app/api/category?p=1&category=-1" + CoreConfig.GetOne().ApiCommonParams();
        Transform categoryPanel = getFilter_HomePanel().Find("Panels/CatePanel");
        Transform C_Parent = categoryPanel.Find("FirstPanel/panel");
        Transform S_Parent = categoryPanel.Find("SecondPanel/panel");

        RectTransform firstRect = categoryPanel.Find("FirstPanel").GetComponent<RectTransform>();
        RectTransform secondRect = categoryPanel.Find("SecondPanel").GetComponent<RectTransform>();

        string loadingPath = CoreConfig.GetOne().getPageLoadPath(PageTag.LoadingCenter);
        GameObject loadingObj = Instantiate(Resources.Load(loadingPath)) as GameObject;
        LoadingPanel loadingCenter = loadingObj.GetComponentInChildren<LoadingPanel>();

        loadingCenter.transform.SetParent(categoryPanel, false);
        RectTransform rectLoading = loadingCenter.GetComponent<RectTransform>();
        rectLoading.anchoredPosition3D = new Vector3(0, 0, 0);
        loadingCenter.gameObject.SetActive(true);

        HttpProxy.SendRequest<CategoryData>(requrl, (status, msg, data) =>
        {
            if(CoreConfig.GetOne().V.Language.Equals("us-en/"))
            {
                MultiLang.setLanguage(MultiLang.LangType.ENGLISH);
            }
            else
            {
                MultiLang.setLanguage(MultiLang.LangType.CHINESE);
            }

            loadingCenter.gameObject.SetActive(false);
            Destroy(loadingCenter);

            if (status == ResultCode.SUCCESS)
            {
                int height = 0;
                int secH = 0;
                int idx = 0;

                var firstTrans = C_Parent.GetComponent<RectTransform>();
                var secondTrans = S_Parent.GetComponent<RectTransform>();

                for (int i = 0; i < data.lists.Count; i++)
                {
                    if (data.lists[i].pid == "2")
                    {
                        idx++;
                        height = height + 120;
                        firstTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        CataPartCell partCell = Instantiate(mCataPartCell, C_Parent);
                        partCell.GetComponentInChildren<Text>().text = MultiLang.text("category/" + data.lists[i].name);
                        partCell.Id = data.lists[i].id;
                        partCell.Parent = S_Parent;
                        partCell.mCataSedCell = mCataSedCell;
                        if (idx == 1)
                        {
                            partCell.transform.Find("Button/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;
                            partCell.transform.Find("Image").gameObject.SetActive(true);
                        }
                    }

                    if (data.lists[i].pid == "32")
                    {
                        secH = secH + 120;
                        secondTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, secH);
                        CataSedCell sedCell = Instantiate(mCataSedCell, S_Parent);
                        sedCell.GetComponentInChildren<Text>().text = MultiLang.text("category/" + data.lists[i].name);
                        sedCell.Id = data.lists[i].id;
                    }
                }

                categoryPanel.gameObject.SetActive(true);
            }
        });
        #endregion
    }

    public virtual void OnOpenProductPanel()
    {
        mFilterPanel.SetActive(true);
        Transform transMain = getFilter_HomePanel().Find("Panels/SpacePanel");


        if (m_SpaceTable == null)
        {
            Transform group = transMain.Find("ContentsView");
            if (group == null)
                return;

            string tablePath = CoreConfig.GetOne().getPageLoadPath(PageTag.TableViewLayout);
            GameObject obj = Instantiate(Resources.Load(tablePath)) as GameObject;

            m_SpaceTable = obj.GetComponent<UITableView>();
            m_SpaceTable.GetComponentInChildren<VerticalLayoutGroup>().spacing = 10;
            m_SpaceTable.m_CellPrefab = mSpaceCell;

            m_SpaceTable.transform.SetParent(group, false);
            m_SpaceTable.transform.SetSiblingIndex(1);
            m_SpaceTable.gameObject.SetActive(true);
            Invoke("RefreshSpaceList", 0.5f);

            transMain.gameObject.SetActive(true);
        }

        Transform sTransMain = getFilter_HomePanel().Find("Panels/StylePanel");
        if (m_StyleTable == null)
        {
            Transform group = sTransMain.Find("ContentsView");
            if (group == null)
                return;

            string tablePath = CoreConfig.GetOne().getPageLoadPath(PageTag.TableViewLayout);
            GameObject obj = Instantiate(Resources.Load(tablePath)) as GameObject;

            m_StyleTable = obj.GetComponent<UITableView>();
            m_StyleTable.GetComponentInChildren<VerticalLayoutGroup>().spacing = 10;
            m_StyleTable.m_CellPrefab = mStyleCell;

            m_StyleTable.transform.SetParent(group, false);
            m_StyleTable.transform.SetSiblingIndex(1);
            m_StyleTable.gameObject.SetActive(true);

            Invoke("RefreshStyleList", 0.5f);

            sTransMain.gameObject.SetActive(true);
        }

        if (m_VendorTable == null)
        {
            Transform group = getFilterVendor_ContentView();
            if (group == null)
                return;

            string tablePath = CoreConfig.GetOne().getPageLoadPath(PageTag.TableViewLayout);
            GameObject obj = Instantiate(Resources.Load(tablePath)) as GameObject;

            m_VendorTable = obj.GetComponent<UITableView>();
            m_VendorTable.m_CellPrefab = MixGoSDKMain.GetOne().SDK_VERSION == 100 ? (Prinovio.TableViewCell)mVendorCell : mBrandCell;

            m_VendorTable.transform.SetParent(group, false);
            m_VendorTable.transform.SetSiblingIndex(1);
            m_VendorTable.gameObject.SetActive(true);

            Invoke("RefreshVendorList", 0.5f);
        }
    }

    public void OnCloseProduct()
    {
        if (mFilterPanel != null)
        {
            mFilterPanel.SetActive(false);
            m_FilterPanel.transform.Find("Container/ListPanel").gameObject.SetActive(false);
        }
    }

    public void DestoryTable()
    {
        if (m_CategoryTable != null)
            Destroy(m_CategoryTable.transform.gameObject);
        m_CategoryTable = null;

        if (m_SpaceTable != null)
            Destroy(m_SpaceTable.transform.gameObject);
        m_SpaceTable = null;

        if (m_BrandTable != null)
            Destroy(m_BrandTable.transform.gameObject);
        m_BrandTable = null;

        if (m_BrandTable != null)
            Destroy(m_BrandTable.transform.gameObject);
        m_BrandTable = null;

        if (m_HomeTable != null)
            Destroy(m_HomeTable.transform.gameObject);

        if (m_StyleTable != null)
            Destroy(m_StyleTable.transform.gameObject);
        m_StyleTable = null;

        Transform f1 = getFilter_HomePanel().Find("Panels/CatePanel/FirstPanel/panel");
        Transform s1 = getFilter_HomePanel().Find("Panels/CatePanel/SecondPanel/panel");

        CataSedCell[] s_Cells = s1.GetComponentsInChildren<CataSedCell>();
        Debug.Log(s_Cells.Length);


        CataPartCell[] f_Cells = f1.GetComponentsInChildren<CataPartCell>();

        for (int i = 0; i < s_Cells.Length; i++)
        {
            Destroy(s_Cells[i].gameObject);
        }

        for (int i = 0; i < f_Cells.Length; i++)
        {
            Destroy(f_Cells[i].gameObject);
        }

        Resources.UnloadUnusedAssets();
    }

    // 重置收藏夹
    public virtual void ResetFavorites()
    {
        ConfirmDialog.Show(MultiLang.text("warning/sure"), MultiLang.text("warning/clear-obj"), () =>
        {
            CoreConfig cfg = CoreConfig.GetOne();
            if (cfg.V.UserId != string.Empty)
            {
                //清空收藏夹：id：-1
                ItemInfo temp = new ItemInfo();
                temp.id = "-1";
                cfg.RequsetFavoriteOp(temp, false, (model) =>
                 {
                     if (model.status == ResultCode.SUCCESS)
                     {

                         RefreshFavoriteList();
                     }
                 });
            }
        });
    }

    #region 左边的面板切换

    //封闭左边的面板
    public void OnClose()
    {
        mMainPanel.transform.Find("Open/LeftBtn").gameObject.SetActive(false);
        mMainPanel.transform.Find("Close").gameObject.SetActive(true);
    }

    //开启关闭面板
    public void OnOpen()
    {
        mMainPanel.transform.Find("Open/LeftBtn").gameObject.SetActive(true);
        mMainPanel.transform.Find("Close").gameObject.SetActive(false);
    }

    // 打开点击预览窗体
    public virtual void OnOpenSelect()
    {
        if (mSelectPanel != null)
        {
            mSelectPanel.SetActive(true);

            if (m_loader == null) return;

            string itemId = m_loader.getSelectTargetId().Key;
            m_SwitchObjCount = m_loader.getAllSceneCnt(itemId);

            ConfigData data = m_loader.getConfigData(itemId);
            if (data == null)
            {
                return;
            }
            m_LoadData = data.resourse.materials;

            Transform switchPanel   = getSelect_SwitchPanel();
            Transform modelPanel    = getSelect_ModelPanel();

            if (getSelect_FavoriteBtn() != null)
            {
                CheckButton favBtn  = getSelect_FavoriteBtn().GetComponentInChildren<CheckButton>();
                string key          = m_PickedItemId;
                if (!string.IsNullOrEmpty(m_PickedItemId) && m_PickedItemId.Contains("_"))
                {
                    key             = m_PickedItemId.Split('_')[0];
                }
                if (favBtn != null && !string.IsNullOrEmpty(key) && mLoadedItems.ContainsKey(key))
                {
                    favBtn.CheckedOn    = CoreConfig.GetOne().IsFavoritedItem(mLoadedItems[key].id);
                }
            }

            if (m_LoadData == null || m_LoadData.parts.Count <= 0)
            {
                if (m_SwitchObjCount > 0)
                {
                    if (switchPanel != null)
                    {
                        switchPanel.gameObject.SetActive(true);
                    }

                    if (modelPanel != null)
                    {
                        modelPanel.gameObject.SetActive(false);
                    }

                    return;
                }
                Transform tipsPanel = transform.Find("Portrait/UIPanel/SelectPanel/FunPanel/Tips");
                if (tipsPanel != null)
                {
                    tipsPanel.gameObject.SetActive(true);
                }
                return;
            }

            if (switchPanel != null)
            {
                switchPanel.gameObject.SetActive(false);
            }

            if (modelPanel != null)
            {
                modelPanel.gameObject.SetActive(true);
            }


            RefreshPartsPanel();
            for (int i = 0; i < m_LoadData.parts.Count; i++)
            {
                int idx = i;
                MaterialData.PartData item = m_LoadData.parts[i];
                Debug.Log(m_LoadData.parts[i].name);
                GameObject pgo = GameObject.Instantiate<GameObject>(m_PartObj);
                pgo.transform.parent = mPartPanel.transform;
                pgo.transform.localScale = new Vector3(1, 1, 1);
                pgo.GetComponent<Toggle>().group = mPartPanel.GetComponent<ToggleGroup>();
                pgo.GetComponentInChildren<Text>().text = m_LoadData.parts[i].title;
                Debug.Log(m_LoadData.parts[i].title);
                pgo.SetActive(true);//parents has active confirmation
                pgo.GetComponent<Toggle>().onValueChanged.AddListener((value) =>
                {
                    OnPartsClick(idx);
                });

                if (!mDefaultMatIdx.ContainsKey(m_PickedItemId))
                {
                    mDefaultMatIdx.Add(m_PickedItemId, idx);
                }

                if (mDefaultIdx == idx)
                {
                    pgo.GetComponent<Toggle>().isOn = true;
                    RefreshMaterialPanel(item);
                }
            }
        }
    }

    // 点击关闭预览窗体
    public virtual void OnCloseSelect()
    {
        if (mSelectPanel != null)
        {
            mSelectPanel.SetActive(false);
        }
    }
    #endregion

    // 打开模型详情
    public virtual void OnInfo()
    {
        MixGoSDKMain mixSDK = MixGoSDKMain.GetOne();
        if (mixSDK != null)
        {
            if (string.IsNullOrEmpty(m_PickedItemId))
            {
                return;
            }
            string itemId = m_PickedItemId;
            if (m_PickedItemId.Contains("_"))
            {
                itemId = m_PickedItemId.Split('_')[0];
            }
            if (!mLoadedItems.ContainsKey(itemId))
            {
                return;
            }

            ItemInfo itemInfo = mLoadedItems[itemId];

            UniWebViewExtend webPage = (UniWebViewExtend)mixSDK.NewPage(PageTag.WebPage);
            webPage.m_Title = itemInfo.title;
            webPage.m_Site = CoreConfig.HomeUrl + "/app/detail?id=" + itemInfo.id + CoreConfig.GetOne().ApiCommonParams();

            mixSDK.PushDialogPage(webPage);
        }
    }

    public virtual void OnCopy()
    {
        if (m_loader == null || string.IsNullOrEmpty(m_PickedItemId)) return;

        ReturnSucker();

        string itemId = m_PickedItemId;
        if (m_PickedItemId.Contains("_"))
        {
            itemId = m_PickedItemId.Split('_')[0];
        }
        GameObject target = m_loader.cloneTarget(itemId);

        if (target != null)
        {
            FetechSucker(target.transform);
        }

        AimToCamera(target);
        OnCloseSelect();
    }

    // 复原模型位置
    public virtual void On3DView()
    {
        GameObject target = GetModel(false);

        if (target != null)
        {
            AimToCamera(target);
        }
    }

    public virtual void OnFavorite()
    {
        CoreConfig cfg = CoreConfig.GetOne();
        if (cfg.V.UserId != string.Empty
            && cfg.V.UserId != "0")
        {
            Transform favBtn = getSelect_FavoriteBtn();
            CheckButton checkBtn = favBtn.GetComponent<CheckButton>();

            string itemId = m_PickedItemId;
            if (m_PickedItemId.Contains("_"))
            {
                itemId = m_PickedItemId.Split('_')[0];
            }
            if (!mLoadedItems.ContainsKey(itemId))
            {
                return;
            }

            cfg.RequsetFavoriteOp(mLoadedItems[itemId], !checkBtn.CheckedOn, (model) =>
            {
                if (model.errcode == 2)
                {
                    // 未登录
                    MessageDialog.Show(MultiLang.text("me/not-login"),
                        MultiLang.text("me/not-login-warning"), null);
                }
            });
        }
        else
        {
            // 未登录
            MessageDialog.Show(MultiLang.text("me/not-login"),
                MultiLang.text("me/not-login-warning"), null);
        }
    }

    public virtual void OnDelete()
    {
        if (m_PickedItemId.Equals(m_RestoreItemId))
        {
            MessageDialog.Show(MultiLang.text("warning/title"), MultiLang.text("warning/orial-obj"), null);
            return;
        }

        ConfirmDialog.Show(MultiLang.text("warning/sure"), MultiLang.text("warning/del-obj"), () =>
        {
            MixDebug.Log("DoDelModel()");
            ReturnSucker();
            string itemId = m_PickedItemId;
            if (m_PickedItemId.Contains("_"))
            {
                itemId = m_PickedItemId.Split('_')[0];
            }
            if (m_loader != null && m_loader.deleteTarget())
            {
                MixDebug.Log("Delete Success!");
                if (m_loader.getTarget(itemId) == null)
                {
                    mLoadedItems.Remove(itemId);
                }
                OnCloseSelect();
            }
            else
            {
                MixDebug.Log("Delete Fail!");
            }
        });
    }

    public virtual void OnScrollValueChanged(Vector2 v)
    {
        m_SwitchDragVector = v;
    }

    public virtual void OnEndDrag()
    {
        if (m_SwitchDragVector == Vector2.zero)
        {
            return;
        }

        if (m_SwitchObjCount <= 0)
        {
            return;
        }

        float tv = 1 - m_SwitchDragVector.y;
        if (tv > 1) tv = 1;
        if (tv < 0) tv = 0;

        int downidx = (int)(tv * m_SwitchObjCount);

        OnSwitchModel(downidx);
    }

    public virtual void OnSwitchModel(int downidx)
    {
        Transform moveable = getSelect_SwitchMoveable();
        if (moveable != null)
        {
            RectTransform move = moveable.GetComponent<RectTransform>();
            move.anchoredPosition3D = new Vector3(0, 60 * (downidx - 1), 0);

            Transform mark0 = null;
            Transform mark1 = null;
            Transform mark2 = null;
            if (downidx < 0)
            {
                downidx = 0;
            }
            if (downidx >= moveable.childCount - 1)
            {
                downidx = moveable.childCount - 1;
            }
            if (downidx >= 0 && downidx < moveable.childCount)
            {
                mark0 = moveable.GetChild(downidx);
            }
            if (downidx - 1 >= 0 && downidx - 1 < moveable.childCount)
            {
                mark1 = moveable.GetChild(downidx - 1);
            }
            if (downidx + 1 >= 0 && downidx + 1 < moveable.childCount)
            {
                mark2 = moveable.GetChild(downidx + 1);
            }
            if (mark0 != null)
            {
                Text text = mark0.GetComponent<Text>();
                text.color = mHighlightColor;
            }
            if (mark1 != null)
            {
                Text text = mark1.GetComponent<Text>();
                text.color = mNormalColor;
            }
            if (mark2 != null)
            {
                Text text = mark2.GetComponent<Text>();
                text.color = mNormalColor;
            }
            if (mark0 != null)
            {
                Text text = mark0.GetComponent<Text>();
                string name = text.text;
                SwitchModel(name);
                ResetBoxCollider();
            }
        }
    }

    public virtual void OnShareClick()
    {
    }

    /// <summary>
    /// 点选物体回调
    /// </summary>
    public override bool OnBeginObject(Transform obj, Vector3 pos, AttachType type)
    {
        base.OnBeginObject(obj, pos, type);

        SetGroundSeekSlider();

        if (obj != null && obj.name.Length >= 32)
        {
            // 选中高亮
            FetechSucker(obj);
        }
        return true;
    }

    public override void OnSelectObject(Transform selectObj, ClickType click)
    {
        base.OnSelectObject(selectObj, click);

        SetGroundSeekSlider();

        if (selectObj != null && selectObj.name.Length >= 32)
        {
            m_PickedItemId = selectObj.name;
            OnOpenSelect();

            string itemId = m_loader.getSelectTargetId().Key;
            m_SwitchObjCount = m_loader.getAllSceneCnt(itemId);
            if (m_SwitchObjCount <= 1)
                m_SwitchObjCount = 1;

            m_FirstMarginTop = 30 * (m_SwitchObjCount - 2);
            int curIdx = m_loader.getCurSceneIdx(m_PickedItemId);
            List<string> names = m_loader.getAllSceneNames(itemId);
            if (curIdx > 0)
            {
                curIdx = names.Count - curIdx;
            }

            if (mLoadedItems.ContainsKey(itemId))
            {
                ItemInfo info = mLoadedItems[itemId];
                m_item = mLoadedItems[itemId];
                //设置场景信息
                Transform image         = getSelect_ObjImage();
                Transform titleView     = getSelect_ObjName();
                Transform cateView      = getSelect_ObjCategory();

                RawImage pic            = image.GetComponentInChildren<RawImage>();
                Text title              = titleView.GetComponent<Text>();
                Text cate               = cateView.GetComponent<Text>();

                title.text = info.title;
                cate.text = MultiLang.text(info.brand_name);

                //设置切换模型
                if (m_LoadData == null || m_LoadData.parts.Count <= 0)
                {
                    if (m_SwitchObjCount > 0)
                    {
                        // Add for Scene switch.
                        Transform switchPanel = getSelect_SwitchMoveable();
                        if (switchPanel != null)
                        {
                            RectTransform moveable = switchPanel.GetComponent<RectTransform>();
                            moveable.anchoredPosition3D = new Vector3(0, 60 * (curIdx - 1), 0);
                            moveable.sizeDelta = new Vector2(0, 60 * m_SwitchObjCount);
                        }

                        // Clear all old material objects before reuse.
                        while (switchPanel.transform.childCount > 0)
                        {
                            DestroyImmediate(switchPanel.transform.GetChild(0).gameObject);
                        }
                        if (names.Count > 1)
                        {
                            names.Reverse(1, names.Count - 1);
                        }
                        // Then reget all new material objects from memory.
                        for (int idx = 0; idx < names.Count; idx++)
                        {
                            GameObject obj = Instantiate(Resources.Load("objs/SwitchTextureObj")) as GameObject;
                            Text text = obj.GetComponent<Text>();
                            text.text = names[idx];
                            text.transform.SetParent(switchPanel);
                            RectTransform rect = obj.GetComponent<RectTransform>();
                            rect.anchoredPosition3D = new Vector3(0, m_FirstMarginTop - idx * 60, 0);
                            rect.sizeDelta = new Vector2(0, 60);
                            if (idx == curIdx)
                            {
                                text.color = mHighlightColor;
                            }
                            else
                            {
                                text.color = mNormalColor;
                            }
                        }

                        //Make Sure Edit Panel is open.
                        OnSwitchModel(curIdx);
                    }
                }

                LLOptions llOpt = new LLOptions();
                llOpt.onImageLoad = (Texture2D t) =>
                {
                    pic.texture = t;
                };
                llOpt.setUseFile(true).setUseCache(true).setCacheLife(432000);
                LeanLoader.load(info.image_urls[0], llOpt);
            }
        }
    }

    // 取消物体回调
    public override void OnUnSelectObject(Transform unselectObj, Transform selectObj, ClickType click)
    {
        if (unselectObj == null)
        {
            return;
        }

        base.OnUnSelectObject(unselectObj, selectObj, click);

        if (selectObj == null || selectObj.name.Length < 32)
        {
            ReturnSucker();
        }
        if (selectObj != null && selectObj.name.Length >= 32)
        {
            // 选中高亮
            FetechSucker(selectObj);
        }
    }

    // 触发物体回调
    public override void OnTriggerObject(Transform obj, ActionType type)
    {
        base.OnTriggerObject(obj, type);
    }

    // 移动物体
    public override void OnMoveObject(Transform obj, AttachType type)
    {
        base.OnMoveObject(obj, type);
        SetModel(obj.gameObject);
    }

    // 旋转物体
    public override void OnRotateObject(Transform obj, AttachType type)
    {
        base.OnRotateObject(obj, type);
        SetModel(obj.gameObject);
    }

    protected virtual void InitAllClickEvents()
    {
        SpaceCell.OnClick       = OnSpaceCellClick;
        StyleCell.OnClick       = OnStyleCellClick;
        CategoryCell.OnClick    = OnCategoryCellClick;
        BrandCell.OnClick       = OnBrandCellClick;
        FavoriteCell.OnItemClick = OnFavCellItemClick;
        FavoriteCell.OnAddClick = OnFavCellAddClick;
        FavoriteCell.OnFavClick = OnFavCellFavClick;

        CataSedCell.OnClick     = OnCataSedCellClick;
        CataPartCell.OnObjectClick = OnCataPartCellClick;

        BrandIcon.OnClick = OnBrandIconClick;

        InputField objText      = getFilterHome_SearchInput();
        objText.onEndEdit.AddListener(OnSearchList);
        InputField vendorText   = getFilterVendor_SearchInput();
        vendorText.onEndEdit.AddListener(OnSearchVendor);
    }

    protected virtual void OnSpaceCellClick(SpaceItem info)
    {
        m_SelectBrand       = "all";
        m_SelectCate        = "all";
        m_SelectStyle       = "all";

        m_SelectSpace       = info.id;
        m_SelectSpaceId     = int.Parse(info.id);

        CloseAllPanels();
        RefreshHomeList();
    }

    protected virtual void OnStyleCellClick(StyleItem info)
    {
        m_SelectBrand   = "all";
        m_SelectCate    = "all";
        m_SelectSpace   = "all";

        m_SelectStyle   = info.id;
        m_SelectStyleId = int.Parse(info.id);

        CloseAllPanels();
        RefreshHomeList();
    }

    protected virtual void OnCategoryCellClick(int pos, CategoryItem info)
    {
        m_SelectCate    = info.cate;
        m_SelectCateId  = int.Parse(info.id);

        CloseAllPanels();
        RefreshHomeList();
    }

    protected virtual void OnBrandCellClick(int pos, BrandItem info)
    {
        m_SelectStyle   = "all";
        m_SelectCate    = "all";
        m_SelectSpace   = "all";

        m_SelectBrand   = info.id;
        m_SelectAlbumId = int.Parse(info.id);

        CloseAllPanels();
        RefreshHomeList();
    }

    protected virtual void OnBrandIconClick(BrandIcon info)
    {
        m_SelectStyle = "all";
        m_SelectCate = "all";
        m_SelectSpace = "all";

        m_SelectBrand = info.Id;
        m_SelectAlbumId = int.Parse(info.Id);

        CloseAllPanels();

        getFilter_HomePanel().Find("B_Panel/BrandName/Text").GetComponent<Text>().text = info.BrandName;
        getFilter_HomePanel().Find("Panel").gameObject.SetActive(false);

        getFilter_HomePanel().Find("Head/Button").gameObject.SetActive(false);
        getFilter_HomePanel().Find("B_Panel").gameObject.SetActive(true);
        RefreshHomeList();
    }

    protected virtual void OnFavCellItemClick(FavoriteCell cell, ItemInfo info, int pos)
    {
        LoadModel(cell, info, pos);
    }

    protected virtual void OnFavCellAddClick(FavoriteCell cell, ItemInfo info, int pos)
    {
        LoadModel(cell, info, pos);
    }

    protected virtual void OnCataSedCellClick(CataSedCell info)
    {
        m_SelectBrand = "all";
        m_SelectStyle = "all";
        m_SelectSpace = "all";

        m_SelectCate = info.Id;

        CloseAllPanels();
        RefreshHomeList();
    }

    protected virtual void OnCataPartCellClick()
    {
        Transform partCate = getFilter_HomePanel().Find("Panels/CatePanel/FirstPanel");
        CataPartCell[] partCell = partCate.GetComponentsInChildren<CataPartCell>();
        for (int i = 0; i < partCell.Length; i++)
        {
            partCell[i].transform.Find("Button/Text").GetComponent<Text>().color = Color.black;
            partCell[i].transform.Find("Image").gameObject.SetActive(false);
        }
    }

    protected virtual void OnFavCellFavClick(FavoriteCell cell, ItemInfo info, int pos)
    {
        CoreConfig cfg = CoreConfig.GetOne();
        if (cfg.V.UserId != string.Empty & cfg.V.UserId != "0")
        {
            Transform favButton = cell.getCellFavBtn(pos);
            CheckButton checkBtn = favButton.GetComponent<CheckButton>();

            cfg.RequsetFavoriteOp(info, !checkBtn.CheckedOn, (model) =>
            {
                if (model.errcode == 2)
                {
                    // 未登录
                    MessageDialog.Show(MultiLang.text("me/not-login"),
                        MultiLang.text("me/not-login-warning"), null);
                }
            });
        }
        else
        {
            // 未登录
            MessageDialog.Show(MultiLang.text("me/not-login"),
                MultiLang.text("me/not-login-warning"), null);
        }
    }

    #region Category Market Function.

    public void OnCateClick()
    {
        CloseAllPanels();

        Transform cateView = getFilter_HomePanel().Find("Panels/CatePanel");
        Transform headView = getFilter_HomePanel().Find("Panel");
        CloseAllPart();
        SetSelectAll();

        if (cateView != null)
        {
            cateView.gameObject.SetActive(true);
            headView.Find("Category/Mask").gameObject.SetActive(true);
        }
    }

    public void OnSpaceClick()
    {
        CloseAllPanels();

        Transform spaceView = getFilter_HomePanel().Find("Panels/SpacePanel");
        Transform headView = getFilter_HomePanel().Find("Panel");
        CloseAllPart();
        SetSelectAll();

        if (spaceView != null)
        {
            spaceView.gameObject.SetActive(true);
            headView.Find("Space/Mask").gameObject.SetActive(true);
        }
    }

    public void OnStyleClick()
    {
        CloseAllPanels();

        Transform styleView = getFilter_HomePanel().Find("Panels/StylePanel");
        Transform headView = getFilter_HomePanel().Find("Panel");
        CloseAllPart();
        SetSelectAll();

        if (styleView != null)
        {
            styleView.gameObject.SetActive(true);
            headView.Find("Style/Mask").gameObject.SetActive(true);
        }
    }

    public void OnBrandClick()
    {
        CloseAllPanels();

        Transform brandView = getFilter_HomePanel().Find("BrandPanel");
        Transform headView = getFilter_HomePanel().Find("Panel");

        Transform C_Content = brandView.Find("ContentsView/Panel");
        Transform BContent = brandView.Find("ContentsView");

        getFilter_HomePanel().Find("Head/Button").gameObject.SetActive(true);
        getFilter_HomePanel().Find("Head/Back").gameObject.SetActive(true);

        CloseAllPart();
        SetSelectAll();

        if (brandView != null)
        {
            brandView.gameObject.SetActive(true);
        }

        if(country == "Singapore")
        {
            OnSingaporeClick();
        }
        else
        {
            OnChinaClick();
        }


    }

    public void OnChinaAllClick()
    {
        Transform brandView = getFilter_HomePanel().Find("BrandPanel");
        Transform C_Content = brandView.Find("ContentsView/Panel");

        brandView.Find("CPanel/ZongHe/Mask").gameObject.SetActive(true);
        brandView.Find("CPanel/ZongHe/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;

        brandView.Find("CPanel/MingJiaJu/Mask").gameObject.SetActive(false);
        brandView.Find("CPanel/MingJiaJu/Text").GetComponent<Text>().color = Color.black;

        BrandIcon[] icons = C_Content.GetComponentsInChildren<BrandIcon>();
        Transform BContent = brandView.Find("ContentsView");
        string loadingPath = CoreConfig.GetOne().getPageLoadPath(PageTag.LoadingCenter);
        GameObject loadingObj = Instantiate(Resources.Load(loadingPath)) as GameObject;
        LoadingPanel loadingCenter = loadingObj.GetComponentInChildren<LoadingPanel>();
        loadingCenter.transform.SetParent(BContent, false);
        
        RectTransform rectLoading = loadingCenter.GetComponent<RectTransform>();
        rectLoading.anchoredPosition3D = new Vector3(0, 0, 0);
        loadingCenter.gameObject.SetActive(true);

        if (icons.Length > 0)
        {
            for (int i = 0; i < icons.Length; i++)
            {

                Destroy(icons[i].gameObject);
            }
        }
        string api = CoreConfig.HomeUrl + "/app/api/brandlist?p=1&select=china&belong=mixgo" + CoreConfig.GetOne().ApiCommonParams();

        HttpProxy.SendRequest<BrandIconData>(api, (status, message, myResp) =>
        {

            loadingCenter.gameObject.SetActive(false);
            if (status == ResultCode.SUCCESS)
            {
                for (int i = 0; i < myResp.lists.Count; i++)
                {
                    BrandIcon icon = Instantiate(mBrandIcon, C_Content);
                    icon.imageUrl = myResp.lists[i].image;
                    icon.transform.Find("Text").GetComponent<Text>().text = myResp.lists[i].name;
                    icon.Id = myResp.lists[i].id;
                    icon.BrandName = myResp.lists[i].name;
                }
            }
        });
    }

    public void OnMingjiajuClick()
    {
        Transform brandView = getFilter_HomePanel().Find("BrandPanel");

        brandView.Find("CPanel/ZongHe/Mask").gameObject.SetActive(false);
        brandView.Find("CPanel/ZongHe/Text").GetComponent<Text>().color = Color.black;

        brandView.Find("CPanel/MingJiaJu/Mask").gameObject.SetActive(true);
        brandView.Find("CPanel/MingJiaJu/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;

        Transform C_Content = brandView.Find("ContentsView/Panel");

        BrandIcon[] icons = C_Content.GetComponentsInChildren<BrandIcon>();

        Transform BContent = brandView.Find("ContentsView");
        string loadingPath = CoreConfig.GetOne().getPageLoadPath(PageTag.LoadingCenter);
        GameObject loadingObj = Instantiate(Resources.Load(loadingPath)) as GameObject;
        LoadingPanel loadingCenter = loadingObj.GetComponentInChildren<LoadingPanel>();
        loadingCenter.transform.SetParent(BContent, false);

        RectTransform rectLoading = loadingCenter.GetComponent<RectTransform>();
        rectLoading.anchoredPosition3D = new Vector3(0, 0, 0);
        loadingCenter.gameObject.SetActive(true);

        if (icons.Length > 0)
        {
            for (int i = 0; i < icons.Length; i++)
            {

                Destroy(icons[i].gameObject);
            }
        }

        string api = CoreConfig.HomeUrl + "/app/api/brandlist?p=1&select=china&belong=mingjiaju" + CoreConfig.GetOne().ApiCommonParams();

        HttpProxy.SendRequest<BrandIconData>(api, (status, message, myResp) =>
        {

            loadingCenter.gameObject.SetActive(false);
            if (status == ResultCode.SUCCESS)
            {

                for (int i = 0; i < myResp.lists.Count; i++)
                {
                    BrandIcon icon = Instantiate(mBrandIcon, C_Content);
                    icon.imageUrl = myResp.lists[i].image;
                    icon.transform.Find("Text").GetComponent<Text>().text = myResp.lists[i].name;
                    icon.Id = myResp.lists[i].id;
                    icon.BrandName = myResp.lists[i].name;
                }
            }
        });
    }

    public void OnSingaporeAllClick()
    {
        Transform brandView = getFilter_HomePanel().Find("BrandPanel");

        brandView.Find("SPanel/Category/Mask").gameObject.SetActive(false);
        brandView.Find("SPanel/Category/Text").GetComponent<Text>().color = Color.black;

        brandView.Find("SPanel/Sfic/Mask").gameObject.SetActive(true);
        brandView.Find("SPanel/Sfic/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;

        Transform S_Content = brandView.Find("ContentsView/Panel");

        BrandIcon[] icons = S_Content.GetComponentsInChildren<BrandIcon>();

        Transform BContent = brandView.Find("ContentsView");
        string loadingPath = CoreConfig.GetOne().getPageLoadPath(PageTag.LoadingCenter);
        GameObject loadingObj = Instantiate(Resources.Load(loadingPath)) as GameObject;
        LoadingPanel loadingCenter = loadingObj.GetComponentInChildren<LoadingPanel>();
        loadingCenter.transform.SetParent(BContent, false);

        RectTransform rectLoading = loadingCenter.GetComponent<RectTransform>();
        rectLoading.anchoredPosition3D = new Vector3(0, 0, 0);
        loadingCenter.gameObject.SetActive(true);

        if (icons.Length > 0)
        {
            for (int i = 0; i < icons.Length; i++)
            {

                Destroy(icons[i].gameObject);
            }
        }

        string api = CoreConfig.HomeUrl + "/app/api/brandlist?p=1&select=singapore&belong=sfic" + CoreConfig.GetOne().ApiCommonParams();


        HttpProxy.SendRequest<BrandIconData>(api, (status, message, myResp) =>
        {

            loadingCenter.gameObject.SetActive(false);
            if (status == ResultCode.SUCCESS)
            {

                for (int i = 0; i < myResp.lists.Count; i++)
                {
                    BrandIcon icon = Instantiate(mBrandIcon, S_Content);
                    icon.imageUrl = myResp.lists[i].image;
                    icon.transform.Find("Text").GetComponent<Text>().text = myResp.lists[i].name;
                    icon.Id = myResp.lists[i].id;
                    icon.BrandName = myResp.lists[i].name;
                }
            }
        });
    }

    public void CloseCate()
    {
        Transform cateView  = getFilter_HomePanel().Find("Panels/CatePanel");
        cateView.gameObject.SetActive(false);
    }

    public void CloseSpace()
    {
        Transform spaceView = getFilter_HomePanel().Find("Panels/SpacePanel");
        spaceView.gameObject.SetActive(false);
    }

    public void CloseBrand()
    {
        Transform brandView = getFilter_HomePanel().Find("BrandPanel");
        brandView.gameObject.SetActive(false);
    }

    public void OnCloseBrand()
    {
        Transform brandView = getFilter_HomePanel().Find("BrandPanel");
        if (brandView.gameObject.activeSelf)
        {
            brandView.gameObject.SetActive(false);
            getFilter_HomePanel().Find("Head/Button").gameObject.SetActive(false);
            getFilter_HomePanel().Find("Head/Back").gameObject.SetActive(false);

            Transform cateView  = getFilter_HomePanel().Find("Panels/CatePanel");
            Transform headView  = getFilter_HomePanel().Find("Panel");
            cateView.gameObject.SetActive(true);
            headView.Find("Category/Mask").gameObject.SetActive(true);
        }
        else
        {
            brandView.gameObject.SetActive(true);
            getFilter_HomePanel().Find("Head/Button").gameObject.SetActive(true);
        }
        getFilter_HomePanel().Find("Panel").gameObject.SetActive(true);
        getFilter_HomePanel().Find("B_Panel").gameObject.SetActive(false);
    }

    public void CloseStyle()
    {
        Transform styleView = getFilter_HomePanel().Find("Panels/StylePanel");
        styleView.gameObject.SetActive(false);
    }

    public void CloseAllPanels()
    {
        CloseCate();
        CloseSpace();
        CloseStyle();
        CloseBrand();
    }

    public void SetSelectAll()
    {
        m_SelectCate = "all";
        m_SelectSpace = "all";
        m_SelectStyle = "all";
        m_SelectBrand = "all";

        m_SelectCateId = 1;
        m_SelectStyleId = 1;
        m_SelectSpaceId = 1;
        m_SelectBrandId = 1;
    }

    public void CloseAllPart()
    {
        Transform headView = getFilter_HomePanel().Find("Panel");
        headView.Find("Category/Mask").gameObject.SetActive(false);
        headView.Find("Space/Mask").gameObject.SetActive(false);
        headView.Find("Style/Mask").gameObject.SetActive(false);
        headView.Find("Brand/Mask").gameObject.SetActive(false);
    }
    #endregion

    public void OnAddListClick()
    {
        //提示添加列表成功
        if (mTipsText != null)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(mTipsText.transform.DOScaleX(1, 0.2f))
                .Insert(2, mTipsText.transform.DOScaleX(0, 0.2f));
        }

        if (ProductList.Contains(m_item))
        {
            return;
        }
        ProductList.Add(m_item);
    }

    public void OnProductListClick()
    {
        mFavoriteCell.GetComponent<UIAutoHeight>().divideBy = 3.5f;
        mFilterPanel.transform.Find("Container/ListPanel/Head/Title").GetComponent<Text>().text = MultiLang.text("favorites/favorites");

        if (CoreConfig.GetOne().V.UserId != string.Empty && CoreConfig.GetOne().V.UserId != "0")
        {
            if (mFilterPanel != null)
            {
                mFilterPanel.SetActive(true);
                m_FilterPanel.transform.Find("Container/ListPanel").gameObject.SetActive(true);
            }

        }
        else
        {
            MessageDialog.Show(MultiLang.text("me/not-login"),
                MultiLang.text("me/not-login-warning"), null);
        }


        CoreConfig cfg = CoreConfig.GetOne();
        if (cfg.V.UserId != string.Empty
            && cfg.V.UserId != "0")
        {
            if (mFilterPanel != null)
            {
                mFilterPanel.SetActive(true);
                m_FilterPanel.transform.Find("Container/ListPanel").gameObject.SetActive(true);
            }
            // Get Table.
            Transform transMain = m_FilterPanel.transform.Find("Container/ListPanel");

            if (transMain != null)
            {
                transMain.gameObject.SetActive(true);
                if (m_FavoriteTable == null)
                {
                    Transform group = transMain.Find("ContentsView");
                    if (group == null)
                        return;

                    string tablePath = CoreConfig.GetOne().getPageLoadPath(PageTag.TableViewLayout);
                    GameObject obj = Instantiate(Resources.Load(tablePath)) as GameObject;

                    m_FavoriteTable = obj.GetComponent<UITableView>();
                    m_FavoriteTable.m_CellPrefab = mFavoriteCell;

                    m_FavoriteTable.transform.SetParent(group, false);
                    m_FavoriteTable.transform.SetSiblingIndex(1);
                    m_FavoriteTable.gameObject.SetActive(true);

                    Invoke("RefreshFavoriteList", 0.5f);
                }
            }
        }
    }

    public void OnHightClick()
    {
        Transform heightPanel = mMainPanel.transform.Find("HeightPanel");
        if (heightPanel.gameObject.activeSelf)
        {
            heightPanel.gameObject.SetActive(false);
        }
        else
        {
            heightPanel.gameObject.SetActive(true);
        }

        Transform lightPanel = mMainPanel.transform.Find("LightPanel");
        if (lightPanel.gameObject.activeSelf)
        {
            lightPanel.gameObject.SetActive(false);
        }

    }

    public void OnLightClick()
    {
        Transform lightPanel = mMainPanel.transform.Find("LightPanel");
        if (lightPanel.gameObject.activeSelf)
        {
            lightPanel.gameObject.SetActive(false);
        }
        else
        {
            lightPanel.gameObject.SetActive(true);
        }

        Transform heightPanel = mMainPanel.transform.Find("HeightPanel");
        if (heightPanel.gameObject.activeSelf)
        {
            heightPanel.gameObject.SetActive(false);
        }

    }

    public void OnRotateClick()
    {
        var go = m_loader.getSelectTarget();
        if (go != null)
        {
            go.transform.Rotate(0, 45, 0);
        }
    }

    public void OnFangZhuang()
    {
        var go = m_loader.getSelectTarget();
        if (go != null)
        {
            if (go.transform.localScale.x == 1)
            {
                go.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                go.transform.localScale = new Vector3(1, 1, 1);
            }

        }
    }

    //打开分享面板
    public void OpenSharePanel()
    {
        m_SharePanel.SetActive(true);
    }

    //关闭分享面板
    public void CloseSharePanel()
    {
        m_SharePanel.SetActive(false);
    }

    /// <summary>
    /// 点击录制倒计时完成后开始录制
    /// </summary>
    public void OnStartClick()
    {
        time = 0;
        mMainPanel.transform.Find("Start").gameObject.SetActive(true);
    }

    public void OnStartRecord()
    {
        time = 0;
        Transform image = mMainPanel.transform.Find("Image/Image");
        mMainPanel.transform.Find("Image").gameObject.SetActive(true);
        mMainPanel.transform.Find("Open/RightBtn/Stop").gameObject.SetActive(true);
        mMainPanel.transform.Find("Open/RightBtn/video").gameObject.SetActive(false);
        if (m_RecordTween == null)
        {
            m_RecordTween = image.transform.DOScale(0, 0.5f).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false);
        }
        else
        {
            m_RecordTween.Play();
        }
        Everyplay.StartRecording();
    }


    /// <summary>
    /// 点击停止按钮
    /// </summary>
    public void OnStopClick()
    {
        mMainPanel.transform.Find("Open/RightBtn/Stop").gameObject.SetActive(false);
        mMainPanel.transform.Find("Open/RightBtn/video").gameObject.SetActive(true);
        Transform tips = transform.Find("Portrait/UIPanel/RecordPanel/Tips");
        Transform image = mMainPanel.transform.Find("Image/Image");
        if (tips != null)
        {
            DOTween.Sequence().Append(tips.transform.DOScaleX(1, 0.2f))
            .Insert(2, tips.transform.DOScaleX(0, 0.2f));
        }
        Everyplay.StopRecording();
        image.localScale = new Vector3(1, 1, 1);
        m_RecordTween.Pause();
        mMainPanel.transform.Find("Image").gameObject.SetActive(false);

        Everyplay.PlayLastRecording();
    }

    public void PlayLastVideo()
    {
        Everyplay.GetFilepath();
    }

    /// <summary>
    /// 点击分享
    /// </summary>
    public void OnShare()
    {
        Everyplay.ShowSharingModal();
    }

    /// <summary>
    /// 点击确定
    /// </summary>
    public void OnCloseRecordPanel()
    {
        transform.Find("Portrait/UIPanel/RecordPanel").gameObject.SetActive(false);
        mMainPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击生成海报
    /// </summary>
    public void OnPosterClick()
    {
        mMainPanel.gameObject.SetActive(false);
        transform.Find("Portrait/UIPanel/SharePanel").gameObject.SetActive(false);
        mPosterPanel.gameObject.SetActive(true);
        Invoke("Snap", 0.1f);
    }

    public void OnCountryClick()
    {

        getFilter_HomePanel().Find("BrandPanel/FilterPanel").gameObject.SetActive(true);
    }

    public void OnCloseCountry()
    {
        getFilter_HomePanel().Find("BrandPanel/FilterPanel").gameObject.SetActive(false);
    }

    public void onLockClick()
    {
        m_unLockBtn.gameObject.SetActive(true);
        m_lockBtn.gameObject.SetActive(false);
    }

    public void onUnLockClick()
    {
        m_unLockBtn.gameObject.SetActive(false);
        m_lockBtn.gameObject.SetActive(true);
    }

    public void OnSingaporeClick()
    {
        Transform brandView = getFilter_HomePanel().Find("BrandPanel");

        getFilter_HomePanel().Find("BrandPanel/SPanel").gameObject.SetActive(true);
        getFilter_HomePanel().Find("BrandPanel/CPanel").gameObject.SetActive(false);
        getFilter_HomePanel().Find("BrandPanel/FilterPanel").gameObject.SetActive(false);

        getFilter_HomePanel().Find("BrandPanel/FilterPanel/Filter/Target/Singapore/Text").GetComponent<Text>().color        = MixGoSDKMain.GetOne().ActiveColor;
        getFilter_HomePanel().Find("BrandPanel/FilterPanel/Filter/Target/China/Text").GetComponent<Text>().color            = MixGoSDKMain.GetOne().NegtiveColor;

        brandView.Find("SPanel/Category/Mask").gameObject.SetActive(true);
        brandView.Find("SPanel/Category/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;

        brandView.Find("SPanel/Sfic/Mask").gameObject.SetActive(false);
        brandView.Find("SPanel/Sfic/Text").GetComponent<Text>().color = Color.black;

        Transform S_Content = brandView.Find("ContentsView/Panel");

        BrandIcon[] icons = S_Content.GetComponentsInChildren<BrandIcon>();

        Transform BContent = brandView.Find("ContentsView");
        string loadingPath = CoreConfig.GetOne().getPageLoadPath(PageTag.LoadingCenter);
        GameObject loadingObj = Instantiate(Resources.Load(loadingPath)) as GameObject;
        LoadingPanel loadingCenter = loadingObj.GetComponentInChildren<LoadingPanel>();
        loadingCenter.transform.SetParent(BContent, false);

        RectTransform rectLoading = loadingCenter.GetComponent<RectTransform>();
        rectLoading.anchoredPosition3D = new Vector3(0, 0, 0);
        loadingCenter.gameObject.SetActive(true);

        if (icons.Length > 0)
        {
            for (int i = 0; i < icons.Length; i++)
            {

                Destroy(icons[i].gameObject);
            }
        }
        string api = CoreConfig.HomeUrl + "/app/api/brandlist?p=1&select=singapore&belong=mixgo" + CoreConfig.GetOne().ApiCommonParams();
        HttpProxy.SendRequest<BrandIconData>(api, (status, message, myResp) =>
        {

            loadingCenter.gameObject.SetActive(false);
            if (status == ResultCode.SUCCESS)
            {
                for (int i = 0; i < myResp.lists.Count; i++)
                {
                    BrandIcon icon = Instantiate(mBrandIcon, S_Content);
                    icon.imageUrl = myResp.lists[i].image;
                    icon.transform.Find("Text").GetComponent<Text>().text = myResp.lists[i].name;
                    icon.Id = myResp.lists[i].id;
                    icon.BrandName = myResp.lists[i].name;
                }
            }
        });
    }

    public void OnChinaClick()
    {
        Transform brandView = getFilter_HomePanel().Find("BrandPanel");
        getFilter_HomePanel().Find("BrandPanel/CPanel").gameObject.SetActive(true);
        getFilter_HomePanel().Find("BrandPanel/SPanel").gameObject.SetActive(false);
        getFilter_HomePanel().Find("BrandPanel/FilterPanel").gameObject.SetActive(false);

        getFilter_HomePanel().Find("BrandPanel/FilterPanel/Filter/Target/Singapore/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().NegtiveColor;
        getFilter_HomePanel().Find("BrandPanel/FilterPanel/Filter/Target/China/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;

        brandView.Find("CPanel/ZongHe/Mask").gameObject.SetActive(true);
        brandView.Find("CPanel/ZongHe/Text").GetComponent<Text>().color = MixGoSDKMain.GetOne().ActiveColor;

        brandView.Find("CPanel/MingJiaJu/Mask").gameObject.SetActive(false);
        brandView.Find("CPanel/MingJiaJu/Text").GetComponent<Text>().color = Color.black;

        Transform C_Content = brandView.Find("ContentsView/Panel");

        BrandIcon[] icons = C_Content.GetComponentsInChildren<BrandIcon>();

        Transform BContent = brandView.Find("ContentsView");
        string loadingPath = CoreConfig.GetOne().getPageLoadPath(PageTag.LoadingCenter);
        GameObject loadingObj = Instantiate(Resources.Load(loadingPath)) as GameObject;
        LoadingPanel loadingCenter = loadingObj.GetComponentInChildren<LoadingPanel>();
        loadingCenter.transform.SetParent(BContent, false);

        RectTransform rectLoading = loadingCenter.GetComponent<RectTransform>();
        rectLoading.anchoredPosition3D = new Vector3(0, 0, 0);
        loadingCenter.gameObject.SetActive(true);

        if (icons.Length > 0)
        {
            for (int i = 0; i < icons.Length; i++)
            {

                Destroy(icons[i].gameObject);
            }
        }
        string api = CoreConfig.HomeUrl + "/app/api/brandlist?p=1&select=china&belong=mixgo" + CoreConfig.GetOne().ApiCommonParams();
        HttpProxy.SendRequest<BrandIconData>(api, (status, message, myResp) =>
        {
            
            loadingCenter.gameObject.SetActive(false);
            if (status == ResultCode.SUCCESS)
            {
                for (int i = 0; i < myResp.lists.Count; i++)
                {
                    BrandIcon icon = Instantiate(mBrandIcon, C_Content);
                    icon.imageUrl = myResp.lists[i].image;
                    icon.transform.Find("Text").GetComponent<Text>().text = myResp.lists[i].name;
                    icon.Id = myResp.lists[i].id;
                    icon.BrandName = myResp.lists[i].name;
                }
            }
        });
    }

    /// <summary>
    /// 启动AR平面检测
    /// </summary>
    protected virtual void StartAR()
    {
        InitUI();

        MixGoSDKMain.GetOne().SetInitFlag(false);
        MixGoSDKMain.GetOne().StartARCamera((type, obj) =>
        {
            if (type == UnityARPlaneEventType.INITED)
            {
                // PASS
            }
            else if (type == UnityARPlaneEventType.NOINIT)
            {
                // PASS
            }
            else if (type == UnityARPlaneEventType.TIMEOUT)
            {
                Transform title = getDetect_Title();
                if (title != null)
                {
                    title.gameObject.SetActive(true);
                }
            }
            else if (type == UnityARPlaneEventType.UPDATE)
            {
                // PASS
            }
            else if (type == UnityARPlaneEventType.FOUND)
            {
                m_PickGround        = obj;

                Transform title     = getDetect_Title();
                if (title != null)
                {
                    title.gameObject.SetActive(false);
                }

                Transform notice    = getDetect_Notice();
                if (notice != null)
                {
                    notice.gameObject.SetActive(false);
                }

                OnConfirmSurface();
            }
            else if (type == UnityARPlaneEventType.LOST)
            {
                if (mBackClickFlag == false)
                {
                    MessageDialog.Show(MultiLang.text("warning/title"), MultiLang.text("warning/fail-lost"), null);
                }
            }
            else
            {
                InitARGroundContent();
            }
        });
    }

    // InitRootUI
    protected virtual void InitUI()
    {
        if (MixGoSDKMain.GetOne().IsARKitSupported())
        {
            Transform detectText    = getDetect_Detect();
            Transform scanText      = getDetect_Scan();
            Transform useLast       = getDetect_UseLast();
            Transform comDelete     = getDetect_ConfirmDelete();
            Transform comOK         = getDetect_ConfirmOK();

            if (detectText != null)
            {
                detectText.GetComponent<Text>().text    = MultiLang.text("ground/detect");
            }
            if (scanText != null)
            {
                scanText.GetComponent<Text>().text      = MultiLang.text("ground/scan");
            }
            if (useLast != null)
            {
                useLast.GetComponent<Text>().text       = MultiLang.text("ground/reuse");
            }
            if (comDelete != null)
            {
                comDelete.GetComponent<Text>().text     = MultiLang.text("ground/rescan");
            }
            if (comOK != null)
            {
                comOK.GetComponent<Text>().text         = MultiLang.text("ground/ok");
            }

            if (mMainPanel != null)
            {
                mMainPanel.SetActive(false);
            }
            if (mDetectPanel != null)
            {
                mDetectPanel.SetActive(true);
            }
            if (mSelectPanel != null)
            {
                mSelectPanel.SetActive(false);
            }
            if (mHelpPanel != null)
            {
                mHelpPanel.SetActive(false);
            }

            Transform noUse = getDetect_UseLast();
            if (m_PickGround != null && noUse != null)
            {
                noUse.gameObject.SetActive(false);
            }
            else if (noUse != null)
            {
                noUse.gameObject.SetActive(false);
            }


            Transform noticeView = getDetect_Notice();
            if (noticeView != null)
            {
                noticeView.gameObject.SetActive(true);
            }


            MovePhone();
            ShowNotice(mNoticeItems, mNoticeItems[0]);

        }
        else
        {
            if (mMainPanel != null)
            {
                mMainPanel.SetActive(true);
            }
            if (mDetectPanel != null)
            {
                mDetectPanel.SetActive(false);
            }
            if (mSelectPanel != null)
            {
                mSelectPanel.SetActive(false);
            }
            if (mHelpPanel != null)
            {
                mHelpPanel.SetActive(false);
            }
            OpenGuidePanel();
        }
    }

    protected virtual void MovePhone()
    {
        Transform phoneImage = getDetect_Phone();

        if (phoneImage != null && mDetectPanel.activeSelf)
        {
            RectTransform rect = phoneImage.GetComponent<RectTransform>();
            DOTween.Sequence()
                .Append(rect.DOAnchorPos3D(new Vector3(-200, 500, 0), 1))
                .Insert(0, rect.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1))
                .Insert(1, rect.DOAnchorPos3D(new Vector3(0, 700, 0), 0.8f))
                .Insert(1, rect.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.8f))
                .Insert(1.8f, rect.DOAnchorPos3D(new Vector3(200, 500, 0), 0.8f))
                .Insert(1.8f, rect.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.8f))
                .Insert(2.6f, rect.DOAnchorPos3D(new Vector3(0, 350, 0), 1))
                .Insert(2.6f, rect.DOScale(new Vector3(1, 1, 1), 1))
                .OnComplete(() =>
                {
                    MovePhone();
                });
        }
    }

    protected virtual void ShowNotice(List<string> items, string text)
    {
        Transform noticeText = getDetect_NoticeText();
        Transform notice = getDetect_Notice();

        if (noticeText != null && notice != null && notice.gameObject.activeSelf)
        {
            RectTransform rect = notice.GetComponent<RectTransform>();
            noticeText.GetComponent<Text>().text = MultiLang.text("ground/" + text);
            DOTween.Sequence()
                .Append(rect.DOAnchorPos3D(new Vector3(-220, -200, 0), 1))
                .Insert(3, rect.DOAnchorPos3D(new Vector3(220, -200, 0), 1))
                .OnComplete(() =>
                {
                    int idx = items.IndexOf(text);
                    if (idx < 0)
                    {
                        idx = 0;
                    }
                    else if (idx >= items.Count - 1)
                    {
                        idx = 0;
                    }
                    else
                    {
                        idx += 1;
                    }
                    ShowNotice(items, items[idx]);
                });
        }
    }

    /// <summary>
    /// 初始化ARUI
    /// </summary>
    public virtual void InitARGroundContent()
    {
        if (MixGoSDKMain.GetOne().IsARKitSupported())
        {
            if (m_PickGround != null && m_loader != null)
            {
                m_loader.transform.position = m_PickGround.transform.position;
                m_loader.transform.rotation = m_PickGround.transform.rotation;
                m_loader.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else
        {
            if (m_PickGround != null && m_loader != null)
            {
                m_loader.transform.localPosition    = new Vector3(0, 0, 0);
                m_loader.transform.rotation         = Quaternion.identity;
                m_loader.transform.localScale       = new Vector3(1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// 卸载ARUI事件
    /// </summary>
    public virtual void UnInitARGroundContent()
    {
        GameObject parent = MixGoSDKMain.GetOne().MainObjRoot;

        if (parent != null && m_loader != null)
        {
            m_loader.transform.SetParent(parent.transform);
            m_loader.transform.localPosition    = new Vector3(0, 0, 0);
            m_loader.transform.localRotation    = Quaternion.identity;
            m_loader.transform.localScale       = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// 归还吸盘（高亮）
    /// </summary>
    protected virtual void ReturnSucker()
    {
        GameObject sucker = MixGoSDKMain.GetOne().TargetSucker;
        if (sucker != null)
        {
            sucker.gameObject.SetActive(false);
            sucker.transform.SetParent(MixGoSDKMain.GetOne().MainObjRoot.transform);
        }
    }

    /// <summary>
    /// 吸附吸盘（高亮）
    /// </summary>
    protected virtual void FetechSucker(Transform selectObj)
    {
        if (selectObj == null) return;

        GameObject sucker = MixGoSDKMain.GetOne().TargetSucker;
        if (sucker != null)
        {
            sucker.transform.SetParent(selectObj);
            sucker.transform.localPosition  = new Vector3(0, 0, 0);
            sucker.transform.localRotation  = Quaternion.Euler(new Vector3(0, 180, 0));
            sucker.transform.localScale     = new Vector3(0, 0, 0);
            sucker.SetActive(true);
        }
    }

    #region 给搜索页，搜索后跳转事件
    protected bool mBackClickFlag = false;
    #endregion

    protected static GameObject m_PickGround = null;

    /// <summary>
    /// 加载3D物体
    /// </summary>
    protected virtual void LoadModel(FavoriteCell cell, ItemInfo obj, int pos)
    {
        int addHit = int.Parse(obj.view_count) + 1;
        obj.view_count = string.Empty + addHit;

        CoreConfig.GetOne().AddHistoryItem(obj);
        CoreConfig.GetOne().RequsetHit(obj, null);

        if (!mLoadedItems.ContainsKey(obj.image_id))
        {
            mLoadedItems.Add(obj.image_id, obj);
        }

        if (m_loader != null)
        {
            Dictionary<string, int> loaded_list = m_loader.getLoadedItems();
            //已经下载模型
            if (loaded_list.ContainsKey(obj.image_id) && loaded_list[obj.image_id] >= 0)
            {
                if (loadModelCount <= 2)
                {
                    int load_cnt = loaded_list[obj.image_id];
                    if (load_cnt == 0)
                    {
                        m_loader.OnBeforeEvent = (type, msg) =>
                        {
                            cell.OnBegionLoading(pos);
                        };
                        m_loader.OnAfterEvent = (type, msg, status) =>
                        {
                            cell.OnEndLoading(pos);
                        };
                        m_loader.OnUpdateEvent = (type, id, cur, total) =>
                        {
                            cell.OnUpadateLoading(pos, (cur * 1.0f / total));
                        };
                        m_loader.LoadTarget(obj.image_id,
                            (id) =>
                            {
                                MixDebug.Log("Success for:" + id);

                                cell.OnEndLoading(pos);
                                GameObject target = GetModel(false);
                                AimToCamera(target);
                                OnCloseProduct();
                            },
                            (id, cur, total) =>
                           {
                           },
                            (id, errCode, msg) =>
                            {
                                MixDebug.LogError("Fail for:" + id);
                                cell.OnEndLoading(pos);
                            });
                    }
                    else // in memeory
                    {
                        if (m_loader != null)
                        {
                            GameObject memObj = m_loader.getTarget(obj.image_id);
                            if (memObj != null)
                            {
                                AimToCamera(memObj);
                            }
                        }
                        OnCloseProduct();
                    }
                }
            }
            // 没有下载过模型
            else
            {
                cell.OnBeginDownload(pos);
                ++loadModelCount;
                m_loader.DownloadTarget(obj.image_id,
                    (id) =>
                    {
                        MixDebug.LogError("Success for:" + id);
                        --loadModelCount;
                        cell.OnDownloadSuccess(pos);
                    },
                    (id, cur, total) =>
                    {
                        if (cur >= 0 && total > 0)
                        {
                            cell.OnUpdateDownload(pos, (cur * 1.0f / total));
                        }

                    },
                    (id, errCode, msg) =>
                    {
                        MixDebug.Log("Fail for:" + id);
                        --loadModelCount;
                        cell.OnDownloadFail(pos);
                    });
            }
        }
    }

    protected virtual void AimToCamera(GameObject target)
    {
        if (MixGoSDKMain.GetOne().IsARKitSupported())
        {
            if (m_PickGround == null || target == null)
            {
                return;
            }

            target.transform.position       = m_PickGround.transform.position;
            target.transform.rotation       = m_PickGround.transform.rotation;
            target.SetActive(true);

            SetGroundSeekSlider();
            MixGoSDKMain.GetOne().getARCamera().enabled = false;
            MixGoSDKMain.GetOne().getARCamera().enabled = true;
        }

        if (target == null)
        {
            return;
        }
        MeshCollider[] colliders = target.transform.parent.GetComponentsInChildren<MeshCollider>();
        for (int i = 0; i < colliders.Length; ++i)
        {
            colliders[i].enabled = false;
            colliders[i].enabled = true;
        }
    }

    protected virtual void SwitchModel(string name)
    {
        if (m_loader != null)
        {
            if (string.IsNullOrEmpty(m_PickedItemId))
            {
                m_PickedItemId = m_loader.getSelectTarget().name;
            }
            m_loader.SwitchScene(m_PickedItemId, name);
        }
    }

    public virtual void RefreshHomeList()
    {
        if (m_HomeTable == null) return;

        string url = CoreConfig.HomeUrl + "/app/api/lists?from=diy" + CoreConfig.GetOne().ApiCommonParams();

        if (m_SelectCate != "all")
        {
            url = CoreConfig.HomeUrl + "/app/api/lists?category=" + m_SelectCate + CoreConfig.GetOne().ApiCommonParams();
        }

        if (m_SelectSpace != "all")
        {
            url = CoreConfig.HomeUrl + "/app/api/lists?space=" + m_SelectSpace + CoreConfig.GetOne().ApiCommonParams();
        }

        if (m_SelectStyle != "all")
        {
            url = CoreConfig.HomeUrl + "/app/api/lists?style=" + m_SelectStyle + CoreConfig.GetOne().ApiCommonParams();
        }

        if (m_SelectBrand != "all")
        {
            url = CoreConfig.HomeUrl + "/app/api/lists?brand=" + m_SelectBrand + CoreConfig.GetOne().ApiCommonParams();
        }
        
        m_HomeTable.m_DoubleCell = true;
        m_HomeTable.m_ReqNum = 20;
        m_HomeTable.m_ReqUrl = url;
        m_HomeTable.Refresh();

        //重刷后回到最上面
        RectTransform rect = m_HomeTable.transform.Find("TableView/TableViewContent").GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0, 0);
    }

    public virtual void RefreshSpaceList()
    {
        if (m_SpaceTable == null) return;

        string url = CoreConfig.HomeUrl + "/app/api/spacelist?p=1" + CoreConfig.GetOne().ApiCommonParams();

        m_SpaceTable.m_DoubleCell = false;
        m_SpaceTable.m_ReqNum = 30;
        m_SpaceTable.m_ReqUrl = url;
        m_SpaceTable.Refresh();
    }

    public virtual void RefreshStyleList()
    {
        if (m_StyleTable == null) return;

        string url = CoreConfig.HomeUrl + "/app/api/stylelist?p=1" + CoreConfig.GetOne().ApiCommonParams();

        m_StyleTable.m_DoubleCell = false;
        m_StyleTable.m_ReqNum = 30;
        m_StyleTable.m_ReqUrl = url;
        m_StyleTable.Refresh();
    }

    public virtual void RefreshCategoryList()
    {
        if (m_CategoryTable == null) return;

        string url = string.Empty;

        if (MixGoSDKMain.GetOne().SDK_VERSION == 100)
        {
            url = CoreConfig.HomeUrl + "/app/api/lists?category=41" + CoreConfig.GetOne().ApiCommonParams();
        }
        else
        {
            url = CoreConfig.HomeUrl + "/app/api/lists?category=41" + CoreConfig.GetOne().ApiCommonParams();
        }

        m_CategoryTable.m_DoubleCell = true;
        m_CategoryTable.m_ReqNum = 30;
        m_CategoryTable.m_ReqUrl = url;
        m_CategoryTable.Refresh();
    }

    public virtual void RefreshVendorList()
    {
        if (m_VendorTable == null) return;

        string url = string.Empty;

        if (MixGoSDKMain.GetOne().SDK_VERSION == 100)
        {
            url = CoreConfig.HomeUrl + "/app/api/vendorlist?category=products&from=diy" + CoreConfig.GetOne().ApiCommonParams();

        }
        else
        {
            url = CoreConfig.HomeUrl + "/app/api/brandlist?from=diy" + CoreConfig.GetOne().ApiCommonParams() + "&select=" + CoreConfig.GetOne().GetCountry();
        }

        m_VendorTable.m_DoubleCell = true;
        m_VendorTable.m_ReqNum = 20;
        m_VendorTable.m_ReqUrl = url;
        m_VendorTable.Refresh();
    }

    public virtual void RefreshBrandList()
    {
        if (m_BrandTable == null) return;

        string url = string.Empty;

        if (MixGoSDKMain.GetOne().SDK_VERSION == 100)
        {
            url = CoreConfig.HomeUrl + "/app/api/brandlist?p=1&select=china" + CoreConfig.GetOne().ApiCommonParams();
        }
        else
        {
            url = CoreConfig.HomeUrl + "/app/api/brandlist?p=1&select=china" + CoreConfig.GetOne().ApiCommonParams();
        }

        m_BrandTable.m_DoubleCell = true;
        m_BrandTable.m_ReqNum = 20;
        m_BrandTable.m_ReqUrl = url;
        m_BrandTable.Refresh();
    }

    public virtual void RefreshFavoriteList()
    {
        if (m_FavoriteTable == null) return;

        string token = CoreConfig.GetOne().V.Token;
        string userid = CoreConfig.GetOne().V.UserId;

        string url = CoreConfig.HomeUrl + "/app/api/getfav?p=1" + CoreConfig.GetOne().ApiCommonParams();

        m_FavoriteTable.m_DoubleCell = true;
        m_FavoriteTable.m_ReqNum = 20;
        m_FavoriteTable.m_ReqUrl = url;
        m_FavoriteTable.Refresh();
    }

    public virtual void RefreshSearchList()
    {
        if (m_ObjSearchTable == null) return;

        string url = CoreConfig.HomeUrl + "/app/api/lists?from=diy" + CoreConfig.GetOne().ApiCommonParams();

        InputField key = getFilterHome_SearchInput();
        if (key.text.Length > 0)
        {
            url = url + "&key=" + Uri.EscapeDataString(key.text);
        }

        m_ObjSearchTable.m_DoubleCell = true;
        m_ObjSearchTable.m_ReqNum = 20;
        m_ObjSearchTable.m_ReqUrl = url;
        m_ObjSearchTable.Refresh();
    }

    public virtual void RefreshSearchVendors()
    {
        if (m_VendorSearchTable == null) return;

        string url = string.Empty;

        if (MixGoSDKMain.GetOne().SDK_VERSION == 100)
        {
            url = CoreConfig.HomeUrl + "/app/api/vendorlist?category=products&from=diy" + CoreConfig.GetOne().ApiCommonParams();
        }
        else
        {
            url = CoreConfig.HomeUrl + "/app/api/brandlist?from=diy" + CoreConfig.GetOne().ApiCommonParams();
        }

        InputField key = getFilterVendor_SearchInput();
        if (key.text.Length > 0)
        {
            url = url + "&key=" + Uri.EscapeDataString(key.text);
        }

        MixDebug.Log("url:" + url);

        m_VendorSearchTable.m_DoubleCell = true;
        m_VendorSearchTable.m_ReqNum = 20;
        m_VendorSearchTable.m_ReqUrl = url;
        m_VendorSearchTable.Refresh();
    }

    public void SelectCountryClick()
    {
        UpdateCountryPanel();
    }

    #region Custom Edit Functions.

    protected virtual void InitMaterialEvent()
    {
        TextureCell.OnCellClick = cell =>
        {
            if (cell.type == (int)MaterialData.TYPE.MATERIAL)
            {
                // 属性切换部分
                int setType = 2;
                LineRenderer lr = m_loader.GetComponentInChildren<LineRenderer>(true);
                if (lr != null)
                    setType = 1;

                if (setType == 2)
                {
                    var partObjArray = getParts(cell.partname);
                    if (m_loader == null || partObjArray.Count == 0)
                        return;
                    GameObject selectGamObject = m_loader.getSelectTarget();
                    if (selectGamObject == null)
                        return;
                    foreach (var part in partObjArray)
                    {
                        Renderer renderer = part.GetComponent<Renderer>();
                        if (renderer == null)
                            continue;

                        // 实现模型切换部分
                        Material[] materials = part.Optionals;
                        Material[] render_mats = renderer.materials;
                        int idx = 0;
                        int.TryParse(cell.matname.Replace(".mat", string.Empty), out idx);
                        int acount = render_mats.Length;
                        if (acount == 0) acount = 1;
                        Material[] newArray = new Material[render_mats.Length];
                        for (int i = 0; i < render_mats.Length; ++i)
                        {
                            if (acount == 1)
                            {
                                renderer.material = materials[acount * idx + i];
                            }
                            else
                            {
                                newArray[i] = materials[acount * idx + i];
                            }
                        }

                        if (newArray.Length > 1)
                        {
                            renderer.materials = newArray;
                        }
                    }
                }
                else
                {
                    List<MeshRenderer> randerArray = getPartRenders(cell.partname);
                    if (m_loader == null || randerArray.Count == 0)
                        return;
                    GameObject selectGamObject = m_loader.getSelectTarget();
                    if (selectGamObject == null)
                        return;
                    foreach (var rander in randerArray)
                    {
                        Transform c_trans = rander.transform;
                        while (c_trans.parent != selectGamObject.transform)
                        {
                            c_trans = c_trans.parent;
                        }
                        LineRenderer outputLine = c_trans.GetComponentInChildren<LineRenderer>(true);
                        if (outputLine == null)
                            continue;
                        Material[] materials = outputLine.materials;
                        foreach (var mat in materials)
                        {
                            if (cell.matname.ToLower().Equals(mat.name.Replace("(Instance)", string.Empty).Trim().ToLower() + ".mat"))
                            {
                                rander.material = mat;
                                break;
                            }
                        }

                    }
                }
            }
            else if (cell.type == (int)MaterialData.TYPE.SCENE)
            {
                // 场景切换部分
                if (m_loader == null) return;
                if (string.IsNullOrEmpty(m_PickedItemId))
                {
                    m_PickedItemId = m_loader.getSelectTarget().name;
                }
                m_loader.SwitchScene(m_PickedItemId, cell.matname.Split('.')[0]);

                //模型切换后需要重新更新box collider
                m_loader.ResetBoxCollider();
				
            }
        };
    }

    public virtual List<PickPart> getParts(string partname)
    {
        GameObject selectGamObject = m_loader.getSelectTarget();
        if (selectGamObject == null)
            return new List<PickPart>();

        List<PickPart> parts = new List<PickPart>();
        PickPart[] temp_parts = selectGamObject.GetComponentsInChildren<PickPart>();

        foreach (var mp in temp_parts)
        {
            string temp_pt = "part_" + mp.PartID;
            if (partname.Equals(temp_pt))
            {
                parts.Add(mp);
            }
        }

        return parts;
    }

    [Obsolete("Function getPartRenders is Obsolete")]
    public virtual List<MeshRenderer> getPartRenders(string partname)
    {
        GameObject selectGamObject = m_loader.getSelectTarget();
        if (selectGamObject == null)
            return new List<MeshRenderer>();

        List<MeshRenderer> renderers = new List<MeshRenderer>();
        PickPart[] temp_parts = selectGamObject.GetComponentsInChildren<PickPart>();

        foreach (var mp in temp_parts)
        {
            string temp_pt = "part_" + mp.PartID;
            if (partname.Equals(temp_pt))
            {
                MeshRenderer mr = mp.GetComponent<MeshRenderer>();
                renderers.Add(mr);
            }
        }

        return renderers;
    }

    public static string GetMD5(string myString)
    {
        MD5 md5 = new MD5CryptoServiceProvider();

        byte[] fromData = Encoding.Unicode.GetBytes(myString);

        byte[] targetData = md5.ComputeHash(fromData);

        string byte2String = null;

        for (int i = 0; i < targetData.Length; i++)
        {
            byte2String += targetData[i].ToString("x2");
        }

        return byte2String;
    }

    protected virtual IEnumerator<WWW> LoadImgUrl(string url, string name, GameObject obj, Action<GameObject, Texture> onSuccess, Action onFail)
    {
        string localImg = mLocalImagePath + GetMD5(url) + ".jpg";
        string localUrl = "file:///" + localImg;

        WWW www = null;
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
            Texture2D img = www.texture;

            if (!File.Exists(localImg))
            {
                byte[] bytes = img.EncodeToPNG();
                FileStream file = File.Open(localImg, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(file);
                writer.Write(bytes);
                file.Close();
            }

            if (onSuccess != null)
            {
                onSuccess(obj, img);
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

    protected virtual void RefreshPartsPanel()
    {
        if (mPartPanel != null)
        {
            int childCount = mPartPanel.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                GameObject.Destroy(mPartPanel.transform.GetChild(i).gameObject);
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
                GameObject.Destroy(mTexturePanel.transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < part.mats.Count; ++i)
        {
            GameObject go = GameObject.Instantiate<GameObject>(m_TextureObj);
            go.transform.parent = mTexturePanel.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            TextureCell cell = go.GetComponent<TextureCell>();
            if (cell != null)
            {
                cell.partname = part.name;
                cell.matname = part.mats[i].name;
                cell.type = part.type;
            }

            StartCoroutine(LoadImgUrl(part.mats[i].img, part.mats[i].name, go, (obj, texture) =>
            {
                if (obj == null) return;

                obj.GetComponent<RawImage>().texture = texture;
                obj.SetActive(true);
            }, () =>
            {
                MixDebug.LogError("Download Error!");
            }));
        }
    }

    /// <summary>
    /// 选择部位的材质点击事件
    /// </summary>
    /// <param name="idx"></param>
    public virtual void OnPartsClick(int idx)
    {
        mDefaultMatIdx[m_PickedItemId] = idx;
        RefreshMaterialPanel(m_LoadData.parts[idx]);
    }

    #endregion

    /// <summary>
    /// 关闭模型调整面板
    /// </summary>
    public virtual void OnCancelModelPanel()
    {
        SelectPanel.SetActive(false);
    }

    public void OnImageClick()
    {
        ProductDetailPage page = MixGoSDKMain.GetOne().NewPage((HeritableEnum.HEnum)MixPageTag.ProductDetailPage) as ProductDetailPage;
        page.m_ItemInfo = m_item;
        MixGoSDKMain.GetOne().PushPage(page);
    }

    #region UI Get Interface.

    /// <summary>
    /// 获取主界面Height Panel
    /// </summary>
    public virtual Transform getMain_HeightPanel()
    {
        if (mMainPanel != null)
        {
            return mMainPanel.transform.Find("HeightPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取主界面Light Panel
    /// </summary>
    public virtual Transform getMain_LightPanel()
    {
        if (mMainPanel != null)
        {
            return mMainPanel.transform.Find("LightPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取设置模型高度滑动条
    /// </summary>
    public virtual Slider getMain_HeightSlider()
    {
        Transform heightPanel = getMain_HeightPanel();
        if (heightPanel != null)
        {
            return heightPanel.GetComponent<Slider>();
        }
        return null;
    }

    /// <summary>
    /// 获取设置光照滑动条
    /// </summary>
    public virtual Slider getMain_LightSlider()
    {
        Transform lightPanel = getMain_LightPanel();
        if (lightPanel != null)
        {
            return lightPanel.GetComponent<Slider>();
        }
        return null;
    }

    /// <summary>
    /// 获取模型名字和类型Image
    /// </summary>
    public virtual Transform getSelect_ObjImage()
    {
        if (mSelectPanel != null)
        {                                                       // FunPanel/Panel/Image
            return mSelectPanel.transform.Find("FunPanel/Panel/Image");
        }
        return null;
    }

    /// <summary>
    /// 获取模型名字和类型图片
    /// </summary>
    public virtual Transform getSelect_ObjName()
    {
        if (mSelectPanel != null)
        {                                                       // FunPanel/Panel/Name
            return mSelectPanel.transform.Find("FunPanel/Panel/Name");
        }
        return null;
    }

    /// <summary>
    /// 获取模型名字和类型文本
    /// </summary>
    public virtual Transform getSelect_ObjCategory()
    {
        if (mSelectPanel != null)
        {                                                       // FunPanel/Panel/Cate
            return mSelectPanel.transform.Find("FunPanel/Panel/Cate");
        }
        return null;
    }

    /// <summary>
    /// 获取场景切换Panel状态
    /// </summary>
    public virtual Transform getSelect_SwitchPanel()
    {
        if (mSelectPanel != null)
        {
            return mSelectPanel.transform.Find("FunPanel/SwitchPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取模型Panel状态
    /// </summary>
    public virtual Transform getSelect_ModelPanel()
    {
        if (mSelectPanel != null)
        {
            return mSelectPanel.transform.Find("FunPanel/ModelPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取模型场景切换可移动部分
    /// </summary>
    public virtual Transform getSelect_SwitchMoveable()
    {
        if (mSelectPanel != null)
        {
            return mSelectPanel.transform.Find("FunPanel/SwitchPanel/Scroll View/Viewport/MarkView/Content");
        }
        return null;
    }

    /// <summary>
    /// 获取模型favorite按钮
    /// </summary>
    public virtual Transform getSelect_FavoriteBtn()
    {
        if (mSelectPanel != null)
        {
            return mSelectPanel.transform.Find("FunPanel/BtnPanel/Favorite");
        }
        return null;
    }

    /// <summary>
    /// 获取搜索窗体主界面
    /// </summary>
    public virtual Transform getFilter_HomePanel()
    {
        if (mFilterPanel != null)
        {
            return mFilterPanel.transform.Find("Container/HomePanel");
        }
        return null;
    }

    /// <summary>
    /// 获取分类搜索窗体主界面
    /// </summary>
    public virtual Transform getFilter_CategoryPanel()
    {
        if (mFilterPanel != null)
        {
            return mFilterPanel.transform.Find("Container/CategoryPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取空间标签窗体主界面
    /// </summary>
    public virtual Transform getFilter_SpacePanel()
    {
        if (mFilterPanel != null)
        {
            return mFilterPanel.transform.Find("Container/SpacePanel");
        }
        return null;
    }

    /// <summary>
    /// 获取风格标签窗体主界面
    /// </summary>
    public virtual Transform getFilter_StylePanel()
    {
        if (mFilterPanel != null)
        {
            return mFilterPanel.transform.Find("Container/StylePanel");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌标签窗体主界面
    /// </summary>
    public virtual Transform getFilter_VendorPanel()
    {
        if (mFilterPanel != null)
        {
            return mFilterPanel.transform.Find("Container/VendorPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌标签窗体主界面
    /// </summary>
    public virtual Transform getFilter_BrandPanel()
    {
        if (mFilterPanel != null)
        {
            return mFilterPanel.transform.Find("Container/BrandPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取我的收藏窗体主界面
    /// </summary>
    public virtual Transform getFilter_FavoritePanel()
    {
        if (mFilterPanel != null)
        {
            return mFilterPanel.transform.Find("Container/FavoritePanel");
        }
        return null;
    }

    /// <summary>
    /// 获取我的收藏表格外层容器
    /// </summary>
    public virtual Transform getFilterFav_ContentView()
    {
        Transform fav = getFilter_FavoritePanel();
        if (fav != null)
        {
            return fav.transform.Find("ContentsView");
        }
        return null;
    }

    /// <summary>
    /// 获取模型搜索主界面
    /// </summary>
    public virtual Transform getFilterHome_SearchPanel()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("SearchView");
        }
        return null;
    }

    public virtual Transform getFilterHome_SearchMask()
    {
        Transform home = getFilter_HomePanel();
        if(home != null)
        {
            return home.transform.Find("MaskPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取模型搜索关闭按钮
    /// </summary>
    public virtual Transform getFilterHome_SearchClose()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/SearchInput/Close");
        }
        return null;
    }

    /// <summary>
    /// 获取模型搜索占位符
    /// </summary>
    public virtual Transform getFilterHome_SearchPlaceHolder()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/SearchInput/PlaceHolder");
        }
        return null;
    }


    /// <summary>
    /// 获取模型搜索收藏按钮
    /// </summary>
    public virtual Transform getFilterHome_SearchFavorite()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/SearchInput/Favorite");
        }
        return null;
    }

    /// <summary>
    /// 获取模型搜索输入框
    /// </summary>
    public InputField getFilterHome_SearchInput()
    {
        Transform home = getFilter_HomePanel();

        if (home != null)
        {
            Transform input = home.transform.Find("Head/SearchInput");
            if (input != null)
            {
                return input.GetComponent<InputField>();
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// 获取模型搜索表格外层容器
    /// </summary>
    public virtual Transform getFilterHome_ContentView()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("ContentsView");
        }
        return null;
    }

    /// <summary>
    /// 获取分类筛选头部选择部分
    /// </summary>
    public virtual Transform getFilterHome_CategoryHead()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Category/Select");
        }
        return null;
    }

    /// <summary>
    /// 获取分类筛选头部文本
    /// </summary>
    public virtual Transform getFilterHome_CategoryHeadTitle()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Category/Name");
        }
        return null;
    }

    /// <summary>
    /// 获取空间筛选头部选择部分
    /// </summary>
    public virtual Transform getFilterHome_SpaceHead()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Space/Select");
        }
        return null;
    }

    /// <summary>
    /// 获取空间筛选头部文本
    /// </summary>
    public virtual Transform getFilterHome_SpaceHeadTitle()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Space/Name");
        }
        return null;
    }

    /// <summary>
    /// 获取风格筛选头部选择部分
    /// </summary>
    public virtual Transform getFilterHome_StyleHead()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Style/Select");
        }
        return null;
    }

    /// <summary>
    /// 获取风格筛选头部文本
    /// </summary>
    public virtual Transform getFilterHome_StyleHeadTitle()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Style/Name");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌筛选头部选择部分
    /// </summary>
    public virtual Transform getFilterHome_VendorHead()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Vendor/Select");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌筛选头部文本
    /// </summary>
    public virtual Transform getFilterHome_VendorHeadTitle()
    {
        Transform home = getFilter_HomePanel();
        if (home != null)
        {
            return home.transform.Find("Head/Groups/Vendor/Name");
        }
        return null;
    }

    /// <summary>
    /// 获取分类搜索表格外层容器
    /// </summary>
    public virtual Transform getFilterCategory_ContentView()
    {
        Transform cate = getFilter_CategoryPanel();
        if (cate != null)
        {
            return cate.transform.Find("ContentsView");
        }
        return null;
    }


    /// <summary>
    /// 获取分类头部文本
    /// </summary>
    public virtual Transform getFilterCategory_Title()
    {
        Transform cate = getFilter_CategoryPanel();
        if (cate != null)
        {
            return cate.transform.Find("Head/Title");
        }
        return null;
    }

    /// <summary>
    /// 获取分类头部重置按钮
    /// </summary>
    public virtual Transform getFilterCategory_Reset()
    {
        Transform cate = getFilter_CategoryPanel();
        if (cate != null)
        {
            return cate.transform.Find("Head/Reset");
        }
        return null;
    }

    /// <summary>
    /// 获取空间筛选表格外层容器
    /// </summary>
    public virtual Transform getFilterSpace_ContentView()
    {
        Transform space = getFilter_SpacePanel();
        if (space != null)
        {
            return space.transform.Find("ContentsView");
        }
        return null;
    }

    /// <summary>
    /// 获取空间筛选头部文本
    /// </summary>
    public virtual Transform getFilterSpace_Title()
    {
        Transform space = getFilter_SpacePanel();
        if (space != null)
        {
            return space.transform.Find("Head/Title");
        }
        return null;
    }

    /// <summary>
    /// 获取空间筛选头部重置按钮
    /// </summary>
    public virtual Transform getFilterSpace_Reset()
    {
        Transform space = getFilter_SpacePanel();
        if (space != null)
        {
            return space.transform.Find("Head/Reset");
        }
        return null;
    }

    /// <summary>
    /// 获取风格筛选表格外层容器
    /// </summary>
    public virtual Transform getFilterStyle_ContentView()
    {
        Transform style = getFilter_StylePanel();
        if (style != null)
        {
            return style.transform.Find("ContentsView");
        }
        return null;
    }

    /// <summary>
    /// 获取风格筛选头部文本
    /// </summary>
    public virtual Transform getFilterStyle_Title()
    {
        Transform style = getFilter_StylePanel();
        if (style != null)
        {
            return style.transform.Find("Head/Title");
        }
        return null;
    }

    /// <summary>
    /// 获取风格筛选头部重置按钮
    /// </summary>
    public virtual Transform getFilterStyle_Reset()
    {
        Transform style = getFilter_StylePanel();
        if (style != null)
        {
            return style.transform.Find("Head/Reset");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌搜索主界面
    /// </summary>
    public virtual Transform getFilterVendor_SearchPanel()
    {
        Transform vendor = getFilter_VendorPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("SearchView");
        }
        return null;
    }

    public virtual Transform getFilterVendor_SearchMask()
    {
        Transform vendor = getFilter_VendorPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("MaskPanel");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌搜索关闭按钮
    /// </summary>
    public virtual Transform getFilterVendor_SearchClose()
    {
        Transform vendor = getFilter_VendorPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("Head/SearchInput/Close");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌搜索占位符
    /// </summary>
    public virtual Transform getFilterVendor_SearchPlaceHolder()
    {
        Transform vendor = getFilter_VendorPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("Head/SearchInput/PlaceHolder");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌搜索输入框
    /// </summary>
    public InputField getFilterVendor_SearchInput()
    {
        Transform vendor = getFilter_VendorPanel();

        if (vendor != null)
        {
            Transform input = vendor.transform.Find("Head/SearchInput");
            if (input != null)
            {
                return input.GetComponent<InputField>();
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌搜索表格外层容器
    /// </summary>
    public virtual Transform getFilterVendor_ContentView()
    {
        Transform vendor = getFilter_VendorPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("ContentsView");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌头部重置按钮
    /// </summary>
    public virtual Transform getFilterVendor_Reset()
    {
        Transform vendor = getFilter_VendorPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("Head/Reset");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌搜索表格外层容器
    /// </summary>
    public virtual Transform getFilterBrand_ContentView()
    {
        Transform vendor = getFilter_BrandPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("ContentsView");
        }
        return null;
    }

    /// <summary>
    /// 获取商家/品牌搜索头部文本
    /// </summary>
    public virtual Transform getFilterBrand_Title()
    {
        Transform vendor = getFilter_BrandPanel();
        if (vendor != null)
        {
            return vendor.transform.Find("Head/Title");
        }
        return null;
    }

    /// <summary>
    /// 获取手机图像
    /// </summary>
    public virtual Transform getDetect_Phone()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("DetectUI/Phone");
        }
        return null;
    }

    /// <summary>
    /// 获取提示面板
    /// </summary>
    public virtual Transform getDetect_Notice()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("DetectUI/Notice");
        }
        return null;
    }

    /// <summary>
    /// 获取提文本
    /// </summary>
    public virtual Transform getDetect_NoticeText()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("DetectUI/Notice/Text");
        }
        return null;
    }

    /// <summary>
    /// 获取使用最后一次扫描图像
    /// </summary>
    public virtual Transform getDetect_UseLast()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("DetectUI/UseLast");
        }
        return null;
    }

    /// <summary>
    /// 获取检测文本
    /// </summary>
    public virtual Transform getDetect_Detect()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("DetectUI/DetectText");
        }
        return null;
    }

    /// <summary>
    /// 获取扫描文本
    /// </summary>
    public virtual Transform getDetect_Scan()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("DetectUI/ScanText");
        }
        return null;
    }

    /// <summary>
    /// 获取扫描界面
    /// </summary>
    public virtual Transform getDetect_DetectUI()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("DetectUI");
        }
        return null;
    }

    /// <summary>
    /// 获取判断界面
    /// </summary>
    public virtual Transform getDetect_ConfirmUI()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("ConfirmUI");
        }
        return null;
    }

    /// <summary>
    /// 获取一开始的扫码提示文字
    /// </summary>
    public virtual Transform getDetect_Title()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("Title");
        }
        return null;
    }

    /// <summary>
    /// 获取删除再测按钮
    /// </summary>
    public virtual Transform getDetect_ConfirmDelete()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("ConfirmUI/Delete/Text");
        }
        return null;
    }

    /// <summary>
    /// 获取确认按钮
    /// </summary>
    public virtual Transform getDetect_ConfirmOK()
    {
        if (mDetectPanel != null)
        {
            return mDetectPanel.transform.Find("ConfirmUI/OK/Text");
        }
        return null;
    }

    #endregion

    public void OpenGuidePanel()
    {
        int flag = CoreConfig.GetOne().GetTeacherFlag(2);
        if (flag < 0)
        {
            transform.Find("Portrait/UIPanel/GuidePanel").gameObject.SetActive(true);
        }
    }

    public void OnCloseGuidePanel()
    {
        transform.Find("Portrait/UIPanel/GuidePanel").gameObject.SetActive(false);
        CoreConfig.GetOne().SetTeacherFlag(2, 0);

    }

    public void OnHelpClick()
    {
        transform.Find("Portrait/UIPanel/GuidePanel").gameObject.SetActive(true);
    }
}
