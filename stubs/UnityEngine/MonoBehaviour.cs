// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, and the yield
// instructions (WaitForSeconds, WaitForEndOfFrame, WaitUntil, AsyncOperation, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        /// <summary>
        /// Progress here is only 0 until done and 1 after, while Unity reports the fraction loaded
        /// in between.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void RaiseCompleted() { completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal object m_Waiting;
        internal float m_WaitUntil;
        internal int m_ResumeFrame;
        internal bool m_Done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Root = routine; m_Stack.Push(routine); }

        internal bool Ready(bool endOfFrame)
        {
            object w = m_Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (Time.frameCount < m_ResumeFrame) return false;
            if (w is WaitForSeconds) return Time.time >= m_WaitUntil;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return true;
        }

        /// <summary>Runs until the next yield that waits.</summary>
        internal void Step()
        {
            m_Waiting = null;
            while (m_Stack.Count > 0 && !m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.ReportException(e); m_Done = true; break; }
                if (!more) { m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { m_Stack.Push(nested); continue; }
                m_Waiting = y;
                // WaitForFixedUpdate resumes one frame later here, just like a null yield; in
                // Unity it resumes after the next physics step, which need not match the frame.
                m_ResumeFrame = Time.frameCount + (y == null || y is WaitForFixedUpdate ? 1 : 0);
                if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
                if (y is CustomYieldInstruction c && !c.keepWaiting) m_ResumeFrame = Time.frameCount + 1;
                return;
            }
            m_Done = true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal bool m_Awoken, m_Started;
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            if (co.m_Done) m_Coroutines.Remove(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            foreach (MethodInfo m in Messages.Find(GetType(), methodName))
            {
                object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
                return StartCoroutine((IEnumerator)m.Invoke(this, args));
            }
            return null;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.m_Done = true; m_Coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Root == routine) StopCoroutine(c); }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_Root.GetType().Name.StartsWith("<" + methodName + ">")) StopCoroutine(c);
        }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) StopCoroutine(c); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }

        public static void print(object message) { Debug.Log(message); }
    }
}
