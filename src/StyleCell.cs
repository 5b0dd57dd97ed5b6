using System;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

/// <summary>
/// Row cell showing one style: its name in the current language and its picture; a click selects it.
/// </summary>
public class StyleCell : TableViewCell
{
    /// <summary>
    /// Static, so one selected style is shared by every StyleCell and survives recycling.
    /// </summary>
    public static StyleItem m_SelectItem = null;

    private StyleItem m_Data;

    public static Action<StyleItem> OnClick = null;

    public override void InitCell(JsonData data)
    {
        base.InitCell(data);

        if (needReinit)
        {
            m_Data = new StyleItem(data);
            this.transform.Find("Title").GetComponent<Text>().text = CoreConfig.GetOne().GetLangName() == "zh-cn" ? m_Data.cn_name : m_Data.en_name;
            this.transform.Find("Check").gameObject.SetActive(m_SelectItem != null && m_SelectItem.id == m_Data.id);

            if (m_Data.pic != string.Empty)
            {
                this.transform.Find("Thumbnail").gameObject.SetActive(false);

                LLOptions llOptions = new LLOptions();
                llOptions.onImageLoad = OnThumbnail;
                llOptions.setUseFile(true).setUseCache(true).setCacheLife(432000);
                LeanLoader.load(m_Data.pic, llOptions);
            }
        }
    }

    public void OnObjectClick()
    {
        if (Input.touchCount > 1) {
            return ;
        }

        m_SelectItem = m_Data;
        if (OnClick != null)
        {
            OnClick(m_Data);
        }
    }

    /// <summary>
    /// Resets static state so handlers from a closed screen are not called later.
    /// </summary>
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
