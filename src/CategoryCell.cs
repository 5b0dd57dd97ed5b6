/*
 * Renders one table row holding up to two category records. Each half gets a title localized from
 * the lower-cased category name, a check mark if its id equals the static selection, and a picture
 * loaded by LeanLoader from the record's pic field. A tap on a half, unless several fingers are
 * down, records that category as the selection for all CategoryCell instances and invokes the
 * static OnClick with 0 for left or 1 for right.
 */
using System;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class CategoryCell : TableViewCell
{
    /// <summary>
    /// Prepended to the lower-cased category name to form the MultiLang key; this prefix has no
    /// "cell/" segment.
    /// </summary>
    public string MultiLang_Prefix = "category/" ;

    public static CategoryItem m_SelectItem = null;

    private GameObject m_LeftObject ;
    private GameObject m_RightObject;
    private CategoryItem m_LeftData;
    private CategoryItem m_RightData;

    public static Action<int, CategoryItem> OnClick = null;

    public override void InitDoubleCell(JsonData leftData, JsonData rightData)
    {
        base.InitDoubleCell(leftData, rightData);

        if (needReinit) 
        {
            m_LeftObject = this.transform.Find("Left").gameObject;
            m_RightObject = this.transform.Find("Variable/Right").gameObject;

            if (leftData != null)
            {
                m_LeftData = new CategoryItem(leftData);

                m_LeftObject.SetActive(true);

                // For example, name "Sofa" gives the key "category/sofa". The name must not be
                // null, because ToLower is called on it.
                m_LeftObject.transform.Find("Title").GetComponent<Text>().text = MultiLang.text(MultiLang_Prefix + m_LeftData.name.ToLower()) ;

                // The comparison is by id, so the check survives the CategoryItem being rebuilt on
                // each bind.
                if (m_SelectItem != null && m_SelectItem.id == m_LeftData.id) {
                    m_LeftObject.transform.Find("Check").gameObject.SetActive(true) ;
                }else{
                    m_LeftObject.transform.Find("Check").gameObject.SetActive(false) ;
                }
                m_LeftObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                // Here the image comes from pic; an empty value leaves the thumbnail hidden.
                if (m_LeftData.pic != string.Empty)
                { 


                    
                    LLOptions llOptions1 = new LLOptions();
                    CategoryItem leftItem = m_LeftData;
                    // The captured reference lets a late callback detect that this half now shows
                    // another category, and skip the update.
                    llOptions1.onImageLoad = (Texture2D tex) => { if (leftItem == m_LeftData) OnLeftThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions1.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_LeftData.pic, llOptions1);
                }
            }
            else
            {
                // Hiding the cell object also hides the right half, though the right half's data
                // is still set below.
                this.gameObject.SetActive(false) ;
            }

            if (rightData != null)
            {
                m_RightData = new CategoryItem(rightData);

                // Reactivated on each bind, because an earlier bind with no right record
                // deactivated it.
                m_RightObject.SetActive(true);
                
                m_RightObject.transform.Find("Title").GetComponent<Text>().text = MultiLang.text(MultiLang_Prefix + m_RightData.name.ToLower()) ;

                if (m_SelectItem != null && m_SelectItem.id == m_RightData.id) {
                    m_RightObject.transform.Find("Check").gameObject.SetActive(true) ;
                }else{
                    m_RightObject.transform.Find("Check").gameObject.SetActive(false) ;
                }

                m_RightObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                if (m_RightData.pic != string.Empty)
                { 

                    LLOptions llOptions2 = new LLOptions();
                    CategoryItem rightItem = m_RightData;
                    llOptions2.onImageLoad = (Texture2D tex) => { if (rightItem == m_RightData) OnRightThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions2.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_RightData.pic, llOptions2);
                }
            }
            else
            {
                m_RightObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
    }

    private void OnDestroy()
    {
    }

    public void OnLeftObjectClick()
    {
        if (Input.touchCount > 1) {
            return ;
        }
        
        // Written before the handler runs, so OnClick can read m_SelectItem and see this category.
        m_SelectItem = m_LeftData;
        if (OnClick != null)
        {
            OnClick(0, m_LeftData);
        }
    }

    public void OnRightObjectClick()
    {
        if (Input.touchCount > 1) {
            return ;
        }

        m_SelectItem = m_RightData;
        if (OnClick != null)
        {
            OnClick(1, m_RightData);
        }
    }

    /// <summary>
    /// Clears only the check state; OnClick stays attached.
    /// </summary>
    public static void ClearSelectItem()
    {
        m_SelectItem = null;
    }

    public static void ClearAll()
    {
        m_SelectItem =  null ;

        OnClick = null ;
    }

    /// <summary>
    /// Asynchronous; it runs only while the left half still shows the category that asked.
    /// </summary>
    private void OnLeftThumbnail(Texture2D tex)
    {
        RawImage rawImage = m_LeftObject.transform.Find("Thumbnail").GetComponent<RawImage>();

        rawImage.texture = tex;
        rawImage.gameObject.SetActive(true);
    }

    private void OnRightThumbnail(Texture2D tex)
    {
        RawImage rawImage = m_RightObject.transform.Find("Thumbnail").GetComponent<RawImage>();

        rawImage.texture = tex;
        rawImage.gameObject.SetActive(true);
    }
}
