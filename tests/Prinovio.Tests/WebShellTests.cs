using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Prinovio.Tests
{
    public class WebShellTests : IDisposable
    {
        readonly World world = new World();

        /// <summary>
        /// These values are static and outlive World, so without this reset they would carry into
        /// the next test.
        /// </summary>
        public void Dispose() { world.Dispose(); NativeHandle.PickedPicture = null; AndroidJavaClass.ClearNatives(); }

        static UniWebView Web(string page = "AppViewLoader") { return World.Page(page).GetComponent<UniWebView>(); }

        /// <summary>
        /// Matches the exact script text evaluated in the view, punctuation and quotes included.
        /// </summary>
        static bool Ran(string script, string page = "AppViewLoader") { return Web(page).Scripts.Contains(script); }

        /// <summary>A later launch: the advert, skipped, then the main page with its home page loaded.</summary>
        void MainPage()
        {
            // Starting twice makes this a later launch, which shows the advert; unlike
            // World.MainPage, this version then waits for the web view to be showing.
            world.StartApp();
            world.StartApp();
            World.Until(() => World.TopPage() == "StartAdvPage", "the advert");
            World.Do("send StartAdvPage SkipAdv");
            World.Until(() => Web() != null && Web().IsShowing, "the home page");
        }

        /// <summary>
        /// Base64 output can contain '+', '/' and '=', which would break a query string, so the
        /// result is escaped.
        /// </summary>
        static string Base64(string json) { return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(json))); }

        /// <summary>
        /// Image paths in the item are rewritten to this world's server address.
        /// </summary>
        string ItemJson(int index) { return world.ItemJson(index); }

        [Fact]
        public void TheMainPageLoadsTheHomePageAndSendsTheLocation()
        {
            // The location must be set before the main page starts so the home page receives it;
            // after sending it, the app stops the location device.
            LocationDevice.Set(1.2966, 103.8558, "singapore", "Singapore", "Singapore", "Downtown Core", "Orchard Road", "1 Orchard Road");
            MainPage();
            // The page address carries the home and model URLs as query parameters.
            Assert.StartsWith(world.HomeUrl + "?HomeUrl=" + world.HomeUrl + "&ModelUrl=", Web().Url);
            Assert.Contains("&SDKVersion=100&", Web().Url);
            Assert.Contains("uniwebview://model?json=", Web().PageText);
            Assert.False(World.Page("AppViewLoader/LoadingPanel").activeSelf);
            Assert.True(Ran("window.Home.setCity('Singapore');"));
            Assert.True(Ran("window.Home.setLongitude('103.8558');"));
            Assert.True(Ran("window.Home.setLatitude('1.2966');"));
            Assert.Equal("Singapore", CoreConfig.GetOne().GetCity());
            Assert.False(LocationDevice.Running);
        }

        [Fact]
        public void ModelAndUnitMessagesOpenTheModelViewerWithTheItem()
        {
            MainPage();
            // Both the model and unit messages open the model viewer; in each case the title is
            // read back from the item that was passed in.
            World.Do("open uniwebview://model?json=" + Base64(ItemJson(1)));
            Assert.Equal("ModelViewerPage", World.TopPage());
            Assert.Equal("Nara Chair", World.Page("ModelViewerPage").GetComponent<ModelViewerPage>().GetItemInfo().title);
            World.Do("send ModelViewerPage OnBackClick");
            World.Do("open uniwebview://unit?json=" + Base64(ItemJson(2)));
            Assert.Equal("Luma Lamp", World.Page("ModelViewerPage").GetComponent<ModelViewerPage>().GetItemInfo().title);
        }

        [Fact]
        public void MatchOpensTheDiyPageOrSaysArIsNotSupported()
        {
            MainPage();
            // With the ARCore flag off and the device reported as incapable, "match" only shows a
            // toast through the Android bridge and stays on the shell.
            ARManagerCtrl.isSupportARCore = false;
            GoogleARCore.Session.Availability = GoogleARCore.ApkAvailabilityStatus.UnsupportedDeviceNotCapable;
            World.Do("open uniwebview://match");
            World.Until(() => AndroidJavaClass.calls.Any(c => c.StartsWith("android.widget.Toast.makeText")), "the toast");
            Assert.Contains(AndroidJavaClass.calls, c => c.Contains("This device does not support AR"));
            Assert.Equal("AppViewLoader", World.TopPage());

            // With the same flag but an installed ARCore, "match" opens the DIY page and creates
            // the AR controller.
            GoogleARCore.Session.Availability = GoogleARCore.ApkAvailabilityStatus.SupportedInstalled;
            World.Do("open uniwebview://match");
            World.Until(() => World.TopPage() == "DiyViewerPage", "the DIY page");
            Assert.NotNull(MixGoSDKMain.GetOne()._ARCoreController);
        }

        [Fact]
        public void LoginAndLogoutMessagesSaveAndClearTheSession()
        {
            MainPage();
            World.Do("open uniwebview://login?data=" + Base64("{\"status\":0,\"errcode\":0,\"errmsg\":\"\",\"id\":\"1\",\"photo\":\"\",\"name\":\"demo\",\"invite\":\"000000\",\"email\":\"demo@prinovio.test\",\"belong\":\"mixgo\",\"token\":\"web-token\",\"type\":\"1\"}"));
            Assert.Equal("1", CoreConfig.GetOne().V.UserId);
            Assert.Equal("web-token", CoreConfig.GetOne().V.Token);
            World.Do("open uniwebview://logout");
            // Logout clears the user id at once; the loginout request is sent afterwards and has
            // to be waited for.
            Assert.Equal("", CoreConfig.GetOne().V.UserId);
            World.Until(() => world.Server.Requests.Any(r => r.StartsWith("/app/api/loginout?&id=1")), "loginout");
        }

        [Fact]
        public void ShareMessagesReachTheShareSdk()
        {
            MainPage();
            var sdk = World.Page("MixUIManager").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
            // "weixin" maps to WeChat, and the relative url is prefixed with the home URL to form
            // imageUrl.
            World.Do("open uniwebview://share?type=app&name=weixin&url=%2Fapp%2Fshare");
            var app = Assert.Single(sdk.Shared);
            Assert.Equal(cn.sharesdk.unity3d.PlatformType.WeChat, app.platform);
            Assert.Equal(world.HomeUrl + "/app/share", app.content.Fields["imageUrl"]);

            // A webpage share shows the platform list, with the title and id taken from the base64
            // item.
            World.Do("open uniwebview://share?type=webpage&name=webpage&url=x&data=" + Base64(ItemJson(0)));
            var page = sdk.Shared[1];
            Assert.Equal("ShowPlatformList", page.how);
            Assert.Equal("Oslo Sofa", page.content.Fields["title"]);
            Assert.Equal(4, page.content.Fields["shareType"]);
            Assert.StartsWith(world.HomeUrl + "/app/share?id=1&", (string)page.content.Fields["url"]);
        }

        [Fact]
        public void PhotoUploadsThePickedPicture()
        {
            MainPage();
            World.Do("open uniwebview://login?data=" + Base64("{\"status\":0,\"errcode\":0,\"errmsg\":\"\",\"id\":\"1\",\"photo\":\"\",\"name\":\"demo\",\"invite\":\"000000\",\"email\":\"d@p.test\",\"belong\":\"mixgo\",\"token\":\"stale\",\"type\":\"1\"}"));
            // The picked picture is returned by the native picker; a successful upload calls the
            // page's success callback.
            NativeHandle.PickedPicture = Path.Combine(world.DataPath, "server", "www", "images", "blank.png");
            World.Do("open uniwebview://photo");
            World.Until(() => Ran("window.Account.OnAvatarSuccess();"), "the upload");
            Assert.Contains(world.Server.Requests, r => r.StartsWith("/app/api/updateprofile?p=1&userid=1"));

            // With no picture picked, the page is told the pick was cancelled.
            NativeHandle.PickedPicture = null;
            World.Do("open uniwebview://photo");
            Assert.True(Ran("window.Account.OnAvatarFail('cancel');"));
        }

        [Fact]
        public void ClearLangContactMesetAndTheBackKey()
        {
            MainPage();
            string cache = Path.Combine(world.DataPath, "torvatix", "caches");
            Directory.CreateDirectory(cache);
            // A 3000-byte file in the cache is reported to the page as '3KB'.
            File.WriteAllBytes(Path.Combine(cache, "a.bin"), new byte[3000]);
            World.Do("open uniwebview://meset");
            Assert.True(Ran("window.Meset.setSize('3KB');"));
            CoreConfig.GetOne().AddLoadedModel("model01");
            // Clear deletes the cache folder and forgets the loaded models, then shows a toast in
            // the page.
            World.Do("open uniwebview://clear");
            Assert.False(Directory.Exists(cache));
            Assert.False(CoreConfig.GetOne().IsModelLoaded("model01"));
            Assert.True(Ran("window.APP.ShowToast('数据清除完成!');"));

            World.Do("open uniwebview://lang?name=zh-cn");
            Assert.Equal("zh-cn", CoreConfig.GetOne().GetLangName());
            // Changing the language fetches that language's package from the server.
            World.Until(() => world.Server.Requests.Contains("/app/lang/mixgo/zh-cn.json"), "the language packages");

            World.Do("open uniwebview://contact?phone=6561234567");
            // The phone number is dialled as "tel:+" followed by the digits.
            Assert.Contains("tel:+6561234567", Application.openedUrls);

            // The first press only forwards the back action to the page; a second press soon
            // afterwards requests quit.
            World.Do("send AppViewLoader ReceiveKeyCode 4");
            Assert.True(Ran("window.APP.OnBackClick();"));
            Assert.False(Application.quitRequested);
            World.Do("send AppViewLoader ReceiveKeyCode 4");
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void TheBackKeyCountsAgainAfterTwoSeconds()
        {
            MainPage();
            World.Do("send AppViewLoader ReceiveKeyCode 4");
            // Waiting 2.5 s, longer than the two-second window, makes the next press count as a
            // first press again, so the page gets two back calls and the app does not quit.
            EngineLoop.RunFor(2.5f);
            World.Do("send AppViewLoader ReceiveKeyCode 4");
            Assert.False(Application.quitRequested);
            Assert.Equal(2, Web().Scripts.Count(s => s == "window.APP.OnBackClick();"));
        }
    }
}
