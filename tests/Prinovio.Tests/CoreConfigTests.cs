/*
 * Xunit tests of CoreConfig's saved settings, login, favourites and server requests, run against a
 * World that supplies the data path, a home URL and a server record. Each test calls Start, which
 * initialises the shared CoreConfig from a ConfigInfo. Calling Start again stands for a fresh app
 * start that rereads user.cfg. Replies arrive through callbacks on coroutines run by the
 * PagesManager made in the constructor. The tests therefore wait with World.Until, or run frames
 * with EngineLoop, before asserting. Dispose hands cleanup to the World.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

namespace Prinovio.Tests
{
    public class CoreConfigTests : IDisposable
    {
        readonly World world = new World();
        readonly PagesManager root;

        public CoreConfigTests()
        {
            root = new GameObject("MixUIManager").AddComponent<PagesManager>();
            // Set for every test; only the language test turns it off before Start.
            MixDebug.isLangDebug = true;
        }

        public void Dispose() { world.Dispose(); }

        /// <summary>Starts the settings as MixGoSDKMain.InitConfig does.</summary>
        CoreConfig Start(string magic = "BRIVEBEX_20170417_1")
        {
            ConfigInfo info = new ConfigInfo();
            // The magic marks which saved files are valid; a file written under another magic is
            // reset, as AFileWrittenUnderAnotherMagicIsReset shows.
            info.ConfigMagic = magic;
            info.Version = "60";
            info.APIVersion = 3;
            info.ModelVersion = 2;
            info.Site = "default";
            info.Project = "mixgo";
            info.HomeUrl = world.HomeUrl;
            // Both URLs point at the World's server, so every request in these tests goes there
            // unless HomeUrl is changed.
            info.ModelUrl = world.HomeUrl;
            info.m_LangPackages = new List<string> { "sdk", "mixgo" };
            // CoreConfig starts its coroutines through this hook, so they run on the root
            // PagesManager.
            info.Coroutine_Event = (m, u, v) => { root.StartCoroutine(m(u, v)); };
            CoreConfig config = CoreConfig.GetOne();
            config.InitConfig(info);
            return config;
        }

        ItemInfo Item(int index) { return world.Item(index); }

        LoginData Login(CoreConfig config) { return World.SignIn(); }

        [Fact]
        public void SettingsAreSavedAndComeBackAfterAFreshStart()
        {
            CoreConfig config = Start();
            Assert.True(File.Exists(Path.Combine(world.DataPath, "gxg", "ui", "user.cfg")));
            Assert.Equal("us-en", config.GetLangName());
            config.SetLang(MultiLang.LangType.CHINESE);
            config.SetCity("Shanghai");
            config.SetCountry("china");
            config.SetProvince("Shanghai Shi");
            config.SetDistrict("Xuhui");
            config.SetStreet("Hengshan Road");
            config.SetLocation("Hengshan Road 1");
            config.SetScanMode(1);
            config.SetScanSplitMode(2);
            config.SetScanSubscribe(new[] { "all", "mixgo" });
            config.SetTeacherFlag(2, 0);
            config.SetRemindVersion("61");
            // True on the first call only; the check after the restart expects false.
            Assert.True(config.CheckFirstLaunch());
            config.AddHistoryItem(Item(0));
            // Adding the same item twice leaves a single history entry after the restart.
            config.AddHistoryItem(Item(0));
            config.AddLoadedModel("model01");

            // A second Start rereads user.cfg, so every setter above must have saved.
            config = Start();
            Assert.Equal("zh-cn", config.GetLangName());
            Assert.Equal("Shanghai", config.GetCity());
            Assert.Equal("china", config.GetCountry());
            Assert.Equal("Shanghai Shi", config.GetProvince());
            Assert.Equal("Xuhui", config.GetDistrict());
            Assert.Equal("Hengshan Road", config.GetStreet());
            Assert.Equal("Hengshan Road 1", config.GetLocation());
            Assert.Equal(1, config.GetScanMode());
            Assert.Equal(2, config.GetScanSplitMode());
            Assert.Equal(new[] { "all", "mixgo" }, config.GetScanSubscribe());
            Assert.Equal(0, config.GetTeacherFlag(2));
            // A teacher flag index that was never set reads back as -1.
            Assert.Equal(-1, config.GetTeacherFlag(3));
            Assert.Equal("61", config.GetRemindVersion());
            Assert.False(config.CheckFirstLaunch());
            Assert.Single(config.V.m_History);
            Assert.Equal("Oslo Sofa", config.V.m_History[0].title);
            Assert.Equal("Oslo Sofa", config.GetHistoryItem("ba889906e1d343b791b8bb6121eee1b9").title);
            Assert.True(config.IsModelLoaded("model01"));
            Assert.Contains("&city=Shanghai&", config.ApiCommonParams());
            Assert.Contains("&lang=zh-cn&", config.ApiCommonParams());

            // Clearing loaded models also removes the gxg/uidata directory under the data path.
            config.ClearLoadedModels();
            Assert.False(config.IsModelLoaded("model01"));
            Assert.False(Directory.Exists(Path.Combine(world.DataPath, "gxg", "uidata")));
        }

        [Fact]
        public void AFileWrittenUnderAnotherMagicIsReset()
        {
            CoreConfig config = Start();
            config.SetCity("Shanghai");
            config.CheckFirstLaunch();

            // Starting under another magic resets the file: the city goes back to unknow and first
            // launch is true again.
            config = Start("OTHER_MAGIC");
            Assert.Equal("unknow", config.GetCity());
            Assert.True(config.CheckFirstLaunch());

            // A file that is not a settings file is replaced by defaults rather than failing the
            // start.
            File.WriteAllText(Path.Combine(world.DataPath, "gxg", "ui", "user.cfg"), "not a settings file");
            config = Start();
            Assert.Equal("default", config.GetCountry());
        }

        [Fact]
        public void ASavedLoginIsRestoredAndItsFavouritesFetched()
        {
            CoreConfig config = Start();
            LoginData login = Login(config);
            Assert.Equal("1", config.V.UserId);

            config = Start();
            Assert.Equal("1", config.V.UserId);
            Assert.Equal(login.token, config.V.Token);
            // After the restart, the restored user id and token appear in every request's common
            // parameters.
            Assert.Contains("&userid=1&utype=1&invite=000000&belong=mixgo&token=" + login.token, config.ApiCommonParams());
            // Favourites are fetched in the background after the restore, so the test waits for
            // the first entry.
            World.Until(() => config.V.m_Favorites.Count == 1, "getfav");
            Assert.True(config.IsFavoritedItem("2"));
        }

        [Fact]
        public void ALoginOlderThanTenDaysIsNotRestored()
        {
            CoreConfig config = Start();
            Login(config);
            string path = Path.Combine(world.DataPath, "gxg", "ui", "user.cfg");
            var file = SharpConfig.Configuration.LoadFromBinaryFile(path);
            // Backdates the saved login by eleven days, directly in the binary file.
            file["Login"]["Time"].StringValue = DateTime.Now.AddDays(-11).ToString("yyyy-MM-dd HH:mm:ss");
            file.SaveToBinaryFile(path);

            config = Start();
            Assert.Equal("", config.V.UserId);
            // Runs frames so a favourites fetch would have time to land; the list must still be
            // empty.
            EngineLoop.RunFrames(20);
            Assert.Empty(config.V.m_Favorites);
        }

        [Fact]
        public void LogoutClearsTheSessionAndTellsTheServer()
        {
            CoreConfig config = Start();
            Login(config);
            config.V.m_Favorites.Add(Item(1));
            LoginoutData reply = null;
            // An empty LoginData logs out: the server is told, and the local session and
            // favourites are cleared.
            config.UpdateLoginInfo(new LoginData(), data => reply = data);
            World.Until(() => reply != null, "loginout");
            Assert.Equal(ResultCode.SUCCESS, reply.status);
            Assert.Empty(config.V.m_Favorites);
            Assert.Equal("", config.V.UserId);

            config = Start();
            Assert.Equal("", config.V.UserId);

            // Logs out again with another SDK_VERSION and no callback; the user id must still be
            // empty after the restart.
            root.SDK_VERSION = 99;
            config.UpdateLoginInfo(new LoginData());
            config = Start();
            Assert.Equal("", config.V.UserId);
        }

        [Fact]
        public void FavouritesAreAddedAndRemovedThroughTheServer()
        {
            CoreConfig config = Start();
            Login(config);
            ItemInfo sofa = Item(0);
            ModelBase reply = null;
            // Adding reports errcode 0 and raises the item's favourite count from 4 to 5; removing
            // takes it back to 4.
            config.RequsetFavoriteOp(sofa, true, data => reply = data);
            World.Until(() => reply != null, "addfav");
            Assert.Equal(0, reply.errcode);
            Assert.True(config.IsFavoritedItem("1"));
            Assert.Equal("5", sofa.fav_count);

            reply = null;
            config.RequsetFavoriteOp(sofa, false, data => reply = data);
            World.Until(() => reply != null, "removefav");
            Assert.False(config.IsFavoritedItem("1"));
            Assert.Equal("4", sofa.fav_count);

            reply = null;
            config.RequsetFavoriteOp(sofa, true, data => reply = data);
            World.Until(() => reply != null, "addfav");
            ItemInfo all = Item(1);
            // Removing an item whose id is -1 clears all favourites.
            all.id = "-1";
            reply = null;
            config.RequsetFavoriteOp(all, false, data => reply = data);
            World.Until(() => reply != null, "removefav all");
            Assert.Empty(config.V.m_Favorites);
            config.V.m_Favorites.Clear();
            // Refetching from the server also gives an empty list, so the clear reached the
            // server.
            config.InitFavedList();
            EngineLoop.RunFrames(20);
            Assert.Empty(config.V.m_Favorites);
        }

        [Fact]
        public void AStaleTokenComesBackAsErrcodeTwo()
        {
            CoreConfig config = Start();
            Login(config);
            // A token the server does not know gives errcode 2 instead of a success.
            config.V.Token = "stale";
            ModelBase reply = null;
            config.RequsetFavoriteOp(Item(0), true, data => reply = data);
            World.Until(() => reply != null, "addfav");
            Assert.Equal(2, reply.errcode);
        }

        [Fact]
        public void HitDotAndVersionReachTheServer()
        {
            CoreConfig config = Start();
            AddHitData hit = null;
            config.RequsetHit(Item(0), data => hit = data);
            World.Until(() => hit != null, "addhit");
            Assert.Equal("11", (string)hit.rawdata["view_count"]);

            FuncDotData dot = null;
            config.RequestDot(1, 2, "scan", 1.5f, data => dot = data);
            World.Until(() => dot != null, "funcdot");
            Assert.Equal(0, dot.status);
            // The server records the dot's arguments joined by colons, with a trailing 0.
            Assert.Equal("1:2:scan:1.5:0", Assert.Single(world.Server.Dots));

            // A dot with an empty name is not sent: the callback, which would reset dot, never
            // runs, and the server still holds one dot.
            config.RequestDot(1, 2, "", 1.5f, data => dot = null);
            EngineLoop.RunFrames(20);
            Assert.NotNull(dot);
            Assert.Single(world.Server.Dots);

            VersionData version = null;
            config.RequestVersion(data => version = data);
            World.Until(() => version != null, "version");
            // Matches the Version set in Start.
            Assert.Equal("60", (string)version.rawdata["version"]);
        }

        [Fact]
        public void ARefusedConnectionGivesErrConnect()
        {
            CoreConfig config = Start();
            // A free local port with nothing listening refuses the connection, which is reported
            // as ERR_CONNECT.
            CoreConfig.HomeUrl = "http://127.0.0.1:" + World.FreePort();
            AddHitData hit = null;
            config.RequsetHit(Item(0), data => hit = data);
            World.Until(() => hit != null, "addhit");
            Assert.Equal(ResultCode.ERR_CONNECT, hit.status);

            // A path that does not exist on the server is reported as ERR_CONNECT too.
            CoreConfig.HomeUrl = world.HomeUrl + "/missing";
            VersionData version = null;
            config.RequestVersion(data => version = data);
            World.Until(() => version != null, "version");
            Assert.Equal(ResultCode.ERR_CONNECT, version.status);
        }

        [Fact]
        public void LanguagePackagesFromTheServerAreMergedOverTheShippedTexts()
        {
            MixDebug.isLangDebug = false;
            CoreConfig config = Start();
            // Right after Start the shipped English text is used; the server packages sdk and
            // mixgo replace it as they arrive.
            Assert.Equal("Network error", MultiLang.text("errcode/err-network"));
            World.Until(() => MultiLang.text("errcode/err-network") == "No connection to the server", "sdk package");
            World.Until(() => MultiLang.text("login/kickout") == "You signed in on another device", "mixgo package");
            Assert.Equal("Wrong password", ModelBase.ErrCodeToString(7));
            // An unknown key comes back as the key itself.
            Assert.Equal("no/such-key", MultiLang.text("no/such-key"));

            config.SetLang(MultiLang.LangType.CHINESE);
            // Switching language takes effect at once, with no new start.
            Assert.Equal("密码错误", ModelBase.ErrCodeToString(7));
        }
    }
}
