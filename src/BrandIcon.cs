/*
 * Shows a brand thumbnail loaded from imageUrl at Start. Clicks go to the shared static OnClick
 * handler along with the clicked icon, so the handler can read that icon's Id and BrandName.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrandIcon : MonoBehaviour
{

    public string imageUrl = string.Empty;
    public string Id = string.Empty;
    public string BrandName = string.Empty;
    public static System.Action<BrandIcon> OnClick = null;

    // Use this for initialization
    void Start()
    {
        LoadImage();
    }

    // Update is called once per frame
    void Update()
    {


    }
    


    private void LoadImage()
    {
        LLOptions lv = new LLOptions();
        lv.onImageLoad = OnThumbnail;
        // Loads through file storage and the cache, with a cache life of 3600 * 24 * 5 = 432000.
        lv.setUseFile(true).setUseCache(true).setCacheLife(3600 * 24 * 5);
        LeanLoader.load(imageUrl, lv);
    }

    private void OnThumbnail(Texture2D tex)
    {
        RawImage thumbnail = this.transform.Find("Image/RawImage").GetComponent<RawImage>();
        thumbnail.texture = tex;
        thumbnail.gameObject.SetActive(true);

    }

    public void OnObjectClick()
    {
        if(OnClick != null)
        {
            OnClick(this);
        }
    }
}
