// Stand-in for the LeanLoader plug-in: load fetches an
// image for real, keeps it in memory and, when asked, in a file cache under persistentDataPath
// that lives for the given number of seconds, and hands the texture to onImageLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LLOptions
{
    public Action<Texture2D> onImageLoad;
    internal bool useFile, useCache;
    internal int cacheLife;
    public LLOptions setUseFile(bool use) { useFile = use; return this; }
    public LLOptions setUseCache(bool use) { useCache = use; return this; }
    public LLOptions setCacheLife(int seconds) { cacheLife = seconds; return this; }
}

public static class LeanLoader
{
    class Runner : MonoBehaviour { }
    static Runner s_Runner;
    static readonly Dictionary<string, byte[]> s_Memory = new Dictionary<string, byte[]>();

    /// <summary>The cache file of an address.</summary>
    public static string CacheFile(string url)
    {
        byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url));
        return Path.Combine(Application.persistentDataPath, "LeanLoader", Convert.ToHexString(hash) + ".img");
    }

    public static void load(string url, LLOptions options)
    {
        if (s_Runner == null) s_Runner = new GameObject("[LeanLoader]").AddComponent<Runner>();
        s_Runner.StartCoroutine(Load(url, options ?? new LLOptions()));
    }

    static IEnumerator Load(string url, LLOptions options)
    {
        byte[] data = null;
        string file = CacheFile(url);
        if (options.useCache && s_Memory.TryGetValue(url, out data)) { }
        else if (options.useFile && File.Exists(file) && (DateTime.Now - File.GetLastWriteTime(file)).TotalSeconds < options.cacheLife)
            data = File.ReadAllBytes(file);
        else
        {
            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) { Debug.Log("LeanLoader " + url + ": " + www.error); yield break; }
            data = www.bytes;
            if (options.useFile)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, data);
            }
        }
        if (options.useCache) s_Memory[url] = data;
        var tex = new Texture2D(2, 2) { name = url };
        tex.LoadImage(data);
        options.onImageLoad?.Invoke(tex);
    }
}
