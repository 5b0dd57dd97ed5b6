/*
 * Keeps the app's per-user settings in a SharpConfig binary file and mirrors the live values into
 * the ConfigInfo held in V, which the request methods read. InitConfig must run first: it fixes
 * the storage paths, loads or rebuilds the file, restores a recent login and then fills history,
 * the loaded-model list and favorites. Each setter changes one entry and writes the whole file
 * back at once. Most request methods build a query string from HomeUrl plus ApiCommonParams and
 * pass it to HttpProxy.SendRequest, turning a non-success status into an ERR_CONNECT result for an
 * optional callback. The SDK_VERSION value (100 or not) decides which login fields are stored and
 * sent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;

using LitJson;

using SharpConfig;

using System;
using System.Net;
using HeritableEnum;

/// <summary>
/// The shared instance comes from GetOne; most members are virtual, so a subclass can change paths,
/// defaults and loading.
/// </summary>
public class CoreConfig
{
    /// <summary>
    /// Holds the live values; InitConfig replaces it with the ConfigInfo passed in. Login,
    /// location, favorites, history, notifications and the loaded-model list are kept on it.
    /// </summary>
    public ConfigInfo V = new ConfigInfo();
    /// <summary>
    /// Null until InitConfig runs. The getters that check for null fall back to defaults, but most
    /// setters index it directly and so need InitConfig to have run first.
    /// </summary>
    protected Configuration config;

    /// <summary>
    /// Base of every API request in this class; InitConfig overwrites it with info.HomeUrl.
    /// </summary>
    public static string HomeUrl = "http://www.appserver.example";

    public static string ModelUrl = "http://www.modelserver.example";

    /// <summary>
    /// These stay relative until InitConfig prefixes Application.persistentDataPath; GetConfigPath
    /// and the loaded-model file rely on that having happened.
    /// </summary>
    public static string UI_CONFIG_PATH = "/gxg/ui/";
    public static string UI_DATA_PATH = "/gxg/uidata/";
    public static string UI_DIYS_PATH = "/gxg/diy/";

    protected static CoreConfig mInstance = null;

    /// <summary>
    /// Creates the instance on the first call and returns the same object afterwards, so every
    /// caller shares the same V and config.
    /// </summary>
    public static CoreConfig GetOne()
    {
        if (mInstance == null)
        {
            mInstance = new CoreConfig();
        }
        return mInstance;
    }

    //////////////////////////////////////通用函数部分/////////////////////
    public virtual string getPageLoadPath(HEnum page)
    {
        // Joins the page's type and its name with a slash, e.g. a type "Main" and a name "Home"
        // give "Main/Home".
        return page.getType() + "/" + page.ToString();
    }

    /// <summary>
    /// Builds the query-string tail that goes after an endpoint's own parameters, so every pair
    /// starts with '&amp;'. Login pairs are added only when V.UserId is set, with extra type,
    /// invite and belong pairs when SDK_VERSION is 100. Values are concatenated as they are.
    /// </summary>
    public virtual string ApiCommonParams()
    {
        // The IP lookup runs only while V.IP is empty; after that the cached value is reused.
        if (string.IsNullOrEmpty(V.IP))
        {
            V.IP = getIP();
            MixDebug.Log("IP:" + V.IP);
        }
        string pre = "";
        // With UserId "42" and token "abc" under a non-100 SDK version, the result starts
        // "&userid=42&token=abc&serial=...".
        if (!string.IsNullOrEmpty(V.UserId))
        {
            if(PagesManager.GetOne().SDK_VERSION == 100)
            {
                pre += "&userid=" + V.UserId + "&utype=" + V.LoginInfo.type + "&invite=" + V.LoginInfo.invite + "&belong=" + V.LoginInfo.belong + "&token=" + V.Token;
            }
            else
            {
                pre += "&userid=" + V.UserId + "&token=" + V.Token;
            }
        }
        // Platform comes from the static GetPlatform, and city, country and lang are read from the
        // stored file rather than from V.
        pre += "&serial=" + SystemInfo.deviceUniqueIdentifier + "&platform=" + GetPlatform() + "&city=" + GetCity()
           + "&project=" + V.Project + "&version=" + V.APIVersion + "&lang=" + GetLangName() + "&modelver=" + V.ModelVersion
           + "&country=" + GetCountry()
           + "&appver=" + V.Version + "&ip=" + V.IP + "&site=" + V.Site + "&size=" + GetScreenSize();
        return pre;
    }

    /// <summary>
    /// Resolves the local host name and returns the last address in that host's entry list.
    /// </summary>
    public virtual string getIP()
    {
        string ipv4 = Dns.GetHostName();
        Debug.Log("host:" + ipv4);
        try
        {
            IPAddress[] ip = Dns.GetHostEntry(ipv4).AddressList;
            // An empty address list makes the index -1, which throws; the catch below then turns
            // it into the host-name fallback.
            return ip[ip.Length - 1].ToString();
        }
        catch (Exception)
        {
            // Falls back to the host name itself, or to "unknow" when even that is empty.
            if (string.IsNullOrEmpty(ipv4))
            {
                return "unknow";
            }
            else
            {
                return ipv4;
            }
        }
    }

    /// <summary>
    /// Maps a fixed key to one SystemInfo value as text. Keys compare case-sensitively, and any
    /// other key gives an empty string.
    /// </summary>
    public string getInfo(string key)
    {
        if (key.Equals("model"))
            return SystemInfo.deviceModel;
        else if (key.Equals("name"))
            return SystemInfo.deviceName;
        else if (key.Equals("type"))
            return SystemInfo.deviceType.ToString();
        else if (key.Equals("memory"))
            return SystemInfo.systemMemorySize.ToString();
        else if (key.Equals("os"))
            return SystemInfo.operatingSystem;
        else if (key.Equals("unique"))
            return SystemInfo.deviceUniqueIdentifier;
        else if (key.Equals("g-devid"))
            return SystemInfo.graphicsDeviceID.ToString();
        else if (key.Equals("g-devname"))
            return SystemInfo.graphicsDeviceName;
        else if (key.Equals("g-devtype"))
            return SystemInfo.graphicsDeviceType.ToString();
        else if (key.Equals("g-vendor"))
            return SystemInfo.graphicsDeviceVendor;
        else if (key.Equals("g-vendorid"))
            return SystemInfo.graphicsDeviceVendorID.ToString();
        else if (key.Equals("g-version"))
            return SystemInfo.graphicsDeviceVersion;
        else if (key.Equals("g-memory"))
            return SystemInfo.graphicsMemorySize.ToString();
        else if (key.Equals("g-thread"))
            return SystemInfo.graphicsMultiThreaded.ToString();
        else if (key.Equals("g-count"))
            return SystemInfo.supportedRenderTargetCount.ToString();
        else
            return "";
    }

    ////////////////////////////////配置数据与逻辑部分////////////////
    public virtual void InitConfig(ConfigInfo info)
    {
        // The paths must be absolute before GetConfigPath runs below, since it creates and reads
        // from UI_CONFIG_PATH.
        UI_CONFIG_PATH = Application.persistentDataPath + "/gxg/ui/";
        UI_DATA_PATH = Application.persistentDataPath + "/gxg/uidata/";
        UI_DIYS_PATH = Application.persistentDataPath + "/gxg/diy/";
        V = info;
        // These are static, so every caller sees the new base URLs from this point on.
        HomeUrl = info.HomeUrl;
        ModelUrl = info.ModelUrl;
        // V.Platform gets its own "webgl" value here, while the static GetPlatform used in
        // requests reports WebGL as "x64".
        if (Application.platform == RuntimePlatform.Android)
        {
            V.Platform = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            V.Platform = "ios";
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            V.Platform = "webgl";
        }
        else
        {
            V.Platform = "x64";
        }
        // The separator has to be set before loading, so that stored string arrays (subscriptions,
        // notifications, history) split the same way they were saved.
        Configuration.ArrayElementSeparator = '^';
        string path = GetConfigPath();
        // A missing file, or one that throws while loading, is replaced by defaults, which
        // ResetConfig also writes to disk.
        if (!File.Exists(path))
        { 
            ResetConfig();
        }
        else
        {
            try
            {
                Debug.Log("ConfigPath:" + path);
                config = Configuration.LoadFromBinaryFile(path);
            }
            catch (Exception)
            {
                ResetConfig();
            }
        }
        // A file whose Magic entry is missing or differs from V.ConfigMagic is discarded
        // completely, saved login included.
        if (config == null)
        {
            ResetConfig();
        }
        else
        {
            Section config_section = config["General"];
            if (!config_section.Contains("Magic") || !config["General"]["Magic"].StringValue.Equals(V.ConfigMagic))
            {
                ResetConfig();
            }
        }
        // The language is applied from the file on every start; after a reset it follows the
        // system language.
        MultiLang.setLanguage((MultiLang.LangType)(config["General"]["Lang"].IntValue));
        // Web language packages are requested only when language debugging is off, one request for
        // each entry in V.m_LangPackages.
        if (!MixDebug.isLangDebug)
        {
            Debug.Log("Request Web Language Package!");
            foreach (var lang_package in V.m_LangPackages)
            {
                MultiLang.requestWebLangInfo(lang_package, V.Coroutine_Event);
            }
        }
        // An empty Time means no saved login. Otherwise the login is restored only if it is at
        // most 10 whole days old. TimeSpan.Days truncates, so 10 days 23 hours gives 10 and
        // passes, while 11 days fails.
        string now_time = config["Login"]["Time"].StringValue;
        if (now_time != "")
        {
            DateTime date = DateTime.Parse(now_time);
            if ((DateTime.Now - date).Days <= 10)
            {

                V.Token = config["Login"]["Token"].StringValue;
                V.LoginInfo = new LoginData();

                // SDK_VERSION 100 stores the user id as a string; the other layout stores numeric
                // profile fields.
                if (PagesManager.GetOne().SDK_VERSION == 100)
                {
                    V.LoginInfo.id = config["Login"]["UserId"].StringValue;
                    V.LoginInfo.invite = config["Login"]["Invite"].StringValue;
                    V.LoginInfo.type = config["Login"]["Type"].IntValue;
                    V.LoginInfo.belong = config["Login"]["Belong"].StringValue;
                    V.LoginInfo.token = config["Login"]["Token"].StringValue;
                    V.UserId = V.LoginInfo.id;
                }
                else
                {
                    V.LoginInfo.data = new ProfileItem();
                    V.LoginInfo.data.id = config["Login"]["UserId"].IntValue;
                    V.LoginInfo.data.birth_id = config["Login"]["BirthId"].IntValue;
                    V.LoginInfo.data.parent_id = config["Login"]["ParentId"].IntValue;
                    V.LoginInfo.data.area_id = config["Login"]["AreaId"].IntValue;
                    V.LoginInfo.data.belong_id = config["Login"]["BelongId"].IntValue;
                    V.LoginInfo.data.belong_type = config["Login"]["BelongType"].IntValue;
                    V.LoginInfo.data.userdbs = config["Login"]["UserDbs"].IntValue;
                    V.LoginInfo.data.userlevel = config["Login"]["Level"].IntValue;
                    V.LoginInfo.data.usertype = config["Login"]["Type"].IntValue;
                    V.LoginInfo.data.userstatus = config["Login"]["Status"].IntValue;
                    V.LoginInfo.data.userstar = config["Login"]["Star"].IntValue;
                    V.LoginInfo.data.invitecode = config["Login"]["Invite"].StringValue;
                    V.LoginInfo.data.qrcode = config["Login"]["Qrcode"].StringValue;
                    V.LoginInfo.data.serialnum = config["Login"]["SerialNum"].StringValue;
                    V.LoginInfo.data.unicode = config["Login"]["Unicode"].StringValue;
                    // A stored id of 0 means no user, so UserId stays empty and InitFavedList
                    // below skips its request.
                    V.UserId = V.LoginInfo.data.id == 0 ? "" : "" + V.LoginInfo.data.id;
                }
            }
        }
        // History and the loaded-model list load from local storage. Favorites come last because
        // their request needs the UserId restored above.
        InitHistory();
        InitLoadedList();
        InitFavedList();
    }

    /// <summary>
    /// Replaces config with a fresh default set and saves it at once. Everything stored before,
    /// including login, history and notifications, is lost.
    /// </summary>
    protected virtual void ResetConfig()
    {
        config = new Configuration();
        config["General"]["Magic"].StringValue = V.ConfigMagic;
        // FirstLaunch 1 makes the next CheckFirstLaunch return true.
        config["General"]["FirstLaunch"].IntValue = 1;
        config["General"]["LastRemindVersion"].StringValue = V.Version;
        // Any Chinese system language selects Chinese; every other language selects English.
        if (Application.systemLanguage == SystemLanguage.Chinese ||
            Application.systemLanguage == SystemLanguage.ChineseSimplified || 
            Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            config["General"]["Lang"].IntValue = (int)MultiLang.LangType.CHINESE;
        }
        else
        {
            config["General"]["Lang"].IntValue = (int)MultiLang.LangType.ENGLISH;
        }
        config["General"]["Country"].StringValue = "default";
        config["General"]["City"].StringValue = "unknow";
        config["General"]["Province"].StringValue = "unknow";
        config["General"]["District"].StringValue = "unknow";
        config["General"]["Street"].StringValue = "unknow";
        config["General"]["Location"].StringValue = "unknow";

        config["Teach"]["TeacherCnt"].IntValue = 0;

        // An empty Time makes InitConfig skip restoring the login on the next start.
        config["Login"]["Time"].StringValue = "";
        config["Login"]["Token"].StringValue = "";
        if (PagesManager.GetOne().SDK_VERSION == 100)
        {
            config["Login"]["UserId"].StringValue = "";
            config["Login"]["Invite"].StringValue = "";
            config["Login"]["Belong"].StringValue = "";
            config["Login"]["Type"].IntValue = (int)AuthType.NONE;
        }
        else
        {
            config["Login"]["UserId"].IntValue = 0;
            config["Login"]["BirthId"].IntValue = 0;
            config["Login"]["ParentId"].IntValue = 0;
            config["Login"]["AreaId"].IntValue = 1;
            config["Login"]["BelongId"].IntValue = 1;
            config["Login"]["BelongType"].IntValue = 1;
            config["Login"]["UserDbs"].IntValue = 0;
            config["Login"]["Level"].IntValue = (int)ProfileData.UserLevel.LEVEL_OPEN;
            config["Login"]["Type"].IntValue = (int)AuthType.CODE;
            config["Login"]["Status"].IntValue = (int)ProfileData.UserStatus.USER_NORMAL;
            config["Login"]["Star"].IntValue = 3;
            config["Login"]["Invite"].StringValue = "000000";
            config["Login"]["Qrcode"].StringValue = "";
            config["Login"]["SerialNum"].StringValue = "0";
            config["Login"]["Unicode"].StringValue = "00000000000000000000000000000000";
        }
        config["Scan"]["Mode"].IntValue = (int)RecogMode.NORMAL;
        config["Scan"]["Split"].IntValue = (int)SplitMode.ORIGIN;
        // Subscriptions default to the single entry "all".
        config["Scan"]["Subscribe"].StringValueArray = new string[] { "all" };
        config["Notification"]["All"].StringValueArray = new List<string>().ToArray();
        config["History"]["All"].StringValueArray = new List<string>().ToArray();
        // GetConfigPath also creates the directory if it is absent, so this first save cannot miss
        // it.
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Returns the settings file path under UI_CONFIG_PATH and creates the directory first, so
    /// callers can save without checking it.
    /// </summary>
    protected virtual string GetConfigPath()
    {
        string dir = UI_CONFIG_PATH;
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        return dir + "user.cfg";
    }

    /// <summary>
    /// Reports a first launch only once: when the flag is 1 it is cleared and saved, so the next
    /// call returns false. Without a loaded config or the entry, it returns true and saves nothing.
    /// </summary>
    public bool CheckFirstLaunch()
    {
        if (config == null || !config.Contains("General"))
        {
            return true;
        }
        if (!config["General"].Contains("FirstLaunch"))
        {
            return true;
        }
        bool ins = config["General"]["FirstLaunch"].IntValue == 1;
        if (ins)
        {
            config["General"]["FirstLaunch"].IntValue = 0;
            config.SaveToBinaryFile(GetConfigPath());
        }
        return ins;
    }

    /// <summary>
    /// Flags are stored per type under keys such as "Teacher_3" for type 3. A result of -1 means
    /// nothing has been stored for that type.
    /// </summary>
    public int GetTeacherFlag(int type)
    {
        if (!config["Teach"].Contains("Teacher_" + type))
        {
            return -1;
        }
        return config["Teach"]["Teacher_" + type].IntValue;
    }

    /// <summary>
    /// Creates the entry if needed and saves the file immediately.
    /// </summary>
    public void SetTeacherFlag(int type, int flag)
    {
        config["Teach"]["Teacher_" + type].IntValue = flag;
        config.SaveToBinaryFile(GetConfigPath());
    }

    public string GetRemindVersion()
    {
        return config["General"]["LastRemindVersion"].StringValue;
    }

    public void SetRemindVersion(string v)
    {
        config["General"]["LastRemindVersion"].StringValue = v;
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Falls back to Chinese when config is not loaded or has no Lang entry.
    /// </summary>
    public MultiLang.LangType GetLang()
    {
        if (config == null || !config.Contains("General"))
        {
            return MultiLang.LangType.CHINESE;
        }
        if (!config["General"].Contains("Lang"))
        {
            return MultiLang.LangType.CHINESE;
        }
        return (MultiLang.LangType)config["General"]["Lang"].IntValue;
    }

    /// <summary>
    /// Applies the language to MultiLang first, then stores it and saves the file.
    /// </summary>
    public void SetLang(MultiLang.LangType lang)
    {
        MultiLang.setLanguage(lang);
        config["General"]["Lang"].IntValue = (int)lang;
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Maps the stored language to the code sent as lang in ApiCommonParams: Chinese gives "zh-cn",
    /// and every other value gives "us-en".
    /// </summary>
    public string GetLangName()
    {
        string lang_name = "us-en";
        switch (GetLang())
        {
            case MultiLang.LangType.CHINESE:
                lang_name = "zh-cn";
                break;
            case MultiLang.LangType.ENGLISH:
                lang_name = "us-en";
                break;
            default:
                lang_name = "us-en";
                break;
        }
        return lang_name;
    }

    /// <summary>
    /// Only iOS and Android get their own names; every other runtime, WebGL included, reports
    /// "x64".
    /// </summary>
    public static string GetPlatform()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return "android";
        }
        else
        {
            return "x64";
        }
    }

    /// <summary>
    /// Width, then height, in pixels: 1080 by 1920 gives "1080x1920".
    /// </summary>
    public static string GetScreenSize()
    {
        return "" + Screen.width + "x" + Screen.height;
    }

    /// <summary>
    /// Reads the stored city rather than V.City and falls back to "unknow" when config or the entry
    /// is missing. The other location getters below follow the same pattern.
    /// </summary>
    public string GetCity()
    {
        if (config == null || !config.Contains("General"))
        {
            return "unknow";
        }
        if (!config["General"].Contains("City"))
        {
            return "unknow";
        }
        return config["General"]["City"].StringValue;
    }

    /// <summary>
    /// V.City gets "unknow" for an empty name, but the file stores the name as given, so GetCity
    /// can then return an empty string. The other location setters behave the same way.
    /// </summary>
    public void SetCity(string name)
    {
        V.City = name;
        if (string.IsNullOrEmpty(name))
        {
            V.City = "unknow";
        }
        config["General"]["City"].StringValue = name;
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// After a reset the stored country is "default", so "unknow" comes back only when config or
    /// the entry itself is missing.
    /// </summary>
    public string GetCountry()
    {
        if (config == null || !config.Contains("General"))
        {
            return "unknow";
        }
        if (!config["General"].Contains("Country"))
        {
            return "unknow";
        }
        return config["General"]["Country"].StringValue;
    }

    public void SetCountry(string name)
    {
        V.Country = name;
        if (string.IsNullOrEmpty(name))
        {
            V.Country = "unknow";
        }
        config["General"]["Country"].StringValue = name;
        config.SaveToBinaryFile(GetConfigPath());
    }

    public string GetProvince()
    {
        if (config == null || !config.Contains("General"))
        {
            return "unknow";
        }
        if (!config["General"].Contains("Province"))
        {
            return "unknow";
        }
        return config["General"]["Province"].StringValue;
    }

    public void SetProvince(string name)
    {
        V.Province = name;
        if (string.IsNullOrEmpty(name))
        {
            V.Province = "unknow";
        }
        config["General"]["Province"].StringValue = name;
        config.SaveToBinaryFile(GetConfigPath());
    }

    public string GetDistrict()
    {
        if (config == null || !config.Contains("General"))
        {
            return "unknow";
        }
        if (!config["General"].Contains("District"))
        {
            return "unknow";
        }
        return config["General"]["District"].StringValue;
    }

    public void SetDistrict(string name)
    {
        V.District = name;
        if (string.IsNullOrEmpty(name))
        {
            V.District = "unknow";
        }
        config["General"]["District"].StringValue = name;
        config.SaveToBinaryFile(GetConfigPath());
    }

    public string GetStreet()
    {
        if (config == null || !config.Contains("General"))
        {
            return "unknow";
        }
        if (!config["General"].Contains("Street"))
        {
            return "unknow";
        }
        return config["General"]["Street"].StringValue;
    }

    public void SetStreet(string name)
    {
        V.Street = name;
        if (string.IsNullOrEmpty(name))
        {
            V.Street = "unknow";
        }
        config["General"]["Street"].StringValue = name;
        config.SaveToBinaryFile(GetConfigPath());
    }

    public string GetLocation()
    {
        if (config == null || !config.Contains("General"))
        {
            return "unknow";
        }
        if (!config["General"].Contains("Location"))
        {
            return "unknow";
        }
        return config["General"]["Location"].StringValue;
    }

    public void SetLocation(string name)
    {
        V.Location = name;
        if (string.IsNullOrEmpty(name))
        {
            V.Location = "unknow";
        }
        config["General"]["Location"].StringValue = name;
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Returns 0 when config or the entry is missing; after a reset the stored value is
    /// RecogMode.NORMAL cast to int.
    /// </summary>
    public int GetScanMode()
    {
        if (config == null || !config.Contains("Scan"))
        {
            return 0;
        }
        if (!config["Scan"].Contains("Mode"))
        {
            return 0;
        }
        return config["Scan"]["Mode"].IntValue;
    }

    public void SetScanMode(int mode)
    {
        config["Scan"]["Mode"].IntValue = mode;
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Same fallback as GetScanMode; a reset stores SplitMode.ORIGIN.
    /// </summary>
    public int GetScanSplitMode()
    {
        if (config == null || !config.Contains("Scan"))
        {
            return 0;
        }
        if (!config["Scan"].Contains("Split"))
        {
            return 0;
        }
        return config["Scan"]["Split"].IntValue;
    }

    public void SetScanSplitMode(int mode)
    {
        config["Scan"]["Split"].IntValue = mode;
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Returns an empty array when the entry is missing; after a reset it holds the single entry
    /// "all".
    /// </summary>
    public string[] GetScanSubscribe()
    {
        if (config == null || !config.Contains("Scan"))
        {
            return new string[] { };
        }
        if (!config["Scan"].Contains("Subscribe"))
        {
            return new string[] { };
        }
        return config["Scan"]["Subscribe"].StringValueArray;
    }

    /// <summary>
    /// Replaces the whole list and saves it.
    /// </summary>
    public void SetScanSubscribe(string[] list)
    {
        config["Scan"]["Subscribe"].StringValueArray = list;
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Stores a new login, or handles a logout when the token is empty. V and the file both get the
    /// new values, and the file is saved once at the end.
    /// </summary>
    public void UpdateLoginInfo(LoginData info, Action<LoginoutData> onUpdateInfo = null)
    {
        // An empty token while a user is still set means logout: favorites are cleared, and the
        // logout request is built now, while V.UserId still holds the old id.
        if (info.token == "" && V.UserId != "")
        {
            V.m_Favorites.Clear();
            RequestLogout(onUpdateInfo);
        }
        // Under SDK 100 a null id becomes an empty UserId; in the other layout a numeric id of 0
        // also means no user.
        if (PagesManager.GetOne().SDK_VERSION == 100)
        {
            V.UserId = info.id == null ? "" : info.id;
        }
        else
        {
            V.UserId = "" + info.data.id;
            if (info.data.id == 0)
            {
                V.UserId = "";
            }
        }
        V.Token = info.token;
        V.LoginInfo = info;

        if (PagesManager.GetOne().SDK_VERSION == 100)
        {
            // Time is written as "yyyy-MM-dd HH:mm:ss" so that InitConfig can parse it back for
            // its 10-day check.
            config["Login"]["Time"].StringValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            config["Login"]["Token"].StringValue = info.token;
            config["Login"]["UserId"].StringValue = info.id;
            config["Login"]["Invite"].StringValue = info.invite;
            config["Login"]["Type"].IntValue = info.type;
            config["Login"]["Belong"].StringValue = info.belong;
        }
        else
        {
            config["Login"]["Token"].StringValue = V.Token;
            config["Login"]["Time"].StringValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            config["Login"]["UserId"].IntValue = info.data.id;
            config["Login"]["BirthId"].IntValue = info.data.birth_id;
            config["Login"]["ParentId"].IntValue = info.data.parent_id;
            config["Login"]["AreaId"].IntValue = info.data.area_id;
            config["Login"]["BelongId"].IntValue = info.data.belong_id;
            config["Login"]["BelongType"].IntValue = info.data.belong_type;
            config["Login"]["UserDbs"].IntValue = info.data.userdbs;
            config["Login"]["Level"].IntValue = info.data.userlevel;
            config["Login"]["Type"].IntValue = info.data.usertype;
            config["Login"]["Status"].IntValue = info.data.userstatus;
            config["Login"]["Star"].IntValue = info.data.userstar;
            config["Login"]["Invite"].StringValue = info.data.invitecode;
            config["Login"]["Qrcode"].StringValue = info.data.qrcode;
            config["Login"]["SerialNum"].StringValue = info.data.serialnum;
            config["Login"]["Unicode"].StringValue = info.data.unicode;
        }
        config.SaveToBinaryFile(GetConfigPath());

        // Success is reported only for a real login; on logout the callback was already handed to
        // RequestLogout instead.
        if (info.token != "" && onUpdateInfo != null)
        {
            onUpdateInfo(new LoginoutData(ResultCode.SUCCESS, 0, "Success"));
        }
    }

    /// <summary>
    /// Sends the current V.UserId to the logout endpoint. A failed request reaches the callback as
    /// ERR_CONNECT with code -1 and a fixed message.
    /// </summary>
    public void RequestLogout(Action<LoginoutData> onLogoutResp = null)
    {
        HttpProxy.SendRequest<LoginoutData>(HomeUrl + "/app/api/loginout?&id=" + V.UserId, (status, msg, data) => {
            if (status == ResultCode.SUCCESS)
            {
                if (onLogoutResp != null)
                {
                    onLogoutResp(data);
                }
            }
            else
            {
                if (onLogoutResp != null)
                {
                    onLogoutResp(new LoginoutData(ResultCode.ERR_CONNECT, -1, "网络错误！"));
                }
            }
        });
    }

    /// <summary>
    /// Does nothing without a user. On success, each element of the response's raw JSON becomes an
    /// ItemInfo appended to V.m_Favorites. Existing entries are not cleared, and a failed request
    /// changes nothing.
    /// </summary>
    public virtual void InitFavedList()
    {
        if (string.IsNullOrEmpty(V.UserId))
        {
            return;
        }
        HttpProxy.SendRequest<GetFavData>(HomeUrl + "/app/api/getfav?id=" + V.UserId + ApiCommonParams(), (status, msg, data) => {
            if (status == ResultCode.SUCCESS)
            {
                JsonData rawdata = data.rawdata;
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        V.m_Favorites.Add(new ItemInfo(rawdata[i]));
                    }
                }
            }
        });
    }

    /// <summary>
    /// Adds or removes one favorite on the server. Only after a success status does it update
    /// V.m_Favorites and obj.fav_count locally.
    /// </summary>
    public void RequsetFavoriteOp(ItemInfo obj, bool add, Action<ModelBase> onFavoriteResp = null)
    {
        string url = HomeUrl;
        if (add)
        {
            url += "/app/api/addfav?";
        }
        else
        {
            url += "/app/api/removefav?";
        }
        url += "id=" + V.UserId + "&fid=" + obj.id + ApiCommonParams();

        HttpProxy.SendRequest<ModelBase>(url, (status, msg, data) => {
            if (status == ResultCode.SUCCESS)
            {
                int count = 0;
                if (add)
                {
                    // fav_count is a numeric string: "5" becomes "6" on add. A non-numeric value
                    // makes int.Parse throw inside the callback.
                    count = int.Parse(obj.fav_count) + 1;
                    if (!IsFavoritedItem(obj.id))
                    {
                        V.m_Favorites.Add(obj);
                    }
                }
                else
                {
                    // An id of "-1" removes every favorite: the local list is cleared, and
                    // fav_count is set to "0" because count stays 0.
                    if (obj.id != "-1")
                    {
                        count = int.Parse(obj.fav_count) - 1;
                        // The scan stops at the first matching id. With no match, index ends equal
                        // to Count, so the range check skips the removal.
                        int index = 0;
                        foreach (var item in V.m_Favorites)
                        {
                            if (item.id == obj.id)
                            {
                                break;
                            }
                            index++;
                        }
                        if (index >= 0 && index < V.m_Favorites.Count)
                        {
                            V.m_Favorites.Remove(V.m_Favorites[index]);
                        }
                    }
                    else
                    {
                        V.m_Favorites.Clear();
                    }
                }
                obj.fav_count = "" + count;
                if (onFavoriteResp != null)
                {
                    onFavoriteResp(data);
                }
            }
            else
            {
                if (onFavoriteResp != null)
                {
                    onFavoriteResp(new ModelBase(ResultCode.ERR_CONNECT, -1, msg));
                }
            }
        });
    }

    /// <summary>
    /// Linear scan comparing the stored ids with id.
    /// </summary>
    public bool IsFavoritedItem(string id)
    {
        foreach (var item in V.m_Favorites)
        {
            if (item.id.Equals(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each stored element is one JSON-serialised NotifyItem. A malformed entry throws and stops
    /// the load.
    /// </summary>
    public virtual void InitNotification()
    {
        string[] notifys = config["Notification"]["All"].StringValueArray;
        foreach (var notify in notifys)
        {
            JsonReader reader = new JsonReader(notify);
            NotifyItem info = JsonMapper.ToObject<NotifyItem>(reader);
            V.m_Notifications.Add(info);
        }
    }

    /// <summary>
    /// Serialises every item in V.m_Notifications to JSON and overwrites the stored array, so
    /// callers change the list first and then call this to persist it. An empty list stores an
    /// empty array.
    /// </summary>
    public void UpdateNotification()
    {
        List<string> notifyList = new List<string>();
        if (V.m_Notifications.Count > 0)
        {
            foreach (var notify in V.m_Notifications)
            {
                notifyList.Add(JsonMapper.ToJson(notify));
            }
        }
        config["Notification"]["All"].StringValueArray = notifyList.ToArray();
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// Parses each stored JSON string into an ItemInfo and appends it to V.m_History without
    /// clearing the list first. A missing section or entry leaves the list untouched.
    /// </summary>
    public virtual void InitHistory()
    {
        if (config == null || !config.Contains("History"))
        {
            return;
        }
        if (!config["History"].Contains("All"))
        {
            return;
        }
        string[] historys = config["History"]["All"].StringValueArray;
        foreach (var history in historys)
        {
            JsonReader reader = new JsonReader(history);
            ItemInfo info = JsonMapper.ToObject<ItemInfo>(reader);
            V.m_History.Add(info);
        }
    }

    /// <summary>
    /// Returns the first history item whose image_id matches, or null when there is none.
    /// </summary>
    public ItemInfo GetHistoryItem(string imageId)
    {
        foreach (var item in V.m_History)
        {
            if (item.image_id == imageId)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Duplicates are detected by id, not image_id, and a duplicate is ignored without saving.
    /// Otherwise the item is appended, and the whole list is serialised and saved as UpdateHistory
    /// does.
    /// </summary>
    public void AddHistoryItem(ItemInfo info)
    {
        bool exist = false;
        foreach (var item in V.m_History)
        {
            if (item.id == info.id)
            {
                exist = true;
                break;
            }
        }
        if (!exist)
        {
            V.m_History.Add(info);
            List<string> historyList = new List<string>();
            if (V.m_History.Count > 0)
            {
                foreach (var history in V.m_History)
                {
                    historyList.Add(JsonMapper.ToJson(history));
                }
            }
            config["History"]["All"].StringValueArray = historyList.ToArray();
            config.SaveToBinaryFile(GetConfigPath());
        }
    }

    /// <summary>
    /// Persists V.m_History as it stands, for callers that edited the list directly.
    /// </summary>
    public void UpdateHistory()
    {
        List<string> historyList = new List<string>();
        if (V.m_History.Count > 0)
        {
            foreach (var history in V.m_History)
            {
                historyList.Add(JsonMapper.ToJson(history));
            }
        }
        config["History"]["All"].StringValueArray = historyList.ToArray();
        config.SaveToBinaryFile(GetConfigPath());
    }

    /// <summary>
    /// The list file holds one model id per line; a missing file gives an empty list.
    /// </summary>
    public virtual void InitLoadedList()
    {
        string path = UI_DATA_PATH + "diystat.dt";
        if (File.Exists(path))
        {
            V.m_LoadedLists = new List<string>(File.ReadAllLines(path));
        }
        else
        {
            V.m_LoadedLists = new List<string> { };
        }
    }

    public bool IsModelLoaded(string modelId)
    {
        return V.m_LoadedLists.Contains(modelId);
    }

    /// <summary>
    /// Keeps ids unique in memory but rewrites the whole file on every call, even when the id was
    /// already present.
    /// </summary>
    public void AddLoadedModel(string modelId)
    {
        string dir = UI_DATA_PATH;
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        string path = dir + "diystat.dt";
        if (!V.m_LoadedLists.Contains(modelId))
        {
            V.m_LoadedLists.Add(modelId);
        }
        File.WriteAllLines(path, V.m_LoadedLists.ToArray());
    }

    /// <summary>
    /// Deletes all of UI_DATA_PATH recursively, not only the list file, so anything else stored
    /// there goes too. AddLoadedModel recreates the directory later.
    /// </summary>
    public void ClearLoadedModels()
    {
        V.m_LoadedLists.Clear();
        string dir = UI_DATA_PATH;
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// An empty or null path returns before any request is sent, and the callback is not called.
    /// </summary>
    public void RequestDot(int type, int lid, string path, float time,Action<FuncDotData> onDotResp = null)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        string url = HomeUrl + "/app/api/funcdot?type=" + type + "&lid=" + lid + "&path=" + path
            + "&time=" + time;
        // Guests are sent as uid 0.
        if(V.UserId != "")
        {
            url += "&uid=" + V.UserId;
        }
        else
        {
            url += "&uid=0";
        }
        url += ApiCommonParams();
        HttpProxy.SendRequest<FuncDotData>(url, (status, msg, data) => {
            if (status == ResultCode.SUCCESS)
            {
                if (onDotResp != null)
                {
                    onDotResp(data);
                }
            }
            else
            {
                if (onDotResp != null)
                {
                    onDotResp(new FuncDotData(ResultCode.ERR_CONNECT, -1, msg));
                }
            }
        });
    }

    /// <summary>
    /// Reports one hit for obj.id. A failure reaches the callback as ERR_CONNECT with the message
    /// from the proxy.
    /// </summary>
    public void RequsetHit(ItemInfo obj, Action<AddHitData> onHitResp = null)
    {
        string url = HomeUrl + "/app/api/addhit?&hid=" + obj.id + ApiCommonParams();

        HttpProxy.SendRequest<AddHitData>(url, (status, msg, data) => {
            if (status == ResultCode.SUCCESS)
            {
                if (onHitResp != null)
                {
                    onHitResp(data);
                }
            }
            else
            {
                if (onHitResp != null)
                {
                    onHitResp(new AddHitData(ResultCode.ERR_CONNECT, -1, msg));
                }
            }
        });
    }

    /// <summary>
    /// Queries the version endpoint with the common parameters and passes the reply, or an
    /// ERR_CONNECT result, to the callback.
    /// </summary>
    public void RequestVersion(Action<VersionData> onVersionResp = null)
    {
        string url = HomeUrl + "/app/api/version?v=1" + ApiCommonParams();
        HttpProxy.SendRequest<VersionData>(url, (status, msg, data) => {
            if (status == ResultCode.SUCCESS)
            {
                if (onVersionResp != null)
                {
                    onVersionResp(data);
                }
            }
            else
            {
                if (onVersionResp != null)
                {
                    onVersionResp(new VersionData(ResultCode.ERR_CONNECT, -1, msg));
                }
            }
        });
    }

    /// <summary>
    /// Sends the same request as RequestVersion and handles the reply the same way.
    /// </summary>
    public void RequestVersionForce(Action<VersionData> onVersionResp = null)
    {
        string url = HomeUrl + "/app/api/version?v=1" + ApiCommonParams();

        HttpProxy.SendRequest<VersionData>(url, (status, msg, data) => {
            if (status == ResultCode.SUCCESS)
            {
                if (onVersionResp != null)
                {
                    onVersionResp(data);
                }
            }
            else
            {
                if (onVersionResp != null)
                {
                    onVersionResp(new VersionData(ResultCode.ERR_CONNECT, -1, msg));
                }
            }
        });
    }
}
