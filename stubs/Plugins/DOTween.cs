// Stand-in for the DOTween plug-in (DG.Tweening): tweens of transforms that the player loop moves
// to their end values over their duration; sequences run their tweens in order or at set times.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }

    public class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool playing = true, complete, killed, autoKill = true;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal Action<float> apply;
        internal Action begin;
        bool m_Begun;

        internal virtual void Step(float dt)
        {
            if (!m_Begun) { m_Begun = true; begin?.Invoke(); }
            elapsed += dt;
            float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
            bool back = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
            apply?.Invoke(back ? 1f - t : t);
            if (t < 1f) return;
            loopsDone++;
            // Incremental is handled as Restart here, so each loop replays from the start value,
            // whereas DOTween offsets each loop by the tween's change.
            if (loops < 0 || loopsDone < loops) { elapsed = 0; if (loopType == LoopType.Restart) m_Begun = false; return; }
            Finish(true);
        }
        internal void Finish(bool callbacks)
        {
            if (complete) return;
            complete = true;
            if (!m_Begun) { m_Begun = true; begin?.Invoke(); }
            apply?.Invoke(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            if (callbacks) onComplete?.Invoke();
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> m_Items = new List<(float, Tween)>();
        float m_End;

        internal Sequence Add(float at, Tween t)
        {
            DOTween.s_Tweens.Remove(t);
            m_Items.Add((at, t));
            m_End = Mathf.Max(m_End, at + t.duration);
            duration = m_End;
            return this;
        }
        internal override void Step(float dt)
        {
            elapsed += dt;
            foreach (var item in m_Items)
            {
                if (item.tween.complete || elapsed < item.at) continue;
                item.tween.Step(Mathf.Min(dt, elapsed - item.at));
            }
            // A sequence ends after one pass here: SetLoops on a Sequence is ignored, unlike
            // DOTween, which repeats sequences.
            if (elapsed >= m_End) { loopsDone++; Finish(true); }
        }
        internal void CompleteItems() { foreach (var item in m_Items) item.tween.Finish(true); }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static Runner s_Runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween t in s_Tweens.ToArray())
                {
                    if (!t.playing || t.complete) continue;
                    t.Step(Time.deltaTime);
                    if (t.complete && t.autoKill) s_Tweens.Remove(t);
                }
            }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (s_Runner == null) s_Runner = new GameObject("[DOTween]").AddComponent<Runner>();
            s_Tweens.Add(t);
            return t;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static int CompleteAll(bool withCallbacks = false)
        {
            Tween[] all = s_Tweens.ToArray();
            foreach (Tween t in all)
            {
                if (t is Sequence s) s.CompleteItems();
                t.Finish(withCallbacks);
                s_Tweens.Remove(t);
            }
            return all.Length;
        }

        public static bool IsTweening(object targetOrId)
        {
            return s_Tweens.Exists(t => !t.complete && t.playing && Equals(t.target, targetOrId));
        }

        internal static Tweener To(object target, float duration, Action begin, Action<float> apply)
        {
            return Add(new Tweener { target = target, duration = duration, begin = begin, apply = apply });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { return s.Add(s.duration, t); }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Add(atPosition, t); }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        /// <summary>
        /// There is no play direction in this stub, so this only unpauses, just as Play does.
        /// </summary>
        public static void PlayForward(this Tween t) { t.playing = true; }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener Vec(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return DOTween.To(target, duration, () => { from = get(); to = end(from); }, p => { if (target) set(Vector3.Lerp(from, to, p)); });
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return Vec(target, duration, () => target.localScale, v => target.localScale = v, f => endValue); }
        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) { return Vec(target, duration, () => target.localScale, v => target.localScale = v, f => new Vector3(endValue, f.y, f.z)); }
        /// <summary>
        /// snapping is ignored in these shortcuts, whereas DOTween rounds the values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Vec(target, duration, () => target.position, v => target.position = v, f => endValue); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Vec(target, duration, () => target.localPosition, v => target.localPosition = v, f => new Vector3(f.x, endValue, f.z)); }
    }

    /// <summary>DOTween's UI shortcuts (RectTransform).</summary>
    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) { return ShortcutExtensions.Vec(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, f => new Vector3(f.x, endValue, 0)); }
        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false) { return ShortcutExtensions.Vec(target, duration, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, f => endValue); }
    }
}
