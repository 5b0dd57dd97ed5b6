// Stand-in for the Unity engine: AssetBundle and Caching. Art can't be had here, so a bundle is a
// plain text format that names its objects: one line "ASSETBUNDLE", then one object a line,
// "name" or "name: Script, Script". Each loads as a blank GameObject carrying those scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        const string Magic = "ASSETBUNDLE";
        readonly List<GameObject> m_Assets = new List<GameObject>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) return null;
            string[] lines = System.Text.Encoding.UTF8.GetString(binary).Replace("\r", "").Split('\n');
            if (lines.Length == 0 || lines[0].Trim() != Magic) return null;
            var bundle = new AssetBundle();
            foreach (string line in lines.Skip(1).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] parts = line.Split(new[] { ':' }, 2);
                var go = new GameObject(parts[0].Trim(), false, null, true) { m_Placeholder = true };
                if (parts.Length > 1)
                    foreach (string script in parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                    {
                        Type t = Resources.ScriptType(script);
                        if (t != null) go.AddComponent(t);
                    }
                bundle.m_Assets.Add(go);
            }
            return bundle;
        }

        public Object[] LoadAllAssets() { return m_Assets.ToArray(); }
        public T[] LoadAllAssets<T>() where T : Object { return m_Assets.OfType<T>().ToArray(); }
        public T LoadAsset<T>(string name) where T : Object { return m_Assets.FirstOrDefault(a => a.name == name) as T; }
        public string[] GetAllAssetNames() { return m_Assets.Select(a => a.name).ToArray(); }
        public void Unload(bool unloadAllLoadedObjects) { m_Assets.Clear(); }
    }

    public struct Cache
    {
        public long spaceOccupied { get; set; }
    }

    /// <summary>Unity's download cache: empty here (the app's own caches are files).</summary>
    public static class Caching
    {
        public static int cacheCount { get { return 0; } }
        public static Cache GetCacheAt(int cacheIndex) { throw new ArgumentOutOfRangeException(nameof(cacheIndex)); }
        public static bool ClearCache() { return true; }
    }
}
