/*
 * Fills one table row with two items. InitViews stores both items and binds each to its half. Each
 * half's click handler passes its stored item to the shared static OnClick, with 0 for the left
 * half and 1 for the right.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Prinovio;

/// <summary>
/// Row cell showing two products of a list: title and picture; a click reports the half and its item.
/// </summary>
public class ObjectCell : TableViewCell
{
    private ItemInfo m_LeftData;
    private ItemInfo m_RightData;

    /// <summary>
    /// Static, so a handler set once serves every ObjectCell; clicks do nothing while it is null.
    /// </summary>
    public static Action<int, ItemInfo> OnClick = null;

    public void InitViews(ItemInfo leftData, ItemInfo rightData)
    {
        m_LeftData = leftData;
        m_RightData = rightData;
        Bind(this.transform.Find("Left").gameObject, leftData);
        Bind(this.transform.Find("Variable/Right").gameObject, rightData);
    }

    private void Bind(GameObject half, ItemInfo item)
    {
        // A null item hides its half and returns before the title or picture is set, so the hidden
        // half keeps whatever it last showed.
        half.SetActive(item != null);
        if (item == null)
        {
            return;
        }
        half.transform.Find("Title").GetComponent<Text>().text = item.title;
        // Only the first image URL is loaded, with file and cache use on; the texture goes to this
        // half's Thumbnail when LeanLoader reports it.
        if (item.image_urls.Count > 0)
        {
            LLOptions llOptions = new LLOptions();
            llOptions.onImageLoad = (Texture2D tex) =>
            {
                half.transform.Find("Thumbnail").GetComponent<RawImage>().texture = tex;
            };
            llOptions.setUseFile(true).setUseCache(true).setCacheLife(432000);
            LeanLoader.load(item.image_urls[0], llOptions);
        }
    }

    public void OnLeftObjectClick()
    {
        if (OnClick != null)
        {
            OnClick(0, m_LeftData);
        }
    }

    public void OnRightObjectClick()
    {
        // Unlike the left half, the right half reports only when it holds an item.
        if (OnClick != null && m_RightData != null)
        {
            OnClick(1, m_RightData);
        }
    }
}
