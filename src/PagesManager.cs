using System;
using System.Collections.Generic;
using UnityEngine;
using HeritableEnum;

/// <summary>
/// The scene root's page manager: a stack of pages made from their tags' prefabs under MainCanvas.
/// MixGoSDKMain builds on it.
/// </summary>
public class PagesManager : MonoBehaviour
{
    protected static PagesManager mInstance = null;

    /// <summary>
    /// 100 selects the flat login/profile form of the server replies.
    /// </summary>
    public int SDK_VERSION = 100;
    public Canvas MainCanvas = null;
    protected List<BasePage> mPages = new List<BasePage>();
    protected bool mDeviceMode = false;

    public static PagesManager GetOne()
    {
        if (mInstance == null)
        {
            mInstance = FindObjectOfType<PagesManager>();
        }
        return mInstance;
    }

    public virtual void Start() { }

    /// <summary>
    /// The device's back key goes to OnBack.
    /// </summary>
    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack();
        }
    }

    public virtual void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    /// <summary>
    /// Back goes to the top page.
    /// </summary>
    public virtual void OnBack()
    {
        BasePage top = getTopPage();
        if (top != null)
        {
            top.OnBackClick();
        }
    }

    /// <summary>
    /// Makes the tag's page under the canvas, active or not as its prefab is saved (an active one's
    /// Awake and OnEnable run now, an inactive one's when PushPage shows it).
    /// </summary>
    public BasePage NewPage(HEnum tag)
    {
        GameObject prefab = Resources.Load(CoreConfig.GetOne().getPageLoadPath(tag)) as GameObject;
        if (prefab == null)
        {
            MixDebug.Log("No page " + tag);
            return null;
        }
        GameObject obj = Instantiate(prefab, MainCanvas.transform);
        obj.name = tag.ToString();
        BasePage page = obj.GetComponent<BasePage>();
        if (page != null)
        {
            page.mPageName = tag;
        }
        return page;
    }

    public void PushPage(HEnum tag)
    {
        BasePage page = NewPage(tag);
        if (page != null)
        {
            PushPage(page);
        }
    }

    public void PushPage(BasePage page)
    {
        BasePage top = getTopPage();
        if (top != null)
        {
            top.OnSetBackground();
        }
        show(page);
    }

    /// <summary>
    /// A dialog goes over the top page, which stays in front.
    /// </summary>
    public void PushDialogPage(BasePage page)
    {
        show(page);
    }

    protected void show(BasePage page)
    {
        mPages.Add(page);
        page.gameObject.SetActive(true);
        page.transform.SetAsLastSibling();
        page.Init();
        page.TriggerEnterEvent();
    }

    public void PopPage()
    {
        BasePage top = getTopPage();
        if (top != null)
        {
            ClosePage(top);
        }
    }

    /// <summary>
    /// Closes the page wherever it is in the stack; the page then on top comes to the front.
    /// </summary>
    public void ClosePage(BasePage page)
    {
        bool wasTop = page == getTopPage();
        if (!mPages.Remove(page))
        {
            return;
        }
        page.TriggerBackEvent();
        page.UnInit();
        Destroy(page.gameObject);
        BasePage top = getTopPage();
        if (wasTop && top != null)
        {
            top.OnSetFront();
        }
    }

    public BasePage getTopPage()
    {
        mPages.RemoveAll(p => p == null);
        return mPages.Count > 0 ? mPages[mPages.Count - 1] : null;
    }

    public void clearPages()
    {
        foreach (BasePage page in mPages.ToArray())
        {
            if (page != null)
            {
                page.UnInit();
                Destroy(page.gameObject);
            }
        }
        mPages.Clear();
    }

    /// <summary>
    /// A message from BasePage.SendMsg to the open page of that name.
    /// </summary>
    public virtual void OnMsg(UICoreMsg.MsgType type, string tag, UICoreMsg msg)
    {
        BasePage target = mPages.FindLast(p => p != null && p.mPageName == tag);
        if (target == null)
        {
            return;
        }
        if (type == UICoreMsg.MsgType.MSG_CLOSE)
        {
            ClosePage(target);
        }
        else
        {
            while (getTopPage() != target)
            {
                PopPage();
            }
        }
    }

    public virtual void JumpToUrl(string url)
    {
        MixDebug.Log("JumpToUrl:" + url);
    }

    /// <summary>
    /// Reads a link: type 1 for http(s), type 2 for a web view message (uniwebview://), type 3 for
    /// another scheme's "scheme://method/part/part?key=value", 0 for anything else.
    /// </summary>
    public UrlProtocal ParaseUrl(string url)
    {
        UrlProtocal result = new UrlProtocal();
        Uri uri;
        if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
        {
            return result;
        }
        if (uri.Scheme == "http" || uri.Scheme == "https")
        {
            result.type = 1;
            result.param["url"] = url;
            return result;
        }
        result.type = uri.Scheme == "uniwebview" ? 2 : 3;
        result.method = uri.Host;
        foreach (string part in uri.AbsolutePath.Split('/'))
        {
            result.parts.Add(Uri.UnescapeDataString(part));
        }
        foreach (string pair in uri.Query.TrimStart('?').Split('&'))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            if (kv[0].Length > 0)
            {
                result.param[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
        }
        return result;
    }

    public virtual bool IsARKitSupported()
    {
        return false;
    }

    /// <summary>
    /// Whether the scan page's device camera mode is on.
    /// </summary>
    public void setDeviceMode(bool on)
    {
        mDeviceMode = on;
    }
}
