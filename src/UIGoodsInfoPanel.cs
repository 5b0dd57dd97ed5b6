/*
 * Product-detail panel: SetGoodsInfo stores the goods id, name and image URL in static fields
 * before the panel opens, and OnEnter reads them to request the part list and the product picture.
 * The reply fills m_MaterialDic, which maps each part title to its material names and
 * "imageUrl#type" values. OnEnter builds one title button per part and material tiles for the
 * first part; clicking a title rebuilds the tiles from the dictionary. The model to edit arrives
 * through the SelectGoodsInfoModel message, and the toolbar and tile buttons copy, mirror, rotate,
 * delete or retexture it. OnExit clears the dictionary, the title and tile objects and the
 * downloaded texture, so the next OnEnter starts empty.
 */
using LitJson;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

/// <summary>
/// 产品信息Panel
/// </summary>
public class UIGoodsInfoPanel : BasePanel
{
    private Transform titleParent;
    private Transform materialParent;
    /// <summary>
    /// Title of the part whose tiles are shown; OnClickTitleBtn ignores a repeat click on it, and
    /// OnClickImageBtn uses it to choose which PickPart gets a material.
    /// </summary>
    private string recordClickTitle;
    /// <summary>
    /// Keyed by part title, then by material name, with the value "imageUrl#type"; e.g. image
    /// "m/oak.png" of type "7" is stored as "m/oak.png#7" and split back apart by OnInitImage.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> m_MaterialDic = new Dictionary<string, Dictionary<string, string>>();
    /// <summary>
    /// Static so SetGoodsInfo can fill them without a panel instance; OnEnter reads them.
    /// </summary>
    static string m_goodsID;
    static string m_goodsImageURl;
    static string m_goodsName;
    /// <summary>
    /// Set only by the SelectGoodsInfoModel message; every toolbar and material action dereferences
    /// it, so a model must be selected first.
    /// </summary>
    private GameObject m_SelectModelObj;

