// Stand-in for the Unity engine: GameObject, Component, Behaviour and SendMessage. Life-cycle
// messages (Awake/OnEnable/OnDisable/OnDestroy) are sent as Unity sends them; Start/Update come
// from EngineLoop. A "placeholder" object (see Resources) stands for prefab content that is not
// written: Find on it makes the missing child, GetComponent adds the missing component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Placeholder, m_IsAsset;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, Transform parent = null, bool asset = false)
        {
            this.name = name;
            m_IsAsset = asset || (parent != null && parent.gameObject.m_IsAsset);
            m_Placeholder = parent != null && parent.gameObject.m_Placeholder;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (parent != null) m_Transform.SetParent(parent, false); else EngineLoop.AddRoot(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }
        public bool isStatic { get; set; }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) EngineLoop.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform) && m_Transform is RectTransform) return m_Transform;
            var c = (Component)Create(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        /// <summary>Unity makes components without constructor arguments; a class with only a
        /// constructor that takes some gets their default values.</summary>
        static object Create(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).First();
            return ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            if (m_Placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }
        public Component GetComponent(string type)
        {
            return m_Components.FirstOrDefault(c => c.GetType().Name == type && !c.m_Destroyed);
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
            return found == null && m_Placeholder && typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) ? GetComponent<T>() : found;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive) { var list = new List<Component>(); Collect(this, includeInactive, list); return list.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>());
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }
        /// <summary>
        /// This walk neither skips inactive objects nor destroyed components, unlike Unity, whose
        /// GetComponentInParent without includeInactive returns components only from active
        /// objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T c = t.gameObject.m_Components.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// The message is delivered even when this object is inactive, unlike Unity, which sends no
        /// messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !c.m_Destroyed)
                    received |= Messages.Invoke(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Finds an active object by name, or by a path from a root ("Canvas/Panel").</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    if (go.transform.parent == null)
                    {
                        string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                        if (go.name == parts[0])
                        {
                            Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                        }
                    }
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            bool active = activeInHierarchy;
            foreach (Component c in m_Components.ToArray()) { EngineLoop.ComponentDestroyed(c, active); c.m_Destroyed = true; }
            if (m_Transform.m_Parent is object) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            else EngineLoop.RemoveRoot(this);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name { get { return m_GameObject is object ? m_GameObject.name : base.name; } set { if (m_GameObject is object) m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string t) { return m_GameObject.tag == t; }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && gameObject is object && gameObject.activeInHierarchy)
                    EngineLoop.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject is object && gameObject.activeInHierarchy; } }
    }

    /// <summary>Finds and calls Unity messages (Awake, Update, handlers named by SendMessage) by name.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((type, name), out var found)) return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(o, m)))
                            list.Add(m);
                }
                s_Cache[(type, name)] = found = list.ToArray();
                return found;
            }
        }
        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }

        /// <summary>Calls the named method; a method returning IEnumerator starts as a coroutine.</summary>
        internal static bool Invoke(MonoBehaviour target, string name, object value, bool withArg)
        {
            foreach (MethodInfo m in Find(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args;
                if (ps.Length == 0) args = new object[0];
                else if (!withArg) continue;
                else if (value == null || ps[0].ParameterType.IsInstanceOfType(value)) args = new[] { value };
                else
                {
                    try { args = new[] { Convert.ChangeType(value, ps[0].ParameterType) }; }
                    catch (Exception) { continue; }
                }
                object result;
                try { result = m.Invoke(target, args); }
                catch (TargetInvocationException e) { EngineLoop.ReportException(e.InnerException); return true; }
                if (result is System.Collections.IEnumerator routine) target.StartCoroutine(routine);
                return true;
            }
            return false;
        }
    }
}
