using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prinovio.Tests
{
    /// <summary>
    /// A fresh start for one test: an empty scene, a new data folder, and the app server
    /// replacement on a free loopback port with a copy of its data.
    /// </summary>
    public class World : IDisposable
    {
        public readonly string DataPath;
        public readonly string HomeUrl;
        public readonly AppServer.Server Server;

        public World()
        {
            EngineLoop.Reset();
            ARManagerCtrl.isSupportARCore = false;
            DataPath = Path.Combine(Path.GetTempPath(), "prinovio-test-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = DataPath;
            string data = Path.Combine(DataPath, "server");
            Copy(Path.Combine(AppContext.BaseDirectory, "data"), data);
            int port = FreePort();
            Server = new AppServer.Server(data);
            Server.Start(port);
            HomeUrl = "http://127.0.0.1:" + port;
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>Starts the app as the host does, on this world's data folder and server.</summary>
        public MixUIManager StartApp()
        {
            EngineLoop.Reset();
            MixUIManager app = Host.Scene.Build(HomeUrl, HomeUrl, DataPath);
            EngineLoop.RunFrames(2);
            return app;
        }

        /// <summary>A later launch (not the first), its advert skipped: the main page.</summary>
        public MixUIManager MainPage()
        {
            StartApp();
            MixUIManager app = StartApp();
            Until(() => Page("StartAdvPage/mAdvCount").GetComponent<UnityEngine.UI.Text>().text != "", "the advert");
            Do("send StartAdvPage SkipAdv");
            return app;
        }

        /// <summary>A host command; fails the test when the command reports a problem.</summary>
        public static void Do(string command)
        {
            string output = Host.Commands.Run(command);
            EngineLoop.Frame();
            Assert.True(output == "" || command == "tree", command + ": " + output);
        }

        public static GameObject Page(string path) { return Host.Commands.Find(path); }

        public static string TopPage() { return PagesManager.GetOne().getTopPage()?.name; }

        static string Md5(string s)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
        }

        /// <summary>Signs the demo user in as LoginPage does and stores the session.</summary>
        public static LoginData SignIn()
        {
            LitJson.JsonData json = new LitJson.JsonData();
            json["user_name"] = "demo@prinovio.test";
            json["user_pass"] = Md5(Md5("BriveBex").Substring(10, 20) + "demo1234");
            LoginData login = null;
            HttpProxy.SendPost<LoginData>(CoreConfig.HomeUrl + "/app/api/login?p=1" + CoreConfig.GetOne().ApiCommonParams(), System.Text.Encoding.UTF8.GetBytes(json.ToJson()), (status, msg, data) => { login = data; });
            Until(() => login != null, "login");
            Assert.Equal(0, login.status);
            CoreConfig.GetOne().UpdateLoginInfo(login);
            return login;
        }

        /// <summary>items.json's item as the server sends it (pictures at full addresses).</summary>
        public string ItemJson(int index)
        {
            string items = File.ReadAllText(Path.Combine(DataPath, "server", "items.json"));
            return LitJson.JsonMapper.ToObject(items.Replace("\"/images/", "\"" + HomeUrl + "/images/"))[index].ToJson();
        }

        public ItemInfo Item(int index) { return new ItemInfo(LitJson.JsonMapper.ToObject(ItemJson(index))); }

        /// <summary>Runs frames until the condition holds, failing the test when it never does.</summary>
        public static void Until(Func<bool> condition, string what)
        {
            Assert.True(EngineLoop.RunUntil(condition, 10f), "timed out waiting for " + what);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Stop();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
