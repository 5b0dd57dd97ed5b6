/*
 * Covers the start advert, the product detail page, the message, confirm and snap dialogs, and the
 * share calls. Advert rewrites the link in the test server's adverts.json before starting, so each
 * advert test chooses the link its click follows. Detail pushes a product detail page for an
 * items.json entry over the main page. Sharing is checked through the ShareSDK stub on
 * MixUIManager, whose Shared list records each call's content, platform and method.
 */
using System;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Prinovio.Tests
{
    /// <summary>The start advert, the product detail page, the dialogs and sharing.</summary>
    public class PagesTests : IDisposable
    {
        readonly World world = new World();

        public void Dispose() { world.Dispose(); }

        static ShareSDK Sdk() { return World.Page("MixUIManager").GetComponent<ShareSDK>(); }

        void Advert(string url)
        {
            // Replaces the default link together with its quotes, so an empty url leaves an empty
            // JSON string. The file must be changed before the app starts and reads it.
            string file = Path.Combine(world.DataPath, "server", "adverts.json");
            File.WriteAllText(file, File.ReadAllText(file).Replace("\"/app/detail?id=1\"", "\"" + url + "\""));
            world.StartApp();
            world.StartApp();
            // Returns only once the advert image has loaded.
            World.Until(() => World.Page("StartAdvPage/mAdvImage").GetComponent<RawImage>().texture != null, "the advert image");
        }

        [Fact]
        public void TheAdvertCountsDownAndOpensTheMainPageOnce()
        {
            Advert("/app/detail?id=1");
            Assert.Equal("StartAdvPage", World.TopPage());
            // The countdown label shows the whole seconds left: 4 at first, then 2 after two
            // seconds.
            Assert.Equal("4秒", World.Page("StartAdvPage/mAdvCount").GetComponent<Text>().text);
            EngineLoop.RunFor(2f);
            Assert.Equal("2秒", World.Page("StartAdvPage/mAdvCount").GetComponent<Text>().text);
            World.Until(() => World.TopPage() == "AppViewLoader", "the main page");
            // Thirty more frames after the main page appears check that the countdown's end adds
            // no second AppViewLoader and that the advert page is gone.
            EngineLoop.RunFrames(30);
            Assert.Single(GameObject.Find("Canvas").transform.Cast<Transform>(), t => t.name == "AppViewLoader");
            Assert.Null(World.Page("StartAdvPage"));
        }

        [Fact]
        public void SkippingTheAdvertOpensTheMainPage()
        {
            Advert("/app/detail?id=1");
            World.Do("send StartAdvPage SkipAdv");
            Assert.Equal("AppViewLoader", World.TopPage());
        }

        [Fact]
        public void AClickOnTheAdvertFollowsItsLink()
        {
            Advert("prinovio://WebPage/WebPage?id=1");
            World.Do("send StartAdvPage AdvClick");
            Assert.Null(World.Page("StartAdvPage"));
            Assert.Equal("WebPage", World.TopPage());
            Assert.NotNull(World.Page("AppViewLoader"));
        }

        [Fact]
        public void AnAdvertWithoutALinkStaysOpenWhenClicked()
        {
            // With an empty link, a click leaves the advert on top.
            Advert("");
            World.Do("send StartAdvPage AdvClick");
            Assert.Equal("StartAdvPage", World.TopPage());
        }

        ProductDetailPage Detail(int index)
        {
            world.MainPage();
            // m_ItemInfo is set before PushPage, and two frames then run before the page is
            // returned.
            ProductDetailPage page = MixGoSDKMain.GetOne().NewPage((HeritableEnum.HEnum)MixPageTag.ProductDetailPage) as ProductDetailPage;
            page.m_ItemInfo = world.Item(index);
            MixGoSDKMain.GetOne().PushPage(page);
            EngineLoop.RunFrames(2);
            return page;
        }

        [Fact]
        public void ProductDetailShowsTheItemAndFetchesItsVendor()
        {
            ProductDetailPage page = Detail(1);
            Assert.Empty(EngineLoop.Errors);
            Assert.Equal("Nara Chair", World.Page("ProductDetailPage/NavigationBar/Title").GetComponent<Text>().text);
            World.Until(() => page.GetComponent<UniWebView>().Url != null, "the detail page");
            // The detail URL carries the item id and an empty uid here. The page text must contain
            // the item's title.
            Assert.StartsWith(world.HomeUrl + "/app/detail?id=2&uid=&", page.GetComponent<UniWebView>().Url);
            Assert.Contains("Nara Chair", page.GetComponent<UniWebView>().PageText);
            World.Until(() => world.Server.Requests.Any(r => r.StartsWith("/app/api/vendorinfo?id=2&")), "vendorinfo");

            World.Do("send ProductDetailPage OnShareClick");
            var shared = Assert.Single(Sdk().Shared);
            Assert.Equal("Nara Chair", shared.content.Fields["title"]);
            // The detail page shares with shareType 4 and the item title.
            Assert.Equal(4, shared.content.Fields["shareType"]);

            World.Do("send ProductDetailPage OnPlayClick");
            Assert.Equal("ModelViewerPage", World.TopPage());
            Assert.Equal("2", World.Page("ModelViewerPage").GetComponent<ModelViewerPage>().GetItemInfo().id);
        }

        [Fact]
        public void AStaleSessionOnTheDetailPageLogsOutAndAKickedOneIsTold()
        {
            world.StartApp();
            // Signs in twice, then puts the first login's data back. Opening a detail page with it
            // ends in the kick-out message, and OK leads to the login page.
            LoginData first = World.SignIn();
            World.SignIn();
            CoreConfig.GetOne().UpdateLoginInfo(first);
            Detail(0);
            World.Until(() => World.TopPage() == "MessageDialog", "the kick-out message");
            Assert.Equal(MultiLang.text("login/kickout"), World.Page("MessageDialog/m_Message").GetComponent<Text>().text);
            World.Do("send MessageDialog OKClick");
            Assert.Equal("LoginPage", World.TopPage());

            // A token the server doesn't know leads to the login page.
            CoreConfig.GetOne().UpdateLoginInfo(new LoginData { id = "1", token = "unknown", invite = "000000", belong = "mixgo" });
            Detail(0);
            World.Until(() => World.TopPage() == "LoginPage", "the logout");
        }

        [Fact]
        public void TheDetailFavouriteTogglesThroughTheServerOrAsksForALogin()
        {
            world.StartApp();
            World.SignIn();
            Detail(0);
            // The first wait ends once the favourites list shows item 2. The click then adds item
            // 1, reopening shows it checked, and a second click removes it.
            World.Until(() => CoreConfig.GetOne().IsFavoritedItem("2"), "the favourites");
            World.Do("send ProductDetailPage OnFavoritesClick");
            World.Until(() => CoreConfig.GetOne().IsFavoritedItem("1"), "addfav");
            Detail(0);
            Assert.True(World.Page("ProductDetailPage/NavigationBar/Favorite").GetComponent<CheckButton>().CheckedOn);
            World.Do("send ProductDetailPage OnFavoritesClick");
            World.Until(() => !CoreConfig.GetOne().IsFavoritedItem("1"), "removefav");

            // After logout, the favourite click brings up LoginPage.
            World.Do("send MixUIManager Logout");
            Detail(0);
            World.Do("send ProductDetailPage OnFavoritesClick");
            Assert.Equal("LoginPage", World.TopPage());
        }

        [Fact]
        public void MessageAndConfirmDialogsRunTheirActions()
        {
            world.StartApp();
            int ran = 0;
            // OK runs its action and closes. No closes without running it. Yes runs it and closes.
            // So ran goes 1, 1, 2.
            MessageDialog.Show("Title", "Text", () => ran++);
            Assert.Equal("Text", World.Page("MessageDialog/m_Message").GetComponent<Text>().text);
            World.Do("send MessageDialog OKClick");
            Assert.Equal(1, ran);
            Assert.Null(World.Page("MessageDialog"));

            ConfirmDialog.Show("Title", "Sure?", () => ran++);
            World.Do("send ConfirmDialog NoClick");
            Assert.Equal(1, ran);
            Assert.Null(World.Page("ConfirmDialog"));
            ConfirmDialog.Show("Title", "Sure?", () => ran++);
            World.Do("send ConfirmDialog YesClick");
            Assert.Equal(2, ran);
            Assert.Null(World.Page("ConfirmDialog"));
        }

        [Fact]
        public void TheSnapDialogSharesTheCaptureAndCloses()
        {
            world.StartApp();
            SnapDialog snap = MixGoSDKMain.GetOne().NewPage(PageTag.SnapDialog) as SnapDialog;
            snap.mCapturePath = Path.Combine(world.DataPath, "shot.png");
            MixGoSDKMain.GetOne().PushDialogPage(snap);
            EngineLoop.RunFrames(2);
            // Sharing a snapshot sends its capture path as imagePath with shareType 2.
            World.Do("click SnapDialog/m_ShareBtn");
            var shared = Assert.Single(Sdk().Shared);
            Assert.Equal(snap.mCapturePath, shared.content.Fields["imagePath"]);
            Assert.Equal(2, shared.content.Fields["shareType"]);
            World.Do("click SnapDialog/m_CloseBtn");
            Assert.Null(World.Page("SnapDialog"));
        }

        [Fact]
        public void EachShareTypeBuildsItsContent()
        {
            world.StartApp();
            MixGoSDKMain app = MixGoSDKMain.GetOne();
            // Types 1, 2, 4, 7 and 5, in that order, become Shared[0] to Shared[4].
            foreach (int type in new[] { 1, 2, 4, 7, 5 })
                app.ShowShareDialog("T", "C", "M", "thumb.png", "img.png", "http://u", "site", type);
            var shared = Sdk().Shared;
            Assert.Equal(5, shared.Count);
            // Type 1 sets text and a thumbnail. Type 2 puts the title into WeChat's customized
            // text and has no top-level text. Type 4 sets imageUrl. Type 7 sets appButtonTitle and
            // customizes WeChatMoments with shareType 7. Type 5 keeps shareType 5.
            Assert.Equal("C", shared[0].content.Fields["text"]);
            Assert.Equal("thumb.png", shared[0].content.Fields["thumbImageUrl"]);
            Assert.Equal("T", shared[1].content.Customized[PlatformType.WeChat].Fields["text"]);
            Assert.False(shared[1].content.Fields.ContainsKey("text"));
            Assert.Equal("img.png", shared[2].content.Fields["imageUrl"]);
            Assert.Equal("M", shared[3].content.Fields["appButtonTitle"]);
            Assert.Equal(7, shared[3].content.Customized[PlatformType.WeChatMoments].Fields["shareType"]);
            Assert.Equal(5, shared[4].content.Fields["shareType"]);
            // Every share uses CoreConfig.HomeUrl as siteUrl, not the "site" argument passed in.
            Assert.All(shared, s => Assert.Equal(CoreConfig.HomeUrl, s.content.Fields["siteUrl"]));

            // The names weixin, weixinline, qq and qqzone map to WeChat, WeChatMoments, QQ and
            // QZone, and their records continue from index 5. weixin shares directly through
            // ShareContent, while weixinline opens the content editor.
            app.ShareToAppByName("weixin", "T", "C", "M", "t", "i", "u", "s", 2);
            app.ShareToAppByName("weixinline", "T", "C", "M", "t", "i", "u", "s", 2);
            app.ShareToAppByName("qq", "T", "C", "M", "t", "i", "u", "s", 2);
            app.ShareToAppByName("qqzone", "T", "C", "M", "t", "i", "u", "s", 2);
            Assert.Equal(("ShareContent", (PlatformType?)PlatformType.WeChat), (shared[5].how, shared[5].platform));
            Assert.Equal("T", shared[5].content.Fields["text"]);
            Assert.Equal(("ShowShareContentEditor", (PlatformType?)PlatformType.WeChatMoments), (shared[6].how, shared[6].platform));
            Assert.Equal(PlatformType.QQ, shared[7].platform);
            Assert.Equal("u", shared[7].content.Fields["url"]);
            Assert.Equal(PlatformType.QZone, shared[8].platform);
        }
    }
}
