/*
 * Lists the switchable materials of the current goods item and applies the one tapped. Entering
 * asks the server for the parts of UIModelViewPanel.m_GoodsId and fills m_MaterialDic, keyed by
 * title, with each title's material name to "img#type" entries. It also builds one title button
 * per title and one image button per material. Tapping a title rebuilds the image list from
 * m_MaterialDic, and tapping an image changes RalratoManager.Init.ModleObj. recordClickTitle holds
 * the selected title, and leaving clears the dictionary and destroys every built button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

using LitJson;
public class UISwitchMaterialPanel : BasePanel
{
    private Transform titleParent;
    private Transform materialParent;

    /// <summary>
    /// Maps each part title to its materials, material name to image path joined with the part type
    /// by '#'. Add throws on a repeated title, or on a repeated material name within one title.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> m_MaterialDic = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// The selected title. It is set to the first title parsed, compared on title taps to skip
    /// rebuilding, and used as the part name when a line-renderer material is applied. It is
    /// emptied on exit.
    /// </summary>
    private string recordClickTitle;


    public UISwitchMaterialPanel()
    {

    }
    protected override void Awake()
    {
        base.Awake();

        titleParent = transform.Find("bg/TitleList/Content");
        materialParent = transform.Find("bg/MaterialList/Content");

        // The Button sits on the panel root itself, so a tap on the panel that reaches it goes
        // back.
        Button backBtn = transform.GetComponent<Button>();
        backBtn.onClick.AddListener(delegate
        {
            UIManager.Instance.BackToLastPanel();
        });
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

    #region 生命周期重定义函数

    /// <summary>
    /// 进入面板
    /// 面板可见，响应事件，行为可用，隐藏不销毁
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // For a goods id of 12 the query gains "&goodsId=12".
        string url = ConfigInfo.URL(ConfigInfo.GetParts) + "&goodsId=" + UIModelViewPanel.m_GoodsId;

        StartCoroutine(ServerManager.SendServer(url, delegate (string msg)
        {
            // The server callback hands back the literal "error" on failure. Anything else is read
            // as JSON, and it is parsed further only when its code is "0".
            if (msg.Equals("error"))
            {
               UITipsPanel.ShowTips("连接错误");

            }
            else
            {
                JsonReader reader = new JsonReader(msg);
                JsonData jd = JsonMapper.ToObject(reader);

                if (jd["code"].Equals("0"))
                {
                    if (jd["datas"]["resourse"]["parts"]["partModel"].Count != 0)
                    {
                        // Only the images are cleared here; the titles are not, so this relies on
                        // OnExit having destroyed the titles from the last visit.
                        CleanImageList();

                        //解析构件子材质数据
                        for (int i = 0; i < jd["datas"]["resourse"]["parts"]["partModel"].Count; i++)
                        {

                            string modelTitle = jd["datas"]["resourse"]["parts"]["partModel"][i]["title"].ToString();
                            string modelType = jd["datas"]["resourse"]["parts"]["partModel"][i]["type"].ToString();

                            UnityEngine.Debug.Log("model Title:" + modelTitle);
                            Dictionary<string, string> modelTitleDic = new Dictionary<string, string>();
                            for (int k = 0; k < jd["datas"]["resourse"]["parts"]["partModel"][i]["mats"].Count; k++)
                            {
                                string matName = jd["datas"]["resourse"]["parts"]["partModel"][i]["mats"][k]["name"].ToString();
                                // Each entry carries the part type after '#', so img "a.png" with
                                // type "7" becomes "a.png#7". OnInitImage splits it apart again.
                                string imageUrl = jd["datas"]["resourse"]["parts"]["partModel"][i]["mats"][k]["img"].ToString() + "#" + modelType;
                                UnityEngine.Debug.Log("matName:"+ matName+"   imageurl:"+ imageUrl);
                                modelTitleDic.Add(matName, imageUrl);
                                OnInitImage(matName, imageUrl);
                            }

                            if (i == 0)
                            {
                                // Images for every title are created while parsing, so the first
                                // view lists all of them while the first title counts as selected.
                                // Tapping that first title then does nothing, because it already
                                // equals recordClickTitle.
                                recordClickTitle = modelTitle;
                            }
                            OnInitTitle(modelTitle);
                            m_MaterialDic.Add(modelTitle, modelTitleDic);
                        }
                    }

                    if (jd["datas"]["resourse"]["parts"]["partMat"].Count != 0)
                    {
                        // When both lists are present, this second clear removes the partModel
                        // images. Only partMat images stay on screen, titles from both lists
                        // remain, and the selection becomes the first partMat title.
                        CleanImageList();
                        //解析整体材质数据
                        for (int i = 0; i < jd["datas"]["resourse"]["parts"]["partMat"].Count; i++)
                        {

                            string modelTitle = jd["datas"]["resourse"]["parts"]["partMat"][i]["title"].ToString();
                            string modelType = jd["datas"]["resourse"]["parts"]["partMat"][i]["type"].ToString();

                            Dictionary<string, string> modelTitleDic = new Dictionary<string, string>();
                            for (int k = 0; k < jd["datas"]["resourse"]["parts"]["partMat"][i]["mats"].Count; k++)
                            {
                                string matName = jd["datas"]["resourse"]["parts"]["partMat"][i]["mats"][k]["name"].ToString();
                                string imageUrl = jd["datas"]["resourse"]["parts"]["partMat"][i]["mats"][k]["img"].ToString()+"#"+ modelType;
                                UnityEngine.Debug.Log("matName:" + matName + "   imageurl:" + imageUrl);
                                modelTitleDic.Add(matName, imageUrl);
                                OnInitImage(matName, imageUrl);
                            }

                            if (i == 0)
                            {
                                recordClickTitle = modelTitle;
                            }
                            OnInitTitle(modelTitle);
                            m_MaterialDic.Add(modelTitle, modelTitleDic);
                        }
                    }
                }

            }
        }
     , SendType.TEXT));



    }

    /// <summary>
    /// 初始化title标题
    /// </summary>
    /// <param name="matsName"></param>
    private void  OnInitTitle(string matsName)
    {

        GameObject titleObj = Instantiate(Resources.Load<GameObject>("ModelView/titleItem"));


        titleObj.transform.SetParent(titleParent);

        // The object is named after the title, so the click handler can read the title back from
        // the Button's name.
        titleObj.name = matsName;
        // SetParent without a second argument keeps the world transform, so the local scale is
        // reset to 1 after parenting.
        titleObj.transform.localScale = Vector3.one;

        titleObj.transform.Find("Text").GetComponent<Text>().text = matsName;
        //添加title点击事件

        Button titleBtn = titleObj.GetComponent<Button>();
        titleBtn.onClick.AddListener(delegate
        {
            OnClickTitleBtn(titleBtn.name);
        });
    }

    private void OnInitImage(string matName,string imageUrl)
    {
        // The input always carries a '#' added in OnEnter, so index 1 exists. Index 0 is the image
        // path appended to ConfigInfo.ModelUrl, and index 1 is the type passed to the click
        // handler.
        string[] imgUrl = imageUrl.Split('#');
        GameObject materialObj = Instantiate(Resources.Load<GameObject>("ModelView/MaterialImage"));

        materialObj.transform.SetParent(materialParent);
        materialObj.name = matName ;
        materialObj.transform.localScale = Vector3.one;

        ItemInfo itemInfo = materialObj.GetComponent<ItemInfo>();
        itemInfo.matType = imgUrl[1];
         itemInfo.SetImage(ConfigInfo.ModelUrl + imgUrl[0]);
        //添加材质点击事件

        Button matBtn = materialObj.GetComponent<Button>();
        matBtn.onClick.AddListener(delegate
        {
            OnClickImageBtn(matBtn.name, imgUrl[1]);
        });
    }

    /// <summary>
    /// 点击标题按钮
    /// </summary>
    /// <param name="btnName"></param>
    private void OnClickTitleBtn(string btnName)
    {
        // Tapping the title that is already selected returns early, so the image list is rebuilt
        // only when the selection changes.
        if (recordClickTitle.Equals(btnName))
        {
            return;
        }
        CleanImageList();

        recordClickTitle = btnName;
        if (m_MaterialDic.Count > 0)
        {
            // The key is found by comparing each title, so a title missing from the dictionary
            // leaves the image list empty.
            foreach (string title in m_MaterialDic.Keys)
            {
                if (title.Equals(btnName))
                {
                    Dictionary<string, string> titleDic = new Dictionary<string, string>();
                    titleDic = m_MaterialDic[title];
                    foreach (string matName in titleDic.Keys)
                    {
                        OnInitImage(matName, titleDic[matName]);
                    }
                }
            }
        }
       
    }

    /// <summary>
    ///  点击材质图
    /// </summary>
    /// <param name="matName"></param>
    private void OnClickImageBtn(string matName, string matType)
    {
UnityEngine.Debug.Log("OnClickImageBtn:"+ matName + " matType:"+matType);
        // Type "602" shows only the children of ModleObj whose name equals the material name,
        // hides the rest, and returns. Every other type, "601" included, falls through to the
        // material swap below.
        if (matType.Equals("602"))
        {
            //替换子模型材质
            for (int i = 0; i < RalratoManager.Init.ModleObj.transform.childCount; i++)
            {
                if (RalratoManager.Init.ModleObj.transform.GetChild(i).name.Equals(matName))
                {
                    RalratoManager.Init.ModleObj.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    RalratoManager.Init.ModleObj.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            return;
        }
        else if (matType.Equals("601"))
        {
            //替换整体材质
            //目前发现整体材质分为了两种，网格和材质，
            // 普通构件模型中存在网格，自定义材质模型中存在 lineRender组件

          
        }

        //自定义材质
        LineRenderer line = RalratoManager.Init.ModleObj.GetComponentInChildren<LineRenderer>(true);
        // GetComponentInChildren with true also finds a LineRenderer on an inactive child. If one
        // exists, its materials are searched for a matching name. Otherwise each PickPart switches
        // to its own optional material of that name.
        Material getMat=null;
        if (line!=null)
        {
            Material[] mats = line.materials;
            UnityEngine.Debug.Log("materials:" + mats.Length);
            for (int i = 0; i < mats.Length; i++)
            {
                // Names are compared up to the first space because instanced materials carry a
                // suffix, so "Wood (Instance)" matches "Wood". If several match, the last one
                // wins.
                if (mats[i].name.Split(' ')[0].Equals(matName))
                {
                    getMat= mats[i];
                }
            }
        }
        else
        {
            //获取子构件的材质列表
            PickPart[] pp = RalratoManager.Init.ModleObj.GetComponentsInChildren<PickPart>();
        
            for (int i = 0; i < pp.Length; i++)
            {

                if (pp[i].Optionals.Length != 0)
                {
                    for (int j = 0; j < pp[i].Optionals.Length; j++)
                    {
                        if (pp[i].Optionals[j].name.Equals(matName))
                        {
                            // Every PickPart that holds an optional material of that name switches
                            // to it, so one tap can change several parts.
                            pp[i].GetComponent<Renderer>().material = pp[i].Optionals[j];
                        }
                    }
                }


            }
        }

        if (getMat != null)
        {
            UnityEngine.Debug.Log("mat name:" + getMat.name);
            PickPart[] pp = RalratoManager.Init.ModleObj.GetComponentsInChildren<PickPart>();
            for (int i = 0; i < pp.Length; i++)
            {

                // With a single PickPart the material goes on it whatever its name. With several,
                // only the part named after the selected title receives it, so title "Door"
                // recolours the PickPart object named "Door".
                if (pp.Length == 1)
                {
                    pp[i].GetComponent<Renderer>().material = getMat;

                }
                else
                {
                    if (pp[i].name.Equals(recordClickTitle))
                    {
                        pp[i].GetComponent<Renderer>().material = getMat;

                    }
                }
        

            }
        }
        else
        {
            UnityEngine.Debug.Log("没有找到材质");
        }

     }

   
    /// <summary>
    /// 切换材质
    /// </summary>
    private void SwitchModelMaterial()
    {
        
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

        // Clearing the dictionary lets the next OnEnter add the same titles again without Add
        // throwing.
        m_MaterialDic.Clear();
        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop and every child is reached.
        for (int i = 0; i < titleParent.childCount; i++)
        {
            GameObject child = titleParent.GetChild(i).gameObject;
            Destroy(child);
        }
        CleanImageList();

        recordClickTitle = string.Empty;

    }
    /// <summary>
    /// Destroys every material image. It runs before each rebuild and on exit.
    /// </summary>
    private void CleanImageList()
    {
        for (int i = 0; i < materialParent.childCount; i++)
        {
            GameObject child = materialParent.GetChild(i).gameObject;
            Destroy(child);
        }
    }
    #endregion



}
