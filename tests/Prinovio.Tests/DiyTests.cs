/*
 * xUnit tests for the AR side of the DIY page: finding the ground plane, then downloading,
 * placing, selecting, editing and touching models. Open reaches the page and, unless told not to,
 * reports a detected plane through the static Frame.DetectedPlane and waits for the main panel.
 * Place sends a catalogue cell's click for an item. The first click for an item downloads the
 * model, and a later click loads it onto the plane. Models are looked up in the page's loader by
 * their model ids (Sofa, Table and others), and copies take the suffix "_1". Because
 * Frame.DetectedPlane is static, Dispose clears it so the next test starts with no plane.
 */
using System;
using System.IO;
using System.Linq;
using GoogleARCore;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Prinovio.Tests
{
    public class DiyTests : IDisposable
    {
        /// <summary>
        /// Model ids of the items at index 0 and index 3, which are the loader's keys for those
        /// models.
        /// </summary>
        const string Sofa = "ba889906e1d343b791b8bb6121eee1b9";
        const string Table = "4e76c60e588ba2446b4215d5c06a1915";
        readonly World world = new World();

        public void Dispose() { Frame.DetectedPlane = null; world.Dispose(); }

        static DIYViewerPage Page() { return World.Page("DiyViewerPage").GetComponent<DIYViewerPage>(); }

        /// <summary>
        /// The page's loader, cast to the download-capable type so the tests can check downloads,
        /// targets and load counts.
        /// </summary>
        static Loader.DownloadUser Loader() { return (Loader.DownloadUser)Page().getLoader(); }

        /// <summary>
        /// Every placed model is expected to sit at this pose's position.
        /// </summary>
        static Pose Plane = new Pose(new Vector3(0, -1, 2), Quaternion.identity);

        /// <summary>The DIY page from the home page's "match" message, on a device with ARCore, plane found.</summary>
        void Open(bool findPlane = true)
        {
            world.MainPage();
            Session.Availability = ApkAvailabilityStatus.SupportedInstalled;
            World.Do("open uniwebview://match");
            World.Until(() => World.TopPage() == "DiyViewerPage", "the DIY page");
            if (!findPlane) return;
            Frame.DetectedPlane = Plane;
            World.Until(() => Page().mMainPanel.activeSelf, "the plane");
            EngineLoop.RunFor(2.1f); // the AR camera looks for the plane once more 2 s after it starts
        }

        ItemInfo Item(int index) { return world.Item(index); }

        /// <summary>A click on a catalogue cell's item, as FavoriteCell raises it.</summary>
        FavoriteCell Place(ItemInfo item)
        {
            // A fresh copy of the page's cell prefab is made for each click, so repeated clicks do
            // not share a cell's download state.
            FavoriteCell cell = UnityEngine.Object.Instantiate(Page().mFavoriteCell);
            FavoriteCell.OnItemClick(cell, item, 0);
            return cell;
        }

        [Fact]
        public void ThePlaneIsFoundConfirmedRescannedAndReused()
        {
            Open(false);
            Assert.True(Page().mDetectPanel.activeSelf);
            Frame.DetectedPlane = Plane;
            World.Until(() => Page().mMainPanel.activeSelf, "the plane");
            Assert.False(Page().mDetectPanel.activeSelf);
            // The ground object is moved to the detected plane's position.
            Assert.Equal(Plane.position, GameObject.Find("GroundPlane").transform.localPosition);

            Place(Item(0));
            World.Until(() => Loader().isDownloaded(Sofa), "the download");
            Place(Item(0));
            World.Until(() => Loader().getTarget(Sofa) != null, "the sofa");
            // Deleting the surface hides placed models and shows detection again. Using the last
            // surface shows them again at the plane.
            World.Do("send DiyViewerPage OnDeleteSurface");
            Assert.False(Loader().getTarget(Sofa).activeSelf);
            Assert.True(Page().getDetect_DetectUI().gameObject.activeSelf);
            World.Do("send DiyViewerPage OnUseLastSurface");
            Assert.True(Loader().getTarget(Sofa).activeSelf);
            Assert.Equal(Plane.position, Loader().getTarget(Sofa).transform.position);

            // Resetting the ground removes the model from the loader and returns to the detection
            // panel.
            World.Do("send DiyViewerPage OnResetGround");
            Assert.Null(Loader().getTarget(Sofa));
            Assert.True(Page().mDetectPanel.activeSelf);

            // A LOST plane event from the AR controller shows the fail-lost warning.
            MixGoSDKMain.GetOne()._ARCoreController.OnFindEvent(UnityARPlaneEventType.LOST, null);
            Assert.Equal("MessageDialog", World.TopPage());
            Assert.Equal(MultiLang.text("warning/fail-lost"), World.Page("MessageDialog/m_Message").GetComponent<Text>().text);
        }

        [Fact]
        public void PlacingFromTheCatalogueDownloadsLoadsAndReaims()
        {
            Open();
            ItemInfo sofa = Item(0);
            FavoriteCell cell = Place(sofa);
            // One click counts a view, records the item in history and sends addhit in the
            // background.
            Assert.Equal("11", sofa.view_count);
            Assert.Contains(CoreConfig.GetOne().V.m_History, h => h.id == "1");
            World.Until(() => world.Server.Requests.Any(r => r.StartsWith("/app/api/addhit?&hid=1&")), "addhit");
            World.Until(() => Loader().isDownloaded(Sofa), "the download");
            Assert.Null(Loader().getTarget(Sofa));
            // A model that is only downloaded has a load count of zero and no object in the scene.
            Assert.Equal(0, Loader().getLoadedItems()[Sofa]);

            Place(sofa);
            World.Until(() => Loader().getTarget(Sofa) != null, "the sofa");
            Assert.Equal(Plane.position, Loader().getTarget(Sofa).transform.position);
            Assert.True(CoreConfig.GetOne().IsModelLoaded(Sofa));

            ItemInfo missing = Item(1);
            missing.image_id = "00000000000000000000000000000000";
            // Each of the four clicks on the item with the replaced image id gets its own cell and
            // waits for that cell's download error.
            for (int i = 0; i < 4; i++)
            {
                Transform failed = Place(missing).getCellRoot(0).Find("DownloadBar/Error");
                World.Until(() => failed.gameObject.activeSelf, "a failed download");
            }
            // Moving the model away and clicking it again sends it back to the plane. The failed
            // downloads left no objects, so the loader still holds a single child.
            Loader().getTarget(Sofa).transform.position = Vector3.one;
            Place(sofa);
            EngineLoop.RunFrames(5);
            Assert.Equal(Plane.position, Loader().getTarget(Sofa).transform.position);
            Assert.Single(Loader().transform.Cast<Transform>());
        }

        /// <summary>
        /// Opens the page, downloads the item with the first click and loads it with the second,
        /// then selects the model as a click would.
        /// </summary>
        void PlaceAndSelect(int index, string id)
        {
            Open();
            Place(Item(index));
            World.Until(() => Loader().isDownloaded(id), "the download");
            Place(Item(index));
            World.Until(() => Loader().getTarget(id) != null, "the model");
            Page().OnSelectObject(Loader().getTarget(id).transform, ClickType.CLICK);
        }

        [Fact]
        public void ASelectedModelShowsItsDetailsAndSwitchesMaterials()
        {
            PlaceAndSelect(0, Sofa);
            Assert.Equal("Oslo Sofa", Page().getSelect_ObjName().GetComponent<Text>().text);
            Assert.Equal("Nordhaus", Page().getSelect_ObjCategory().GetComponent<Text>().text);
            World.Until(() => Page().getSelect_ObjImage().GetComponentInChildren<RawImage>().texture != null, "the thumbnail");
            Transform tiles = Page().mTexturePanel.transform;
            // Counts only direct children of the panel that carry a TextureCell; the model is
            // expected to have three materials.
            World.Until(() => tiles.Cast<Transform>().Count(t => t.GetComponent<TextureCell>() != null) == 3, "the material tiles");
            TextureCell white = tiles.GetComponentsInChildren<TextureCell>().First(c => c.matname == "2.mat");
            // Choosing the "2.mat" tile puts the white material on the model's Frame renderer.
            TextureCell.OnCellClick(white);
            Assert.Equal("white", Loader().getTarget(Sofa).transform.Find("Frame").GetComponent<MeshRenderer>().material.name);
        }

        [Fact]
        public void SceneCellsSwitchTheSelectedModel()
        {
            PlaceAndSelect(3, Table);
            TextureCell second = Page().mTexturePanel.GetComponentsInChildren<TextureCell>(true).First(c => c.matname == "scene2.mat");
            // Scene tiles switch which child scene object is active instead of changing materials.
            TextureCell.OnCellClick(second);
            Assert.True(Loader().getTarget(Table).transform.Find("scene2").gameObject.activeSelf);
            Assert.False(Loader().getTarget(Table).transform.Find("scene1").gameObject.activeSelf);
        }

        [Fact]
        public void ASelectedModelIsCopiedTurnedMirroredAndDeleted()
        {
            PlaceAndSelect(0, Sofa);
            World.Do("send DiyViewerPage OnCopy");
            // The copy is registered under the id plus "_1", and the load count of the model
            // becomes 2.
            GameObject copy = Loader().getTarget(Sofa + "_1");
            Assert.NotNull(copy);
            Assert.Equal(2, Loader().getLoadedItems()[Sofa]);

            Page().OnSelectObject(copy.transform, ClickType.CLICK);
            World.Do("send DiyViewerPage OnRotateClick");
            // One rotate step turns the model by 45 degrees about y, and the mirror command makes
            // x scale -1. On3DView puts a moved model back on the plane.
            Assert.Equal(45f, copy.transform.localEulerAngles.y, 1);
            World.Do("send DiyViewerPage OnFangZhuang");
            Assert.Equal(-1f, copy.transform.localScale.x, 3);
            copy.transform.position = Vector3.one;
            World.Do("send DiyViewerPage On3DView");
            Assert.Equal(Plane.position, copy.transform.position);

            World.Do("send DiyViewerPage OnDelete");
            World.Do("send ConfirmDialog YesClick");
            // Deleting the selected copy removes only the copy and leaves the original.
            Assert.Null(Loader().getTarget(Sofa + "_1"));
            Assert.NotNull(Loader().getTarget(Sofa));
        }

        [Fact]
        public void TheOriginalModelCannotBeDeleted()
        {
            world.MainPage();
            // The model page is opened from a link whose json parameter carries the item's JSON as
            // UTF-8, Base64-encoded and then URL-escaped.
            World.Do("open uniwebview://model?json=" + Uri.EscapeDataString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(world.ItemJson(0)))));
            World.Until(() => World.Page("ModelViewerPage").GetComponent<ModelViewerPage>().GetModel() != null, "the model");
            World.Do("send ModelViewerPage OnEnterClick");
            World.Until(() => World.TopPage() == "DiyViewerPage", "the DIY page");
            Page().OnSelectObject(Loader().getTarget(Sofa).transform, ClickType.CLICK);
            World.Do("send DiyViewerPage OnDelete");
            // A model brought over from the model page cannot be deleted, and trying it shows the
            // warning instead.
            Assert.Equal("MessageDialog", World.TopPage());
            Assert.Equal(MultiLang.text("warning/orial-obj"), World.Page("MessageDialog/m_Message").GetComponent<Text>().text);
        }

        [Fact]
        public void TheSelectedModelsFavouriteInfoImageAndList()
        {
            world.StartApp();
            World.SignIn();
            PlaceAndSelect(0, Sofa);
            World.Do("send DiyViewerPage OnFavorite");
            World.Until(() => CoreConfig.GetOne().IsFavoritedItem("1"), "addfav");

            World.Do("send DiyViewerPage OnInfo");
            Assert.Equal("WebPage", World.TopPage());
            // The Url stays null until the web view has loaded, so the null-conditional call
            // together with == true keeps polling instead of throwing.
            World.Until(() => World.Page("WebPage").GetComponent<UniWebView>().Url?.StartsWith(world.HomeUrl + "/app/detail?id=1&") == true, "the detail page");
            MixGoSDKMain.GetOne().PopPage();

            World.Do("send DiyViewerPage OnImageClick");
            Assert.Equal("ProductDetailPage", World.TopPage());
            Assert.Equal("Oslo Sofa", World.Page("ProductDetailPage/NavigationBar/Title").GetComponent<Text>().text);
            MixGoSDKMain.GetOne().PopPage();

            World.Do("send DiyViewerPage OnAddListClick");
            Assert.Equal("Oslo Sofa", Page().ProductList.Single().title);

            // With the token replaced and the button already checked, the favourite request brings
            // up the not-login message.
            CoreConfig.GetOne().V.Token = "stale";
            World.Page("DiyViewerPage").GetComponent<DIYViewerPage>().getSelect_FavoriteBtn().GetComponent<CheckButton>().CheckedOn = true;
            World.Do("send DiyViewerPage OnFavorite");
            World.Until(() => World.TopPage() == "MessageDialog", "the not-login message");
            Assert.Equal(MultiLang.text("me/not-login"), World.Page("MessageDialog/m_Title").GetComponent<Text>().text);
        }

        [Fact]
        public void SlidersSnapshotRecordingGuideAndBack()
        {
            PlaceAndSelect(0, Sofa);
            Slider height = Page().getMain_HeightPanel().GetComponentInChildren<Slider>(true);
            height.value = 0.2f;
            World.Do("send DiyViewerPage OnGroundSeekSlider");
            // A height slider value of 0.2 lifts the model to the plane's y plus 1, that is -1 + 1
            // = 0.
            Assert.Equal(Plane.position.y + 1f, Loader().getTarget(Sofa).transform.position.y, 2);
            Slider light = Page().getMain_LightPanel().GetComponentInChildren<Slider>(true);
            light.value = 0.5f;
            World.Do("send DiyViewerPage OnLightSeekSlider false");
            // A light slider value of 0.5 gives the sun an intensity of 1.5.
            Assert.Equal(1.5f, GameObject.Find("GlobalSunlight").GetComponent<Light>().intensity, 3);

            World.Do("send DiyViewerPage OnSnapClick");
            World.Until(() => World.TopPage() == "SnapDialog", "the snapshot");
            // Two frames are run before checking that the main panel is hidden while the snapshot
            // dialog is open. Closing the dialog shows the main panel again and keeps the poster
            // panel hidden.
            EngineLoop.RunFrames(2);
            Assert.False(Page().mMainPanel.activeSelf);
            World.Do("click SnapDialog/m_CloseBtn");
            Assert.True(Page().mMainPanel.activeSelf);
            Assert.False(Page().mPosterPanel.gameObject.activeSelf);

            World.Do("send DiyViewerPage OnStartRecord");
            Assert.True(Everyplay.IsRecording());
            World.Do("send DiyViewerPage OnStopClick");
            Assert.False(Everyplay.IsRecording());
            World.Do("send DiyViewerPage OnShare");
            // Share sends the recorded file's path to the recorder.
            Assert.Contains("share " + Everyplay.GetFilepath(), Everyplay.Requests);

            World.Do("send DiyViewerPage OnCloseGuidePanel");
            // Closing the guide panel sets guide flag 2 to 0.
            Assert.Equal(0, CoreConfig.GetOne().GetTeacherFlag(2));

            World.Do("key Escape");
            World.Until(() => World.TopPage() == "AppViewLoader", "the main page");
            // Escape leaves the DIY page for the main page and puts the screen back in portrait.
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        }
    
        /// <summary>One frame of one finger at the point, through the host's touch command.</summary>
        static void Touch(TouchPhase phase, Vector2 at)
        {
            // The invariant culture keeps the decimal point and the comma separator the same on
            // every locale.
            World.Do(FormattableString.Invariant($"touch {phase} {at.x},{at.y}"));
        }

        [Fact]
        public void TouchesPickDragAndTurnAPlacedModelWithoutScalingIt()
        {
            PlaceAndSelect(0, Sofa);
            // The selection is closed first, so the touch has to select the model again by hitting
            // it on screen.
            Page().OnCloseSelect();
            GameObject sofa = Loader().getTarget(Sofa);
            Camera camera = MixGoSDKMain.GetOne().getARCamera();
            Vector2 at = camera.WorldToScreenPoint(sofa.transform.position);
            Touch(TouchPhase.Began, at);
            Assert.True(Page().mSelectPanel.activeSelf);
            Assert.Equal("Oslo Sofa", Page().getSelect_ObjName().GetComponent<Text>().text);

            Vector2 right = camera.WorldToScreenPoint(sofa.transform.position + Vector3.right);
            Touch(TouchPhase.Moved, right);
            // Dragging one finger to the screen point of the model's position plus one unit along
            // x moves the model one unit along x.
            Assert.Equal(Plane.position.x + 1f, sofa.transform.position.x, 2);

            // A two-finger move turns the model to 45 degrees. The next two-finger move must leave
            // the scale at one, and only the mirror command changes it.
            World.Do("touch Moved 100,100,0,0 200,100,29.3,-70.7");
            Assert.Equal(45f, sofa.transform.eulerAngles.y, 1);
            World.Do("touch Moved 440,960,-50,0 640,960,50,0");
            Assert.Equal(Vector3.one, sofa.transform.localScale);
            World.Do("send DiyViewerPage OnFangZhuang");
            Assert.Equal(new Vector3(-1, 1, 1), sofa.transform.localScale);

            // A touch away from the model keeps it as the selected target.
            Touch(TouchPhase.Began, new Vector2(5, 5));
            Assert.Same(sofa, Loader().getSelectTarget());
        }

        [Fact]
        public void AModelWithoutPartsOrScenesShowsTheTip()
        {
            Open();
            // The model panel is hidden first, so the test can check that selecting the lamp,
            // which has no parts or scenes, shows the tips and keeps that panel hidden.
            Page().getSelect_ModelPanel().gameObject.SetActive(false);
            Place(Item(2));
            World.Until(() => Loader().isDownloaded("ada560a141afd2ac6f693e22d22df6d4"), "the download");
            Place(Item(2));
            World.Until(() => Loader().getTarget("ada560a141afd2ac6f693e22d22df6d4") != null, "the lamp");
            Page().OnSelectObject(Loader().getTarget("ada560a141afd2ac6f693e22d22df6d4").transform, ClickType.CLICK);
            Assert.True(Page().transform.Find("Portrait/UIPanel/SelectPanel/FunPanel/Tips").gameObject.activeSelf);
            Assert.False(Page().getSelect_ModelPanel().gameObject.activeSelf);
        }

        [Fact]
        public void TheFavouritesListSurvivesANetworkError()
        {
            world.MainPage();
            // The server is stopped before the DIY page opens. Twenty frames then run, and the
            // engine must have logged no errors.
            world.Server.Stop();
            Session.Availability = ApkAvailabilityStatus.SupportedInstalled;
            World.Do("open uniwebview://match");
            World.Until(() => World.TopPage() == "DiyViewerPage", "the DIY page");
            EngineLoop.RunFrames(20);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
