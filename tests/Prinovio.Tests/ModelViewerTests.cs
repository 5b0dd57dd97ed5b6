/*
 * Drives the model viewer page end to end. Open enters it through the home page's "model" link,
 * which carries an items.json entry as Base64 JSON, then waits until the page has a loaded model.
 * Tests then act through page messages, texture cells, toggles and touches. They check the model's
 * objects and materials, the panels, the requests logged by the test server and the files written
 * under the world's data path. xUnit makes a new instance, and with it a new World, for every
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Prinovio.Tests
{
    public class ModelViewerTests : IDisposable
    {
        readonly World world = new World();

        public void Dispose() { world.Dispose(); }

        static ModelViewerPage Page() { return World.Page("ModelViewerPage").GetComponent<ModelViewerPage>(); }

        /// <summary>
        /// Server path prefix of the first item's model. Requests under its img folder are counted
        /// to see which thumbnails were fetched.
        /// </summary>
        const string Sofa = "/models/ba889906e1d343b791b8bb6121eee1b9";

        static GameObject Model() { return Page().GetModel(); }

        /// <summary>Opens the page from the home page's "model" message for items.json's item.</summary>
        void Open(int index)
        {
            world.MainPage();
            string json = world.ItemJson(index);
            // The JSON is UTF-8 encoded, turned into Base64 and then URL-escaped, because Base64
            // can contain '+', '/' and '=', which would break the query string.
            World.Do("open uniwebview://model?json=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(json))));
            World.Until(() => Model() != null, "the model");
        }

        [Fact]
        public void OpeningThePageDownloadsAndShowsTheModel()
        {
            // Item 0 loads a model with two PickPart parts and hides the progress bar. It sends
            // addhit for hid 1, records the item in history and the diy stats file, and caches the
            // bundle under the models cache folder.
            Open(0);
            Assert.Equal("ba889906e1d343b791b8bb6121eee1b9", Model().name);
            Assert.Equal(2, Model().GetComponentsInChildren<PickPart>().Length);
            Assert.False(World.Page("ModelViewerPage/mProgressBar").activeSelf);
            Assert.Contains(world.Server.Requests, r => r.StartsWith("/app/api/addhit?&hid=1&"));
            Assert.Equal("Oslo Sofa", CoreConfig.GetOne().V.m_History.Single().title);
            Assert.Contains("ba889906e1d343b791b8bb6121eee1b9", File.ReadAllLines(Path.Combine(world.DataPath, "gxg", "uidata", "diystat.dt")));
            Assert.True(File.Exists(Path.Combine(world.DataPath, "torvatix", "caches", "models", "ba889906e1d343b791b8bb6121eee1b9", "model.bundle")));
        }

        [Fact]
        public void PartsShowTheirMaterialsAndAChosenMaterialIsApplied()
        {
            Open(0);
            // The switch message opens the select panel, which lists the parts in model order,
            // Frame then Cushion.
            World.Do("send ModelViewerPage OnSwitchClick");
            Assert.True(World.Page("ModelViewerPage/SelectPanel").activeSelf);
            Transform parts = World.Page("ModelViewerPage/mPartPanel").transform;
            Assert.Equal(new[] { "Frame", "Cushion" }, parts.Cast<Transform>().Select(p => p.GetComponentInChildren<Text>().text));
            Transform tiles = World.Page("ModelViewerPage/mTexturePanel").transform;
            // The first part's three thumbnails load asynchronously and are also written as files
            // in the item's res/img cache.
            World.Until(() => tiles.Cast<Transform>().Count(t => t.GetComponent<RawImage>().texture != null) == 3, "the thumbnails");
            string cache = Path.Combine(world.DataPath, "torvatix", "singar", "ba889906e1d343b791b8bb6121eee1b9", "res", "img");
            Assert.Equal(3, Directory.GetFiles(cache).Length);

            Assert.Equal(3, world.Server.Requests.Count(r => r.StartsWith(Sofa + "/img/")));
            // Selecting Cushion fetches at least two more thumbnails. Switching back to Frame then
            // runs ten frames, and the oak, walnut and white requests must still number three, so
            // Frame's thumbnails are not downloaded again.
            parts.GetChild(1).GetComponent<Toggle>().isOn = true;
            World.Until(() => world.Server.Requests.Count(r => r.StartsWith(Sofa + "/img/")) >= 5, "the cushion thumbnails");
            parts.GetChild(0).GetComponent<Toggle>().isOn = true;
            EngineLoop.RunFrames(10);
            Assert.Equal(3, world.Server.Requests.Count(r => r.StartsWith(Sofa + "/img/oak") || r.StartsWith(Sofa + "/img/walnut") || r.StartsWith(Sofa + "/img/white")));

            // The cell whose matname is "1.mat" carries the walnut material, which OnCellClick
            // puts on the Frame renderer.
            TextureCell walnut = tiles.Cast<Transform>().Select(t => t.GetComponent<TextureCell>()).First(c => c.matname == "1.mat");
            TextureCell.OnCellClick(walnut);
            Assert.Equal("walnut", Model().transform.Find("Frame").GetComponent<MeshRenderer>().material.name);
        }

        [Fact]
        public void ScenesSwitchFromTheirCells()
        {
            // Item 3 is a scene model, and scene1 starts active. Passing true to
            // GetComponentsInChildren also finds inactive cells. Clicking the scene2.mat cell
            // hides scene1 and shows scene2.
            Open(3);
            Assert.True(Model().transform.Find("scene1").gameObject.activeSelf);
            World.Do("send ModelViewerPage OnSwitchClick");
            TextureCell second = World.Page("ModelViewerPage/mTexturePanel").GetComponentsInChildren<TextureCell>(true).First(c => c.matname == "scene2.mat");
            TextureCell.OnCellClick(second);
            Assert.False(Model().transform.Find("scene1").gameObject.activeSelf);
            Assert.True(Model().transform.Find("scene2").gameObject.activeSelf);
        }

        [Fact]
        public void SnapshotShareFavouriteResetAndLight()
        {
            world.StartApp();
            World.SignIn();
            Open(0);
            // The snapshot writes a capture file and shows it at screen width. Share sends the
            // item title through the ShareSDK stub.
            World.Do("send ModelViewerPage OnSnapClick");
            World.Until(() => World.TopPage() == "SnapDialog", "the snapshot dialog");
            SnapDialog snap = World.Page("SnapDialog").GetComponent<SnapDialog>();
            Assert.True(File.Exists(snap.mCapturePath));
            Assert.Equal(Screen.width, snap.GetComponentInChildren<RawImage>().texture.width);
            World.Do("click SnapDialog/m_CloseBtn");

            World.Do("send ModelViewerPage OnShareClick");
            var shared = World.Page("MixUIManager").GetComponent<cn.sharesdk.unity3d.ShareSDK>().Shared.Single();
            Assert.Equal("Oslo Sofa", shared.content.Fields["title"]);

            // Favouriting calls the server until the item is a favourite. Reopening the page shows
            // the button checked, and a second click sends removefav.
            World.Do("send ModelViewerPage OnFavoriteClick");
            World.Until(() => CoreConfig.GetOne().IsFavoritedItem("1"), "addfav");
            Open(0);
            Assert.True(World.Page("ModelViewerPage/m_FavoriteButton").GetComponent<CheckButton>().CheckedOn);
            World.Do("send ModelViewerPage OnFavoriteClick");
            World.Until(() => world.Server.Requests.Any(r => r.StartsWith("/app/api/removefav?id=1&fid=1&")), "removefav");
            // Besides the stale token, CheckedOn is forced on again, as it was before the removal.
            // The next favourite click ends at the login page.
            CoreConfig.GetOne().V.Token = "stale";
            World.Page("ModelViewerPage/m_FavoriteButton").GetComponent<CheckButton>().CheckedOn = true;
            World.Do("send ModelViewerPage OnFavoriteClick");
            World.Until(() => World.TopPage() == "LoginPage", "the logout");
        }

        [Fact]
        public void PinchResetAndTheLightSlider()
        {
            Open(0);
            // Two touches moving apart by 50 pixels each started at 490 and 590, 100 apart. They
            // are now 200 apart, so the scale doubles to 2. OnRevertClick restores 1.
            World.Do("touch Moved 440,960,-50,0 640,960,50,0");
            Assert.Equal(new Vector3(2, 2, 2), Model().transform.localScale);
            World.Do("send ModelViewerPage OnRevertClick");
            Assert.Equal(Vector3.one, Model().transform.localScale);

            Light light = GameObject.Find("GlobalSunlight").GetComponent<Light>();
            // The light is three times the slider value: 0.2 gives 0.6, and after
            // OnLightSeekSlider, 0.5 gives 1.5.
            Assert.Equal(0.6f, light.intensity, 3);
            Slider slider = World.Page("ModelViewerPage").GetComponentInChildren<Slider>(true);
            Assert.Equal(0.2f, slider.value, 3);
            slider.value = 0.5f;
            World.Do("send ModelViewerPage OnLightSeekSlider false");
            Assert.Equal(1.5f, light.intensity, 3);
        }

        [Fact]
        public void EnteringDiyHandsTheModelOverAndBack()
        {
            Open(0);
            GameObject model = Model();
            // Entering DIY hides the viewer and hands the same model object to the DIY page.
            // Popping back reactivates the viewer with that same object, still alive.
            World.Do("send ModelViewerPage OnEnterClick");
            World.Until(() => World.TopPage() == "DiyViewerPage", "the DIY page");
            Assert.False(World.Page("ModelViewerPage").activeSelf);
            Assert.Same(model, World.Page("DiyViewerPage").GetComponent<DIYViewerPage>().GetModel());

            MixGoSDKMain.GetOne().PopPage();
            EngineLoop.RunFrames(2);
            Assert.Equal("ModelViewerPage", World.TopPage());
            Assert.True(World.Page("ModelViewerPage").activeSelf);
            Assert.Same(model, Model());
            Assert.True(model);
        }

        [Fact]
        public void AWebEventOpensTheWebPage()
        {
            Open(0);
            // An Open_WebPage event carrying a URL and a title pushes WebPage, which then loads
            // that URL.
            Page().OnEvent(EventTag.Open_WebPage, new StringArrParam(new System.Collections.Generic.List<string> { world.HomeUrl + "/app/detail?id=1", "Oslo Sofa" }));
            Assert.Equal("WebPage", World.TopPage());
            World.Until(() => World.Page("WebPage").GetComponent<UniWebView>().Url == world.HomeUrl + "/app/detail?id=1", "the web page");
        }

        [Fact]
        public void ByNameMaterialsSkipAPartWithoutAList()
        {
            Open(0);
            // Loads a second model through the page's loader by its image id. A type 601 cell for
            // part_1 then puts the green material on Side/Panel, found by name.
            Page().SetItemInfo(new ItemInfo { id = "", image_id = "0271199230246d5e4655ef3875c4aa87", title = "Panels" });
            Loader.DownloadBase loader = (Loader.DownloadBase)Page().getLoader();
            loader.LoadTarget("0271199230246d5e4655ef3875c4aa87");
            World.Until(() => Model() != null && Model().name == "0271199230246d5e4655ef3875c4aa87", "0271199230246d5e4655ef3875c4aa87");
            TextureCell cell = new GameObject("cell").AddComponent<TextureCell>();
            cell.type = 601;
            cell.partname = "part_1";
            cell.matname = "green.mat";
            TextureCell.OnCellClick(cell);
            Assert.Equal("green", Model().transform.Find("Side/Panel").GetComponent<MeshRenderer>().material.name);
        }
    }
}
