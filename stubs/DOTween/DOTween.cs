// Stand-in for DOTween (DG.Tweening): the enums, callbacks, DOTween's static entry and DOVirtual; the tweens run on Loop.onUpdate.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart = 0, Yoyo = 1, Incremental = 2 }
    public enum RotateMode { Fast = 0, FastBeyond360 = 1 }
    public enum Ease
    {
        Linear = 1, InSine = 2, InQuad = 5, OutQuad = 6, InOutQuad = 7, InCubic = 8, OutCubic = 9, InOutCubic = 10,
        OutQuart = 12, InExpo = 17, OutExpo = 18, InBack = 26, OutBack = 27, InOutBack = 28, OutBounce = 30
    }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static int s_frame;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Register(Values.Float(getter, setter, endValue, duration));
        }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Register(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b));
        }
        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return Register(new ValueTweener<long>(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t), (a, b) => a + b));
        }
        public static Sequence Sequence() { return Register(new Sequence()); }

        /// <summary>Kills the running tweens whose id or target is the given one; the count killed.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
                if (t.m_active && (Equals(t.m_id, targetOrId) || Equals(t.m_target, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }
        /// <summary>Kills every tween without calling back.</summary>
        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in s_tweens.ToArray()) t.KillNow();
            s_tweens.Clear();
        }

        // ---- the running list ----
        internal static T Register<T>(T t) where T : Tween
        {
            if (Time.frameCount < s_frame) Clear();   // the loop was reset (tests): the old tweens are gone
            s_frame = Time.frameCount;
            Loop.onUpdate -= Update;
            Loop.onUpdate += Update;
            s_tweens.Add(t);
            return t;
        }
        internal static void Unregister(Tween t) { s_tweens.Remove(t); }

        static void Update()
        {
            s_frame = Time.frameCount;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.m_active) continue;
                if (t.TargetGone()) { t.KillNow(); continue; }
                try { t.Update(t.m_unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.KillNow(); }
            }
            s_tweens.RemoveAll(t => !t.m_active);
        }

        /// <summary>A tween's callback; as DOTween's safe mode does, an error inside it is logged as a warning and the tween goes on.</summary>
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween safe mode: an error inside a tween callback was taken care of: " + e.GetType().Name + ": " + e.Message); }
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back once the delay has passed (in unscaled time unless told otherwise).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence().AppendInterval(delay).AppendCallback(callback);
            s.m_unscaled = ignoreTimeScale;
            return s;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // only named in `using` lines
    internal static class NamespaceMarker { }
}
