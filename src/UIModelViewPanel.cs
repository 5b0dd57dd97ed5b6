/*
 * Shows a product's 3D model, downloaded or read from local storage, either in a plain 3D view or
 * on images recognised by Vuforia, and offers reset, material switch, screenshot, favourite and
 * light controls. Awake wires the buttons and Messenger events. A goods id then reaches OnReceive,
 * either from the sendModelJson event or from OnFoundModel. OnReceive asks the server for model
 * data, compares version numbers to pick a remote or local file, and hands the loaded objects to
 * LoadModelCallBack, which builds a holder object and stores it in RalratoManager.Init.ModleObj.
 * OnEnter picks the mode from RalratoManager.isVuforiaRecognition, and in Vuforia mode InitVuforia
 * fetches and loads the image dataset. OnExit keeps or tears down the model and AR camera
 * depending on UIDiyPanel.isFrom3DEnter, which EnterDiyPanel sets.
 */
using DG.Tweening;
using LitJson;
using Ralrato;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;


/// <summary>
/// 模型3D展示面板
/// </summary>
public class UIModelViewPanel : BasePanel
{
    /// <summary>
    /// Set from the goods info "logo" field in OnReceive and later appended to ConfigInfo.ModelUrl
    /// to build the ModelInfo image URL; being static, it is shared by every instance of the panel.
    /// </summary>
    public static string goodsLogoUrl;
    /// <summary>
    /// Local pose of the model holder, captured right after it is parented in LoadModelCallBack;
    /// ResetModel snaps the model back to this pose before animating.
    /// </summary>
    private Vector3 modelPosition;
    /// <summary>
    /// Overwritten at the start of every OnReceive and read by the switch and favourite requests,
    /// so those requests act on the most recently received id.
    /// </summary>
    public static string m_GoodsId; //默认模型ID
    private Quaternion modelRoration;
    private GameObject backBtn;
    private GameObject ProgressObj;
    private Button m_MoreBtn;
    /// <summary>
    /// True while the "more" menu is open; OnShowMore(false) also clears it, so that any action
    /// which closes the menu leaves the next moreBtn click opening it again.
    /// </summary>
    private bool isSelectMore;
    private GameObject showMoresBtn; //更多按钮
    private Text m_Title;
    private GameObject favoriteNormal;
    private GameObject favoriteSelect;
    private GameObject vuforiaBackBtn;
    private GameObject m_Panel;
    /// <summary>
    /// Goods id to holder object for Vuforia mode, so an image recognised a second time reuses its
    /// holder instead of instantiating the model again; OnCleanObj clears it.
    /// </summary>
    private Dictionary<string, GameObject> vuforiaRecognitionDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Last path segment of the server's resource_xml URL, for example "a/b/set.xml" gives
    /// "set.xml"; with ".xml" removed, it names the dataset for loading and cleanup.
    /// </summary>
    private string vuforiaDataSetName;
    private GameObject ScanFrameImage;
    /// <summary>
    /// The "Models" child of the AR camera, found in loadDataSetXml; models whose image is lost are
    /// moved here so they stay in front of the camera.
    /// </summary>
    private Transform vuforia3DModelsParent;
    /// <summary>
    /// Instantiated from Resources on the first Vuforia entry and only reactivated on later ones; a
    /// full OnExit destroys it and sets it back to null.
    /// </summary>
    private GameObject m_VuforiaARCamera;
    /// <summary>
    /// Every listed button gets a listener that passes its own GameObject to OnClickBtn, which
    /// switches on the object's name, so the last segment of each path must match a case there.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        List<string> btnNameList = new List<string>();
        btnNameList.Add("Panel/back/backBtn");
        btnNameList.Add("Panel/AR/ARBtn");
        btnNameList.Add("Panel/AR/Commune_ARBtn");
        btnNameList.Add("Panel/switch/switchBtn");
        btnNameList.Add("Panel/reset/resetBtn");
        btnNameList.Add("Panel/more/moreBtn");
        btnNameList.Add("Panel/more/showMoresBtn/snapBtn");
        btnNameList.Add("Panel/more/showMoresBtn/shareBtn");
        btnNameList.Add("Panel/more/showMoresBtn/favoriteBtn");
        btnNameList.Add("vuforiaBackBtn");
        for (int i = 0; i < btnNameList.Count; i++)
        {
            // If a path is missing, Find returns null and GetComponent throws, which stops the
            // rest of Awake.
            Button btn = transform.Find(btnNameList[i]).GetComponent<Button>();
            // btn is declared inside the loop body, so each lambda captures its own button rather
            // than the last one.
            btn.onClick.AddListener(() => { OnClickBtn(btn.gameObject); });
        }
        vuforiaBackBtn = transform.Find("vuforiaBackBtn").gameObject;
        m_Panel = transform.Find("Panel").gameObject;

        m_MoreBtn = transform.Find("Panel/more/moreBtn").GetComponent<Button>();
        showMoresBtn = transform.Find("Panel/more/showMoresBtn").gameObject;
        backBtn = transform.Find("Panel/back/backBtn").gameObject;
        ProgressObj = transform.Find("Progress").gameObject;
        favoriteNormal = transform.Find("Panel/more/showMoresBtn/favoriteBtn/normal").gameObject;
        favoriteSelect = transform.Find("Panel/more/showMoresBtn/favoriteBtn/select").gameObject;

        ScanFrameImage= transform.Find("ScanFrameImage").gameObject;

