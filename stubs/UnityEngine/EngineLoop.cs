// Stand-in for the Unity engine's player loop (not a Unity API): the scene's root objects and the
// frame that Unity runs - Start before the first Update, Update, Invoke, coroutines, LateUpdate,
// end-of-frame coroutines, the frame's screenshots, then its destructions. The host and the tests
// drive it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Invocation { public MonoBehaviour target; public string method; public float at; public float repeat; }

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly List<Action> s_FrameEnd = new List<Action>();
        static int s_Suspended;
        static int s_PendingWork;

        /// <summary>Exceptions that scripts threw while the loop ran them (Unity logs and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Empties the scene and resets time, for a fresh start in a test or the host.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray()) go.DestroyNow();
            s_Roots.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_FrameEnd.Clear(); Errors.Clear();
            Time.Reset();
            Application.quitRequested = false;
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.Advance();
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.m_Started && Runs(mb)) { mb.m_Started = true; Messages.Invoke(mb, "Start", null, false); }
            foreach (MonoBehaviour mb in live) if (mb.m_Started && Runs(mb)) Messages.Invoke(mb, "Update", null, false);
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (Time.time < inv.at) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else s_Invokes.Remove(inv);
                if (inv.target && inv.target.isActiveAndEnabled) Messages.Invoke(inv.target, inv.method, null, false);
            }
            StepCoroutines(false);
            foreach (MonoBehaviour mb in Behaviours()) if (mb.m_Started && Runs(mb)) Messages.Invoke(mb, "LateUpdate", null, false);
            StepCoroutines(true);
            foreach (Action a in s_FrameEnd.ToArray()) { s_FrameEnd.Remove(a); a(); }
            // Destroyed objects go only here, after end-of-frame coroutines and screenshots. Unity
            // destroys them right after the current Update loop, before rendering.
            foreach (var d in s_Destroys.ToArray())
                if (d.at <= Time.time) { s_Destroys.Remove(d); d.obj.DestroyNow(); }
            // Unity's loop has no such pause. While any BeginWork is outstanding, each frame takes
            // at least a millisecond of real time so background requests can progress.
            if (s_PendingWork > 0) System.Threading.Thread.Sleep(1);
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>Runs frames for this much game time.</summary>
        public static void RunFor(float seconds)
        {
            // The run is measured in game time. With step 1/30 and timeScale 1, RunFor(1) runs 30
            // frames, but with timeScale 0 game time never advances and the loop does not end.
            float end = Time.time + seconds;
            while (Time.time < end) Frame();
        }

        /// <summary>Runs frames until the condition holds; false when it still fails after timeout real seconds.</summary>
        public static bool RunUntil(Func<bool> condition, float timeout = 10f)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                // The timeout counts real seconds, not game time, so slow frames reach it after
                // fewer frames.
                if (watch.Elapsed.TotalSeconds > timeout) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Work outside the loop (web requests) is running: frames then leave the processor to it.</summary>
        internal static void BeginWork() { System.Threading.Interlocked.Increment(ref s_PendingWork); }
        internal static void EndWork() { System.Threading.Interlocked.Decrement(ref s_PendingWork); }

        static bool Runs(MonoBehaviour mb) { return !mb.m_Destroyed && mb.isActiveAndEnabled; }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Behaviours())
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                {
                    if (co.m_Done || !co.Ready(endOfFrame)) continue;
                    co.Step();
                    if (co.m_Done) mb.m_Coroutines.Remove(co);
                }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllGameObjects())
                if (go.activeInHierarchy) list.AddRange(go.m_Components.OfType<MonoBehaviour>());
            return list;
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject go in Tree(root)) yield return go;
        }
        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.m_Children.ToArray())
                foreach (GameObject g in Tree(c.gameObject)) yield return g;
        }

        internal static void AddRoot(GameObject go) { if (!go.m_IsAsset && !s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return s_Roots.IndexOf(go); }

        internal static void ScheduleDestroy(Object obj, float delay) { s_Destroys.Add((obj, Time.time + delay)); }

        /// <summary>Work the engine does once the frame has been drawn (a screenshot).</summary>
        internal static void AtFrameEnd(Action action) { s_FrameEnd.Add(action); }

        /// <summary>While suspended (Instantiate building a copy), added components get no messages.</summary>
        internal static void Suspend() { s_Suspended++; }
        internal static void Resume(GameObject root)
        {
            s_Suspended--;
            if (s_Suspended == 0 && root.activeInHierarchy) Activate(root);
        }

        internal static void ComponentAdded(Component c)
        {
            if (s_Suspended > 0 || c.gameObject.m_IsAsset) return;
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Invoke(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Messages.Invoke(mb, "OnEnable", null, false);
        }

        static void Activate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray()) Wake(mb);
            foreach (Transform c in go.transform.m_Children.ToArray())
                if (c.gameObject.m_ActiveSelf) Activate(c.gameObject);
        }
        static void Deactivate(GameObject go)
        {
            foreach (Transform c in go.transform.m_Children.ToArray())
                if (c.gameObject.m_ActiveSelf) Deactivate(c.gameObject);
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                mb.StopAllCoroutines();
                if (mb.m_Awoken && mb.enabled) Messages.Invoke(mb, "OnDisable", null, false);
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (s_Suspended > 0 || go.m_IsAsset) return;
            if (active) Activate(go); else Deactivate(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (s_Suspended > 0 || mb.gameObject.m_IsAsset) return;
            if (enabled) Wake(mb);
            else Messages.Invoke(mb, "OnDisable", null, false);
        }

        internal static void ComponentDestroyed(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
                if (mb.m_Awoken)
                {
                    if (active && mb.enabled) Messages.Invoke(mb, "OnDisable", null, false);
                    Messages.Invoke(mb, "OnDestroy", null, false);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_Invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return s_Invokes.Any(i => i.target == (object)target && i.method == method);
        }

        internal static void ReportException(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
    }
}
