/*
 * Binds a two-slot row to a pair of brand JSON records. Each half shows the brand's name as given,
 * a check mark when its id equals the shared static selection, and a thumbnail fetched with
 * LeanLoader. A tap on either half stores its item as the selection for all BrandCell instances
 * and passes it, with its side (0 left, 1 right), to the static OnClick. ClearSelectItem forgets
 * the selection; ClearAll also removes the handler.
 */
using System;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class BrandCell : TableViewCell
{
    public string MultiLang_Prefix = "brand/cell/" ;

    /// <summary>
    /// Static, so one selection spans every brand cell; the match in InitDoubleCell is by id, not
    /// by object.
    /// </summary>
    public static BrandItem m_SelectItem = null;

    private GameObject m_LeftObject ;
    private GameObject m_RightObject;
    private BrandItem m_LeftData;
    private BrandItem m_RightData;

    public static Action<int, BrandItem> OnClick = null;

    public override void InitDoubleCell(JsonData leftData, JsonData rightData)
    {
        base.InitDoubleCell(leftData, rightData);

        if (needReinit) 
        {
            m_LeftObject = this.transform.Find("Left").gameObject;
            m_RightObject = this.transform.Find("Variable/Right").gameObject;

            if (leftData != null)
            {
                m_LeftData = new BrandItem(leftData);

                m_LeftObject.SetActive(true);

                // The brand name is shown as given, without a MultiLang lookup.
                m_LeftObject.transform.Find("Title").GetComponent<Text>().text = m_LeftData.name ;

                if (m_SelectItem != null && m_SelectItem.id == m_LeftData.id) {
                    m_LeftObject.transform.Find("Check").gameObject.SetActive(true) ;
                }else{
                    m_LeftObject.transform.Find("Check").gameObject.SetActive(false) ;
                }
                // The thumbnail is hidden first and shown only when the load callback arrives; an
                // empty image skips the load entirely.
                m_LeftObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                if (m_LeftData.image != string.Empty)
                { 


                    
                    LLOptions llOptions1 = new LLOptions();
                    BrandItem leftItem = m_LeftData;
                    // leftItem pins the BrandItem that started this load. The callback compares it
                    // by reference with m_LeftData, which a later InitDoubleCell replaces.
                    llOptions1.onImageLoad = (Texture2D tex) => { if (leftItem == m_LeftData) OnLeftThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions1.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_LeftData.image, llOptions1);
                }
            }
            else
            {
                // A missing left record hides the entire cell; the right half is still bound.
                this.gameObject.SetActive(false) ;
            }

            if (rightData != null)
            {
                m_RightData = new BrandItem(rightData);

                m_RightObject.SetActive(true);
                
                m_RightObject.transform.Find("Title").GetComponent<Text>().text = m_RightData.name ;

                if (m_SelectItem != null && m_SelectItem.id == m_RightData.id) {
                    m_RightObject.transform.Find("Check").gameObject.SetActive(true) ;
                }else{
                    m_RightObject.transform.Find("Check").gameObject.SetActive(false) ;
                }

                m_RightObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                if (m_RightData.image != string.Empty)
                { 

                    LLOptions llOptions2 = new LLOptions();
                    BrandItem rightItem = m_RightData;
                    llOptions2.onImageLoad = (Texture2D tex) => { if (rightItem == m_RightData) OnRightThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions2.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_RightData.image, llOptions2);
                }
            }
            else
            {
                // A missing right record hides only the right half, leaving the left one visible.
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
        // Taps made while two or more fingers touch the screen are ignored.
        if (Input.touchCount > 1) {
            return ;
        }

        // The selection is recorded even when no handler is set.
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

    public static void ClearSelectItem()
    {
        m_SelectItem = null;
    }

    /// <summary>
    /// Resets both statics. ClearSelectItem is the variant that clears only the check and keeps
    /// OnClick attached.
    /// </summary>
    public static void ClearAll()
    {
        m_SelectItem =  null ;

        OnClick = null ;
    }

    /// <summary>
    /// Runs asynchronously, only while the left half still shows the brand whose image arrived.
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
