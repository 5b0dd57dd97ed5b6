using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// The app's texts in the chosen language: read from Resources/lang/&lt;lang&gt;, with the language
/// packages fetched from the app server merged over them.
/// </summary>
public class MultiLang
{
    public enum LangType
    {
        CHINESE = 0,
        ENGLISH = 1,
    }

    protected static LangType mLang = LangType.ENGLISH;
    protected static Dictionary<string, Dictionary<string, string>> mTexts = new Dictionary<string, Dictionary<string, string>>();

    public static void setLanguage(LangType lang)
    {
        mLang = lang;
    }

    protected static string langName(LangType lang)
    {
        return lang == LangType.CHINESE ? "zh-cn" : "us-en";
    }

    protected static Dictionary<string, string> texts(string lang)
    {
        Dictionary<string, string> table;
        if (!mTexts.TryGetValue(lang, out table))
        {
            table = new Dictionary<string, string>();
            TextAsset file = Resources.Load<TextAsset>("lang/" + lang);
            if (file != null)
            {
                merge(table, file.text);
            }
            mTexts[lang] = table;
        }
        return table;
    }

    protected static void merge(Dictionary<string, string> table, string json)
    {
        JsonData data = JsonMapper.ToObject(json);
        foreach (string key in ((IDictionary)data).Keys)
        {
            table[key] = (string)data[key];
        }
    }

    /// <summary>
    /// The text for "section/key"; the key itself when no text is known.
    /// </summary>
    public static string text(string key)
    {
        string value;
        if (texts(langName(mLang)).TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }

    /// <summary>
    /// Fetches the package's texts for the current language from the app server and merges them in.
    /// </summary>
    public static void requestWebLangInfo(string package, Action<Func<string, string, IEnumerator>, string, string> coroutineEvent)
    {
        if (coroutineEvent == null)
        {
            return;
        }
        string lang = langName(mLang);
        coroutineEvent(loadWebLang, CoreConfig.HomeUrl + "/app/lang/" + package + "/" + lang + ".json", lang);
    }

    protected static IEnumerator loadWebLang(string url, string lang)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                MixDebug.Log("Language package " + url + ": " + request.error);
                yield break;
            }
            try
            {
                merge(texts(lang), request.downloadHandler.text);
            }
            catch (Exception e)
            {
                MixDebug.Log("Language package " + url + ": " + e.Message);
            }
        }
    }
}
