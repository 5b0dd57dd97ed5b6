/*
 * Drives a product browser panel. A left menu holds a fixed category entry, server-defined custom
 * categories and an optional brand entry, and each opens one of several content panels. Their
 * tiles lead to a paged goods list, and tapping a goods tile downloads or reuses a model and hands
 * it to the DIY panel. Every view is filled from a server request started with StartCoroutine and
 * parsed with LitJson inside its callback, so contents appear only after the response, and a
 * response of "error" shows a timed tip instead. ShowPanel switches between the panels in
 * panelList and clears the chosen one first, while the next page's query is stored on the goods
 * panel's RecordGoodsType and read back when scrolling reaches the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIProducePanel : BasePanel
{
    //大类按钮列表高亮
    List<GameObject> categoryClickHeightlightList = new List<GameObject>();
    /// <summary>
    /// Panels that ShowPanel switches between; after a call naming one of them, only that one is
    /// active. The left main menu, the head and the tips panel are not in this list and are shown
    /// or hidden separately.
    /// </summary>
    List<GameObject> panelList = new List<GameObject>();
    /// <summary>
    /// Maps a goods ID to the objects its finished model download returned. It is filled in the
    /// download callback and read on later clicks of the same goods so the bundle is not fetched
    /// again. An ID is stored once, and later downloads for the same ID leave the first list in
    /// place.
    /// </summary>
    Dictionary<string, List<GameObject>> load_DownLoadDic = new Dictionary<string, List<GameObject>>();
    List<GameObject> MainBtnList = new List<GameObject>(); //空间/分类/品牌/风格

    InputField searchInput;
    GameObject cleanSearchInput;

    GameObject CategoryLeftParent;
    GameObject CategoryRightParent;

    GameObject CategoryTwoStagePanel;
    GameObject CategoryTwoStageParent;
    GameObject GoodsListParent;
    GameObject CategoryPanel;
    GameObject ShowGoodsPanel;

    GameObject SpaceBtn;
    GameObject StyleBtn;
    GameObject CategoryBtn;
    GameObject SpaceParent;
    GameObject SpacePanel;
    GameObject StylePanel;
    GameObject StyleParent;
    GameObject leftBrandPanel;
    GameObject leftBrandParent;
    GameObject leftMainPanel;
    GameObject leftMainPanelParent;
    GameObject BrandParent;
    GameObject BrandPanel;
    GameObject backBtn;

    Color btnLineColor;


    GameObject tipsPanel;

    /// <summary>
    /// Set once a brand group's brands are shown. While set, goods results keep the brand menu
    /// visible and the back button acts. It is cleared when back leaves the brand view.
    /// </summary>
    bool isShowBrandPanel = false;

    /// <summary>
    /// Guard against overlapping page loads: the scroll listener sets it before requesting a page,
    /// and every response branch of OnShowGoodsList clears it, so further scroll events are ignored
    /// while a page request is pending.
    /// </summary>
    bool isUpdateFinish = false;
    Scrollbar showGoodsScrollbar;

    /// <summary>
    /// Filters and size of the last non-empty goods result; oldSearchResultCount decides whether a
    /// further page is requested.
    /// </summary>
    string oldSearchKey = string.Empty;
    string oldCategoryId = string.Empty;
    string oldbrandId = string.Empty;
    string oldCategoryValueId = string.Empty;
    int    oldSearchResultCount = 0;

    /// <summary>
    /// Handle of the most recent model download, kept so ResetGoodsDownLandProgress can stop it;
    /// starting another download replaces the handle.
    /// </summary>
    Coroutine downCoroutine;

    protected override void Awake()
    {
        base.Awake();
        List<string> btnNameList = new List<string>();
        btnNameList.Add("MainPanel/head/cleanBtn");
        btnNameList.Add("MainPanel/head/back");
        btnNameList.Add("BG");

        
        // The three buttons are found by path, and each listener passes the button's object name
        // ("cleanBtn", "back", "BG") into OnClickBtn. Because btn is declared inside the loop,
        // every closure keeps its own button.
        for (int i = 0; i < btnNameList.Count; i++)
        {
            Button btn = transform.Find(btnNameList[i]).GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                OnClickBtn(btn.name);
            });
        }
        
        // InitUI assigns the panel, parent and input references that the other methods rely on, so
        // it runs as part of Awake.
        InitUI();
    }

    //load all btn
    void GetCustomCategory()
    {
        // Destroy is deferred to the end of the frame, so the child count stays fixed while this
        // loop runs and every old menu button is removed.
        for (int i = 0; i < leftMainPanelParent.transform.childCount; i++)
        {
            Destroy(leftMainPanelParent.transform.GetChild(i).gameObject);
        }

        // The fixed category entry is built synchronously with ID and name "10001", so
        // OpenCategoryPanel can highlight it in the same frame. Its click routes through the
        // "10001" case of OnClickBtn.
        GameObject clone0 = Instantiate(Resources.Load<GameObject>("CategoryItem/menuBtn"));
        clone0.transform.SetParent(leftMainPanelParent.transform);
        clone0.transform.name = "10001";
        clone0.transform.localScale = Vector3.one;
        clone0.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetInstance.GetValue("category");
        clone0.GetComponent<ItemInfo>().ID = "10001";
        Button btn0 = clone0.GetComponent<Button>();
        btn0.onClick.AddListener(() =>
        {
            OnClickBtn(clone0.GetComponent<ItemInfo>().ID);
        });

        string url = ConfigInfo.URL(ConfigInfo.QueryGoodsCustomCategory);
        // Custom categories are appended after the fixed entry once the response arrives. Each
        // button is named by its server id, and its click highlights it and loads its values
        // through OnClickCustomCategory. A code other than "0" adds nothing.
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    for (int i = 0; i < arrayJson["datas"].Count; i++)
                    {
                        
                        GameObject clone = Instantiate(Resources.Load<GameObject>("CategoryItem/menuBtn"));
                        clone.transform.SetParent(leftMainPanelParent.transform);
                        clone.transform.name = arrayJson["datas"][i]["id"].ToString();
                        clone.transform.localScale = Vector3.one;
                        clone.transform.Find("Text").GetComponent<Text>().text = arrayJson["datas"][i]["categoryName"].ToString();
                        clone.GetComponent<ItemInfo>().ID = arrayJson["datas"][i]["id"].ToString();
                        Button btn = clone.GetComponent<Button>();
                        btn.onClick.AddListener(() =>
                        {
                            OnClickCustomCategory(clone.name);

                        });
                        
                    }
                }
            }
        }, SendType.TEXT));
        
        
    }

    void OnClickCustomCategory(string id)
    {
        SetButtonColor(leftMainPanelParent.transform, id);
        OpenSpaceAndStylePanel(id);
        
    }

    //open category panel
    void OpenCategoryPanel( )
    {
        // The highlight list is rebuilt from the new left-column cells, so it is emptied before
        // the response adds them.
        categoryClickHeightlightList.Clear();
        SetButtonColor(leftMainPanelParent.transform,"10001");
        string url = ConfigInfo.URL(ConfigInfo.QueryProduce_interface);
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    
                    // With spaces returned, the category panel is shown, which clears both
                    // columns, and one left cell per space is added. With none,
                    // OnClickCategoryLeftItem is called with an empty id, which shows the
                    // two-stage panel of category tiles instead.
                    if(arrayJson["datas"].Count != 0)
                    {
                        ShowPanel(CategoryPanel.name);
                        for (int i = 0; i < arrayJson["datas"].Count; i++)
                        {
                            GameObject clone = Instantiate(Resources.Load<GameObject>("CategoryItem/categoryCell"));
                            clone.transform.SetParent(CategoryLeftParent.transform);
                            clone.transform.name = arrayJson["datas"][i]["id"].ToString();
                            clone.transform.localScale = Vector3.one;
                            clone.transform.Find("Text").GetComponent<Text>().text = arrayJson["datas"][i]["spaceName"].ToString();
                            clone.GetComponent<ItemInfo>().ID = arrayJson["datas"][i]["id"].ToString();
                            categoryClickHeightlightList.Add(clone.transform.Find("Image").gameObject);
                            Button btn = clone.GetComponent<Button>();
                            btn.onClick.AddListener(() =>
                            {
                                OnClickCategoryLeftItem(btn.GetComponent<ItemInfo>().ID, clone);
                            });
                        }
                        // The first left cell is selected automatically only when the column holds
                        // more than one child, so with a single space no category list is
                        // requested here.
                        if (CategoryLeftParent.transform.childCount > 1 && CategoryLeftParent.transform.GetChild(0) != null)
                        {
                            Debug.Log(CategoryLeftParent.transform.GetChild(0).gameObject+" Clickleftitem "+ CategoryLeftParent.transform.GetChild(0).GetComponent<ItemInfo>().ID);
                            OnClickCategoryLeftItem(CategoryLeftParent.transform.GetChild(0).GetComponent<ItemInfo>().ID, CategoryLeftParent.transform.GetChild(0).gameObject);
                        }
                    }else
                    {
                        OnClickCategoryLeftItem(string.Empty, null);
                    }
                    
                }
                else
                {
                    Debug.Log("服务器返回错误");
                }
            }
        }, SendType.TEXT));
    }

    /// <summary>
    /// Clears both columns of the category panel; ShowPanel calls it whenever the category panel is
    /// chosen.
    /// </summary>
    void CleanCategoryPanelItem()
    {
        for (int i = 0; i < CategoryLeftParent.transform.childCount; i++)
        {
            Destroy(CategoryLeftParent.transform.GetChild(i).gameObject);
        }

        CleanCategoryRightItem();
    }


    ///设置左侧按钮高亮
    void setButtonHeightLight(string btnName)
    {
        for (int i = 0; i < categoryClickHeightlightList.Count; i++)
        {
            if (categoryClickHeightlightList[i].transform.parent.name.Equals(btnName))
            {
                categoryClickHeightlightList[i].SetActive(true);
            }
            else
            {
                categoryClickHeightlightList[i].SetActive(false);
            }
        }
    }

    //click category leftitem
    void OnClickCategoryLeftItem(string id , GameObject game)
    {

        // An empty id means the space list was empty. In that case game is null and is used only
        // in the non-empty branch.
        if(!String.IsNullOrEmpty(id))
        {
            CleanCategoryRightItem();
            setButtonHeightLight(game.name);
            
            
        }else
        {
            ShowPanel(CategoryTwoStagePanel.name);
        }

        // The request is sent in both cases; an empty id sends an empty spaceId. For example, id
        // "12" ends the URL with "&spaceId=12".
        string url = ConfigInfo.URL(ConfigInfo.QueryGoodsCategory) + "&spaceId=" + id;
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    for (int i = 0; i < arrayJson["datas"].Count; i++)
                    {
                        GameObject clone = null;

                        // With a space id, the categories go to the right column as plain cells.
                        // Without one, they go to the two-stage panel as tiles with a logo loaded
                        // from ModelUrl plus the logo path.
                        if(!String.IsNullOrEmpty(id))
                        {
                            clone = Instantiate(Resources.Load<GameObject>("CategoryItem/categoryCell"));
                            clone.transform.SetParent(CategoryRightParent.transform);
                            clone.transform.localScale = Vector3.one;
                            clone.transform.Find("Text").GetComponent<Text>().text = arrayJson["datas"][i]["categoryName"].ToString();
                            clone.GetComponent<ItemInfo>().ID = arrayJson["datas"][i]["id"].ToString();
                            
                        }else
                        {
                            clone = Instantiate(Resources.Load<GameObject>("BrandItem/BrandItem"));
                            clone.transform.SetParent(CategoryTwoStageParent.transform);
                            clone.transform.localScale = Vector3.one;
                            clone.transform.Find("Text").GetComponent<Text>().text = arrayJson["datas"][i]["categoryName"].ToString();
                            clone.GetComponent<ItemInfo>().ID = arrayJson["datas"][i]["id"].ToString();
                            clone.GetComponent<ItemInfo>().SetImage(ConfigInfo.ModelUrl+ arrayJson["datas"][i]["logo"].ToString());
                        }

                        Button btn = clone.GetComponent<Button>();
                        // Every category click opens page 1 of goods filtered by that category id
                        // and by the space id captured from this call, with no search key, brand
                        // or category value.
                        btn.onClick.AddListener(() =>
                        {
                            OnShowGoodsList(1, btn.GetComponent<ItemInfo>().ID, string.Empty, string.Empty, string.Empty, id);
                        });
                    }
                }
                else
                {
                    Debug.Log("服务器返回错误");
                }
            }
        }, SendType.TEXT));
    }

    void CleanCategoryRightItem()
    {
        for (int i = 0; i < CategoryRightParent.transform.childCount; i++)
        {
            Destroy(CategoryRightParent.transform.GetChild(i).gameObject);
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Requests one page of 20 goods matching the given filters; page 1 replaces the goods list and
    /// later pages append to it. Unused filters are passed as empty strings and sent as empty
    /// parameters, and only searchKey is URL-escaped.
    /// </summary>
    void OnShowGoodsList(int pageNumber, string id,string searchKey, string brandIds, string categoryValueIds,string spaceId = "")
    {
        string url = ConfigInfo.URL(ConfigInfo.QueryGoodsList) + "&categoryId=" + id + "&pageNo="+ pageNumber.ToString()+ "&pageSize=20&searchKey=" + Uri.EscapeDataString(searchKey) + "&brandIds=" + brandIds + "&categoryValueIds=" + categoryValueIds +"&query3d=query3d&spaceId="+ spaceId;
       
        Debug.Log("OnShowGoodsList:"+ pageNumber + " url: "+url);
        // A page shorter than 20 marks the last page. For example, page 1 returns 20 items and
        // stores pageNumber 2; page 2 returns 7, so oldSearchResultCount becomes 7, and a request
        // for page 3 returns here without contacting the server. Page 1 is always sent.
        if(pageNumber > 1 && oldSearchResultCount != 20)
        {
            return;
        }
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                isUpdateFinish = false;
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    Debug.Log(arrayJson["datas"]["lists"].Count);
                    // An empty list leaves the current goods and the stored paging untouched and
                    // only shows the "Noproduct" tip.
                    if(arrayJson["datas"]["lists"].Count == 0)
                    {
                        StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("Noproduct")));
                        isUpdateFinish = false;
                        return;
                    }
                    // Only the first page switches to the goods panel, which destroys the previous
                    // goods through ShowPanel; later pages are added below the existing tiles.
                    if(pageNumber == 1)
                    {
                        ShowPanel(ShowGoodsPanel.name); 
                    }

                    // ShowPanel hides every other listed panel, including the brand menu, so the
                    // brand menu is turned back on while browsing brands.
                    if(isShowBrandPanel)
                    {
                        leftBrandPanel.SetActive(true);
                    }

                    int goodsCount = arrayJson["datas"]["lists"].Count;
                    Debug.Log("goodsCount:"+ goodsCount);
                    oldSearchResultCount = goodsCount;
                    oldSearchKey = searchKey;
                    oldCategoryId = id;
                    oldbrandId = brandIds;
                    oldCategoryValueId = categoryValueIds;
                    // The next page number and all filters are stored on the goods panel's
                    // RecordGoodsType. The scroll listener in InitUI reads them to request the
                    // following page with the same query.
                    if(goodsCount != 0)
                    {
                        RecordGoodsType ShowGoodsComponent = ShowGoodsPanel.GetComponent<RecordGoodsType>();
                        ShowGoodsComponent.pageNumber = pageNumber + 1;
                        ShowGoodsComponent.categoryValueIds = categoryValueIds;
                        ShowGoodsComponent.brandIds = brandIds;
                        ShowGoodsComponent.spaceId = spaceId;
                        ShowGoodsComponent.searchKey = searchKey;
                        ShowGoodsComponent.categoryId = id;
                        Debug.Log("pageNumber:"+ShowGoodsComponent.pageNumber+" categoryValueIds:"+ ShowGoodsComponent.categoryValueIds+" brandIds:"+ ShowGoodsComponent.brandIds + " spaceId:"+ ShowGoodsComponent.spaceId+ " searchKey:"+ ShowGoodsComponent.searchKey);
                    }
                    for (int i = 0; i < goodsCount; i++)
                    {
                        GameObject clone = Instantiate(Resources.Load<GameObject>("goodsItem/goodsItem"));
                        clone.transform.SetParent(GoodsListParent.transform);
                        clone.transform.localScale = Vector3.one;
                        clone.transform.Find("name").GetComponent<Text>().text = arrayJson["datas"]["lists"][i]["goodsName"].ToString();
                        ItemInfo goodsInfo = clone.GetComponent<ItemInfo>();
                        goodsInfo.ID = arrayJson["datas"]["lists"][i]["id"].ToString();
                        // Each tile starts as not favourite. Its click passes the tile itself to
                        // OnClickGoodsItem so its name, image and loading overlay can be used
                        // there.
                        goodsInfo.isFavorite = false;
                        goodsInfo.SetFavorite();
                        goodsInfo.SetImage(ConfigInfo.ModelUrl + arrayJson["datas"]["lists"][i]["logo"].ToString());
                        Button btn = clone.GetComponent<Button>();
                        btn.onClick.AddListener(() =>
                        {
                            OnClickGoodsItem(btn.GetComponent<ItemInfo>().ID, clone);
                        });
                    }
                    // Clearing the guard lets the next scroll to the end load another page.
                    isUpdateFinish = false;
                    
                }
                else
                {
                    Debug.Log("服务器返回错误");
                    isUpdateFinish = false;
                }
            }
        }, SendType.TEXT));
    }


    /// <summary>
    /// A model already placed in the scene is recognised as a direct child of ModelParent named
    /// with the goods ID, which is how OnClickGoodsItem names the object it builds.
    /// </summary>
    bool OnFindGoodsObj(string name)
    {
        GameObject parent = RalratoManager.Init.ModelParent;
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).name.Equals(name))
            {
                return true;
            }
        }
        return false;
    }

    void OnClickGoodsItem(string goodsID, GameObject goods)
    {
        // If the goods is already in the scene, the method only resets download progress and
        // switches to the DIY panel, without adding anything.
        if (OnFindGoodsObj(goodsID))
        {
            ResetGoodsDownLandProgress();
            UIManager.Instance.PushPanel(UIPanelType.UIDiyPanel,false);
            return ;
        }

        // The cache is consulted only when it holds at least one entry. A hit builds a fresh
        // container named by the goods ID under ModelParent, so OnFindGoodsObj finds it on the
        // next click.
        for (int i = 0; i < load_DownLoadDic.Count; i++)
        {
            List<GameObject> load_downloadList = null;
            if (load_DownLoadDic.TryGetValue(goodsID, out load_downloadList))
            {
                GameObject myObj = new GameObject();
                myObj.name = goodsID;
                myObj.transform.SetParent(RalratoManager.Init.ModelParent.transform);
                ModelInfo modelInfo = myObj.AddComponent<ModelInfo>();
                modelInfo.goodsName = goods.transform.Find("name").GetComponent<Text>().text;
                modelInfo.goodsImageUrl = goods.GetComponent<ItemInfo>().ImageUrl;
                modelInfo.goodsID = goodsID;
                // Every cached object is cloned under the container with the "(Clone)" suffix
                // removed. Only the first stays active; for example, a list of three gives one
                // visible child and two inactive ones.
                for (int j = 0; j < load_downloadList.Count; j++)
                {
                    GameObject obj = GameObject.Instantiate(load_downloadList[j]);
                    obj.transform.SetParent(myObj.transform);
                    obj.name = obj.name.Replace("(Clone)", string.Empty);
                    if (j > 0)
                    {
                        
                        obj.SetActive(false);
                    }
                }
                ResetGoodsDownLandProgress();
                // LoadModelObj is broadcast with the container before the DIY panel is pushed.
                // Listeners receive an object that already holds its goods name, image URL and ID.
                Messenger.Broadcast(EventCMD.LoadModelObj, myObj);
                UIManager.Instance.PushPanel(UIPanelType.UIDiyPanel,false);

                return;
            }
        }

        // Without a cached download, the model's metadata is requested with the goods ID and the
        // current platform.
        string url = ConfigInfo.URL(ConfigInfo.Model_interface) + "&goodsId=" + goodsID+"&platform="+ConfigInfo.GetPlatform();

        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            Debug.Log("click goods:" + url);
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {

                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    //assetbundle url 
                    string scenesUrl = arrayJson["datas"]["platform"]["scenes"][0]["frontLists"][0]["url"].ToString();
                    string[] strArray = scenesUrl.Split('/');


                    string modelVersion = arrayJson["datas"]["version"].ToString();
                    string localVersion = RalratoManager.Init.LoadFileModelVersion(ConfigInfo.FilePath+ "/" + goodsID + "/" + "version.txt");

                    bool isUpdata = false;
                    // The server version and the version file stored under FilePath/goodsID are
                    // compared as integers. Any difference, in either direction, triggers a fresh
                    // download.
                    if (int.Parse(modelVersion) == int.Parse(localVersion))
                    {
                        isUpdata = false;
                        Debug.Log("== modelVersion = "+modelVersion +" localVersion="+ localVersion);
                    }else
                    {
                        isUpdata = true;
                        Debug.Log("!= modelVersion = " + modelVersion+" localVersion=" + localVersion);
                    }
                    string bundleUrl = string.Empty;

                    if(isUpdata)
                    {
                        //assetbundle url
                         bundleUrl = ConfigInfo.ModelUrl + scenesUrl;
                    }else
                    {
                         bundleUrl = "file://" + ConfigInfo.FilePath + "/" + goodsID + "/" + strArray[strArray.Length - 1];
                    }

                    // The progress callback shows the tile's loading overlay and fills it to
                    // progress/100, so 45 gives a fill of 0.45. The final callback writes the new
                    // version file only after a fresh download, then hides the overlay and caches
                    // the returned objects. It does not place the model, so the goods appears on a
                    // later click that finds it in the cache.
                    downCoroutine = StartCoroutine(ServerManager.DownloadModel(bundleUrl, goodsID, isUpdata, (progress) =>
                        {
                            Transform loadingTransForm = goods.transform.Find("loading");
                            if(loadingTransForm != null && !loadingTransForm.gameObject.activeSelf)
                            {
                                loadingTransForm.gameObject.SetActive(true);
                            }
                            loadingTransForm.GetComponent<Image>().fillAmount = progress / 100.0f;

                        },
                        (gameList) =>
                        {
                            if(isUpdata)
                            {
                                RalratoManager.Init.CreateModelVersionFile(ConfigInfo.FilePath+ "/" + goodsID + "/" + "version.txt",modelVersion);
                            }
                            goods.transform.Find("loading").gameObject.SetActive(false);
                            List<GameObject> list = new List<GameObject>();

                            // If an entry for this goods ID already exists, it is kept and the new
                            // list is not stored.
                            if(!load_DownLoadDic.TryGetValue(goodsID, out list))
                            {
                                load_DownLoadDic.Add(goodsID, gameList);
                            }else
                            {
                                Debug.Log("load_downloadList is sameobj................");
                            }
                            Debug.Log("load_downloadList count:"+load_DownLoadDic.Count+" goodsID:"+ goodsID);

                        }, null));
                }
                else
                {
                    // On a code other than "0", the server's msg text is shown as the tip.
                    StartCoroutine(ShowTips(arrayJson["msg"].ToString()));
                }
            }

        }, SendType.TEXT));
    }
    //clean shwGoods panel goods item
    void CleanGoodsPanelItems()
    {


        for (int i = 0; i < GoodsListParent.transform.childCount; i++)
        {
            Destroy(GoodsListParent.transform.GetChild(i).gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// A submitted search scrolls the goods list back to the top and requests page 1 with only the
    /// search key, dropping every other filter. The clear button is shown so the search can be
    /// reset.
    /// </summary>
    void OnChangeValue(string inputText)
    {
        Debug.Log("input text:" + inputText);

        cleanSearchInput.SetActive(true);
        GoodsListParent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        OnShowGoodsList(1, string.Empty, inputText, string.Empty, string.Empty,string.Empty);
    }

    private void Update()
    {
      
        // Escape closes the panel like a background tap, but only while its CanvasGroup is
        // interactable.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            
            if (GetComponent<CanvasGroup>().interactable)
            {
                OnClickBG();  
            }
            
        }
    }

    void InitUI()
    {
        searchInput = transform.Find("MainPanel/head/InputField").GetComponent<InputField>();
        searchInput.onEndEdit.AddListener((msg) =>
        {
            // onEndEdit fires when editing ends; an empty text starts no search.
            if (!string.IsNullOrEmpty(msg))
            {
                OnChangeValue(msg);
            }
        });
        cleanSearchInput = transform.Find("MainPanel/head/cleanBtn").gameObject;
        CategoryPanel = transform.Find("MainPanel/CategoryPanel").gameObject;

        CategoryLeftParent = CategoryPanel.transform.Find("left/Viewport/Content").gameObject;
        CategoryRightParent = CategoryPanel.transform.Find("right/Viewport/Content").gameObject;
        panelList.Add(CategoryPanel);

        leftMainPanel = transform.Find("MainPanel/leftMainPanel").gameObject;
        leftMainPanelParent = leftMainPanel.transform.Find("left/Viewport/Content").gameObject;

        SpacePanel = transform.Find("MainPanel/SpacePanel").gameObject;
        SpaceParent = SpacePanel.transform.Find("ScrollView/Viewport/SpaceContent").gameObject;
        panelList.Add(SpacePanel);

        StylePanel = transform.Find("MainPanel/StylePanel").gameObject;
        StyleParent = StylePanel.transform.Find("ScrollView/Viewport/StyleContent").gameObject;
        panelList.Add(StylePanel);

        ShowGoodsPanel = transform.Find("MainPanel/ShowGoodsPanel").gameObject;
        GoodsListParent = ShowGoodsPanel.transform.Find("scrollview/Viewport/Content").gameObject;
        panelList.Add(ShowGoodsPanel);



        leftBrandPanel = transform.Find("MainPanel/leftBrandPanel").gameObject;
        leftBrandParent = leftBrandPanel.transform.Find("left/Viewport/Content").gameObject;
        panelList.Add(leftBrandPanel);

        BrandPanel = transform.Find("MainPanel/BrandPanel").gameObject;
        panelList.Add(BrandPanel);
        BrandParent = BrandPanel.transform.Find("scrollview/Viewport/Content").gameObject;
        backBtn = transform.Find("MainPanel/head/back").gameObject;

        CategoryTwoStagePanel = transform.Find("MainPanel/CategoryTwoStagePanel").gameObject;
        CategoryTwoStageParent = CategoryTwoStagePanel.transform.Find("scrollview/Viewport/Content").gameObject;
        panelList.Add(CategoryTwoStagePanel);

       tipsPanel = transform.Find("TipsPanel").gameObject;

        showGoodsScrollbar = ShowGoodsPanel.transform.Find("scrollview/Scrollbar").GetComponent<Scrollbar>();
        // Reaching a scrollbar value of zero while the scrollbar is shown loads the next page from
        // the query stored in RecordGoodsType. isUpdateFinish blocks repeats until that response
        // is handled.
        showGoodsScrollbar.onValueChanged.AddListener((arg0) =>
        {
            if(arg0 <= 0 && showGoodsScrollbar.gameObject.activeSelf)
            {
                if (isUpdateFinish)
                {
                    return;
                }
                isUpdateFinish = true;
                RecordGoodsType ShowGoodsComponent = ShowGoodsPanel.GetComponent<RecordGoodsType>();
                Debug.Log(ShowGoodsComponent.pageNumber);
                OnShowGoodsList(ShowGoodsComponent.pageNumber, ShowGoodsComponent.categoryId, ShowGoodsComponent.searchKey, ShowGoodsComponent.brandIds , ShowGoodsComponent.categoryValueIds, ShowGoodsComponent.spaceId);

            }
        });
    }




     /// <summary>
     /// The tip stays for two seconds, then its text is cleared and the panel hidden. Each call
     /// runs its own timer, so an older call can hide a newer tip before the newer tip's two
     /// seconds end.
     /// </summary>
     IEnumerator ShowTips(string text)
    {
        tipsPanel.SetActive(true);
        tipsPanel.transform.Find("Text").GetComponent<Text>().text = text;
        yield return new WaitForSeconds(2);
        tipsPanel.transform.Find("Text").GetComponent<Text>().text = string.Empty;
        tipsPanel.SetActive(false);
    }

    /// <summary>
    /// The named panel is cleared of old items and activated, and all other listed panels are
    /// deactivated. BrandPanel is not cleared here because OnClickBrandItem clears it itself. A
    /// name not in panelList activates nothing and only hides every listed panel.
    /// </summary>
    void ShowPanel(string panelName)
    {
        for (int i = 0; i < panelList.Count; i++)
        {
            
            if (panelList[i].name.Equals(panelName))
            {
                if(panelName.Equals(CategoryPanel.name))
                {
                    CleanCategoryPanelItem();
                }else if(panelName.Equals(SpacePanel.name))
                {
                    CleanSpacePanelItem();
                }
                else if(panelName.Equals(StylePanel.name))
                {
                    CleanStylePanelItem();
                }
                else if (panelName.Equals(ShowGoodsPanel.name))
                {
                    CleanGoodsPanelItems();
                }
                else if (panelName.Equals(BrandPanel.name))
                {
                    
                }
                else if(panelName.Equals(leftBrandPanel.name))
                {
                    CleanLeftBrandPanelItems();
                }
                else if (panelName.Equals(CategoryTwoStagePanel.name))
                {
                   
                    CleanCategoryTwoStageItems();
                }
               
               
                panelList[i].SetActive(true);
                Debug.Log("panelList:"+ panelList[i].name);
            }
            else
            {
                panelList[i].SetActive(false);
            }
        }
        
    }

    void CleanCategoryTwoStageItems()
    {
        for (int i = 0; i < CategoryTwoStageParent.transform.childCount; i++)
        {
            Destroy(CategoryTwoStageParent.transform.GetChild(i).gameObject);
        }

        Resources.UnloadUnusedAssets();
    }

    void CleanBrandPanelItems()
    {
        for (int i = 0; i < BrandParent.transform.childCount; i++)
        {
            Destroy(BrandParent.transform.GetChild(i).gameObject);
        }
        Resources.UnloadUnusedAssets();
    }
    void CleanLeftBrandPanelItems()
    {
        for (int i = 0; i < leftBrandParent.transform.childCount; i++)
        {
            Destroy(leftBrandParent.transform.GetChild(i).gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    //checkout brand is ready
    void QueryBrandCount()
    {
        string url = ConfigInfo.URL(ConfigInfo.QueryBrandCount);
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    Debug.Log(arrayJson["datas"]["num"]);
                    if (int.Parse(arrayJson["datas"]["num"].ToString()) > 1)
                    {
                        GameObject clone = Instantiate(Resources.Load<GameObject>("CategoryItem/menuBtn"));
                        clone.transform.SetParent(leftMainPanelParent.transform);
                        clone.transform.name = "10002";
                        clone.transform.localScale = Vector3.one;
                        clone.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetInstance.GetValue("brand");
                        clone.GetComponent<ItemInfo>().ID = "10002";
                        Button btn = clone.GetComponent<Button>();
                        btn.onClick.AddListener(() =>
                        {
                            OnClickBtn(clone.GetComponent<ItemInfo>().ID);
                        });
                    }
                }
            }
        }, SendType.TEXT));
    }

    //seted button line color
    void SetButtonColor(Transform parent, string btnName)
    {

        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Transform child = parent.transform.GetChild(i);
            Debug.Log(child.name + " " + btnName);
            if (child.name.Equals(btnName))
            {
                child.Find("blue").gameObject.SetActive(true);
            }
            else
            {
                child.Find("blue").gameObject.SetActive(false);
            }
        }
    }

    void OpenSpaceAndStylePanel(string id)
    {
        string url = ConfigInfo.URL(ConfigInfo.QueryGoodsCustomCategoryValue) + "&categoryId=" + id;
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    CleanSpacePanelItem();
                    ShowPanel(SpacePanel.name);
                    string itemStr = string.Empty;
                    // Custom builds use Item2 tiles in a two-column grid of 300 by 300 cells with
                    // 5 spacing, and the whole tile is the button. Other builds use Item tiles
                    // whose child Image carries the button.
                    if (IsCustommade())
                    {
                        itemStr = "SpaceAndStyleItem/Item2";
                        SpaceParent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(300, 300);
                        SpaceParent.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                        SpaceParent.GetComponent<GridLayoutGroup>().constraintCount = 2;
                        SpaceParent.GetComponent<GridLayoutGroup>().spacing = new Vector2(5, 5);
                    }
                    else
                    {
                        itemStr = "SpaceAndStyleItem/Item";
                    }
                    
                    for (int i = 0; i < arrayJson["datas"].Count; i++)
                    {
                        GameObject clone = Instantiate(Resources.Load<GameObject>(itemStr));
                        clone.transform.SetParent(SpaceParent.transform);
                        clone.transform.localScale = Vector3.one;
                        clone.transform.Find("Text").GetComponent<Text>().text = arrayJson["datas"][i]["categoryValue"].ToString();
                        clone.GetComponent<ItemInfo>().ID = arrayJson["datas"][i]["id"].ToString();
                        clone.GetComponent<ItemInfo>().SetImage(ConfigInfo.ModelUrl + arrayJson["datas"][i]["logo"].ToString());
                        if (IsCustommade())
                        {
                            Button btn = clone.transform.GetComponent<Button>();
                            btn.onClick.AddListener(() =>
                            {
                                // Either way, a click opens page 1 of goods filtered only by the
                                // category value id; the non-custom path reads that id from the
                                // button's parent tile.
                                OnShowGoodsList(1, string.Empty, string.Empty, string.Empty, btn.transform.GetComponent<ItemInfo>().ID,string.Empty);
                            });
                        }else
                        {
                            Button btn = clone.transform.Find("Image").GetComponent<Button>();
                            btn.onClick.AddListener(() =>
                            {
                                OnShowGoodsList(1, string.Empty, string.Empty, string.Empty, btn.transform.parent.GetComponent<ItemInfo>().ID,string.Empty);
                            });
                        }
                        

                    }
                }
                else
                {
                    Debug.Log("服务器返回错误");
                }
            }
        }, SendType.TEXT));
    }

    /// <summary>
    /// True when the running application's identifier equals one of four fixed identifiers; one of
    /// the comparisons lowercases the identifier first.
    /// </summary>
    bool IsCustommade()
    {
        if( Application.identifier.Equals("com.ralrato.galnolor") ||
            Application.identifier.Equals("com.ralrato.commune") ||
            Application.identifier.ToLower().Equals("com.ralrato.syrevex") ||
            Application.identifier.Equals("com.ralrato.torronix"))
        {
            return true;
        }else
        {
            return false;
        }
    }
    void CleanSpacePanelItem()
    {
        for (int i = 0; i < SpaceParent.transform.childCount; i++)
        {
            Destroy(SpaceParent.transform.GetChild(i).gameObject);
        }

        Resources.UnloadUnusedAssets();

    }

    void CleanStylePanelItem()
    {
        for (int i = 0; i < StyleParent.transform.childCount; i++)
        {
            Destroy(StyleParent.transform.GetChild(i).gameObject);
        }

        Resources.UnloadUnusedAssets();
    }



    /// <summary>
    /// Unlike CleanSearchInput, this also brings back the left main menu and reloads the category
    /// view.
    /// </summary>
    void CleanSearchMsg()
    {
        searchInput.text = string.Empty;
        searchInput.transform.Find("Placeholder").GetComponent<Text>().text = LocalizationManager.GetInstance.GetValue("search");
        cleanSearchInput.SetActive(false);
        leftMainPanel.SetActive(true);
        OpenCategoryPanel();
    }

    /// <summary>
    /// Keys are either fixed menu IDs ("10001" for category, "10002" for brand) or the object names
    /// registered in Awake; unknown keys do nothing.
    /// </summary>
    void OnClickBtn(string btnName)
    {
        switch (btnName)
        {
            case "cleanBtn":
                CleanSearchMsg();
                break;
            case "10001":
                SetButtonColor(leftMainPanelParent.transform, btnName);
                OpenCategoryPanel();
                break;
            case "10002":
                SetButtonColor(leftMainPanelParent.transform, btnName);
                OpenBrandPanel();
                break;
            case "back":
                OnBackBtn();
                break;
            case "BG":
                {
                    OnClickBG();
                }
                
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Leaving the panel stops the running download and hides the tip before switching to the DIY
    /// panel.
    /// </summary>
    void OnClickBG()
    {
        ResetGoodsDownLandProgress();

       
        tipsPanel.SetActive(false);
        UIManager.Instance.PushPanel(UIPanelType.UIDiyPanel,false);
    }

    /// <summary>
    /// Only the latest download coroutine is stopped, since downCoroutine keeps one handle. Every
    /// goods tile with a visible loading overlay is reset to zero fill and hidden, so each goods
    /// tile must have a "loading" child.
    /// </summary>
    void ResetGoodsDownLandProgress()
    {
        if (downCoroutine != null)
        {
            StopCoroutine(downCoroutine);
        }
        for (int i = 0; i < GoodsListParent.transform.childCount; i++)
        {
            GameObject loading = GoodsListParent.transform.GetChild(i).Find("loading").gameObject;
            if (loading.activeSelf )
            {
                loading.GetComponent<Image>().fillAmount = 0;
                loading.SetActive(false);
            }
        }
    }

    //click back btn
    void OnBackBtn()
    {

        // Back acts only in the brand view. From a brand's goods list it returns to the brand
        // tiles, which ShowPanel does not clear, so the previous tiles are still there. From the
        // brand tiles it clears the brand menu, reopens the category view and restores the main
        // menu.
        if(isShowBrandPanel)
        {
            if(ShowGoodsPanel.activeSelf)
            {
                ShowPanel(BrandPanel.name);
                leftBrandPanel.SetActive(true);
            }else
            {
                CleanLeftBrandPanelItems();
                // leftMainPanel is not in panelList, so this call matches nothing and only hides
                // every listed panel.
                ShowPanel(leftMainPanel.name);
                backBtn.SetActive(false);
                OpenCategoryPanel();
                leftMainPanel.SetActive(true);
                isShowBrandPanel = false;
            }
        }
    }

    //open brand panel
    void OpenBrandPanel()
    {
        // On success, the brand menu is cleared by ShowPanel and filled with one button per group,
        // and the back button is shown. When more than one group is returned, the first is
        // highlighted and its brands are loaded.
        string url = ConfigInfo.URL(ConfigInfo.QueryBrandGroup);
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    ShowPanel(leftBrandPanel.name);
                    backBtn.SetActive(true);
                    for (int i = 0; i < arrayJson["datas"].Count; i++)
                    {
                        GameObject clone = Instantiate(Resources.Load<GameObject>("CategoryItem/menuBtn"));
                        clone.transform.SetParent(leftBrandParent.transform);
                        clone.transform.localScale = Vector3.one;
                        clone.transform.name = arrayJson["datas"][i]["id"].ToString();
                        clone.transform.Find("Text").GetComponent<Text>().text = arrayJson["datas"][i]["groupName"].ToString();
                        clone.GetComponent<ItemInfo>().ID = arrayJson["datas"][i]["id"].ToString();
                        Button btn = clone.GetComponent<Button>();
                        btn.onClick.AddListener(() =>
                        {
                            OnClickBrandItem(btn.GetComponent<ItemInfo>().ID,btn.name);
                        });
                    }
                    if(arrayJson["datas"].Count > 1 && leftBrandParent.transform.GetChild(0) != null)
                    {
                        SetButtonColor(leftBrandParent.transform, leftBrandParent.transform.GetChild(0).name);
                        OnClickBrandItem(leftBrandParent.transform.GetChild(0).GetComponent<ItemInfo>().ID,leftBrandParent.transform.GetChild(0).name);
                    }

                }
            }   
        }, SendType.TEXT));
    }


    /// <summary>
    /// Requests up to 100 brands of the group in one page. On success it hides the main menu, shows
    /// the brand tiles and the brand menu, and sets isShowBrandPanel so later goods lists keep the
    /// brand menu. Each brand tile opens page 1 of goods filtered by that brand id.
    /// </summary>
    void OnClickBrandItem(string id,string btnName)
    {
        SetButtonColor(leftBrandParent.transform,btnName);
        string url = ConfigInfo.URL(ConfigInfo.QueryBrand) + "&pageNo=1&pageSize=100&groupId=" + id;
        StartCoroutine(ServerManager.SendServer(url, (msg) =>
        {
            if(msg.Equals("error"))
            {
                StartCoroutine(ShowTips(LocalizationManager.GetInstance.GetValue("connectiontimedout")));
            }else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData arrayJson = JsonMapper.ToObject(reader);
                if (arrayJson["code"].Equals("0"))
                {
                    leftMainPanel.SetActive(false);
                    
                    ShowPanel(BrandPanel.name);
                    leftBrandPanel.SetActive(true);

                    isShowBrandPanel = true;

                    // Existing brand tiles are cleared, also when the new group has no brands.
                    CleanBrandPanelItems();
                    for (int i = 0; i < arrayJson["datas"]["lists"].Count; i++)
                    {
                        GameObject clone = Instantiate(Resources.Load<GameObject>("BrandItem/BrandItem"));
                        clone.transform.SetParent(BrandParent.transform);
                        clone.transform.localScale = Vector3.one;
                        clone.transform.Find("Text").GetComponent<Text>().text = arrayJson["datas"]["lists"][i]["brandName"].ToString();
                        clone.GetComponent<ItemInfo>().ID = arrayJson["datas"]["lists"][i]["id"].ToString();
                        clone.GetComponent<ItemInfo>().SetImage(ConfigInfo.ModelUrl + arrayJson["datas"]["lists"][i]["logo"].ToString());
                        Button btn = clone.GetComponent<Button>();

                        btn.onClick.AddListener(() =>
                        {
                            OnShowGoodsList(1, string.Empty, string.Empty, btn.transform.GetComponent<ItemInfo>().ID, string.Empty,string.Empty);
                        });
                    }
                }
            }

        }, SendType.TEXT));

    }

    /// <summary>
    /// The matching button's Image gets a fixed light tint of (193, 255, 241)/255, and all others
    /// get btnLineColor.
    /// </summary>
    void SetBtnLineColor(string btnName)
    {
        for (int i = 0; i < MainBtnList.Count; i++)
        {
            if (MainBtnList[i].name.Equals(btnName))
            {
                MainBtnList[i].transform.Find("Image").GetComponent<Image>().color = new Color(193.00f / 255.00f, 255.00f / 255.00f, 241.00f / 255.00f);
            }
            else
            {
                MainBtnList[i].transform.Find("Image").GetComponent<Image>().color = btnLineColor;
            }
        }
    }

    /// <summary>
    /// Resets the search box to empty with the localized placeholder and hides the clear button,
    /// without loading anything.
    /// </summary>
    void CleanSearchInput()
    {
        searchInput.text = string.Empty;
        searchInput.transform.Find("Placeholder").GetComponent<Text>().text = LocalizationManager.GetInstance.GetValue("search");
        cleanSearchInput.SetActive(false);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        gameObject.SetActive(true);

        // The views are rebuilt only when the shared isBeginDiyPanel flag is set, and the flag is
        // cleared here, so later entries show the panel as it was left. GetCustomCategory runs
        // before OpenCategoryPanel because it creates the "10001" button that OpenCategoryPanel
        // highlights in the same frame.
        if (RalratoManager.Init.isBeginDiyPanel)
        {
            RalratoManager.Init.isBeginDiyPanel = false;
            CleanSearchInput();

            leftMainPanel.SetActive(true);
            backBtn.SetActive(false);
            BrandPanel.SetActive(false);
            GetCustomCategory();
            OpenCategoryPanel();

            QueryBrandCount();

        }
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public override void OnPause()
    {
        base.OnPause();
    }

    /// <summary>
    /// 重启
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        gameObject.SetActive(false);
    }
}
