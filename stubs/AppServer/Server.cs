// Replacement for the app's server. Every reply to /app/api/... is the envelope the app's models
// read: status, errcode, errmsg, and `lists` or `data`. State (sessions, favourites, hits) lives
// in memory, seeded from the data folder; nothing is canned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace AppServer
{
    public class Server
    {
        readonly string m_Data;
        readonly HttpListener m_Listener = new HttpListener();
        readonly object m_Lock = new object();
        readonly JsonArray m_Users;
        readonly JsonArray m_Items;
        readonly Dictionary<string, string> m_Tokens = new Dictionary<string, string>();     // token -> user id
        readonly Dictionary<string, List<string>> m_Favorites = new Dictionary<string, List<string>>();
        public readonly List<string> Dots = new List<string>();
        /// <summary>Every request's path and query, in order.</summary>
        public readonly List<string> Requests = new List<string>();

        public Server(string dataFolder)
        {
            m_Data = dataFolder;
            m_Users = (JsonArray)Load("users.json");
            m_Items = (JsonArray)Load("items.json");
            foreach (JsonNode user in m_Users)
                m_Favorites[(string)user["id"]] = user["favorites"]?.AsArray().Select(f => (string)f).ToList() ?? new List<string>();
        }

        JsonNode Load(string file) { return JsonNode.Parse(File.ReadAllText(Path.Combine(m_Data, file))); }

        public void Start(int port)
        {
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_Listener.Start();
            m_Listener.BeginGetContext(OnContext, null);
        }

        public void Stop() { m_Listener.Close(); }

        void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = m_Listener.EndGetContext(ar); m_Listener.BeginGetContext(OnContext, null); }
            catch (Exception) { return; }
            try
            {
                lock (m_Lock) Handle(ctx);
            }
            catch (Exception e)
            {
                Console.WriteLine("AppServer: " + ctx.Request.Url + ": " + e);
                Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            var q = ctx.Request.QueryString;
            Console.WriteLine("AppServer: " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
            Requests.Add(ctx.Request.Url.PathAndQuery);
            if (path.StartsWith("/app/api/"))
            {
                Reply(ctx, Api(path.Substring("/app/api/".Length), q, ctx.Request));
                return;
            }
            string file = Path.GetFullPath(Path.Combine(m_Data, "www", path.TrimStart('/')));
            if (path.StartsWith("/app/lang/"))
                file = Path.GetFullPath(Path.Combine(m_Data, "lang", path.Substring("/app/lang/".Length)));
            if (file.StartsWith(Path.GetFullPath(m_Data)) && File.Exists(file))
            {
                Send(ctx, 200, ContentType(file), File.ReadAllBytes(file));
                return;
            }
            Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
        }

        JsonObject Api(string name, System.Collections.Specialized.NameValueCollection q, HttpListenerRequest req)
        {
            switch (name)
            {
                case "login": return Login(req);
                case "loginout": return Logout(q["id"]);
                case "getfav":
                    if (UserOf(q) == null) return Fail(2, 2, "err-token");
                    return Ok("lists", new JsonArray(m_Favorites[UserOf(q)].Select(Item).Where(i => i != null).Select(i => i.DeepClone()).ToArray()));
                case "addfav":
                case "removefav":
                    return Favorite(q, name == "addfav");
                case "addhit":
                    {
                        JsonNode item = Item(q["hid"]);
                        if (item == null) return Fail(1, 1, "err-parameters");
                        item["view_count"] = (int.Parse((string)item["view_count"]) + 1).ToString();
                        return Ok("data", new JsonObject { ["id"] = q["hid"], ["view_count"] = (string)item["view_count"] });
                    }
                case "funcdot":
                    if (string.IsNullOrEmpty(q["path"])) return Fail(1, 1, "err-parameters");
                    Dots.Add(q["type"] + ":" + q["lid"] + ":" + q["path"] + ":" + q["time"] + ":" + q["uid"]);
                    return Ok(null, null);
                case "version": return Ok("data", Load("version.json"));
            }
            return Fail(1, 1, "err-parameters");
        }

        JsonObject Login(HttpListenerRequest req)
        {
            JsonNode body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = JsonNode.Parse(reader.ReadToEnd());
            string name = (string)body?["user_name"], pass = (string)body?["user_pass"];
            JsonNode user = m_Users.FirstOrDefault(u => (string)u["email"] == name || (string)u["name"] == name);
            if (user == null) return Fail(1, 5, "The user does not exist");
            if ((string)user["password"] != pass) return Fail(1, 7, "The password is wrong");
            string token = Guid.NewGuid().ToString("N");
            m_Tokens[token] = (string)user["id"];
            JsonObject reply = Ok(null, null);
            foreach (string key in new[] { "id", "photo", "name", "invite", "email", "belong", "type" }) reply[key] = (string)user[key] ?? "";
            reply["token"] = token;
            return reply;
        }

        JsonObject Logout(string id)
        {
            foreach (var t in m_Tokens.Where(t => t.Value == id).ToList()) m_Tokens.Remove(t.Key);
            return Ok(null, null);
        }

        /// <summary>A token error is answered inside a handled reply (status 0, errcode 2): the
        /// favourite buttons read the errcode.</summary>
        JsonObject Favorite(System.Collections.Specialized.NameValueCollection q, bool add)
        {
            string user = UserOf(q);
            if (user == null) return Fail(0, 2, "err-token");
            List<string> favs = m_Favorites[user];
            string fid = q["fid"];
            if (add)
            {
                JsonNode item = Item(fid);
                if (item == null) return Fail(1, 1, "err-parameters");
                if (favs.Contains(fid)) return Fail(1, 11, "err-already-exist");
                favs.Add(fid);
                item["fav_count"] = (int.Parse((string)item["fav_count"]) + 1).ToString();
            }
            else if (fid == "-1")
            {
                foreach (string id in favs) Dec(Item(id));
                favs.Clear();
            }
            else
            {
                if (!favs.Remove(fid)) return Fail(1, 12, "err-already-delete");
                Dec(Item(fid));
            }
            return Ok(null, null);
        }

        static void Dec(JsonNode item) { if (item != null) item["fav_count"] = Math.Max(0, int.Parse((string)item["fav_count"]) - 1).ToString(); }

        /// <summary>The signed-in user of a request (userid and token), or null.</summary>
        string UserOf(System.Collections.Specialized.NameValueCollection q)
        {
            string token = q["token"];
            return token != null && m_Tokens.TryGetValue(token, out string id) && (q["userid"] == null || q["userid"] == id) ? id : null;
        }

        JsonNode Item(string id) { return m_Items.FirstOrDefault(i => (string)i["id"] == id); }

        static JsonObject Ok(string key, JsonNode payload)
        {
            var o = new JsonObject { ["status"] = 0, ["errcode"] = 0, ["errmsg"] = "success" };
            if (key != null) o[key] = payload;
            return o;
        }
        static JsonObject Fail(int status, int errcode, string msg) { return new JsonObject { ["status"] = status, ["errcode"] = errcode, ["errmsg"] = msg }; }

        static void Reply(HttpListenerContext ctx, JsonObject body) { Send(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body.ToJsonString())); }

        static void Send(HttpListenerContext ctx, int code, string type, byte[] body)
        {
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".html": return "text/html; charset=utf-8";
                case ".json": return "application/json; charset=utf-8";
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
            }
            return "application/octet-stream";
        }
    }
}
