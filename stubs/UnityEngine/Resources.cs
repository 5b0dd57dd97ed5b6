// Stand-in for the Unity engine: Resources.Load and Instantiate's copy. Scenes and prefabs are not
// written: a prefab path gives a blank placeholder GameObject named after the path's last segment,
// carrying the MonoBehaviour of that name if one exists, or the scripts named (one a line) in
// Resources/<path>.prefab, where a line "/A/B" or "/A/B: Script" is a child the prefab holds and a line
// "field = other/path" points a script's field at another prefab; a line "m_IsActive: 0" saves the prefab
// inactive, as Unity's prefab files say it (its copies wake when activated), and "/A/B: m_IsActive: 0" the
// child; a child named as a script's field is that field's content. Text files under
// Resources/ load as TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
    }

    public static class Resources
    {
        /// <summary>The folder that stands for the project's Resources; the build copies them beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Only these five extensions are looked up as text here, while Unity also loads other text
        /// extensions such as .html or .yaml as TextAsset.
        /// </summary>
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in s_TextExtensions)
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(TextAsset)) return null;
            }
            // Any path gives a GameObject here, even with no file behind it, whereas Unity returns
            // null when nothing is at the path.
            if (type == typeof(GameObject) || type == typeof(Object)) return Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(path).GetComponent(type);
            // Other asset types get a blank new instance named after the path when the type has a
            // public parameterless constructor, where Unity would give null for a missing asset.
            return Placeholders.Make(type, Path.GetFileName(path));
        }
        /// <summary>
        /// Always empty in this stub, while Unity returns every asset of the type under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        /// <summary>
        /// Nothing is unloaded; the operation comes back already done, unlike Unity, which frees
        /// unused assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        /// <summary>
        /// An empty body, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        static GameObject Prefab(string path)
        {
            if (s_Prefabs.TryGetValue(path, out GameObject cached)) return cached;
            string name = Path.GetFileName(path);
            var go = new GameObject(name, true, null, true) { m_Placeholder = true };
            string listed = Path.Combine(Root, path + ".prefab");
            IEnumerable<string> scripts = File.Exists(listed)
                ? File.ReadAllLines(listed).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
                : new[] { name };
            foreach (string script in scripts)
            {
                if (script.StartsWith("/"))
                {
                    string[] child = script.Substring(1).Split(new[] { ':' }, 2);
                    Transform part = go.transform.Find(child[0].Trim());
                    if (child.Length > 1) foreach (string s in child[1].Split(','))
                        if (s.Trim() == "m_IsActive: 0") part.gameObject.m_ActiveSelf = false; else part.gameObject.GetComponent(ScriptType(s.Trim()));
                    continue;
                }
                if (script == "m_IsActive: 0") { go.m_ActiveSelf = false; continue; }
                if (script.Contains("=")) { SetField(go, script); continue; }
                Type t = ScriptType(script);
                if (t != null) go.AddComponent(t);
            }
            s_Prefabs[path] = go;
            return go;
        }

        /// <summary>"field = path": the root's script field refers to the prefab at that Resources path.</summary>
        static void SetField(GameObject go, string line)
        {
            string[] kv = line.Split(new[] { '=' }, 2);
            foreach (Component c in go.m_Components)
            {
                FieldInfo f = c.GetType().GetField(kv[0].Trim(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                if (f == null) continue;
                GameObject target = Prefab(kv[1].Trim());
                f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)target : target.GetComponent(f.FieldType));
            }
        }

        internal static Type ScriptType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return t;
            }
            return null;
        }
    }

    /// <summary>Blank stand-ins for art that is not there (textures, sprites, materials, ...).</summary>
    internal static class Placeholders
    {
        internal static Object Make(Type type, string name)
        {
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }
    }

    /// <summary>Instantiate: copies a GameObject tree and the serialized fields of its components.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneTree(go, parent, true);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                GameObject copy = CloneTree(c.gameObject, parent, true, map);
                return map[c];
            }
            // Other objects are not copied here: a fresh blank instance keeps the original's name,
            // or the original itself comes back, whereas Unity returns a copy named with
            // "(Clone)".
            return Placeholders.Make(original.GetType(), original.name) ?? original;
        }

        static GameObject CloneTree(GameObject root, Transform parent, bool rename, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            EngineLoop.Suspend();
            GameObject copy;
            try
            {
                copy = Build(root, parent, map);
                if (rename) copy.name = root.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map, root.m_Placeholder);
            }
            finally { }
            EngineLoop.Resume(copy);
            return copy;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, parent)
            {
                m_ActiveSelf = src.m_ActiveSelf, m_Placeholder = src.m_Placeholder, tag = src.tag, layer = src.layer
            };
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go; map[src.transform] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component nc = go.AddComponent(c.GetType());
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children.ToArray()) Build(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map, bool placeholder)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Component).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? !EngineState(f) : !Serialized(f)) continue;
                    object v = f.GetValue(from);
                    if (v == null || (v is Object o && !o))
                    {
                        // In a placeholder prefab, an empty visible field gets an invented child
                        // to point at, where Unity would leave the reference empty.
                        if (placeholder && Visible(f) && (typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject)) && !f.FieldType.IsAbstract)
                            f.SetValue(to, FillIn(to, f));
                        continue;
                    }
                    f.SetValue(to, Copy(v, f.FieldType, map));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.GetCustomAttribute<NonSerializedAttribute>() != null) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        /// <summary>An engine component's own state (values, objects, arrays and lists of them); not its events.</summary>
        static bool EngineState(FieldInfo f)
        {
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
            return !f.IsInitOnly && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t));
        }

        static bool Visible(FieldInfo f)
        {
            return f.GetCustomAttribute<HideInInspector>() == null;
        }

        static object Copy(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(arr.GetValue(i) == null ? null : Copy(arr.GetValue(i), vt.GetElementType(), map), i);
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) list.Add(e == null ? null : Copy(e, vt.GetGenericArguments()[0], map));
                return list;
            }
            // Other reference values, such as serializable plain classes or dictionaries, are
            // shared with the original here, while Unity gives a [Serializable] class field a
            // fresh copy and does not serialize dictionaries.
            return v;
        }

        /// <summary>A prefab's field that points at its own content: its child of that name, or a placeholder child made for it.</summary>
        static object FillIn(Component owner, FieldInfo f)
        {
            GameObject child = owner.transform.m_Children.Find(c => c.name == f.Name)?.gameObject ?? new GameObject(f.Name, owner.transform is RectTransform, owner.transform);
            if (f.FieldType == typeof(GameObject)) return child;
            if (f.FieldType == typeof(Transform) || f.FieldType == typeof(RectTransform)) return child.transform;
            return child.AddComponent(f.FieldType);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The tooltip text is dropped in this stub, while Unity keeps it in the attribute's tooltip
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
