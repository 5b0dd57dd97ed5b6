/*
 * Fills a two-slot table row from a pair of JSON album records: each half gets a localized title,
 * a check mark when its id matches the shared selection, and a thumbnail loaded asynchronously
 * through LeanLoader. A tap on either half stores that half's item as the static selection and
 * passes it to the static OnClick handler, with 0 for left or 1 for right. Because m_SelectItem
 * and OnClick are static, every AlbumCell shares them, and they persist until ClearSelectItem or
 * ClearAll resets them.
 */
using System;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class AlbumCell : TableViewCell
{
    public string MultiLang_Prefix = "album/cell/" ;

    /// <summary>
    /// Shared by all album cells. InitDoubleCell compares by id, so a freshly built AlbumItem for
    /// the same album still shows the check. Setting it on a tap does not redraw other cells'
    /// checks until they are bound again.
    /// </summary>
    public static AlbumItem m_SelectItem = null;

    private GameObject m_LeftObject ;
    private GameObject m_RightObject;
    private AlbumItem m_LeftData;
    private AlbumItem m_RightData;

    public static Action<int, AlbumItem> OnClick = null;

    public override void InitDoubleCell(JsonData leftData, JsonData rightData)
    {
        base.InitDoubleCell(leftData, rightData);

        // Binding runs only when the base class reports needReinit after its own InitDoubleCell;
        // otherwise nothing in the halves is touched.
        if (needReinit) 
        {
            m_LeftObject = this.transform.Find("Left").gameObject;
            m_RightObject = this.transform.Find("Variable/Right").gameObject;

            if (leftData != null)
            {
                m_LeftData = new AlbumItem(leftData);

                m_LeftObject.SetActive(true);

                // The key is the prefix plus the lower-cased album name, so album "Summer" looks
                // up "album/cell/summer". The album must not be null, because ToLower is called on
                // it.
                m_LeftObject.transform.Find("Title").GetComponent<Text>().text = MultiLang.text(MultiLang_Prefix + m_LeftData.album.ToLower()) ;

                if (m_SelectItem != null && m_SelectItem.id == m_LeftData.id) {
                    m_LeftObject.transform.Find("Check").gameObject.SetActive(true) ;
                }else{
                    m_LeftObject.transform.Find("Check").gameObject.SetActive(false) ;
                }

                // Hidden until OnLeftThumbnail supplies a texture, so an empty image name leaves
                // no thumbnail.
                m_LeftObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                if (m_LeftData.image != string.Empty)
                { 


                    
                    LLOptions llOptions1 = new LLOptions();
                    AlbumItem leftItem = m_LeftData;
                    // The local copy is compared by reference with the field when the load
                    // completes. If the half has been bound to another AlbumItem since then, the
                    // texture is dropped.
                    llOptions1.onImageLoad = (Texture2D tex) => { if (leftItem == m_LeftData) OnLeftThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions1.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_LeftData.image, llOptions1);
                }
            }
            else
            {
                // With no left record the whole cell is hidden, not just the left half; the right
                // half is still bound below.
                this.gameObject.SetActive(false) ;
            }

            if (rightData != null)
            {
                m_RightData = new AlbumItem(rightData);

                // Reactivated on every bind, because an earlier bind without a right record
                // deactivated it.
                m_RightObject.SetActive(true);
                
                m_RightObject.transform.Find("Title").GetComponent<Text>().text = MultiLang.text(MultiLang_Prefix + m_RightData.album.ToLower()) ;

                if (m_SelectItem != null && m_SelectItem.id == m_RightData.id) {
                    m_RightObject.transform.Find("Check").gameObject.SetActive(true) ;
                }else{
                    m_RightObject.transform.Find("Check").gameObject.SetActive(false) ;
                }

                m_RightObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                if (m_RightData.image != string.Empty)
                { 

                    LLOptions llOptions2 = new LLOptions();
                    AlbumItem rightItem = m_RightData;
                    llOptions2.onImageLoad = (Texture2D tex) => { if (rightItem == m_RightData) OnRightThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions2.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_RightData.image, llOptions2);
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
        // Taps made with more than one finger down are ignored, so multi-touch gestures do not
        // change the selection.
        if (Input.touchCount > 1) {
            return ;
        }
        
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
    /// Also drops the click handler, so OnClick must be assigned again before taps are forwarded.
    /// </summary>
    public static void ClearAll()
    {
        m_SelectItem =  null ;

        OnClick = null ;
    }

    /// <summary>
    /// The callback may arrive after the cell has been rebound; it then runs only if the left half
    /// still shows the album that asked.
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
