/*
 * Drives the scan viewer through the host's text commands: each test opens the scan page from the
 * home page's "scan" message, shows or hides image targets by name, sends button handlers to the
 * page, and checks the page, the loaded model and the server's request log. World.Do runs one
 * frame after each command, while World.Until keeps running frames until a condition holds or
 * times out. Open and Found are the shared steps, and the order matters: the aim panel must appear
 * (the database is ready) before any target is shown.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Prinovio.Tests
{
    public class ScanViewerTests : IDisposable
    {
        /// <summary>
        /// Target names for the "show" and "hide" commands; Found treats a target as loaded once
        /// the model's GameObject carries the same name.
        /// </summary>
        const string Sofa = "ba889906e1d343b791b8bb6121eee1b9";
        const string Table = "4e76c60e588ba2446b4215d5c06a1915";
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets its own
        /// scene, data folder and server, and Dispose removes them.
        /// </summary>
        readonly World world = new World();

        public void Dispose() { world.Dispose(); }

        /// <summary>
        /// Looked up again on every call, so each assertion reads the page's state at that moment.
        /// </summary>
        static ScanViewerPage Page() { return World.Page("ScanViewerPage").GetComponent<ScanViewerPage>(); }

        /// <summary>
        /// Null until a target's model has loaded; the first test and Found both depend on that.
        /// </summary>
        static GameObject Model() { return Page().GetModel(); }

        /// <summary>The scan page from the home page's "scan" message, its database ready.</summary>
        void Open()
        {
            world.MainPage();
            World.Do("open uniwebview://scan");
            Assert.Equal("ScanViewerPage", World.TopPage());
            // Waiting here matters because the progress bar is replaced by the aim panel only once
            // the database has loaded.
            World.Until(() => Page().mAimPanel.activeSelf, "the aim panel");
        }

        void Found(string target)
        {
            World.Do("show " + target);
            // Both parts are needed: Model can be null, or still the previous target's model,
            // until the new one finishes loading.
            World.Until(() => Model() != null && Model().name == target, "the model of " + target);
        }

        [Fact]
        public void OpeningLoadsTheDatabaseAndAShownTargetLoadsItsModel()
        {
            world.MainPage();
            // Run is called directly instead of through World.Do, so no frame passes before the
            // checks and the progress bar is still visible.
            Assert.Equal("", Host.Commands.Run("open uniwebview://scan"));
            Assert.True(MixGoSDKMain.GetOne().getARCamera().gameObject.activeSelf);
            Assert.True(Page().mProgressBar.gameObject.activeSelf);
            World.Until(() => Page().mAimPanel.activeSelf, "the aim panel");
            Assert.False(Page().mProgressBar.gameObject.activeSelf);
            Assert.True(World.Page("MixUIManager") != null && GameObject.Find("MainObjRoot/Database") != null);
            Assert.True(File.Exists(Path.Combine(world.DataPath, "torvatix", "caches", "databases", "prinovio.dat")));

            // An unknown target must leave Model null, even after five frames.
            World.Do("show unknown-target");
            EngineLoop.RunFrames(5);
            Assert.Null(Model());

            Found(Sofa);
            World.Until(() => World.Page("ScanViewerPage/UIPanel/Title").GetComponent<Text>().text == "Oslo Sofa", "the item");
            // Recognising the sofa records history id "1" and, asynchronously, an addhit request
            // for the same id.
            Assert.Contains(CoreConfig.GetOne().V.m_History, h => h.id == "1");
            World.Until(() => world.Server.Requests.Any(r => r.StartsWith("/app/api/addhit?&hid=1&")), "addhit");
            Assert.True(CoreConfig.GetOne().IsModelLoaded(Sofa));
            Assert.False(Page().getLoader() == null || ((Loader.DownloadDevice)Page().getLoader()).isLost());

            // Hiding marks the loader as lost and deactivates the model, but Model still returns
            // it.
            World.Do("hide " + Sofa);
            Assert.True(((Loader.DownloadDevice)Page().getLoader()).isLost());
            Assert.False(Model().activeSelf);
        }

        [Fact]
        public void SwitchRevertMoreAndTheModelViewer()
        {
            Open();
            Found(Sofa);
            World.Do("send ScanViewerPage OnSwitchClick");
            Assert.True(Page().SelectPanel.activeSelf);
            // The tiles are filled in over several frames; the sofa has three.
            World.Until(() => Page().mTexturePanel.GetComponentsInChildren<TextureCell>().Length == 3, "the material tiles");
            TextureCell.OnCellClick(Page().mTexturePanel.GetComponentsInChildren<TextureCell>().First(c => c.matname == "1.mat"));
            Assert.Equal("walnut", Model().transform.Find("Frame").GetComponent<MeshRenderer>().material.name);

            // A scale of 3 is set so that the revert to Vector3.one can be seen.
            Model().transform.localScale = new Vector3(3, 3, 3);
            World.Do("send ScanViewerPage OnRevertClick");
            Assert.Equal(Vector3.one, Model().transform.localScale);

            // The More button's animation runs over its children; with CheckedOn set, OnMoreClick
            // shrinks this child to zero within 0.6 s.
            Transform button = new GameObject("Share").AddComponent<Button>().transform;
            button.SetParent(Page().m_MoreButton.transform);
            Page().m_MoreButton.CheckedOn = true;
            World.Do("send ScanViewerPage OnMoreClick");
            EngineLoop.RunFor(0.6f);
            Assert.Equal(Vector3.zero, button.localScale);

            // Entering hands the very same model object to the model viewer and hides the scan
            // page; entering back returns it and resets the loader's scale to one.
            GameObject sofa = Model();
            World.Do("send ScanViewerPage OnEnterClick");
            Assert.Equal("ModelViewerPage", World.TopPage());
            Assert.Same(sofa, World.Page("ModelViewerPage").GetComponent<ModelViewerPage>().GetModel());
            Assert.False(Page().gameObject.activeSelf);
            World.Do("send ModelViewerPage OnEnterClick");
            EngineLoop.RunFrames(2);
            Assert.Equal("ScanViewerPage", World.TopPage());
            Assert.Same(sofa, Model());
            Assert.Equal(Vector3.one, Page().getLoader().transform.localScale);
        }

        [Fact]
        public void ScenesSwitchAndAnAnimationPauses()
        {
            Open();
            Found(Table);
            World.Do("send ScanViewerPage OnSwitchClick");
            // Passing true includes inactive tiles, so the scene tile can be found even when it is
            // not visible.
            TextureCell second = Page().mTexturePanel.GetComponentsInChildren<TextureCell>(true).First(c => c.matname == "scene2.mat");
            TextureCell.OnCellClick(second);
            Assert.True(Model().transform.Find("scene2").gameObject.activeSelf);
            Assert.False(Model().transform.Find("scene1").gameObject.activeSelf);

            // A third target whose model carries an Animation; each Switch click toggles the
            // clip's speed between 0 and 1.
            World.Do("hide " + Table);
            Found("ada560a141afd2ac6f693e22d22df6d4");
            Animation lamp = Model().GetComponent<Animation>();
            World.Do("send ScanViewerPage OnSwitchClick");
            Assert.Equal(0f, lamp[lamp.clip.name].speed);
            World.Do("send ScanViewerPage OnSwitchClick");
            Assert.Equal(1f, lamp[lamp.clip.name].speed);
        }

        [Fact]
        public void SnapshotShareFavouriteAndHelp()
        {
            Open();
            Found(Sofa);
            // The share title is taken from the item info, so the snapshot waits until that info
            // has arrived.
            World.Until(() => Page().GetItemInfo() != null, "the item");
            World.Do("send ScanViewerPage OnSnapClick");
            World.Until(() => World.TopPage() == "SnapDialog", "the snapshot");
            EngineLoop.RunFrames(2);
            World.Do("click SnapDialog/m_CloseBtn");

            World.Do("send ScanViewerPage OnShareClick");
            var shared = World.Page("MixUIManager").GetComponent<cn.sharesdk.unity3d.ShareSDK>().Shared.Single();
            Assert.Equal("Oslo Sofa", shared.content.Fields["title"]);
            Assert.Equal(4, shared.content.Fields["shareType"]);

            // Favouriting with no session opens a sign-in message instead.
            World.Do("send ScanViewerPage OnFavoriteClick");
            Assert.Equal("MessageDialog", World.TopPage());
            Assert.Equal(MultiLang.text("xxx/signin"), World.Page("MessageDialog/m_Title").GetComponent<Text>().text);
            World.Do("send MessageDialog OKClick");

            World.Do("send ScanViewerPage OnHelpClick");
            Assert.Equal("WebPage", World.TopPage());
            World.Until(() => World.Page("WebPage").GetComponent<UniWebView>().Url == world.HomeUrl, "the help page");
            MixGoSDKMain.GetOne().PopPage();

            // A session whose token the server rejects makes Favourite log the user out and show
            // LoginPage.
            CoreConfig.GetOne().UpdateLoginInfo(new LoginData { id = "1", token = "unknown", invite = "000000", belong = "mixgo" });
            World.Do("send ScanViewerPage OnFavoriteClick");
            World.Until(() => World.TopPage() == "LoginPage", "the logout");
        }
    }
}