        // Commune builds swap which AR button is visible; both names lead to the same
        // EnterDiyPanel call.
        if (RalratoManager.Init.build_commune)
        {
            transform.Find("Panel/AR/ARBtn").gameObject.SetActive(false);
            transform.Find("Panel/AR/Commune_ARBtn").gameObject.SetActive(true);
        }
        // These subscriptions are removed in OnDestroy with the same handlers.
        Messenger.AddListener<string, string, string>(EventCMD.sendModelJson, OnReceive);
        Messenger.AddListener<string>(EventCMD.VuforiaFoundImageName, OnFoundModel);
        Messenger.AddListener<string>(EventCMD.VuforiaLostImageName, OnLostModel);
    }

    private void OnClickBtn(GameObject game)
    {
        // Unknown names fall through and do nothing. Most actions close the "more" menu first, so
        // it never stays open behind another panel or over a screenshot.
        switch (game.name)
        {
            case "backBtn":
                // The title is cleared before leaving so that the next model does not briefly show
                // the old name.
                SetTitle(string.Empty); 
                UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel, false);
                break;
            case "vuforiaBackBtn":
                SetTitle(string.Empty);
                UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel, false);
                break;
            case "ARBtn":
                OnShowMore(false);
                EnterDiyPanel();
                break;
            case "Commune_ARBtn":
                OnShowMore(false);
                EnterDiyPanel();
                break;
            case "switchBtn":
                OnShowMore(false);
                OnClickSwitch();
                break;
            case "resetBtn":
                OnShowMore(false);
                ResetModel();
                break;
            case "moreBtn":
                OnClickMore();
                break;
            case "snapBtn":
                OnShowMore(false);
                ShowUI(false);
                // The controls are hidden first so the capture shows only the model and the QR
                // image; the coroutine calls ShowUI(true) when it finishes.
                StartCoroutine(TakeScreenshotAndSave());
                break;
            case "shareBtn":
                OnShowMore(false);
                break;
            case "favoriteBtn":
                OnClickFavoriteBtn();
                break;
        }
    }

    /// <summary>
    /// The QR image is shown exactly when the rest is hidden. m_Title is set lazily by SetTitle, so
    /// this relies on SetTitle having run at least once.
    /// </summary>
    private void ShowUI(bool isShow)
    {
        transform.Find("qrcodeImage").gameObject.SetActive(!isShow);
        m_Panel.SetActive(isShow);
        m_Title.gameObject.SetActive(isShow);
        transform.Find("sunlightSlide").gameObject.SetActive(isShow);
    }

    private void OnClickSwitch()
    {
        // Asks the server for this goods' switchable parts, using whatever id the last OnReceive
        // stored.
        string url = ConfigInfo.URL(ConfigInfo.GetParts) + "&goodsId=" + m_GoodsId;
        StartCoroutine(ServerManager.SendServer(url, (string msg) =>
        {
            // The request callback signals a failed request with the literal string "error"
            // instead of a response body.
            if (msg.Equals("error"))
            {
                UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout"));
            }
            else
            {
                JsonReader jsonReader = new JsonReader(msg);
                JsonData jsonData = JsonMapper.ToObject(jsonReader);
                if (jsonData["code"].Equals("0"))
                {
                    // The material panel opens when either the partModel list or the partMat list
                    // has at least one entry; if both are empty, a tip is shown instead.
                    if (jsonData["datas"]["resourse"]["parts"]["partModel"].Count == 0 && jsonData["datas"]["resourse"]["parts"]["partMat"].Count == 0)
                    {
                        UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("noMateral")); //"此产品暂无切换材质"
                    }
                    else
                    {
                        UIManager.Instance.PushPanel(UIPanelType.UISwitchMaterialPanel);
                    }
                }
                else
                {
                    Debug.Log("获取材质网络出错");
                }

            }
        }));
    }

    IEnumerator TakeScreenshotAndSave()
    {
        // ReadPixels reads the screen buffer, so the coroutine waits until rendering of this frame
        // is complete before grabbing it.
        yield return new WaitForEndOfFrame();
        Texture2D pic = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        //截取屏幕
        pic.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply pushes the read pixels into the texture before it is encoded and handed to the
        // gallery.
        pic.Apply();
        byte[] bytes = pic.EncodeToPNG();
        // The same file name is used on every capture, so each screenshot overwrites the previous
        // copy in persistentDataPath.
        File.WriteAllBytes(Application.persistentDataPath + "/screenShot.png", bytes);
        // The file name joins date and 24-hour time without colons, e.g. "2024-01-05150709.png".
        NativeGallery.Permission permission = NativeGallery.SaveImageToGallery(pic, "Ralrato", DateTime.Now.ToString("yyyy-MM-dd") + DateTime.Now.ToString("HHmmss") + ".png");
        if (permission == NativeGallery.Permission.Granted)
        {
            // The texture is kept for the photo panel and destroyed in OnExit, so it must not be
            // freed while that panel may show it; an earlier shot of this visit is freed here.
            if (RalratoManager.Init.TakePhotoImg != null)
            {
                Destroy(RalratoManager.Init.TakePhotoImg);
            }
            RalratoManager.Init.TakePhotoImg = pic;
            // Layout values for the photo panel are set before the panel is pushed so that it
            // opens with them.
            UITakePhotoPanel.SetPosition(new Vector3(80.0f, -80f, 0), 60f, new Vector3(-80.0f, -80f, 0), 60f);
            UIManager.Instance.PushPanel(UIPanelType.UITakePhotoPanel);
        }
        else
        {
            // Without permission nothing keeps the texture, so it is freed at once.
            Destroy(pic);
        }
        // Runs in both branches, so the controls come back whether or not the save was allowed.
        ShowUI(true);
        Debug.Log("Permission result: " + permission);

    }

    /// <summary>
    /// 进入DIY
    /// </summary>
    private void EnterDiyPanel()
    {
        // CheckCompatibility reports its result through the callback after the coroutine has run,
        // so everything below runs later, not during the click.
        StartCoroutine(RalratoManager.Init.GetARManagerCtrl().CheckCompatibility((bool isSupport) =>
        {
            if (isSupport)
            {
                //横屏
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                // This flag makes OnExit keep the model and AR camera instead of cleaning them up,
                // and makes OnEnter restore the model when the user comes back from DIY.
                UIDiyPanel.isFrom3DEnter = true;
                RalratoManager.Init.isBeginDiyPanel = true;
                // Guarded because the AR button can be pressed before any model has loaded.
                if (RalratoManager.Init.ModleObj != null)
                {
                    RalratoManager.Init.ARCamera.SetActive(true);
                    RalratoManager.Init.ModleObj.SetActive(false);
                    RalratoManager.Init.Model3DCamera.SetActive(false);
                }
                // OnEnter sets this back to 1 when the panel is entered again.
                TouchGesture.OperationType = 0;
                RalratoManager.Init.ARCoreController.ShowARCoreObjs();
                UIManager.Instance.PushPanel(UIPanelType.UIDiyPanel, false);
            }
            else
            {
                RalratoManager.Init._ShowAndroidToastMessage(LocalizationManager.GetInstance.GetValue("UnsupportedAR"));
                Debug.Log("no isSupport");
            }
        }));
    }

    /// <summary>
    /// 设置商品名称
    /// </summary>
    /// <param name="text"></param>
    private void SetTitle(string text)
    {
        // The title Text is looked up on first use, which is why ShowUI and LoadModelCallBack
        // depend on SetTitle having run.
        if (m_Title == null)
        {
            m_Title = transform.Find("title").GetComponent<Text>();
        }
        m_Title.text = text;
    }

    /// <summary>
    /// 添加或取消收藏
    /// </summary>
    private void OnClickFavoriteBtn()
    {
        // Favourites require a customer id; with none, a login tip is shown and no request is
        // sent.
        if (string.IsNullOrEmpty(ConfigInfo.GetCustomerId()))
        {
            UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("login"));
            return;
        }
        // The normal icon being active means the goods is not a favourite yet, so the click adds
        // it; the icons change only after the server answers with code "0".
        if (favoriteNormal.activeSelf)
        {
            AddGoodsFavorite();
        }
        else
        {
            DelGoodsFavorite();
        }
    }

    //取消收藏
    private void DelGoodsFavorite()
    {
        // Mirrors AddGoodsFavorite with the delete endpoint; a non-zero code leaves the icons
        // unchanged and shows no tip.
        string url = ConfigInfo.URL(ConfigInfo.DeleteGoodsFavorite) + "&customerId=" + ConfigInfo.GetCustomerId() + "&goodsId=" + m_GoodsId;
        StartCoroutine(ServerManager.SendServer(url, (string msg) =>
        {
            if (msg.Equals("error"))
            {
                UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout"));
            }
            else
            {
                JsonReader jsonReader = new JsonReader(msg);
                JsonData jsonData = JsonMapper.ToObject(jsonReader);
                if (jsonData["code"].Equals("0"))
                {
                    favoriteSelect.SetActive(false);
                    favoriteNormal.SetActive(true);
                }
            }
        }));
    }
    //添加收藏
    private void AddGoodsFavorite()
    {
        string url = ConfigInfo.URL(ConfigInfo.AddGoodsFavorite) + "&customerId=" + ConfigInfo.GetCustomerId() + "&goodsId=" + m_GoodsId;
        StartCoroutine(ServerManager.SendServer(url, (string msg) =>
        {
            if (msg.Equals("error"))
            {
                UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout"));
            }
            else
            {
                JsonReader jsonReader = new JsonReader(msg);
                JsonData jsonData = JsonMapper.ToObject(jsonReader);
                if (jsonData["code"].Equals("0"))
                {
                    favoriteSelect.SetActive(true);
                    favoriteNormal.SetActive(false);
                }
            }
        }));
    }

    /// <summary>
    /// 设置是否收藏状态
    /// </summary>
    /// <param name="isFav"></param>
    private void SetFavorite(string isFav)
    {
        // Only the exact strings "false" and "0" count as not favourited; anything else, such as
        // "true", "1" or "False", shows the selected icon.
        if (isFav.Equals("false") || isFav.Equals("0")) //0是没有收藏
        {
            favoriteNormal.SetActive(true);
            favoriteSelect.SetActive(false);
        }
        else
        {
            favoriteNormal.SetActive(false);
            favoriteSelect.SetActive(true);
        }
    }

    /// <summary>
    /// 点击更多菜单
    /// </summary>
    private void OnClickMore()
    {
        // Flips the open state and applies it, so successive clicks alternate between opening and
        // closing the menu.
        if (isSelectMore)
        {
            isSelectMore = false;
        }
        else
        {
            isSelectMore = true;
        }
        OnShowMore(isSelectMore);
    }

    private void OnShowMore(bool isShow)
    {
        Transform bar = showMoresBtn.transform;
        if (!isShow)
        {
            // Child 0 of the more button is its close icon; it is hidden together with every item
            // in the menu bar.
            m_MoreBtn.transform.GetChild(0).gameObject.SetActive(false);
            for (int i = 0; i < bar.childCount; i++)
            {
                bar.GetChild(i).gameObject.SetActive(false);
            }
            isSelectMore = false;
        }
        else
        {
            m_MoreBtn.transform.GetChild(0).gameObject.SetActive(true); //关闭按钮
            // CompleteAll ends every running DOTween tween, not only menu ones, so a ResetModel
            // animation or back-button slide still in progress jumps to its end when the menu
            // opens.
            DOTween.CompleteAll(false);
            for (int i = 0; i < bar.childCount; i++)


            {
                bar.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    private void ResetModel()
    {
        // The model first snaps back to the pose stored at load time, then rotates to identity
        // over 0.6 s. Ending here throws if no model is loaded.
        RalratoManager.Init.ModleObj.transform.localPosition = modelPosition;
        RalratoManager.Init.ModleObj.transform.localRotation = modelRoration;
        // Unity's Vector3 == compares approximately. At scale one, the model pulses: 1 to 2 in 0.3
        // s, then back to 1 in 0.3 s. Otherwise it scales back to one over 0.6 s.
        if (RalratoManager.Init.ModleObj.transform.localScale == Vector3.one)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(RalratoManager.Init.ModleObj.transform.DORotateQuaternion(Quaternion.Euler(Vector3.zero), 0.6f))
               .Insert(0.0f, RalratoManager.Init.ModleObj.transform.DOScale(new Vector3(2f, 2f, 2f), 0.3f))
               .Insert(0.3f, RalratoManager.Init.ModleObj.transform.DOScale(new Vector3(1, 1, 1), 0.3f));
        }
        else
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(RalratoManager.Init.ModleObj.transform.DORotateQuaternion(Quaternion.Euler(Vector3.zero), 0.6f))
            .Insert(0.0f, RalratoManager.Init.ModleObj.transform.DOScale(Vector3.one, 0.6f));
        }
    }

    /// <summary>
    /// 接收模型id 下载地址
    /// </summary>
    /// <param name="goodsID"></param>
    private void OnReceive(string goodsID,string goodsName,string isEnshrine)
    {
        try
        {
            // Stored before the request so that favourite and switch requests use the new id even
            // while the model is still downloading.
            m_GoodsId = goodsID;
            string url = string.Empty;
            // For house types the id goes into houseTypeId and goodsId is left empty; for goods it
            // is the other way round.
            if (RalratoManager.Init.isHouseType)
            {
                url = ConfigInfo.URL(ConfigInfo.Model_interface) + "&goodsId=&platform=" + ConfigInfo.GetPlatform() + "&houseTypeId=" + goodsID;
            }
            else
            {
                url = ConfigInfo.URL(ConfigInfo.Model_interface) + "&goodsId=" + goodsID + "&platform=" + ConfigInfo.GetPlatform() + "&houseTypeId=" ;
            }
            Debug.Log("dowmmodel url:" + url);
            // The surrounding try only covers building the URL and starting the coroutine; this
            // callback runs later, outside that try.
            StartCoroutine(ServerManager.SendServer(url, (string msg) =>
            {
                if (msg.Equals("error"))
                {
                    UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout"));
                    if (ProgressObj != null)
                    {
                        ProgressObj.SetActive(false);
                    }
                    SetBackBtn();
                   
                }
                else
                {
                    JsonReader jsonReader = new JsonReader(msg);
                    JsonData jsonData = JsonMapper.ToObject(jsonReader);
                    Debug.Log("getmodel:" + jsonData.ToJson());
                    if (jsonData["code"].Equals("0"))
                    {
                        // An empty datas object ends the callback without hiding the progress bar
                        // or bringing back the back button.
                        if (jsonData["datas"].Count == 0)
                        {
                            return;
                        }
                        goodsLogoUrl = jsonData["datas"]["goodsinfo"]["logo"].ToString();
                        SetTitle(jsonData["datas"]["goodsinfo"]["goodsName"].ToString());
                        SetFavorite(jsonData["datas"]["goodsinfo"]["favorite"].ToString());
                       
                        string m3d_poisiton = jsonData["datas"]["camera"]["m3d_position"].ToString();
                        Debug.Log(m3d_poisiton);
                        // The field holds "x,y,z"; parsing with the invariant culture keeps "." as
                        // the decimal mark on any device locale, so "0,1.5,-3" gives (0, 1.5, -3).
                        // Fewer than three parts throws.
                        string[] cameraPosition = m3d_poisiton.Split(',');
                        CameraPosition = new Vector3(float.Parse(cameraPosition[0], CultureInfo.InvariantCulture), float.Parse(cameraPosition[1], CultureInfo.InvariantCulture), float.Parse(cameraPosition[2], CultureInfo.InvariantCulture));
                        string m3d_rotation = jsonData["datas"]["camera"]["m3d_rotation"].ToString();
                        Debug.Log(m3d_rotation);
                        string[] cameraRorate = m3d_rotation.Split(',');
                        // The three values are Euler angles in degrees, applied in Unity's Z, X, Y
                        // order by Quaternion.Euler.
                        CameraRotation = Quaternion.Euler(float.Parse(cameraRorate[0], CultureInfo.InvariantCulture), float.Parse(cameraRorate[1], CultureInfo.InvariantCulture), float.Parse(cameraRorate[2], CultureInfo.InvariantCulture));
                        string m3d_field = jsonData["datas"]["camera"]["m3d_field"].ToString();
                        Debug.Log(m3d_field);
                        // Parsed as an integer, so a value such as "60.5" throws a
                        // FormatException.
                        CameraFov = int.Parse(m3d_field);

                        // Only the first entry of the first scene's frontLists is used; its last
                        // path segment becomes the local file name.
                        string frontListsUrl = jsonData["datas"]["platform"]["scenes"][0]["frontLists"][0]["url"].ToString();
                        string[] modelUrlSpl = frontListsUrl.Split('/');
                        string serverVersion = jsonData["datas"]["version"].ToString();
                        string localVersion = RalratoManager.Init.LoadFileModelVersion(ConfigInfo.FilePath + "/" + goodsID + "/version.txt");
                        bool isUpdata = false;
                        // Versions are compared as integers, so any difference, higher or lower,
                        // triggers a download. For example, server "3" against local "2" downloads
                        // ModelUrl plus frontListsUrl again.
                        if (int.Parse(serverVersion) == int.Parse(localVersion))
                        {
                            isUpdata = false;
                            Debug.Log("== modelVersion = " + serverVersion + " localVersion=" + localVersion);
                        }
                        else
                        {
                            isUpdata = true;
                            Debug.Log("!= modelVersion = " + serverVersion + " localVersion=" + localVersion);
                        }

                        string downLoadUrl = string.Empty;
                        if(isUpdata)
                        {
                            downLoadUrl = ConfigInfo.ModelUrl + frontListsUrl;
                        }
                        else
                        {
                            //不需要更新则直接加载本地文件
                            downLoadUrl = "file://" + ConfigInfo.FilePath + "/" + goodsID + "/" + modelUrlSpl[modelUrlSpl.Length - 1];
                        }


                        StartCoroutine(ServerManager.DownloadModel(downLoadUrl, goodsID,isUpdata, (float progress) =>
                        {
                            LoadModelProgress(progress);
                        }, (List<GameObject> objList) =>
                        {
                            if(isUpdata)
                            {
                                // The version file is written only after a successful load, so an
                                // interrupted download leaves the old version and is retried next
                                // time.
                                RalratoManager.Init.CreateModelVersionFile(ConfigInfo.FilePath + "/" + goodsID + "/version.txt", serverVersion);
                            }
                            
                            LoadModelCallBack(objList, goodsID);
                        }, (string error) =>
                        {
                            UITipsPanel.ShowTips(error);
                            SetBackBtn();
                        }));
                    }
                    else
                    {
                        UITipsPanel.ShowTips(jsonData["msg"].ToString());
                        SetBackBtn();
                    }
                }
            }));
        }
        catch (Exception e)
        {
            Debug.Log("getmodel error:" + e.Message);
        }
    }

    private void LoadModelProgress(float progress)
    {
        // The first progress report resets the bar to zero and shows it. Progress runs from 0 to
        // 100, so 45 gives a fill of 0.45 and the label "45%".
        if (ProgressObj != null && !ProgressObj.activeSelf)
        {
            ProgressObj.GetComponent<Image>().fillAmount = 0f;
            ProgressObj.transform.Find("number").GetComponent<Text>().text = "0%";
            ProgressObj.SetActive(true);
        }
        ProgressObj.GetComponent<Image>().fillAmount = progress / 100f;
        ProgressObj.transform.Find("number").GetComponent<Text>().text = progress.ToString() + "%";
    }

    private void LoadModelCallBack(List<GameObject> objList,string id)
    {
        // Vuforia mode first hides every model parked under the camera's Models, so only the newly
        // recognised one can be visible.
        ProgressObj.SetActive(false);

        //加载模型成功
        GameObject obj = null;
        if(RalratoManager.isVuforiaRecognition) //图像识别
        {
            //先禁用之前已经激活状态的
            for (int i = 0; i < vuforia3DModelsParent.childCount; i++)
            {
                vuforia3DModelsParent.GetChild(i).gameObject.SetActive(false);
            }
            //当模型第二次出现再识别时，直接激活之前的模型
            GameObject obj1 = null;
            // A holder for this id already exists when the same image was recognised earlier on
            // this visit; it is reused and the method returns without instantiating the objects
            // again.
            if (!vuforiaRecognitionDic.TryGetValue(id, out obj1))
            {
                obj = new GameObject();
                obj.name = id;
                // The holder is parented under the tracked image object, which ConfigTrackable
                // renamed to its trackable name; a house type's image name keeps its "_unit".
                obj.transform.SetParent(RalratoManager.Init.VuforiaARObjs.transform.Find(RalratoManager.Init.isHouseType ? id + "_unit" : id));
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;



                // Add cannot meet a duplicate key here because TryGetValue has just failed for
                // this id.
                vuforiaRecognitionDic.Add(id, obj);

            }
            else
            {
                // The reused holder may have been parked under the camera by OnLostModel, so it is
                // moved back onto the tracked image and its pose is reset.
                obj1.transform.SetParent(RalratoManager.Init.VuforiaARObjs.transform.Find(RalratoManager.Init.isHouseType ? id + "_unit" : id));
                obj1.transform.localPosition =Vector3.zero;
                obj1.transform.localRotation = Quaternion.identity;
                obj1.transform.localScale = Vector3.one;
                obj1.SetActive(true);
                RalratoManager.Init.ModleObj = obj1;
                //清除之前模型的缓存
                modelPosition = obj1.transform.localPosition;
                modelRoration = obj1.transform.localRotation;
                RalratoManager.Init.TouchGesture.mOperateObject = RalratoManager.Init.ModleObj.transform;
                return;
            }
        }
        else//普通模式
        {
            // In the plain 3D view, each load creates a fresh holder under ModelParent.
            obj = new GameObject();
            obj.name = id;
            obj.transform.SetParent(RalratoManager.Init.ModelParent.transform);
        }
        
        // Each loaded object is instantiated under the holder with "(Clone)" removed from its
        // name. All but index 0 are deactivated, so a list of three shows only the first.
        for (int i = 0; i < objList.Count; i++)
        {
            GameObject model = Instantiate(objList[i]);
            model.name = model.name.Replace("(Clone)", "");
            model.transform.SetParent(obj.transform);
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;
            if (i > 0)//第一个正面可见，其他背面都隐藏掉
            {
                model.SetActive(false);
            }
        }

        RalratoManager.Init.ModleObj = obj;

        //清除之前模型的缓存
        modelPosition = obj.transform.localPosition;
        modelRoration = obj.transform.localRotation;
        // Touch gestures now move, rotate and scale this holder.
        RalratoManager.Init.TouchGesture.mOperateObject = RalratoManager.Init.ModleObj.transform;

        // Only the plain 3D view applies the server's camera pose and field of view, which
        // OnReceive parsed just before the download.
        if (!RalratoManager.isVuforiaRecognition)
        {
            ResetModel();
            GameObject modelCameraParent = RalratoManager.Init.Model3DCamera; 
            modelCameraParent.transform.localPosition = CameraPosition;
            modelCameraParent.transform.localRotation = CameraRotation;
            modelCameraParent.GetComponent<Camera>().fieldOfView = CameraFov;
        }

        // ModelInfo is added only once per holder; the reuse branch returns before reaching here.
        // goodsName comes from the title that OnReceive set before downloading.
        if (obj.GetComponent<ModelInfo>() == null)
        {
            ModelInfo modelInfo = obj.AddComponent<ModelInfo>();
            modelInfo.goodsName = m_Title.text;
            modelInfo.goodsID = id;
            modelInfo.goodsImageUrl = ConfigInfo.ModelUrl + goodsLogoUrl;
        }
        // Shows the controls, which OnEnter hid on a fresh Vuforia entry, and slides the back
        // button in.
        ShowPanel(true);
        SetBackBtn();
    }

    /// <summary>
    /// Filled from each OnReceive response and applied to Model3DCamera in LoadModelCallBack.
    /// </summary>
    Vector3 CameraPosition;
    Quaternion CameraRotation;
    int CameraFov;


    /// <summary>
    /// 设置亮度条#old
    /// </summary>
    public void SetLightSeekSlider()
    {
        // Maps light intensity to the slider as intensity / 3, so an intensity of 0.6 puts the
        // slider at 0.2.
        GameObject sunLightParent = RalratoManager.Init.Sunlight;
        if (sunLightParent != null)
        {
            Light light = sunLightParent.GetComponent<Light>();
            Slider slider = transform.Find("sunlightSlide").GetComponent<Slider>();
            // The listener of an earlier entry is removed, so the callback runs once.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener((float arg0) =>
            {
                OnLightSeekSlider(false);
            });
            if (light != null && slider != null)
            {
                // The listener is already attached, so setting the value can fire it, which writes
                // value * 3 back to the light; the round trip leaves the intensity unchanged.
                slider.value = light.intensity / 3f;
            }
        }
    }

    /// <summary>
    /// 亮度滑动条回调
    /// </summary>
    /// <param name="isDefault"></param>
    public void OnLightSeekSlider(bool isDefault = false)
    {
        // Without isDefault the light follows the slider as value * 3, so 0.5 gives 1.5; with
        // isDefault, as OnExit passes, it goes back to 0.6.
        GameObject sunLightParent = RalratoManager.Init.Sunlight;
        if (sunLightParent != null)
        {
            Light light = sunLightParent.GetComponent<Light>();
            Slider slider = transform.Find("sunlightSlide").GetComponent<Slider>();
            if (light != null && slider != null && !isDefault)
            {
                light.intensity = slider.value * 3f;
            }
            else if (light != null && slider != null && isDefault)
            {
                light.intensity = 0.6f;
            }
        }
    }


    /// <summary>
    /// 返回按钮位置
    /// </summary>
    private void SetBackBtn()
    {
        // OnExit parks the back button at Y = 2000; this slides it back to 0 over one second once
        // a load succeeds or fails.
        RectTransform backBtnRect = backBtn.GetComponent<RectTransform>();
        backBtnRect.DOAnchorPosY(0f, 1f);
    }

    /// <summary>
    /// 清除上一个模型所有信息
    /// </summary>
    private void OnCleanObj()
    {
        // Destroys the current model and every model parked under the camera's Models, then drops
        // the holder cache. Destroy takes effect at the end of the frame, so childCount stays
        // fixed and the loop visits each child.
        Debug.Log("CleanObj...............");
        Destroy(RalratoManager.Init.ModleObj);
        RalratoManager.Init.ModleObj = null;
        if(vuforia3DModelsParent != null)
        {
            for (int i = 0; i < vuforia3DModelsParent.childCount; i++)
            {
                Destroy(vuforia3DModelsParent.GetChild(i).gameObject);
            }
            vuforiaRecognitionDic.Clear();
        }

        // UnloadAllAssetBundles(false) unloads the bundles but keeps objects already loaded from
        // them; UnloadUnusedAssets frees assets that nothing references any more.
        Resources.UnloadUnusedAssets();
        AssetBundle.UnloadAllAssetBundles(false);
    }
    private void OnDestroy()
    {
        // Removes the exact handlers added in Awake so the Messenger holds no reference to this
        // destroyed panel.
        Messenger.RemoveListener<string, string, string>(EventCMD.sendModelJson, OnReceive);
        Messenger.RemoveListener<string>(EventCMD.VuforiaFoundImageName, OnFoundModel);
        Messenger.RemoveListener<string>(EventCMD.VuforiaLostImageName, OnLostModel);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key acts only while the panel's CanvasGroup is interactable.
            if (GetComponent<CanvasGroup>().interactable)
            {
                UIManager.Instance.PushPanel(UIPanelType.UIWebViewPanel, false);
            }
        }
    }


    /// <summary>
    /// 初始化Vuforia引擎，启动相机
    /// </summary>
    void InitVuforia()
    {
        // The Vuforia runtime and AR camera are created on the first entry only, since later
        // entries find the camera kept and just reactivate it; the dataset query runs on every
        // entry.
        try
        {
            if (m_VuforiaARCamera != null)
            {
                m_VuforiaARCamera.SetActive(true);
            }
            else
            {
                VuforiaRuntime.Instance.InitVuforia();
                m_VuforiaARCamera = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Vuforia/ARCamera"));
            }
            string url = ConfigInfo.URL(ConfigInfo.QueryCompanyScan) + "&type=" + ConfigInfo.GetPlatform();
            Debug.Log(url);
            StartCoroutine(ServerManager.SendServer(url, (string msg) =>
            {
                if (msg.Equals("error"))
                {
                    UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout"));
                }
                else
                {
                    JsonReader jsonReader = new JsonReader(msg);
                    JsonData jsonData = JsonMapper.ToObject(jsonReader);
                    if (jsonData["code"].Equals("0"))
                    {
                        if (jsonData["datas"].Count == 0)//表示没有图片
                        {
                            return;
                        }
                        string serverVersion = jsonData["datas"]["version"].ToString();
                        string localVersion = RalratoManager.Init.LoadFileModelVersion(ConfigInfo.FilePath + "/" + "VuforiaVersion.txt");

                        bool isUpdata = false;
                        // The same integer comparison as for models, against VuforiaVersion.txt;
                        // any mismatch downloads both files again.
                        if (int.Parse(serverVersion) == int.Parse(localVersion))
                        {
                            isUpdata = false;
                            Debug.Log("== modelVersion = " + serverVersion + " localVersion=" + localVersion);
                        }
                        else
                        {
                            isUpdata = true;
                            Debug.Log("!= modelVersion = " + serverVersion + " localVersion=" + localVersion);
                        }

                        string xmlUrl = jsonData["datas"]["resource_xml"].ToString();
                        string[] arrFilePath = xmlUrl.Split('/');
                        vuforiaDataSetName = arrFilePath[arrFilePath.Length - 1];

                        if (isUpdata)
                        {
                            // The .dat download starts only after the .xml succeeds, and the
                            // version file is written only after both, so a failure in either
                            // leaves the old version and is retried.
                            StartCoroutine(ServerManager.DownloadFile(ConfigInfo.ModelUrl + jsonData["datas"]["resource_xml"], isUpdata, (float obj2) =>
                            {

                            }, (List<GameObject> obj2) =>
                            {
                                StartCoroutine(ServerManager.DownloadFile(ConfigInfo.ModelUrl + jsonData["datas"]["resource_dat"], isUpdata, (float obj1) =>
                                {
                                }
                                , (List<GameObject> obj1) =>
                                {
                                    loadDataSetXml();
                                    RalratoManager.Init.CreateModelVersionFile(ConfigInfo.FilePath + "/" + "VuforiaVersion.txt", serverVersion);
                                }, (string obj1) =>
                                {
                                    UITipsPanel.ShowTips(obj1);
                                }));
                            }, (string obj) =>
                            {
                                UITipsPanel.ShowTips(obj);
                            }));
                        }
                        else
                        {
                            // With matching versions, the dataset files already stored under
                            // FilePath are loaded directly.
                            loadDataSetXml();
                        }
                    }
                }
            }));
        }
        catch (Exception ex)
        {
            Debug.Log("ex:" + ex.Message);
        }
    }

    /// <summary>
    /// Ensures the dataset is loaded and trackables configured at most once per visit; OnExit
    /// resets it, so every entry loads again.
    /// </summary>
    bool isInit = false;
    public void loadDataSetXml()
    {
        if(!isInit&& VuforiaManager.Instance != null)
        {
            isInit = true;
            LoadDataSet(ConfigInfo.FilePath + "/" + vuforiaDataSetName);
            ConfigTrackable(vuforiaDataSetName.Replace(".xml", string.Empty), RalratoManager.Init.VuforiaARObjs.transform);
        }
        
        // Brings back a model that EnterDiyPanel deactivated.
        if(RalratoManager.Init.ModleObj!=null)
        {
            RalratoManager.Init.ModleObj.SetActive(true);
        }
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        // Assigned only here, so LoadModelCallBack's Vuforia path and OnEnter's return path depend
        // on this having run.
        vuforia3DModelsParent = m_VuforiaARCamera.transform.Find("Models");
    }

    /// <summary>
    /// 加载数据集
    /// </summary>
    /// <param name="dataSetName"></param>
    public void LoadDataSet(string dataSetName)
    {
        // The dataset is read from an absolute path; if no file exists, the method returns and the
        // tracker keeps its current datasets.
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

        if (!DataSet.Exists(dataSetName, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
        {
            Debug.Log("load dataset Exists null");
            return;
        }
        try
        {
            //Create a new empty DataSet.
            DataSet dataSet = objectTracker.CreateDataSet();
            // Load the dataset from the given path.  
            if (dataSet.Load(dataSetName, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
            {
                // The tracker is stopped while the new set is activated, then restarted. The "ok"
                // log line runs whether or not Load succeeded.
                objectTracker.Stop();
                // Activate the newly created dataset.  
                objectTracker.ActivateDataSet(dataSet);
                // re-enable it. （Restart tracker.）  
                objectTracker.Start();

            }
            Debug.Log("load dataset ok");
        }
        catch (Exception ex)
        {
            Debug.Log("ex:" + ex.Message);
        }
    }

    /// <summary>
    /// 配置个需要识别图片的识别模式
    /// </summary>
    /// <param name="trackedName"></param>
    public void ConfigTrackable(string trackedName, Transform recogParent)
    {
        try
        {
            // Every trackable behaviour is moved under recogParent and renamed to its trackable
            // name, so LoadModelCallBack and OnLostModel can find image objects by name. The
            // handler components make recognition raise the found and lost events.
            IEnumerable<TrackableBehaviour> enumerable = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
            foreach (TrackableBehaviour tb in enumerable)
            {
                Debug.Log("tb name:" + tb.TrackableName);
                tb.transform.parent = recogParent;
                tb.gameObject.name = tb.TrackableName;
                tb.gameObject.AddComponent<DefaultTrackableEventHandler>();
                tb.gameObject.AddComponent<TurnOffBehaviour>();
            }
        }
        catch (Exception ex)
        {
            Debug.Log("ex:" + ex.Message);
        }
    }

    /// <summary>
    /// 关闭数据集（因 vuforia 只能支持一个 dataset 激活，故在激活有一个前需要禁用所有 dataset）
    /// </summary>
    /// <param name="datasetName"></param>
    public virtual void DeactivateDateset(string datasetName)
    {
        // Every active dataset is deactivated. Those whose path contains datasetName, a substring
        // match, are also destroyed together with the behaviours of their trackables.
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        IEnumerable<DataSet> dataSetList = objectTracker.GetActiveDataSets();
        List<DataSet> activeDateSets = dataSetList.ToList<DataSet>();
        List<DataSet> inActiveDatasets = new List<DataSet>();
        foreach (var ds in activeDateSets)
        {
            objectTracker.DeactivateDataSet(ds);
            if (!ds.Path.Contains(datasetName))
            {
                inActiveDatasets.Add(ds);
            }
            else // we also remove the database
            {
                objectTracker.DestroyDataSet(ds, false);
                IEnumerable<Trackable> list = ds.GetTrackables();
                foreach (Trackable t in list)
                {
                    Debug.Log(t.Name);
                    TrackerManager.Instance.GetStateManager().DestroyTrackableBehavioursForTrackable(t, true);
                }
            }
        }
    }

    /// <summary>
    /// 识别到图片
    /// </summary>
    /// <param name="ImageName"></param>
    public void OnFoundModel(string ImageName)
    {
        // Names containing "unit" mark a house type and lose their "_unit" part, so "123_unit"
        // loads house type "123"; any other name loads goods by its full name.
        ScanFrameImage.SetActive(false);
        if(ImageName.Contains("unit"))
        {
            RalratoManager.Init.isHouseType=true;
            ImageName = ImageName.Replace("_unit", string.Empty);
        }
        else
        {
            RalratoManager.Init.isHouseType = false;
        }
        // The name and favourite arguments are empty here; OnReceive fills them from the server
        // response.
        OnReceive(ImageName, string.Empty, string.Empty);
    }

    /// <summary>
    /// 丢失识别图
    /// </summary>
    /// <param name="ImageName"></param>
    public void OnLostModel(string ImageName)
    {
        try
        {
            // The tracked object keeps the full image name, while the holder beneath it was named
            // with the stripped id, so both forms are needed.
            string trackedName = ImageName;
            if(ImageName.Contains("unit"))
            {
                RalratoManager.Init.isHouseType = true;
                ImageName = ImageName.Replace("_unit", string.Empty);
            }

            Transform model = RalratoManager.Init.VuforiaARObjs.transform.Find(trackedName);
            if (model != null)
            {
                Transform trans =  model.transform.Find(ImageName);
                if(trans != null)
                {
                    // The model is parked under the camera's Models at local (0, -1, 5), so it
                    // stays in view after tracking is lost; LoadModelCallBack moves it back when
                    // the image is found again.
                    trans.SetParent(vuforia3DModelsParent);
                    trans.transform.localPosition = new Vector3(0, -1, 5f);
                    trans.transform.localRotation = Quaternion.identity;
                    trans.transform.localScale = Vector3.one;
                }
            }

        }
        catch (Exception ex)
        {
            Debug.Log("lost model:" + ex.Message);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // In Vuforia mode the 3D camera is off. Coming back from DIY restores the kept model in
        // front of the AR camera; a fresh entry hides the controls until LoadModelCallBack shows
        // them.
        if (RalratoManager.isVuforiaRecognition)
        {
            RalratoManager.Init.Model3DCamera.SetActive(false);
            ScanFrameImage.SetActive(true);
            if (UIDiyPanel.isFrom3DEnter)
            {
                UIDiyPanel.isFrom3DEnter = false;
                ShowPanel(true);

                // These objects still exist because OnExit keeps them when isFrom3DEnter is set.
                RalratoManager.Init.ModleObj.SetActive(true);
                m_VuforiaARCamera.SetActive(true);
                RalratoManager.Init.ModleObj.transform.SetParent(vuforia3DModelsParent);
                RalratoManager.Init.ModleObj.transform.localPosition = new Vector3(0, -1, 5f);
                RalratoManager.Init.ModleObj.transform.localRotation = Quaternion.identity;
                RalratoManager.Init.ModleObj.transform.localScale = Vector3.one;
            }
            else
            {
                ShowPanel(false);
            }
            // Runs on every Vuforia entry, including the return from DIY, because OnExit cleared
            // isInit.
            InitVuforia();
        }
        else
        {
            ScanFrameImage.SetActive(false);
            RalratoManager.Init.Model3DCamera.SetActive(true);
            ShowPanel(true);
            //从diy返回
            if (RalratoManager.Init.ModleObj != null)
            {
                // Returning from DIY clears the flag, shows the kept model again and resets its
                // pose.
                if (UIDiyPanel.isFrom3DEnter)
                {
                    UIDiyPanel.isFrom3DEnter = false;
                    EnableOrDisabelInputEvent(true);
                    RalratoManager.Init.Model3DCamera.SetActive(true);
                    RalratoManager.Init.ModleObj.SetActive(true);
                    ResetModel();
                }
            }
        }
        TouchGesture.OperationType = 1;

        SetLightSeekSlider();
    }

    /// <summary>
    /// The main panel and the Vuforia back button are shown opposite each other, so exactly one way
    /// back is visible.
    /// </summary>
    private void ShowPanel(bool isShow)
    {
        m_Panel.SetActive(isShow);
        vuforiaBackBtn.SetActive(!isShow);
        transform.Find("sunlightSlide").gameObject.SetActive(isShow);
    }
    public override void OnPause()
    {
        base.OnPause();
    }
    public override void OnResume()
    {
        base.OnResume();
    }
    public override void OnExit()
    {
        base.OnExit();
        // Leaving for DIY keeps the model and the AR camera object but switches the camera device
        // off; any other exit cleans up fully.
        if (UIDiyPanel.isFrom3DEnter)
        {
            EnableOrDisabelInputEvent(false);
            if (m_VuforiaARCamera != null)
            {
                m_VuforiaARCamera.SetActive(false);
                CameraDevice.Instance.Stop();
                CameraDevice.Instance.Deinit();
            }
        }
        else
        {
            OnCleanObj();
            //返回按钮消失
            backBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 2000f);
            ProgressObj.GetComponent<Image>().fillAmount = 0f;
            ProgressObj.transform.Find("number").GetComponent<Text>().text = "0%";

            if (m_VuforiaARCamera != null)
            {
                // Dataset cleanup needs vuforiaDataSetName, which is set only once the scan query
                // has answered; before that there is no dataset to clean up.
                if (vuforiaDataSetName != null)
                {
                    // Removes the dataset and its trackable behaviours so the next entry can load
                    // the set again without duplicates.
                    DeactivateDateset(vuforiaDataSetName.Replace(".xml", string.Empty));
                }
                CameraDevice.Instance.Stop();
                CameraDevice.Instance.Deinit();
                Destroy(m_VuforiaARCamera);
                m_VuforiaARCamera = null;
                SetTitle(string.Empty);
            }
        }

        OnLightSeekSlider(true);
        // The texture is destroyed without clearing the reference; Unity's overloaded == reports a
        // destroyed object as null, so the check in TakeScreenshotAndSave skips it.
        if (RalratoManager.Init.TakePhotoImg != null)
        {
            Destroy(RalratoManager.Init.TakePhotoImg);
        }
        OnShowMore(false);
        // Cleared on every exit, including the one to DIY, so the next OnEnter loads the dataset
        // again.
        isInit = false;
    }

    /// <summary>
    /// 设置显示模型是否能操作
    /// </summary>
    /// <param name="isEnable"></param>
    private void EnableOrDisabelInputEvent(bool isEnable)
    {
        if (RalratoManager.Init.ModleObj == null)
        {
            return;
        }
    }

}
