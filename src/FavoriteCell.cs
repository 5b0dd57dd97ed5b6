/*
 * Binds a row of up to two favorite ItemInfo records. Each half shows the record's localized
 * title, its favorite state on a CheckButton, whether its model is already loaded (through text
 * colour and a download icon), and a thumbnail from its first image URL. Taps on the item, its Add
 * button and its Fav button go to three static handlers, along with the cell, the item and its
 * side (0 for left, 1 for right). The public download and loading methods take the same side index
 * and update that side's bar, mask and text colours, finding its objects via getCellRoot and
 * getCellAddBtn.
 */
using System;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class FavoriteCell : TableViewCell
{
    public string MultiLang_Prefix = "favorite/cell/" ;
    
    private GameObject m_LeftObject ;
    private GameObject m_RightObject;
    private ItemInfo m_LeftData;
    private ItemInfo m_RightData;

    /// <summary>
    /// Each handler receives the cell, the tapped item and its side index (0 left, 1 right);
    /// ClearAll resets all three.
    /// </summary>
    public static Action<FavoriteCell, ItemInfo, int> OnAddClick = null;
    public static Action<FavoriteCell, ItemInfo, int> OnFavClick = null;
    public static Action<FavoriteCell, ItemInfo, int> OnItemClick = null;

    public override void InitDoubleCell(JsonData leftData, JsonData rightData)
    {
        base.InitDoubleCell(leftData, rightData);

        if (needReinit) 
        {
            m_LeftObject = this.transform.Find("Left").gameObject;
            m_RightObject = this.transform.Find("Variable/Right").gameObject;

            if (leftData != null)
            {
                m_LeftData = new ItemInfo(leftData);

                m_LeftObject.SetActive(true);

                // The key is the prefix plus the raw title, not lower-cased as in the other cells,
                // so title "Chair" gives "favorite/cell/Chair".
                m_LeftObject.transform.Find("Panel/Title").GetComponent<Text>().text = MultiLang.text(MultiLang_Prefix + m_LeftData.title) ;
                // Both lookups take the side index: 0 gives the Left children and 1 the
                // Variable/Right ones.
                Transform btnAdd = getCellAddBtn(0);
                Transform btnFav = getCellFavBtn(0);

                Transform imgNonDownload = btnAdd.Find("NonDownloadIcon");
                CheckButton fCB = btnFav.GetComponent<CheckButton>();

                // Loaded state is looked up by image_id, and favorite state by id.
                bool isModelLoaded = CoreConfig.GetOne().IsModelLoaded(m_LeftData.image_id);
                bool isFavorited = CoreConfig.GetOne().IsFavoritedItem(m_LeftData.id);

                // Loaded models show black text, others grey at 0.6 with the download icon.
                if (isModelLoaded) {
                    imgNonDownload.gameObject.SetActive(false) ;
                    m_LeftObject.transform.Find("Panel/Title").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
                    m_LeftObject.transform.Find("Panel/brand").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
                    m_LeftObject.transform.Find("Panel/addr").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
                }else{
                    imgNonDownload.gameObject.SetActive(true) ;
                    m_LeftObject.transform.Find("Panel/Title").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
                    m_LeftObject.transform.Find("Panel/brand").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
                    m_LeftObject.transform.Find("Panel/addr").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
                }


                // A Fav button without a CheckButton is left as it is. Setting CheckedOn redraws
                // the icons without the sign-in check that clicks go through.
                if (fCB != null) {
                    fCB.CheckedOn = isFavorited;
                }

                // Only the first image URL is used as the thumbnail; an empty list leaves the
                // thumbnail hidden.
                m_LeftObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                if (m_LeftData.image_urls.Count > 0)
                { 


                    
                    LLOptions llOptions1 = new LLOptions();
                    ItemInfo leftItem = m_LeftData;
                    // The callback applies only while m_LeftData still holds the same ItemInfo
                    // reference that started the load.
                    llOptions1.onImageLoad = (Texture2D tex) => { if (leftItem == m_LeftData) OnLeftThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions1.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_LeftData.image_urls[0], llOptions1);
                }
            }
            else
            {
                // Without a left record the whole cell goes inactive, the right half included.
                this.gameObject.SetActive(false) ;
            }

            if (rightData != null)
            {
                m_RightData = new ItemInfo(rightData);

                m_RightObject.SetActive(true);
                
                m_RightObject.transform.Find("Panel/Title").GetComponent<Text>().text = MultiLang.text(MultiLang_Prefix + m_RightData.title) ;

                Transform btnAdd = getCellAddBtn(1);
                Transform btnFav = getCellFavBtn(1);

                Transform imgNonDownload = btnAdd.Find("NonDownloadIcon");
                CheckButton fCB = btnFav.GetComponent<CheckButton>();

                bool isModelLoaded = CoreConfig.GetOne().IsModelLoaded(m_RightData.image_id);
                bool isFavorited = CoreConfig.GetOne().IsFavoritedItem(m_RightData.id);

                if (isModelLoaded) {
                    imgNonDownload.gameObject.SetActive(false) ;
                    m_RightObject.transform.Find("Panel/Title").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
                    m_RightObject.transform.Find("Panel/brand").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
                    m_RightObject.transform.Find("Panel/addr").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
                }else{
                    imgNonDownload.gameObject.SetActive(true) ;
                    m_RightObject.transform.Find("Panel/Title").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
                    m_RightObject.transform.Find("Panel/brand").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
                    m_RightObject.transform.Find("Panel/addr").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
                }


                if (fCB != null) {
                    fCB.CheckedOn = isFavorited;
                }

                // As on the left, the thumbnail stays hidden when image_urls is empty.
                m_RightObject.transform.Find("Thumbnail").gameObject.SetActive(false);
                if (m_RightData.image_urls.Count > 0)
                { 

                    LLOptions llOptions2 = new LLOptions();
                    ItemInfo rightItem = m_RightData;
                    llOptions2.onImageLoad = (Texture2D tex) => { if (rightItem == m_RightData) OnRightThumbnail(tex); };
                    // 设置优先读文件缓存，再读IO缓存，最后取网络数据
                    // 设置缓存有效期，超过缓存有效期，再去读，会有网络请求更新缓存数据
                    llOptions2.setUseFile(true).setUseCache(true).setCacheLife(432000);
                    LeanLoader.load(m_RightData.image_urls[0], llOptions2);
                }
            }
            else
            {
                // Only the right half is hidden when its record is missing.
                m_RightObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
    }

    public void OnLeftObjectClick()
    {
        // Item taps with more than one touch are dropped; the Add and Fav taps below have no such
        // guard.
        if (Input.touchCount > 1) {
            return ;
        }
        
        if (OnItemClick != null)
        {
            OnItemClick(this, m_LeftData, 0);
        }
    }

    public void OnRightObjectClick()
    {
        if (Input.touchCount > 1) {
            return ;
        }

        if (OnItemClick != null)
        {
            OnItemClick(this, m_RightData, 1);
        }
    }
    
    /// <summary>
    /// Forwards the left item with side 0; no state in the cell changes here.
    /// </summary>
    public void OnLeftAddClick()
    {
        if (OnAddClick != null)
        {
            OnAddClick(this, m_LeftData, 0);
        }
    }

    public void OnRightAddClick()
    {
        if (OnAddClick != null)
        {
            OnAddClick(this, m_RightData, 1);
        }
    }

    public void OnLeftFavClick()
    {
        if (OnFavClick != null)
        {
            OnFavClick(this, m_LeftData, 0);
        }
    }

    public void OnRightFavClick()
    {
        if (OnFavClick != null)
        {
            OnFavClick(this, m_RightData, 1);
        }
    }

    /// <summary>
    /// Resets all three click handlers; unlike the other cells, there is no static selection to
    /// clear.
    /// </summary>
    public static void ClearAll()
    {
        OnAddClick = null;
        OnFavClick = null;
        OnItemClick = null;
    }


    /// <summary>
    /// Puts a side into its downloading look: the not-downloaded icon and any earlier error are
    /// hidden, and the bar is shown empty. This needs Add/NonDownloadIcon, DownloadBar and
    /// DownloadBar/Error under that side, because none of these lookups is null-checked.
    /// </summary>
    public void OnBeginDownload(int pos){
        Transform btnAdd = getCellAddBtn(pos);

        Transform cell_root = getCellRoot(pos);
        Transform imgNonDownload = btnAdd.Find("NonDownloadIcon");
        Transform imgDownloadBar = cell_root.Find("DownloadBar");
        Transform imgErrorIcon = cell_root.Find("DownloadBar/Error");
        Image imgDownloadBarFill = imgDownloadBar.GetComponent<Image>();
        imgNonDownload.gameObject.SetActive(false) ;

        imgErrorIcon.gameObject.SetActive(false) ;
        imgDownloadBar.gameObject.SetActive(true);
        imgDownloadBarFill.fillAmount = 0f;
    }

    public void OnUpdateDownload(int pos, float progress){
        Transform btnAdd = getCellAddBtn(pos);

        Transform cell_root = getCellRoot(pos);
        Transform imgDownloadBar = cell_root.Find("DownloadBar");
        Image imgDownloadBarFill = imgDownloadBar.GetComponent<Image>();
        // The fill shrinks as progress rises: progress 0.25 leaves 0.75, and 1.0 leaves 0.
        imgDownloadBarFill.fillAmount = 1 - progress;
    }

    public void OnDownloadSuccess(int pos){
        Transform btnAdd = getCellAddBtn(pos);

        Transform cell_root = getCellRoot(pos);
        // Success removes the Mask over the side and every download marker, then sets the same
        // black text the bind uses for a loaded model.
        Transform cell_mask = cell_root.transform.Find("Mask") ;
        cell_mask.gameObject.SetActive(false);
        Transform imgNonDownload = btnAdd.Find("NonDownloadIcon");
        Transform imgDownloadBar = cell_root.Find("DownloadBar");
        Transform imgErrorIcon = cell_root.Find("DownloadBar/Error");
        imgNonDownload.gameObject.SetActive(false) ;
        imgErrorIcon.gameObject.SetActive(false) ;
        imgDownloadBar.gameObject.SetActive(false) ;
        cell_root.transform.Find("Panel/Title").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
        cell_root.transform.Find("Panel/brand").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
        cell_root.transform.Find("Panel/addr").GetComponent<Text>().color = new Color(0f, 0f, 0f) ;
    }

    /// <summary>
    /// Failure keeps the bar visible with its Error child and leaves the fill where the last update
    /// put it. It greys the text as for an unloaded model, and the not-downloaded icon stays
    /// hidden.
    /// </summary>
    public void OnDownloadFail(int pos){
        Transform btnAdd = getCellAddBtn(pos);

        Transform cell_root = getCellRoot(pos);
        Transform imgNonDownload = btnAdd.Find("NonDownloadIcon");
        Transform imgDownloadBar = cell_root.Find("DownloadBar");
        Transform imgErrorIcon = cell_root.Find("DownloadBar/Error");
        imgNonDownload.gameObject.SetActive(false) ;
        imgErrorIcon.gameObject.SetActive(true) ;
        imgDownloadBar.gameObject.SetActive(true);
        cell_root.transform.Find("Panel/Title").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
        cell_root.transform.Find("Panel/brand").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
        cell_root.transform.Find("Panel/addr").GetComponent<Text>().color = new Color(0.6f, 0.6f, 0.6f) ;
    }


    /// <summary>
    /// Loading uses an optional Loading image whose fill grows with progress, the opposite of the
    /// draining download bar; a side without that image is skipped.
    /// </summary>
    public void OnBegionLoading(int pos){
        Transform cell_root = getCellRoot(pos);
        Transform imgLoadingBar = cell_root.Find("Loading");
        if (imgLoadingBar != null) {
            Image imgLoadingBarFill = imgLoadingBar.GetComponent<Image>();
            imgLoadingBarFill.fillAmount = 0f;
        }
    }

    public void OnUpadateLoading(int pos, float progress)
    {
        Transform cell_root = getCellRoot(pos);
        Transform imgLoadingBar = cell_root.Find("Loading");
        if (imgLoadingBar != null) {
            Image imgLoadingBarFill = imgLoadingBar.GetComponent<Image>();
            // For example, progress 0.4 fills 40% of the bar.
            imgLoadingBarFill.fillAmount = progress;
        }

        Transform cell_mask = getCellRoot(pos);
    }

    /// <summary>
    /// Ends loading by hiding the side's Mask, which must exist, and emptying the Loading fill for
    /// the next run.
    /// </summary>
    public void OnEndLoading(int pos){
        Transform cell_root = getCellRoot(pos);
        Transform cell_mask = cell_root.transform.Find("Mask") ;
        cell_mask.gameObject.SetActive(false);
        Transform cell_loading = getCellRoot(pos);
        Transform imgLoadingBar = cell_loading.Find("Loading");
        if (imgLoadingBar != null) {
            Image imgLoadingBarFill = imgLoadingBar.GetComponent<Image>();
            imgLoadingBarFill.fillAmount = 0f;
        }
    }

    /// <summary>
    /// Any pos other than 0 maps to the right half, so both 1 and 2 return Variable/Right.
    /// </summary>
    public Transform getCellRoot(int pos){
        if (pos == 0) {
            return this.transform.Find("Left");
        }else{
            return this.transform.Find("Variable/Right");
        }
    }

    /// <summary>
    /// Uses the same side mapping as getCellRoot and returns the Add button under that half.
    /// </summary>
    public Transform getCellAddBtn(int pos){
        if (pos == 0) {
            return this.transform.Find("Left/Add");
        }else{
            return this.transform.Find("Variable/Right/Add");
        }
    }

    /// <summary>
    /// Returns the Fav button for a side; the bind reads its CheckButton to show favorite state.
    /// </summary>
    public Transform getCellFavBtn(int pos){
        if (pos == 0) {
            return this.transform.Find("Left/Fav");
        }else{
            return this.transform.Find("Variable/Right/Fav");
        }
    }

    /// <summary>
    /// Records the URL on an optional DestoryTex component; it runs only while the half still shows
    /// the entry that asked, so image_urls[0] is that entry's.
    /// </summary>
    private void OnLeftThumbnail(Texture2D tex)
    {
        RawImage rawImage = m_LeftObject.transform.Find("Thumbnail").GetComponent<RawImage>();

        rawImage.texture = tex;
        rawImage.gameObject.SetActive(true);

        if (rawImage.GetComponent<DestoryTex>() != null) {
            rawImage.GetComponent<DestoryTex>().ImageUrl = m_LeftData.image_urls[0];
        }
    }

    /// <summary>
    /// Mirrors OnLeftThumbnail for the right half, recording m_RightData.image_urls[0] on
    /// DestoryTex when that component is present.
    /// </summary>
    private void OnRightThumbnail(Texture2D tex)
    {
        RawImage rawImage = m_RightObject.transform.Find("Thumbnail").GetComponent<RawImage>();

        rawImage.texture = tex;
        rawImage.gameObject.SetActive(true);


        if (rawImage.GetComponent<DestoryTex>() != null) {
            rawImage.GetComponent<DestoryTex>().ImageUrl = m_RightData.image_urls[0];
        }
    }
}
