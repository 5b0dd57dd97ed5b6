/*
 * Configures a web page with m_Title and m_Site for one item's detail view, plus a navigation bar
 * of brand, contact, favorite and play buttons. Start builds the page URL from the item id, user
 * id and common API parameters, then requests vendor info. OnEnable and OnSetFront sync the
 * favorite toggle with the stored favorites. Button handlers share the item, open the model viewer
 * or toggle the favorite.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ProductDetailPage : UniWebViewExtend
{
    public ItemInfo m_ItemInfo;
    VendorItem m_VendorInfo;
    private Button m_BrandBtn;
    private Button m_ContactBtn;
    private Button m_FavoriteBtn;
    private Button m_PlayBtn;

    override public void Start()
    {
        m_Title = m_ItemInfo.title;
        // m_ItemInfo must be assigned before Start runs, because both the title and the URL read
        // it.
        m_Site = CoreConfig.HomeUrl + "/app/detail?" + "id=" + m_ItemInfo.id + "&uid=" + CoreConfig.GetOne().V.UserId + CoreConfig.GetOne().ApiCommonParams();
        MixDebug.Log(m_Site);
        this.InitAllEvents();
        this.Refresh();
        base.Start();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each enable finds the bar buttons again, resets the title text and hides ErrorPanel.
        this.InitAllEvents();
        if(m_FavoriteBtn != null)
        {
            CheckButton btn = m_FavoriteBtn.GetComponentInChildren<CheckButton>();
            if(btn != null)
            {
                btn.CheckedOn = CoreConfig.GetOne().IsFavoritedItem(m_ItemInfo.id);
            }
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    void InitAllEvents()
    {
        m_BrandBtn = transform.Find("NavigationBar/Brand").GetComponent<Button>();
        m_ContactBtn = transform.Find("NavigationBar/Contact").GetComponent<Button>();
        m_FavoriteBtn = transform.Find("NavigationBar/Favorite").GetComponent<Button>();
        m_PlayBtn = transform.Find("NavigationBar/Play").GetComponent<Button>();
        transform.Find("NavigationBar/Title").GetComponent<Text>().text = m_ItemInfo.title;
        transform.Find("ErrorPanel").gameObject.SetActive(false);
    }

    public override void Refresh()
    {
        // requeset vendor detail
        string url = CoreConfig.HomeUrl + "/app/api/vendorinfo?" + "id=" + m_ItemInfo.vendor_id + CoreConfig.GetOne().ApiCommonParams();
        // Only SUCCESS stores the vendor data. Status 2 logs out through MixUIManager at once.
        // Status 14 shows a kicked-out warning and logs out through MixGoSDKMain only when the
        // dialog's callback runs. Other statuses are ignored.
        HttpProxy.SendRequest<VendorInfoData>(url, (int status, string msg, VendorInfoData data) =>
        {
            if(status == ResultCode.SUCCESS)
            {
                m_VendorInfo = data.data;
            } 
            else if(status == 2)
            {
                MixUIManager.GetOne().Logout();
            }
            else if(status == 14)
            {
                msg = MultiLang.text("login/kickout");
                MessageDialog.Show(MultiLang.text("warning/title"), MultiLang.text("login/kickout"), ()=>
                {
                    MixGoSDKMain.GetOne().Logout();
                });
            }
        });
    }

    public void OnShareClick()
    {
        // Uses the first image URL for both image arguments, so image_urls must hold at least one
        // entry.
        MixUIManager.GetOne().ShowShareDialog(m_ItemInfo.title, MultiLang.text("share/webpage"), m_ItemInfo.desc, m_ItemInfo.image_urls[0], 
            m_ItemInfo.image_urls[0], CoreConfig.HomeUrl + "/app/share?" + "id=" + this.m_ItemInfo.id + CoreConfig.GetOne().ApiCommonParams(), CoreConfig.GetOne().V.Site, (int)ItemInfo.TYPE.WEB);
    }

    public override void OnBackClick()
    {
        base.OnBackClick();
        // Switches the screen back to landscape after the base back handling.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    public void OnFavoritesClick()
    {
        CoreConfig coreconfig = CoreConfig.GetOne();
        // With an empty UserId no request is sent, and the page calls Logout instead.
        if(coreconfig.V.UserId != string.Empty)
        {
            CheckButton btn = m_FavoriteBtn.GetComponentInChildren<CheckButton>();
            // Passes the opposite of the toggle's current CheckedOn. An errcode of 2 in the reply
            // shows the not-logged-in dialog.
            coreconfig.RequsetFavoriteOp(m_ItemInfo, !btn.CheckedOn, (ModelBase model)=>
            {
                if(model.errcode == 2)
                {
                    MessageDialog.Show(MultiLang.text("me/not-login"), MultiLang.text("me/not-login-warning"));
                }
            });
        } 
        else
        {
            MixGoSDKMain.GetOne().Logout();
        }
        
    }

    public void OnPlayClick()
    {
        ModelViewerPage page = MixUIManager.GetOne().NewPage(PageTag.ModelViewerPage) as ModelViewerPage;
        page.SetItemInfo(m_ItemInfo);
        MixUIManager.GetOne().PushPage(page);
    }

    public override void OnSetFront()
    {
        base.OnSetFront();
        if(m_FavoriteBtn != null)
        {
            CheckButton btn = m_FavoriteBtn.GetComponentInChildren<CheckButton>();
            if(btn != null)
            {
                btn.CheckedOn = CoreConfig.GetOne().IsFavoritedItem(m_ItemInfo.id);
            }
        } 
        // Calls the base class's OnEnable, not this class's override, so the buttons are not
        // looked up again here.
        base.OnEnable();
    }
}
