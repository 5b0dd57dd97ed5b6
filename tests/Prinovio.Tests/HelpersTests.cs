/*
 * Exercises the app's helpers, native bridges and scene scripts against the engine, network server
 * and device plugins simulated by World. Each test gets a fresh World. Dispose clears the ARKit
 * stub's static detected plane before disposing the world, because the ARKit and touch tests both
 * set that static and it would otherwise leak into later tests. Time moves only through EngineLoop
 * frames. Coroutine results are awaited with World.Until on a local that the callback writes, so
 * each assert runs only after its callback has fired. App starts the application for tests that
 * need the manager, the config singletons or a page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Range = UnityEngine.SocialPlatforms.Range;
using UnityEngine.UI;
using UnityEngine.XR.iOS;
using Utils;
using Prinovio;
using Xunit;

namespace Prinovio.Tests
{
    /// <summary>The helpers, native bridges and scene scripts.</summary>
    public class HelpersTests : IDisposable
    {
        /// <summary>
        /// Model id used as the folder name under /models/ on the test server. It is also the name
        /// of the loaded model object.
        /// </summary>
        const string Sofa = "ba889906e1d343b791b8bb6121eee1b9";
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so this field gives each test
        /// its own world.
        /// </summary>
        readonly World world = new World();

        public void Dispose() { UnityARSessionNativeInterface.DetectedPlane = null; world.Dispose(); }

        /// <summary>
        /// Starts the app twice and returns the manager from the second start. Some callers use
        /// only the singletons that starting sets up.
        /// </summary>
        MixUIManager App()
        {
            world.StartApp();
            return world.StartApp();
        }

        [Fact]
        public void ServerManagerSendsAndDownloads()
        {
            MixUIManager app = App();
            string text = null;
            // With only a text callback, SendServer hands back the response body as a string. The
            // version field is then read through LitJson.
            app.StartCoroutine(ServerManager.SendServer(world.HomeUrl + "/app/api/version?v=1", t => text = t));
            World.Until(() => text != null, "the text");
            Assert.Equal("60", (string)JsonMapper.ToObject(text)["data"]["version"]);

            byte[] image = null;
            // SendType.IMAGE delivers raw bytes instead of text. 0x89 is the first byte of the PNG
            // signature, so this shows the file's bytes arrived unchanged.
            app.StartCoroutine(ServerManager.SendServer(world.HomeUrl + "/images/x.png", null, SendType.IMAGE, b => image = b));
            World.Until(() => image != null, "the image");
            Assert.Equal(0x89, image[0]);

            text = null;
            // A path the server lacks doesn't throw. The callback receives the literal string
            // "error", which callers must test for.
            app.StartCoroutine(ServerManager.SendServer(world.HomeUrl + "/missing", t => text = t));
            World.Until(() => text != null, "the error");
            Assert.Equal("error", text);

            bool posted = false;
            WWWForm form = new WWWForm();
            form.AddField("name", "demo");
            // Only the success callback is awaited, so the post's response body is not checked
            // here.
            app.StartCoroutine(ServerManager.SendPost(world.HomeUrl + "/app/api/funcdot?type=1&lid=1&path=post&time=0&uid=0", "name", form, () => posted = true, null));
            World.Until(() => posted, "the post");

            bool saved = false;
            // The downloaded file ends up under ConfigInfo.FilePath with its own file name.
            app.StartCoroutine(ServerManager.DownloadFile(world.HomeUrl + "/models/" + Sofa + "/config.json", true, null, l => saved = true));
            World.Until(() => saved, "the file");
            Assert.True(File.Exists(ConfigInfo.FilePath + "/config.json"));

            List<GameObject> models = null;
            var progress = new List<float>();
            // Progress is reported through progress.Add and ends at 100. The bundle is stored in a
            // subfolder named by the second argument ("1"). The result list holds one object named
            // after the model id.
            app.StartCoroutine(ServerManager.DownloadModel(world.HomeUrl + "/models/" + Sofa + "/model.bundle", "1", true, progress.Add, l => models = l));
            World.Until(() => models != null, "the model");
            Assert.Equal(Sofa, models.Single().name);
            Assert.Equal(100f, progress.Last());
            Assert.True(File.Exists(ConfigInfo.FilePath + "/1/model.bundle"));

            string failed = null;
            // A missing file calls the error callback with "download error" and leaves no file
            // behind. Had the success callback run, failed would read "saved" and the assert would
            // fail.
            app.StartCoroutine(ServerManager.DownloadFile(world.HomeUrl + "/models/missing.json", true, null, l => failed = "saved", e => failed = e));
            World.Until(() => failed != null, "the missing file");
            Assert.Equal("download error", failed);
            Assert.False(File.Exists(ConfigInfo.FilePath + "/missing.json"));
            failed = null;
            // DownloadModel reports a missing bundle the same way. It uses folder "2" so it cannot
            // collide with the earlier download.
            app.StartCoroutine(ServerManager.DownloadModel(world.HomeUrl + "/models/missing.bundle", "2", true, null, l => failed = "loaded", e => failed = e));
            World.Until(() => failed != null, "the missing model");
            Assert.Equal("download error", failed);
        }

        [Fact]
        public void ATimeoutOperationEndsAfterItsTime()
        {
            // Wraps an operation that never completes, with a limit of 20. The first MoveNext
            // keeps waiting. After a 40 ms sleep, twice the limit, the next MoveNext ends the
            // enumeration and sets IsTimeout.
            var op = new TimeoutAsyncOperation(new AsyncOperation(), 20);
            Assert.True(op.MoveNext());
            System.Threading.Thread.Sleep(40);
            Assert.False(op.MoveNext());
            Assert.True(op.IsTimeout);
        }

        [Fact]
        public void LeanJsonReadsValuesObjectsAndArrays()
        {
            // Covers each accessor kind on one document: string, int, float, bool, a nested object
            // and an array of objects.
            var json = new LeanJSON("{\"name\":\"sofa\",\"count\":3,\"price\":1.5,\"on\":true,\"size\":{\"w\":2},\"tags\":[{\"t\":\"a\"},{\"t\":\"b\"}]}");
            Assert.Equal("sofa", json.String("name"));
            Assert.Equal(3, json.Int("count"));
            Assert.Equal(1.5f, json.Float("price"));
            Assert.True(json.Bool("on"));
            Assert.Equal(2, json.Object("size").Int("w"));
            Assert.Equal(new[] { "a", "b" }, json.Array("tags").Select(t => t.String("t")));
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so culture-sensitive parsing would
            // misread "1.5". Float and Double must still give 1.5, which means LeanJSON parses
            // independently of the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5f, json.Float("price"));
                Assert.Equal(1.5, json.Double("price"));
            }
            finally
            {
                // Restoring the culture in finally keeps the German setting from reaching later
                // tests on the same thread, even when an assert fails.
                CultureInfo.CurrentCulture = culture;
            }
            // Escaped quotes and a comma inside a string value must not end the field early. The
            // count that follows must still read 3.
            json = new LeanJSON("{\"name\":\"the \\\"big\\\" sofa, grey\",\"count\":3}");
            Assert.Equal(3, json.Int("count"));
            // String returns the value with its backslash escapes still in place; they are not
            // unescaped.
            Assert.Equal("the \\\"big\\\" sofa, grey", json.String("name"));
        }

        [Fact]
        public void AVectorRoundTripsThroughBytesAndARangeKnowsItsEnd()
        {
            // Converts implicitly to SerializableVector4, then to bytes and back. The w component
            // shows the fourth value survives the round trip.
            SerializableVector4 v = new Vector4(1, 2, 3, 4);
            Vector4 back = v.SerializeToByteArray().Deserialize<SerializableVector4>();
            Assert.Equal(4f, back.w);
            // Range takes a start and a count, so Range(3, 4) covers 3, 4, 5 and 6. Last is
            // therefore 6, and 7 is outside. A count of 0 has no last element and throws
            // InvalidOperationException.
            Range range = new Range(3, 4);
            Assert.Equal(6, range.Last());
            Assert.True(range.Contains(6));
            Assert.False(range.Contains(7));
            Assert.Throws<InvalidOperationException>(() => new Range(3, 0).Last());
        }

        [Fact]
        public void StartAndConfigParametersParse()
        {
            // The param object is items.json's first item, read into the start data as an item
            // with its title.
            var start = new StartParamData(JsonMapper.ToObject("{\"status\":0,\"errcode\":0,\"errmsg\":\"\",\"type\":\"3d\",\"param\":" + world.ItemJson(0) + "}"));
            Assert.Equal("3d", start.type);
            Assert.Equal("Oslo Sofa", start.param.title);
            // A status-0 response fills every field from data. Three fields are sampled here,
            // including the single language package.
            var config = new ConfigParamData(JsonMapper.ToObject("{\"status\":0,\"errcode\":0,\"errmsg\":\"\",\"data\":{\"isDebug\":false,\"isDllDebug\":false,\"isLangDebug\":false,\"DebugLevel\":2,\"APIVersion\":4,\"ModelVersion\":3,\"ModelAPIVersion\":4,\"Config_Magic\":\"M\",\"Home_Url\":\"h\",\"Model_Url\":\"m\",\"Version\":\"61\",\"Project\":\"p\",\"Site\":\"s\",\"Company\":\"c\",\"UserDir\":\"u\",\"OpenedTags\":[\"a\"],\"LangPackages\":[\"sdk\"]}}"));
            Assert.Equal(("M", 4, "sdk"), (config.Config_Magic, config.APIVersion, config.LangPackages.Single()));
            // A failed response without data leaves Config_Magic at its built-in default.
            var failed = new ConfigParamData(JsonMapper.ToObject("{\"status\":1,\"errcode\":1,\"errmsg\":\"\"}"));
            Assert.Equal("SINGMR_20170417_1", failed.Config_Magic);
        }

        [Fact]
        public void NativeBridgesLocationScanPermissionsAndStatusBar()
        {
            MixUIManager app = App();
            // After start, the permission stub reports four granted permissions, and camera is one
            // of them.
            Assert.Equal(4, PermissionDevice.Granted.Count);
            Assert.True(AndroidPermissionManager.CheckSelfPermission(AndroidPermission.CAMERA));

            LocationAPI location = app.getLocationAPI();
            bool? located = null;
            location.OnLocatedDone = ok => located = ok;
            // A "failed" callback string reports false to OnLocatedDone.
            location.OnLocationCallBack("failed");
            Assert.False(located);
            // Sets what the device stub will return. StartLocation then reports success before it
            // returns, copies the district and longitude into CoreConfig, and stops the device
            // again.
            LocationDevice.Set(31.2, 121.5, "china", "Shanghai", "Shanghai", "Xuhui", "Hengshan Road", "1 Hengshan Road");
            location.StartLocation();
            Assert.True(located);
            Assert.Equal("Xuhui", CoreConfig.GetOne().GetDistrict());
            Assert.Equal(121.5, CoreConfig.GetOne().V.Longitude);
            Assert.False(LocationDevice.Running);

            string scanned = null;
            app.getScanCodeAPI().onScanDone = code => scanned = code;
            // The manager's OnScanQRCodeCallback passes the code both to onScanDone and to
            // CoreConfig.
            app.SendMessage("OnScanQRCodeCallback", "PRN-001");
            Assert.Equal("PRN-001", scanned);
            Assert.Equal("PRN-001", CoreConfig.GetOne().V.ScanCode);

            // Skipping the advert opens AppViewLoader, the page that carries the AppStatusBar.
            World.Do("send StartAdvPage SkipAdv");
            AppStatusBar bar = World.Page("AppViewLoader").GetComponent<AppStatusBar>();
            // With statusBar on, Start leaves the Android bar visible and undimmed. Hide then sets
            // its state to Hidden.
            bar.statusBar = true;
            bar.Start();
            Assert.Equal((false, AndroidStatusBar.States.Visible), (AndroidStatusBar.dimmed, AndroidStatusBar.statusBarState));
            bar.Hide();
            Assert.Equal(AndroidStatusBar.States.Hidden, AndroidStatusBar.statusBarState);
        }

        [Fact]
        public void ArKitSessionFindsAPlane()
        {
            App();
            // The AR camera is activated before the session component is created and started.
            MixGoSDKMain.GetOne().getARCamera().gameObject.SetActive(true);
            var session = new GameObject("ARKit").AddComponent<ARSessionController>();
            session.groundPlane = new GameObject("Ground");
            UnityARPlaneEventType found = UnityARPlaneEventType.NONE;
            session.OnFindEvent = (type, ground) => found = type;
            // Two frames run before StartUp. StartUp turns on horizontal plane detection, and with
            // no plane reported yet, no event fires.
            EngineLoop.RunFrames(2);
            session.StartUp();
            Assert.Equal(UnityARPlaneDetection.Horizontal, UnityARSessionNativeInterface.GetARSessionNativeInterface().config.planeDetection);
            Assert.Equal(UnityARPlaneEventType.NONE, found);
            // Once the stub reports a plane and a MainCamera exists, a single frame raises FOUND.
            // It moves groundPlane to the pose position (0, -1, 2) and turns plane detection off.
            UnityARSessionNativeInterface.DetectedPlane = new Pose(new Vector3(0, -1, 2), Quaternion.identity);
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            EngineLoop.RunFrames(1);
            Assert.Equal(UnityARPlaneEventType.FOUND, found);
            Assert.Equal(new Vector3(0, -1, 2), session.groundPlane.transform.localPosition);
            Assert.Equal(UnityARPlaneDetection.None, UnityARSessionNativeInterface.GetARSessionNativeInterface().config.planeDetection);
        }

        /// <summary>
        /// Puts one touch in the Input stub for exactly one frame, then clears it, so each call is
        /// a separate touch event. The delta defaults to zero.
        /// </summary>
        static void Touch(TouchPhase phase, Vector2 at, Vector2 delta = default(Vector2))
        {
            Input.touches.Add(new UnityEngine.Touch { position = at, deltaPosition = delta, phase = phase });
            EngineLoop.Frame();
            Input.touches.Clear();
        }

        [Fact]
        public void TouchScriptsPlaceAndDragObjects()
        {
            // On a Began touch, HitResultController clones prefabObj at the detected plane's pose,
            // here (1, 0, 3). Instantiate gives the copy the "(Clone)" suffix.
            Camera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var hits = new GameObject("Hits").AddComponent<HitResultController>();
            hits.prefabObj = new GameObject("Marker");
            UnityARSessionNativeInterface.DetectedPlane = new Pose(new Vector3(1, 0, 3), Quaternion.identity);
            Touch(TouchPhase.Began, new Vector2(540, 960));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Marker(Clone)" && t.position == new Vector3(1, 0, 3));

            GameObject box = new GameObject("Box");
            box.AddComponent<BoxCollider>();
            box.transform.position = new Vector3(0, 0, 5);
            // The camera sits at (0, 3, 0) looking at the box at (0, 0, 5), so the box's screen
            // point lands on its collider when the touch begins.
            camera.transform.position = new Vector3(0, 3, 0);
            camera.transform.LookAt(box.transform);
            box.AddComponent<Drag>();
            Vector2 at = camera.WorldToScreenPoint(box.transform.position);
            Touch(TouchPhase.Began, at);
            // Four Moved touches aim at x = 0.1, 0.2, 0.3 and 0.4 with a 20-pixel delta each. Drag
            // must carry the box right past x = 0.05.
            for (int i = 1; i <= 4; i++) Touch(TouchPhase.Moved, camera.WorldToScreenPoint(new Vector3(0.1f * i, 0, 5)), new Vector2(20, 0));
            Assert.True(box.transform.position.x > 0.05f);
        }

        [Fact]
        public void TapsAreSingleOrDouble()
        {
            // CameraSettings sits on the same object, so the single tap's autofocus request can be
            // counted.
            var tap = new GameObject("Tap").AddComponent<TapHandler>();
            var focus = tap.gameObject.AddComponent<CameraSettings>();
            int single = 0, dbl = 0;
            tap.OnSingleClick = () => single++;
            tap.OnDoubleClick = () => dbl++;
            EngineLoop.Frame();
            // One mouse-up followed by a second with no input counts as one single click, no
            // double click and one autofocus request.
            Input.mouseButtonsUp.Add(0);
            EngineLoop.Frame();
            Input.EndFrame();
            EngineLoop.RunFor(1f);
            Assert.Equal((1, 0, 1), (single, dbl, focus.AutofocusRequests));
            // Two mouse-ups in consecutive frames make one double click. The single count stays at
            // 1, so the pair isn't also counted as singles.
            for (int i = 0; i < 2; i++) { Input.mouseButtonsUp.Add(0); EngineLoop.Frame(); Input.EndFrame(); }
            EngineLoop.Frame();
            Assert.Equal((1, 1), (single, dbl));
        }

        [Fact]
        public void ACheckButtonNamedMoreFlipsOnceForASignedInUser()
        {
            // Calls App before the checks so CoreConfig exists. The button is named "More". Its
            // first click, made before any login, turns CheckedOn on. After UpdateLoginInfo signs
            // a user in, the next click turns it off.
            App();
            GameObject more = new GameObject("More");
            Button button = more.AddComponent<Button>();
            CheckButton check = more.AddComponent<CheckButton>();
            EngineLoop.Frame();
            button.onClick.Invoke();
            Assert.True(check.CheckedOn);
            CoreConfig.GetOne().UpdateLoginInfo(new LoginData { id = "1", token = "t", invite = "000000", belong = "mixgo" });
            button.onClick.Invoke();
            Assert.False(check.CheckedOn);
        }

        [Fact]
        public void SceneEffectsFollowTheirObjects()
        {
            App();
            var parent = new GameObject("Room");
            // The parent is scaled by 2. After two frames, FakeCamera has changed the orthographic
            // size from 5 to 10, the size times the scale.
            parent.transform.localScale = new Vector3(2, 2, 2);
            var cam = new GameObject("Shadow Camera");
            cam.transform.SetParent(parent.transform, false);
            cam.AddComponent<Camera>().orthographicSize = 5;
            cam.AddComponent<FakeCamera>();
            EngineLoop.RunFrames(2);
            Assert.Equal(10f, cam.GetComponent<Camera>().orthographicSize);

            var shadow = new GameObject("Shadow");
            // The shadow is built inactive and turned on only after its fields are set. Unity
            // defers enabling a component added to an inactive object, so the enable step sees the
            // texture and camera. That step puts the render texture on the material. With
            // m_StaticShadow set, the shadow camera is switched off within 0.6 seconds.
            shadow.SetActive(false);
            shadow.AddComponent<MeshRenderer>();
            FakeShadow fake = shadow.AddComponent<FakeShadow>();
            fake.m_CamRenderTexture = new RenderTexture(64, 64, 24);
            fake.m_ShadowCamera = cam;
            fake.m_StaticShadow = true;
            shadow.SetActive(true);
            Assert.Same(fake.m_CamRenderTexture, shadow.GetComponent<Renderer>().material.mainTexture);
            EngineLoop.RunFor(0.6f);
            Assert.False(cam.activeSelf);

            var spinner = new GameObject("Spinner").AddComponent<UILoadingPanel>();
            EngineLoop.RunFrames(3);
            // The loading panel turns every frame, so after three frames its z angle is off zero.
            Assert.NotEqual(0f, spinner.transform.eulerAngles.z);

            var thumb = new GameObject("Thumb");
            // Built inactive so ImageUrl is set before the image loads. After the texture arrives,
            // deactivating the object and running one frame destroys it. A destroyed Unity object
            // converts to false.
            thumb.SetActive(false);
            thumb.AddComponent<RawImage>();
            thumb.AddComponent<DestoryTex>().ImageUrl = world.HomeUrl + "/images/sofa.png";
            thumb.SetActive(true);
            World.Until(() => thumb.GetComponent<RawImage>().texture != null, "the thumbnail");
            Texture texture = thumb.GetComponent<RawImage>().texture;
            thumb.SetActive(false);
            EngineLoop.Frame();
            Assert.False(texture);

            var check = new GameObject("Check").AddComponent<DatabaseCheck>();
            new GameObject("Error").AddComponent<Canvas>().transform.SetParent(check.transform);
            // CloseErrorDialog hides the child named Error and moves the check object to x = twice
            // the screen width.
            check.CloseErrorDialog();
            Assert.False(check.transform.Find("Error").gameObject.activeSelf);
            Assert.Equal(2f * Screen.width, check.transform.position.x);
        }
    }
}
