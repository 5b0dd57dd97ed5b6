/*
 * Shows one space per table row. InitCell rebuilds the cell from JSON when the base cell sets
 * needReinit: it shows the name in the current language, a check mark if the space matches the
 * shared selection, and a thumbnail that appears once loaded. A click stores the space as the
 * shared selection and passes it to the static OnClick, and ClearAll resets both statics.
 */
using System;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

/// <summary>
/// Row cell showing one space: its name in the current language and its picture; a click selects it.
/// </summary>
public class SpaceCell : TableViewCell
{
    /// <summary>
    /// Static, so one selected space is shared by every SpaceCell and survives recycling.
    /// </summary>
    public static SpaceItem m_SelectItem = null;

    private SpaceItem m_Data;

    public static Action<SpaceItem> OnClick = null;

    public override void InitCell(JsonData data)
    {
        base.InitCell(data);

        if (needReinit)
        {
            m_Data = new SpaceItem(data);
            // Only "zh-cn" picks cn_name; any other language name shows en_name.
            this.transform.Find("Title").GetComponent<Text>().text = CoreConfig.GetOne().GetLangName() == "zh-cn" ? m_Data.cn_name : m_Data.en_name;
            // Matching by id rather than by reference keeps the check when the same space comes
            // back as a new SpaceItem.
            this.transform.Find("Check").gameObject.SetActive(m_SelectItem != null && m_SelectItem.id == m_Data.id);

            // Hidden until OnThumbnail runs, so the cell shows no picture while its own is
            // loading.
            this.transform.Find("Thumbnail").gameObject.SetActive(false);
            if (m_Data.pic != string.Empty)
            {

                LLOptions llOptions = new LLOptions();
                // item holds this load's space. If the cell is re-initialised with another space
                // before the picture arrives, m_Data differs and the late texture is dropped.
                SpaceItem item = m_Data;
                llOptions.onImageLoad = (Texture2D tex) => { if (item == m_Data) OnThumbnail(tex); };
                llOptions.setUseFile(true).setUseCache(true).setCacheLife(432000);
                LeanLoader.load(m_Data.pic, llOptions);
            }
        }
    }

    public void OnObjectClick()
    {
        // A touch with two or more fingers selects nothing.
        if (Input.touchCount > 1) {
            return ;
        }

        // Stored before OnClick runs, so the handler and any cell built afterwards see the new
        // selection.
        m_SelectItem = m_Data;
        if (OnClick != null)
        {
            OnClick(m_Data);
        }
    }

    public static void ClearAll()
    {
        m_SelectItem = null;

        OnClick = null;
    }

    private void OnThumbnail(Texture2D tex)
    {
        RawImage rawImage = this.transform.Find("Thumbnail").GetComponent<RawImage>();

        rawImage.texture = tex;
        rawImage.gameObject.SetActive(true);
    }
}
