using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The running app's settings and session values (CoreConfig.V).
/// </summary>
public class ConfigInfo
{
    public string ConfigMagic = "";
    public string Version = "";
    public int APIVersion;
    public int ModelAPIVersion;
    public int ModelVersion;
    public string Site = "";
    public string Project = "";
    public string CompanyDir = "";
    public string UserDir = "";
    public string SerialNb = "";
    public string HomeUrl = "";
    public string ModelUrl = "";
    public string Platform = "";
    public string IP = "";

    public List<string> m_LangPackages = new List<string>();
    /// <summary>
    /// Starts a coroutine on the scene root: (routine, first argument, second argument).
    /// </summary>
    public Action<Func<string, string, IEnumerator>, string, string> Coroutine_Event;

    public string UserId = "";
    public string Token = "";
    public LoginData LoginInfo = new LoginData();

    public string City = "unknow";
    public string Country = "default";
    public string Province = "unknow";
    public string District = "unknow";
    public string Street = "unknow";
    public string Location = "unknow";
    public double Longitude;
    public double Latitude;
    public string ScanCode = "";
    /// <summary>
    /// The chosen language's folder name in web addresses, "zh-cn/" or "us-en/".
    /// </summary>
    public string Language
    {
        get { return CoreConfig.GetOne().GetLangName() + "/"; }
    }

    /// <summary>
    /// Where downloaded models and files are cached.
    /// </summary>
    public static string FilePath
    {
        get { return UnityEngine.Application.persistentDataPath + "/files"; }
    }

    public List<ItemInfo> m_Favorites = new List<ItemInfo>();
    public List<NotifyItem> m_Notifications = new List<NotifyItem>();
    public List<ItemInfo> m_History = new List<ItemInfo>();
    public List<string> m_LoadedLists = new List<string>();
}
