/*
 * Ties a child RawImage's texture to the object's active state. On enable, if no texture is set
 * and ImageUrl is not empty, it loads the image through LeanLoader using its file and cache
 * options. On disable it destroys the texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestoryTex : MonoBehaviour
{

    private RawImage thumb;
    public string ImageUrl;
    void Awake()
    {
        thumb = gameObject.GetComponentInChildren<RawImage>();
    }

    // Update is called once per frame
    void Update()
    {
    }
    void OnDisable()
    {
        if (thumb.texture != null)
        {
            // Unity then treats the destroyed texture as null, so the next OnEnable loads it
            // again.
            Destroy(thumb.texture);
        }
    }

    void OnEnable()
    {
        if (thumb.texture == null)
        {
            if (ImageUrl != string.Empty)
            {
                LLOptions llopt = new LLOptions();
                llopt.onImageLoad = OnLeftThumbnail;
                llopt.setUseFile(true).setUseCache(true).setCacheLife(432000);
                LeanLoader.load(ImageUrl, llopt);
            }

        }
    }

    /// <summary>
    /// Loader callback; the texture it assigns is the one OnDisable later destroys.
    /// </summary>
    void OnLeftThumbnail(Texture2D tex)
    {
        thumb.texture = tex;
    }
}
