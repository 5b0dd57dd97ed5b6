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
        readonly HashSet<string> m_Kicked = new HashSet<string>();   // tokens replaced by a later login
        readonly Dictionary<string, List<string>> m_Favorites = new Dictionary<string, List<string>>();
        readonly Dictionary<string, string> m_Codes = new Dictionary<string, string>();   // e-mail -> recovery code
        readonly List<string> m_Dots = new List<string>();
        readonly List<string> m_Requests = new List<string>();
        /// <summary>The usage dots received (type:lid:path:time:uid).</summary>
        public List<string> Dots { get { lock (m_Lock) return new List<string>(m_Dots); } }
        /// <summary>Every request's path and query, in order.</summary>
        public List<string> Requests { get { lock (m_Lock) return new List<string>(m_Requests); } }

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
            m_Requests.Add(ctx.Request.Url.PathAndQuery);
            if (path.StartsWith("/app/api/"))
            {
                Reply(ctx, Api(path.Substring("/app/api/".Length), q, ctx.Request));
                return;
            }
            if (path == "/") { Page(ctx, Home(ctx)); return; }
            if (path == "/app/detail" || path == "/app/share")
            {
                JsonNode item = Item(q["id"]);
                if (item != null) { Page(ctx, Detail(item, path == "/app/share")); return; }
            }
            string file = Path.GetFullPath(Path.Combine(m_Data, "www", path.TrimStart('/')));
            if (path.EndsWith(".png") && !File.Exists(file)) file = Path.GetFullPath(Path.Combine(m_Data, "www", "images", "blank.png"));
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
                case "register": return Register(req);
                case "forget": return Forget(req);
                case "reset": return Reset(req);
                case "loginout": return Logout(q["id"]);
                case "getfav":
                    if (UserOf(q) == null) return Fail(2, 2, "err-token");
                    return Ok("lists", new JsonArray(m_Favorites[UserOf(q)].Select(Item).Where(i => i != null).Select(i => Reply(req, i)).ToArray()));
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
                    m_Dots.Add(q["type"] + ":" + q["lid"] + ":" + q["path"] + ":" + q["time"] + ":" + q["uid"]);
                    return Ok(null, null);
                case "version": return Ok("data", Load("version.json"));
                case "startadv":
                    {
                        JsonObject adv = Load("adverts.json").AsArray().FirstOrDefault()?.DeepClone().AsObject();
                        if (adv == null) return Fail(1, 1, "no advert");
                        adv["images"] = new JsonArray(adv["images"].AsArray().Select(i => (JsonNode)Absolute(req, (string)i)).ToArray());
                        adv["urls"] = new JsonArray(adv["urls"].AsArray().Select(i => (JsonNode)Absolute(req, (string)i)).ToArray());
                        JsonObject reply = Ok(null, null);
                        foreach (var pair in adv) reply[pair.Key] = pair.Value?.DeepClone();
                        return reply;
                    }
                case "vendorinfo":
                    {
                        int session = Session(q);
                        if (session != 0) return Fail(session, session, session == 14 ? "err-kickout" : "err-token");
                        JsonNode vendor = Load("vendors.json").AsArray().FirstOrDefault(v => (string)v["id"] == q["id"]);
                        return vendor == null ? Fail(1, 1, "err-parameters") : Ok("data", vendor.DeepClone());
                    }
                case "updateprofile": return UpdateProfile(q, req);
                case "lists":
                    {
                        JsonArray categories = Load("categories.json").AsArray();
                        return Page(q, m_Items.Where(i => Matches(i, q, categories)).Select(i => Reply(req, i)));
                    }
                case "category": return Ok("lists", new JsonArray(Load("categories.json").AsArray().Select(c => (JsonNode)Pictures(req, c, "pic", "pic1")).ToArray()));
                case "spacelist": return Page(q, Load("spaces.json").AsArray().Select(s => Pictures(req, s, "pic")));
                case "stylelist": return Page(q, Load("styles.json").AsArray().Select(s => Pictures(req, s, "pic")));
                case "brandlist":
                    return Page(q, Load("brands.json").AsArray().Where(b => (q["select"] == null || (string)b["country"] == q["select"])
                        && (q["belong"] == null || b["belong"].AsArray().Any(x => (string)x == q["belong"])) && Has(b, q["key"], "name", "desc"))
                        .Select(b => Pictures(req, b, "image")));
                case "vendorlist": return Page(q, Load("vendors.json").AsArray().Where(v => Has(v, q["key"], "name", "desc")).Select(v => Pictures(req, v, "image")));
            }
            return Fail(1, 1, "err-parameters");
        }

        static JsonNode Body(HttpListenerRequest req)
        {
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) return JsonNode.Parse(reader.ReadToEnd());
        }

        JsonNode UserByEmail(string email) { return m_Users.FirstOrDefault(u => (string)u["email"] == email); }

        JsonObject Login(HttpListenerRequest req)
        {
            JsonNode body = Body(req);
            string name = (string)body?["user_name"], pass = (string)body?["user_pass"];
            JsonNode user = m_Users.FirstOrDefault(u => (string)u["email"] == name || (string)u["name"] == name);
            if (user == null) return Fail(1, 5, "The user does not exist");
            if ((string)user["password"] != pass) return Fail(1, 7, "The password is wrong");
            return SignIn(user);
        }

        /// <summary>A new user (e-mail and password hash), signed in as by a login.</summary>
        JsonObject Register(HttpListenerRequest req)
        {
            JsonNode body = Body(req);
            string email = (string)body?["user_name"], pass = (string)body?["user_pass"];
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(pass)) return Fail(1, 1, "err-parameters");
            if (UserByEmail(email) != null) return Fail(1, 6, "This e-mail is already registered");
            string id = (m_Users.Select(u => int.Parse((string)u["id"])).DefaultIfEmpty(0).Max() + 1).ToString();
            var user = new JsonObject { ["id"] = id, ["name"] = email.Split('@')[0], ["email"] = email, ["password"] = pass,
                ["photo"] = "", ["invite"] = "000000", ["belong"] = "mixgo", ["type"] = "1" };
            m_Users.Add(user);
            m_Favorites[id] = new List<string>();
            return SignIn(user);
        }

        /// <summary>Makes a recovery code for a known e-mail; the log line stands for the mail.</summary>
        JsonObject Forget(HttpListenerRequest req)
        {
            string email = (string)Body(req)?["user_name"];
            if (UserByEmail(email) == null) return Fail(1, 5, "This e-mail is not registered");
            string code = new Random().Next(100000, 1000000).ToString();
            m_Codes[email] = code;
            Console.WriteLine("AppServer: mail to " + email + ": your recovery code is " + code);
            return Ok(null, null);
        }

        /// <summary>The e-mail's recovery code sets its new password hash; the code is used once.</summary>
        JsonObject Reset(HttpListenerRequest req)
        {
            JsonNode body = Body(req);
            string email = (string)body?["user_name"], pass = (string)body?["user_pass"];
            if (email == null || !m_Codes.TryGetValue(email, out string code) || code != (string)body["code"]) return Fail(1, 8, "The code is wrong");
            UserByEmail(email)["password"] = pass;
            m_Codes.Remove(email);
            return Ok(null, null);
        }

        JsonObject SignIn(JsonNode user)
        {
            string token = Guid.NewGuid().ToString("N");
            foreach (var old in m_Tokens.Where(t => t.Value == (string)user["id"]).ToList()) { m_Tokens.Remove(old.Key); m_Kicked.Add(old.Key); }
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

        /// <summary>0 for a guest or a valid session, 2 for an unknown token, 14 for a token that a
        /// later login of the same user replaced.</summary>
        int Session(System.Collections.Specialized.NameValueCollection q)
        {
            if (string.IsNullOrEmpty(q["token"])) return 0;
            if (m_Kicked.Contains(q["token"])) return 14;
            return UserOf(q) != null ? 0 : 2;
        }

        /// <summary>Stores the uploaded picture (multipart field "userpic") as the user's photo.</summary>
        JsonObject UpdateProfile(System.Collections.Specialized.NameValueCollection q, HttpListenerRequest req)
        {
            string user = UserOf(q);
            if (user == null) return Fail(2, 2, "err-token");
            byte[] body;
            using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
            byte[] picture = FormFile(body, req.ContentType, "userpic");
            if (picture == null) return Fail(1, 1, "err-parameters");
            string dir = Path.Combine(m_Data, "www", "uploads");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "user" + user + ".png"), picture);
            m_Users.First(u => (string)u["id"] == user)["photo"] = "/uploads/user" + user + ".png";
            return Ok("data", new JsonObject { ["photo"] = "/uploads/user" + user + ".png" });
        }

        /// <summary>The bytes of one field of a multipart/form-data body.</summary>
        static byte[] FormFile(byte[] body, string contentType, string field)
        {
            int b = contentType?.IndexOf("boundary=", StringComparison.Ordinal) ?? -1;
            if (b < 0) return null;
            byte[] boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(b + 9).Trim('"'));
            string text = Encoding.Latin1.GetString(body);
            string sep = Encoding.Latin1.GetString(boundary);
            foreach (string part in text.Split(new[] { sep }, StringSplitOptions.None))
            {
                int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (head < 0 || !part.Substring(0, head).Contains("name=\"" + field + "\"")) continue;
                string data = part.Substring(head + 4);
                if (data.EndsWith("\r\n")) data = data.Substring(0, data.Length - 2);
                return Encoding.Latin1.GetBytes(data);
            }
            return null;
        }

        /// <summary>The start..start+num part of a list (start 0 and all of it by default).</summary>
        static JsonObject Page(System.Collections.Specialized.NameValueCollection q, IEnumerable<JsonNode> all)
        {
            int start = int.TryParse(q["start"], out int s) ? s : 0, num = int.TryParse(q["num"], out int n) ? n : int.MaxValue;
            return Ok("lists", new JsonArray(all.Skip(start).Take(num).Select(x => x.DeepClone()).ToArray()));
        }

        /// <summary>An item passes the list's filters: category (its own or its parent's), space,
        /// style, brand, vendor, model (image_id), and a search key in its title, description or brand.</summary>
        static bool Matches(JsonNode item, System.Collections.Specialized.NameValueCollection q, JsonArray categories)
        {
            string cat = q["category"];
            if (cat != null && (string)item["category"] != cat
                && !categories.Any(c => (string)c["id"] == (string)item["category"] && ((string)c["pid"] == cat || (string)c["cate"] == cat)))
                return false;
            foreach (var filter in new[] { ("space", "space"), ("style", "style"), ("brand", "brand_id"), ("vendor", "vendor_id"), ("image_id", "image_id") })
                if (q[filter.Item1] != null && (string)item[filter.Item2] != q[filter.Item1]) return false;
            return Has(item, q["key"], "title", "desc", "brand_name");
        }

        static bool Has(JsonNode node, string key, params string[] fields)
        {
            return string.IsNullOrEmpty(key) || fields.Any(f => ((string)node[f] ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        static JsonNode Pictures(HttpListenerRequest req, JsonNode node, params string[] fields)
        {
            JsonNode copy = node.DeepClone();
            foreach (string f in fields) copy[f] = Absolute(req, (string)node[f]);
            return copy;
        }

        /// <summary>An item as the app gets it: its pictures at full addresses.</summary>
        static JsonNode Reply(HttpListenerRequest req, JsonNode item)
        {
            JsonNode copy = item.DeepClone();
            foreach (string key in new[] { "image_urls", "bigimage_urls" })
                copy[key] = new JsonArray(item[key].AsArray().Select(i => (JsonNode)Absolute(req, (string)i)).ToArray());
            return copy;
        }

        static string Absolute(HttpListenerRequest req, string path) { return path.StartsWith("/") ? "http://" + req.Url.Authority + path : path; }

        static string Link(string path, string args) { return "uniwebview://" + path + (args == null ? "" : "?" + args); }

        static string Base64(JsonNode node) { return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(node.ToJsonString()))); }

        /// <summary>The home page: one link a web message, for each item and each app function.</summary>
        string Home(HttpListenerContext ctx)
        {
            var sb = new StringBuilder("<html><head><title>Prinovio</title></head><body><h1>Prinovio</h1><ul>\n");
            foreach (JsonNode item in m_Items)
            {
                JsonNode copy = Reply(ctx.Request, item);
                sb.Append("<li>").Append(WebUtility.HtmlEncode((string)item["title"]))
                  .Append(" <a href=\"").Append(Link("model", "json=" + Base64(copy))).Append("\">3D</a>")
                  .Append(" <a href=\"").Append(Link("share", "type=webpage&name=webpage&url=" + Uri.EscapeDataString("/app/share?id=" + item["id"]) + "&data=" + Base64(copy))).Append("\">share</a></li>\n");
            }
            sb.Append("</ul><p>")
              .Append("<a href=\"").Append(Link("match", null)).Append("\">DIY</a> ")
              .Append("<a href=\"").Append(Link("scan", null)).Append("\">Scan</a> ")
              .Append("<a href=\"").Append(Link("share", "type=app&name=weixin&url=" + Uri.EscapeDataString("/app/share"))).Append("\">Share the app</a> ")
              .Append("<a href=\"").Append(Link("photo", null)).Append("\">Avatar</a> ")
              .Append("<a href=\"").Append(Link("meset", null)).Append("\">Cache size</a> ")
              .Append("<a href=\"").Append(Link("clear", null)).Append("\">Clear cache</a> ")
              .Append("<a href=\"").Append(Link("lang", "name=us-en")).Append("\">English</a> ")
              .Append("<a href=\"").Append(Link("lang", "name=zh-cn")).Append("\">中文</a> ")
              .Append("<a href=\"").Append(Link("contact", "phone=6561234567")).Append("\">Contact</a> ")
              .Append("<a href=\"").Append(Link("logout", null)).Append("\">Sign out</a>")
              .Append("</p></body></html>\n");
            return sb.ToString();
        }

        static string Detail(JsonNode item, bool share)
        {
            return "<html><head><title>" + WebUtility.HtmlEncode((string)item["title"]) + "</title></head><body><h1>" + WebUtility.HtmlEncode((string)item["title"])
                + "</h1><p>" + WebUtility.HtmlEncode((string)item["desc"]) + "</p><p>" + WebUtility.HtmlEncode((string)item["brand_name"]) + ", " + WebUtility.HtmlEncode((string)item["price"])
                + (share ? "</p><p>Shared from Prinovio" : "") + "</p></body></html>\n";
        }

        static void Page(HttpListenerContext ctx, string html) { Send(ctx, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html)); }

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
