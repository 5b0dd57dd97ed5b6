// Stand-in for the Unity engine: AssetBundle and Caching. Art can't be had here, so a bundle is a
// plain text format that names its objects. First line "ASSETBUNDLE", then one line an object,
// "path" or "path: Script, Script" (a path "a/b" is child b of object a), or a field value,
// "path Script.field = value" (numbers, text, or a comma list for an array; a Material array gets
// blank materials of those names). Each top-level object loads as a blank GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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
                int eq = line.IndexOf('=');
                if (eq > 0) { bundle.Assign(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()); continue; }
                string[] parts = line.Split(new[] { ':' }, 2);
                GameObject go = bundle.Object(parts[0].Trim());
                if (parts.Length > 1)
                    foreach (string script in parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                    {
                        Type t = Resources.ScriptType(script);
                        if (t != null && go.GetComponent(t) == null) go.AddComponent(t);
                    }
            }
            return bundle;
        }

        GameObject Object(string path)
        {
            string[] names = path.Split('/');
            GameObject root = m_Assets.FirstOrDefault(a => a.name == names[0]);
            if (root == null) { root = new GameObject(names[0], false, null, true); m_Assets.Add(root); }
            Transform t = root.transform;
            foreach (string name in names.Skip(1))
            {
                Transform child = t.m_Children.FirstOrDefault(c => c.name == name);
                t = child ?? new GameObject(name, false, t).transform;
            }
            return t.gameObject;
        }

        void Assign(string target, string value)
        {
            int space = target.LastIndexOf(' ');
            string[] member = target.Substring(space + 1).Split('.');
            Component c = Object(target.Substring(0, space)).GetComponent(member[0]);
            FieldInfo f = null;
            for (Type t = c?.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(member[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) return;
            string[] items = value.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            if (f.FieldType == typeof(Material[])) f.SetValue(c, items.Select(n => new Material { name = n }).ToArray());
            else if (f.FieldType == typeof(string[])) f.SetValue(c, items);
            else f.SetValue(c, Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
        }

        public Object[] LoadAllAssets() { return m_Assets.ToArray(); }
        public T LoadAsset<T>(string name) where T : Object { return m_Assets.FirstOrDefault(a => a.name == name) as T; }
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