    TouchGesture touchGesture;
    protected override void Awake()
    {
        base.Awake();

        titleParent = transform.Find("bg/switchPanel/TitleList/Content");
        materialParent = transform.Find("bg/switchPanel/MaterialList/Content");

        List<string> btnNameList = new List<string>();
        btnNameList.Add("bg/copyBtn");//复制按钮
        btnNameList.Add("bg/flippingBtn");//镜像翻转按钮
        btnNameList.Add("bg/deleteBtn");//删除按钮
        btnNameList.Add("bg/rotationBtn");//旋转按钮
        btnNameList.Add("bg/favoriteBtn");//收藏按钮
        for (int i = 0; i < btnNameList.Count; i++)
        {

            // btn is declared inside the loop, so each listener captures its own button and
            // OnClickBtn can dispatch on that button's name.
            Button btn = transform.Find(btnNameList[i]).GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                OnClickBtn(btn);
            });
        }

        touchGesture = FindObjectOfType<TouchGesture>();
        //返回上一个界面
        Button bgBtn = transform.GetComponent<Button>();
        // Clicking the panel's own background Button returns to the previous panel.
        bgBtn.onClick.AddListener(() =>
        {
            Debug.Log("bgBtn.............");
            UIManager.Instance.BackToLastPanel();
        });
        // Paired with RemoveListener in OnDestroy.
        Messenger.AddListener<GameObject>(EventCMD.SelectGoodsInfoModel, GetSelectModel);
    }

    void Start()
    {
    }

    private void GetSelectModel(GameObject game)
    {
        m_SelectModelObj = game;
        Debug.Log("select model:" + m_SelectModelObj.name);
    }

    /// <summary>
    /// 点击操作栏的按钮
    /// </summary>
    /// <param name="btn"></param>
    void OnClickBtn(Button btn)
    {
        string btnName = btn.name;
        // Cases match the last path segment of the names wired in Awake; any other name does
        // nothing.
        switch (btnName)
        {
            case "copyBtn"://复制按钮
                OnCopy();
                break;
            case "flippingBtn":
                OnFlipping();
                break;
            case "deleteBtn"://删除按钮
                OnDelectModel();
                break;
            case "rotationBtn":
                OnRotation();
                break;
            case "favoriteBtn":
                OnFavorite(btn.gameObject);
                break;
        }
    }

    /// <summary>
    /// 翻转
    /// </summary>
    void OnFlipping()
    {
        // x exactly 1 becomes a mirrored (-1,1,1); any other x, including -1 or a scaled value,
        // resets to (1,1,1).
        if (m_SelectModelObj.transform.localScale.x == 1)
        {
            m_SelectModelObj.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            m_SelectModelObj.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// 收藏或取消收藏
    /// </summary>
    /// <param name="game"></param>
    void OnFavorite(GameObject game)
    {
        // With no customer id the user is only told to log in and the star is left unchanged.
        if (string.IsNullOrEmpty(ConfigInfo.GetCustomerId()))
        {
            UITipsPanel.ShowTips(LocalizationManager.GetInstance.GetValue("login"));
            return;
        }
        // Favourite state is just the visibility of the button's child "Image"; nothing is sent to
        // a server here.
        GameObject redStar = game.transform.Find("Image").gameObject;
        if (redStar.activeSelf == true)
        {
            redStar.SetActive(false);
        }
        else {
            redStar.SetActive(true);
        }
    }

    void OnRotation()
    {
        // Each click adds 45 degrees about the local Y axis, so eight clicks bring the model back
        // to its start.
        m_SelectModelObj.transform.Rotate(0,45,0);
    }

    /// <summary>
    /// 删除模型
    /// </summary>
    void OnDelectModel()
    {
        // A model whose name equals ModleObj's name is not deleted, and the panel stays open.
        if (m_SelectModelObj.name.Equals(RalratoManager.Init.ModleObj.name))
        {
            return;
        }
        Destroy(m_SelectModelObj);
        m_SelectModelObj = null;
        // Unloading after the Destroy lets assets no longer referenced be freed; the panel then
        // closes because no model is selected any more.
        Resources.UnloadUnusedAssets();

        UIManager.Instance.BackToLastPanel();
    }

    /// <summary>
    /// 复制模型
    /// </summary>
    void OnCopy()
    {
        GameObject game = Instantiate(m_SelectModelObj);
        //设置父类
        game.transform.SetParent(RalratoManager.Init.ModelParent.transform);

        // Instantiate appends "(Clone)"; removing it gives the copy the same name as its source.
        game.name = game.name.Replace("(Clone)", string.Empty);
    }

    void Update()
    {
        // The CanvasGroup check keeps Escape from going back while this panel is not interactable;
        // isClick is cleared before leaving.
        if (Input.GetKeyDown(KeyCode.Escape) && GetComponent<CanvasGroup>().interactable == true)
        {
            TouchGesture.isClick = false;
            UIManager.Instance.BackToLastPanel();
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        
        //这里请求到的模型数据
        string url = ConfigInfo.URL(ConfigInfo.GetParts) + "&goodsId=" + m_goodsID;
        // The callback runs when the request finishes, so titles and tiles appear after the goods
        // name and picture request below have already started.
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if (msg.Equals("error"))
            {
                UITipsPanel.ShowTips("连接错误");
                return;
            }
            JsonReader reader = new JsonReader(msg);
            JsonData data = JsonMapper.ToObject(reader);
            // Only a "code" equal to the string "0" is handled; any other reply is dropped without
            // a message.
            if (data["code"].Equals(new JsonData("0")))
            {
                if (data["datas"]["resourse"]["parts"]["partModel"].Count != 0)
                {
                    // Only the first part's material tiles are shown; another part's tiles are
                    // built when its title is clicked.
                    CleanImageList();
                    // For each part model, collect its materials and add a title button; only part
                    // 0's tiles are created now.
                    for (int i = 0; i < data["datas"]["resourse"]["parts"]["partModel"].Count; i++)
                    {
                        //模型名字
                        string modelTitle = data["datas"]["resourse"]["parts"]["partModel"][i]["title"].ToString();
                        string type = data["datas"]["resourse"]["parts"]["partModel"][i]["type"].ToString();
                        Debug.Log("model Title:" + modelTitle);
                        //材质
                        Dictionary<string, string> materialTempDic = new Dictionary<string, string>();
                        for (int j = 0; j < data["datas"]["resourse"]["parts"]["partModel"][i]["mats"].Count; j++)
                        {
                            //材质名称
                            Debug.Log("metarial name:" + data["datas"]["resourse"]["parts"]["partModel"][i]["mats"][j]["name"]);
                            //材质贴图地址
                            Debug.Log("metarial url:" + data["datas"]["resourse"]["parts"]["partModel"][i]["mats"][j]["img"]);
                            string matName = data["datas"]["resourse"]["parts"]["partModel"][i]["mats"][j]["name"].ToString();
                            // The type is appended after '#' so OnInitImage and OnClickImageBtn
                            // can recover it from the single stored value.
                            string matImageUrl = data["datas"]["resourse"]["parts"]["partModel"][i]["mats"][j]["img"].ToString() + "#" + type;
                            materialTempDic.Add(matName, matImageUrl);
                            if (i == 0)
                            {
                                OnInitImage(matName, matImageUrl);
                            }
                        }
                        if (i == 0)
                        {
                            recordClickTitle = modelTitle;
                        }
                        OnInitTitle(modelTitle);
                        // Dictionary.Add throws on a repeated title, which is why OnExit clears
                        // the dictionary before the next OnEnter.
                        m_MaterialDic.Add(modelTitle, materialTempDic);
                    }
                }

                //可能会有部件是材质信息的
                if (data["datas"]["resourse"]["parts"]["partMat"].Count != 0)
                {
                    // Clearing again means that when both lists are present, the tiles and
                    // selected title of the first partMat part replace those of the first
                    // partModel part; the partModel titles stay.
                    CleanImageList();
                    // The "bg" object is activated only in this branch.
                    transform.Find("bg").gameObject.SetActive(true);
                    for (int i = 0; i < data["datas"]["resourse"]["parts"]["partMat"].Count; i++)
                    {
                        //模型名字
                        string modelTitle = data["datas"]["resourse"]["parts"]["partMat"][i]["title"].ToString();
                        string type = data["datas"]["resourse"]["parts"]["partMat"][i]["type"].ToString();
                        //材质
                        Dictionary<string, string> materialTempDic = new Dictionary<string, string>();
                        for (int j = 0; j < data["datas"]["resourse"]["parts"]["partMat"][i]["mats"].Count; j++)
                        {
                            //材质名称
                            Debug.Log("metarial name:" + data["datas"]["resourse"]["parts"]["partMat"][i]["mats"][j]["name"]);
                            //材质贴图地址
                            Debug.Log("metarial url:" + data["datas"]["resourse"]["parts"]["partMat"][i]["mats"][j]["img"]);
                            string matName = data["datas"]["resourse"]["parts"]["partMat"][i]["mats"][j]["name"].ToString();
                            string matImageUrl = data["datas"]["resourse"]["parts"]["partMat"][i]["mats"][j]["img"].ToString() + "#" + type; ;
                            // Here a repeated material name within one part is skipped, keeping
                            // the first.
                            if (!materialTempDic.ContainsKey(matName))
                            {
                                materialTempDic.Add(matName, matImageUrl);
                                if (i == 0)
                                {
                                    OnInitImage(matName, matImageUrl);
                                }
                            }

                        }

                        if (i == 0)
                        {
                            recordClickTitle = modelTitle;
                        }
                        // A title already added from partModel keeps its materials and gets no
                        // second button.
                        if (!m_MaterialDic.ContainsKey(modelTitle))
                        {
                            OnInitTitle(modelTitle);
                            m_MaterialDic.Add(modelTitle, materialTempDic);
                        }
                    }
                }
            }
        }));

        transform.Find("bg/goodsName").GetComponent<Text>().text = m_goodsName;
        SetGoodsImage(m_goodsImageURl);
    }


    /// <summary>
    /// 显示产品展示图片
    /// </summary>
    /// <param name="url"></param>
    void SetGoodsImage(string url)
    {
        StartCoroutine(ServerManager.SendServer(url, null, SendType.IMAGE, (byte[] results) =>
        {
            // The byte result is decoded as text to detect the "error" reply from SendServer.
            if (System.Text.Encoding.Default.GetString(results).Equals("error"))
            {
                UITipsPanel.ShowTips("连接超时");

            }
            else
            {
                RawImage image = transform.Find("bg/goodsImage").GetComponent<RawImage>();
                if (image != null)
                {
                    // 400x400 is only the initial size; LoadImage resizes the texture to the
                    // decoded image. OnExit destroys this texture.
                    Texture2D texture = new Texture2D(400, 400);
                    texture.LoadImage(results);
                    image.texture = texture;
                }
            }
        }));

    }

    /// <summary>
    /// 初始化标题
    /// </summary>
    /// <param name="matsName"></param>
    void OnInitTitle(string matsName)
    {
        // The object name is set to the title so the listener can pass titleBtn.name as the key
        // into m_MaterialDic.
        GameObject titleItemObj = Instantiate(Resources.Load<GameObject>("ModelView/titleItem"));
        titleItemObj.transform.SetParent(titleParent);
        titleItemObj.name = matsName;
        titleItemObj.transform.localScale = Vector3.one;

        Text itemText = titleItemObj.transform.Find("Text").GetComponent<Text>();
        itemText.text = matsName;

        Button titleBtn = titleItemObj.GetComponent<Button>();
        titleBtn.onClick.AddListener(() =>
        {
            OnClickTitleBtn(titleBtn.name);
        });
    }

    /// <summary>
    /// 初始化图片展示
    /// </summary>
    /// <param name="matName"></param>
    /// <param name="imageUrl"></param>
    void OnInitImage(string matName, string imageUrl)
    {

        // imgUrl[0] is the relative image path, prefixed with ConfigInfo.ModelUrl; imgUrl[1] is
        // the type, stored on ItemInfo and passed to OnClickImageBtn.
        string[] imgUrl = imageUrl.Split('#');

        GameObject imageObj = Instantiate(Resources.Load<GameObject>("ModelView/MaterialImage"));
        imageObj.transform.SetParent(materialParent);
        imageObj.name = matName;
        imageObj.transform.localScale = Vector3.one;

        ItemInfo itemInfo = imageObj.GetComponent<ItemInfo>();
        itemInfo.matType = imgUrl[1];
        itemInfo.SetImage(ConfigInfo.ModelUrl + imgUrl[0]);

        Button matBtn = imageObj.GetComponent<Button>();
        matBtn.onClick.AddListener(() =>
        {
            OnClickImageBtn(matBtn.name, imgUrl[1]);
        });
    }


    /// <summary>
    /// 点击模型名字
    /// </summary>
    /// <param name="btnName"></param>
    void OnClickTitleBtn(string btnName)
    {
        // Clicking the title already shown does nothing, so its tiles are not rebuilt.
        if (recordClickTitle.Equals(btnName))
        {
            return;
        }
        CleanImageList();
        //记录当前的ClickName
        recordClickTitle = btnName;
        if (m_MaterialDic.Count > 0)
        {
            // Only the entry whose key matches produces tiles, in the dictionary's enumeration
            // order.
            foreach (var item in m_MaterialDic)
            {
                if (item.Key.Equals(btnName))
                {
                    //找到对应的部件名称
                    Dictionary<string, string> mats = new Dictionary<string, string>();
                    mats = item.Value;
                    foreach (var material in mats)
                    {
                        OnInitImage(material.Key, material.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 点击材质
    /// </summary>
    /// <param name="matName"></param>
    void OnClickImageBtn(string matName, string matType)
    {
        Debug.Log("OnClickImageBtn:" + matName + " matType:" + matType);
        // Type "602" selects a child object instead of a material: only the child named matName
        // stays active and all others are hidden.
        if (matType.Equals("602"))
        {
            //当类型是602类型的时候隐藏或显示他的子类
            for (int i = 0; i < m_SelectModelObj.transform.childCount; i++)
            {
                if (m_SelectModelObj.transform.GetChild(i).name.Equals(matName))
                {
                    m_SelectModelObj.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    m_SelectModelObj.transform.GetChild(i).gameObject.SetActive(false);

                }
            }
            return;
        }

        //先找找是否有隐藏材质的部件
        //线性
        LineRenderer renderer = m_SelectModelObj.GetComponentInChildren<LineRenderer>(true);
        Material matchedMaterial = null;
        if (renderer != null)
        {
            Material[] materials = renderer.materials;
            Debug.Log("materials:" + materials.Length);
            for (int i = 0; i < materials.Length; i++)
            {
                // Renderer.materials returns instanced materials whose names carry a suffix like "
                // (Instance)", so only the text before the first space is compared, e.g. "Oak
                // (Instance)" gives "Oak". If several match, the last one wins.
                if (materials[i].name.Split(' ')[0].Equals(matName))
                {
                    matchedMaterial = materials[i];
                }
            }
        }
        else
        {
            // Without a LineRenderer, each PickPart whose Optionals include a material named
            // matName gets it at once; matchedMaterial stays null, so the not-found log below
            // still runs.
            PickPart[] parts = m_SelectModelObj.GetComponentsInChildren<PickPart>();
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Optionals.Length != 0)
                {
                    for (int j = 0; j < parts[i].Optionals.Length; j++)
                    {
                        if (parts[i].Optionals[j].name.Equals(matName))
                        {
                            parts[i].GetComponent<Renderer>().material = parts[i].Optionals[j];
                        }
                    }
                }
            }
        }

        if (matchedMaterial != null)
        {
            Debug.Log("mat name:" + matchedMaterial.name);
            PickPart[] parts = m_SelectModelObj.GetComponentsInChildren<PickPart>();
            for (int i = 0; i < parts.Length; i++)
            {
                //这里只有一个部分的话直接替换
                if (parts.Length == 1)
                {
                    parts[i].GetComponent<Renderer>().material = matchedMaterial;
                }
                else
                {
                    if (parts[i].name.Equals(recordClickTitle))
                    {
                        parts[i].GetComponent<Renderer>().material = matchedMaterial;
                    }
                }
            }
        }
        else
        {
            Debug.Log("没有找到材质");
        }

    }

    public static void SetGoodsInfo(string goodsname, string goodsImageUrl, string goodsId)
    {
        // Must run before the panel's OnEnter, which builds its request and labels from these
        // values.
        m_goodsID = goodsId;
        m_goodsName = goodsname;
        m_goodsImageURl = goodsImageUrl;
    }
    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<GameObject>(EventCMD.SelectGoodsInfoModel, GetSelectModel);
    }
    public override void OnExit()
    {
        base.OnExit();
        // OnEnter adds each title with Dictionary.Add, which would throw on titles left from the
        // previous visit.
        m_MaterialDic.Clear();
        for (int i = 0; i < titleParent.childCount; i++)
        {
            Destroy(titleParent.GetChild(i).gameObject);
        }
        CleanImageList();
        RawImage goodsImage = transform.Find("bg/goodsImage").GetComponent<RawImage>();
        if (goodsImage.texture != null)
        {
            // Frees the texture created in SetGoodsImage; assigning null alone would leave it in
            // memory.
            Destroy(goodsImage.texture);
        }
        goodsImage.texture = null;
        recordClickTitle = string.Empty;
    }

    void CleanImageList()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop and every child is visited.
        for (int i = 0; i < materialParent.childCount; i++)
        {
            Destroy(materialParent.GetChild(i).gameObject);
        }
    }
}
