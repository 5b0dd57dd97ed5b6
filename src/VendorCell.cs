/*
 * Fills a table row with up to two vendors from JSON. Each half shows a title and a description,
 * plus a check mark when it matches the shared selection. Its thumbnail is loaded in the
 * background. Clicking a half makes its vendor the selection and reports the half and the vendor
 * through the static OnClick, which ClearAll resets.
 */
using System;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

/// <summary>
/// Row cell showing two vendors: name, description and logo; a click selects one.
/// </summary>
public class VendorCell : TableViewCell
{
    /// <summary>
    /// Static, so one selected vendor is shared by every VendorCell and survives recycling.
    /// </summary>
    public static VendorItem m_SelectItem = null;

    private GameObject m_LeftObject;
    private GameObject m_RightObject;
    private VendorItem m_LeftData;
    private VendorItem m_RightData;

    /// <summary>
    /// Static click hook; the int is the half, 0 left, 1 right.
    /// </summary>
    public static Action<int, VendorItem> OnClick = null;

    public override void InitDoubleCell(JsonData leftData, JsonData rightData)
    {
        base.InitDoubleCell(leftData, rightData);

        // Binding runs only when the base reports needReinit after its own setup.
        if (needReinit)
        {
            m_LeftObject = this.transform.Find("Left").gameObject;
            m_RightObject = this.transform.Find("Variable/Right").gameObject;

            m_LeftData = Bind(m_LeftObject, leftData, OnLeftThumbnail);
            m_RightData = Bind(m_RightObject, rightData, OnRightThumbnail);
            // A row with no left vendor hides the whole cell; a missing right vendor hides only
            // that half.
            if (m_LeftData == null)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    private VendorItem Bind(GameObject half, JsonData data, Action<Texture2D> onThumbnail)
    {
        if (data == null)
        {
            half.SetActive(false);
            return null;
        }
        VendorItem item = new VendorItem(data);
        half.SetActive(true);
        half.transform.Find("Title").GetComponent<Text>().text = item.name;
        half.transform.Find("Desc").GetComponent<Text>().text = item.desc;
        // The check mark is set only here, so a change of selection shows on a cell when it is
        // bound again.
        half.transform.Find("Check").gameObject.SetActive(m_SelectItem != null && m_SelectItem.id == item.id);
        // Hidden until the loader's callback puts the texture in and shows it; an empty image name
        // leaves it hidden.
        half.transform.Find("Thumbnail").gameObject.SetActive(false);
        if (item.image != string.Empty)
        {

            LLOptions llOptions = new LLOptions();
            llOptions.onImageLoad = onThumbnail;
            llOptions.setUseFile(true).setUseCache(true).setCacheLife(432000);
            LeanLoader.load(item.image, llOptions);
        }
        return item;
    }

    public void OnLeftObjectClick()
    {
        // With more than one finger down, as in a pinch, the tap is ignored and the selection
        // kept.
        if (Input.touchCount > 1) {
            return ;
        }

        // The selection is stored before OnClick runs, so the handler already sees it.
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
    /// Resets static state so handlers from a closed screen are not called later.
    /// </summary>
    public static void ClearAll()
    {
        m_SelectItem = null;

        OnClick = null;
    }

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
