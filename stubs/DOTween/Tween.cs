// Stand-in for DOTween's tweens: Tween (timing, loops, callbacks), Tweener (a value moved from its start to an end), Sequence (a timeline of tweens and callbacks).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object m_id, m_target;
        internal bool m_objectTarget;           // the target is a UnityEngine.Object: the tween dies with it
        internal float m_duration, m_delay;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal AnimationCurve m_curve;
        internal bool m_autoKill = true, m_relative, m_unscaled;
        internal TweenCallback m_onComplete, m_onUpdate;
        internal Sequence m_parent;
        internal bool m_active = true, m_playing = true, m_started, m_rendered, m_complete;
        internal float m_delayElapsed, m_time;  // m_time: the time played after the delay, over all loops

        internal float fullDuration { get { return m_loops < 0 ? float.PositiveInfinity : m_duration * m_loops; } }
        internal bool TargetGone() { return m_objectTarget && (m_target as UnityEngine.Object) == null; }

        /// <summary>Captures the start values (on the first update after the delay).</summary>
        internal virtual void Startup() { }
        /// <summary>Shows the position `to` of one loop, coming from `from` (both already turned round in a yoyo's backward loops).</summary>
        internal abstract void Render(int loop, float from, float to, bool entering, bool fire);

        /// <summary>One frame of a running tween: the delay first, then the time moves on.</summary>
        internal void Update(float dt)
        {
            if (!m_playing) return;
            if (m_delayElapsed < m_delay)
            {
                m_delayElapsed += dt;
                if (m_delayElapsed < m_delay) return;
                dt = m_delayElapsed - m_delay;
                m_delayElapsed = m_delay;
            }
            GotoTime(m_time + dt, true);
        }

        /// <summary>Moves to a time, then (when firing) calls OnUpdate and, on reaching the end, OnComplete.</summary>
        internal void GotoTime(float to, bool fire)
        {
            Goto(to, fire);
            if (!m_active) return;
            bool done = m_time >= fullDuration, finished = done && !m_complete;
            m_complete = done;
            if (!fire) return;
            DOTween.Call(m_onUpdate);
            if (!finished || !m_active) return;
            if (m_parent == null) m_playing = false;
            DOTween.Call(m_onComplete);
            if (m_active && m_autoKill && m_parent == null) KillNow();
        }

        void Goto(float to, bool fire)
        {
            if (!m_active) return;
            if (!m_started) { m_started = true; Startup(); }
            float full = fullDuration, d = m_duration, from = m_time;
            to = Math.Max(0f, Math.Min(to, full));
            if (m_rendered && to == from) return;
            bool entering = !m_rendered;
            m_rendered = true;
            m_time = to;
            if (d <= 0f) { Render(0, 0f, 0f, entering, fire); return; }
            int lf = LoopOf(from), lt = LoopOf(to);
            if (to >= from)
                for (int k = lf; k <= lt && m_active; k++)
                {
                    if (k > lf && m_loopType != LoopType.Yoyo) Draw(k, d, 0f, false, false);   // a new loop starts over
                    Draw(k, k == lf ? from - k * d : 0f, k == lt ? to - k * d : d, entering || k > lf, fire);
                }
            else
                for (int k = lf; k >= lt && m_active; k--)
                    Draw(k, k == lf ? from - k * d : d, k == lt ? to - k * d : 0f, false, fire);
        }
        int LoopOf(float time) { int k = (int)Math.Floor(time / m_duration); return m_loops > 0 && k >= m_loops ? m_loops - 1 : k; }
        void Draw(int loop, float from, float to, bool entering, bool fire)
        {
            if (m_loopType == LoopType.Yoyo && (loop & 1) == 1) { from = m_duration - from; to = m_duration - to; }
            Render(loop, from, to, entering, fire);
        }

        /// <summary>The eased fraction (0..1, beyond for back eases) at a position of a loop.</summary>
        internal float Eased(float position)
        {
            float t = m_duration > 0f ? Mathf.Clamp01(position / m_duration) : 1f;
            return m_curve != null ? m_curve.Evaluate(t) : EaseCurve(m_ease, t);
        }
        static float EaseCurve(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + (t - 1f) * (2f * t - 2f) * (2f * t - 2f);
                case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                    if (t < 0.5f) { float u = 2f * t; return 0.5f * u * u * ((s2 + 1f) * u - s2); }
                    else { float u = 2f * t - 2f; return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f); }
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }

        // ---- control ----
        internal void DoKill(bool complete)
        {
            if (!m_active || m_parent != null) return;
            if (complete && !m_complete && m_loops >= 0) { m_delayElapsed = m_delay; GotoTime(fullDuration, true); }
            KillNow();
        }
        /// <summary>Kills without calling back.</summary>
        internal virtual void KillNow() { m_active = false; m_playing = false; }
        internal void DoRewind(bool includeDelay)
        {
            if (!m_active || m_parent != null) return;
            if (m_started) Goto(0f, false);
            ResetState();
            m_playing = false;
            if (includeDelay) m_delayElapsed = 0f;
        }
        internal virtual void ResetState() { m_rendered = false; m_complete = false; }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tweener of one value through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> m_getter;
        readonly DOSetter<T> m_setter;
        readonly Func<T, T, float, T> m_lerp;
        readonly Func<T, T, T> m_add;
        readonly T m_endValue;
        T m_from, m_to;
        /// <summary>Turns the end value into the one to reach from the start (rotations the short way).</summary>
        internal Func<T, T, T> m_toward;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            m_getter = getter; m_setter = setter; m_endValue = endValue; m_lerp = lerp; m_add = add;
            m_duration = Math.Max(0f, duration);
        }
        internal override void Startup()
        {
            m_from = m_getter();
            m_to = m_relative ? m_add(m_from, m_endValue) : m_endValue;
            if (m_toward != null) m_to = m_toward(m_from, m_to);
        }
        internal override void Render(int loop, float from, float to, bool entering, bool fire)
        {
            float e = Eased(to);
            m_setter(m_lerp(m_from, m_to, m_loopType == LoopType.Incremental ? loop + e : e));
        }
    }

    /// <summary>Tweeners of the value types the callers move.</summary>
    internal static class Values
    {
        internal static ValueTweener<float> Float(DOGetter<float> g, DOSetter<float> s, float end, float duration)
        {
            return new ValueTweener<float>(g, s, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }
        internal static ValueTweener<Vector2> Vector2(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float duration)
        {
            return new ValueTweener<Vector2>(g, s, end, duration, UnityEngine.Vector2.LerpUnclamped, (a, b) => a + b);
        }
        internal static ValueTweener<Vector3> Vector3(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float duration)
        {
            return new ValueTweener<Vector3>(g, s, end, duration, UnityEngine.Vector3.LerpUnclamped, (a, b) => a + b);
        }
        internal static ValueTweener<Quaternion> Quaternion(DOGetter<Quaternion> g, DOSetter<Quaternion> s, Quaternion end, float duration)
        {
            return new ValueTweener<Quaternion>(g, s, end, duration, UnityEngine.Quaternion.Slerp, (a, b) => a * b);
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float start, span; public Tween tween; public TweenCallback callback; }
        readonly List<Item> m_items = new List<Item>();
        internal float m_lastInsert;

        internal Sequence() { m_ease = Ease.Linear; }

        /// <summary>Puts a tween (or a callback) on the timeline; nothing is added once the sequence plays.</summary>
        internal void Add(float at, Tween t, TweenCallback callback)
        {
            if (!m_active || m_started) return;
            Item item = new Item { start = at, callback = callback };
            if (t != null)
            {
                if (!t.m_active || t.m_parent != null || t == this) return;
                DOTween.Unregister(t);
                t.m_parent = this;
                t.m_playing = true;
                if (t.m_loops < 0) t.m_loops = 1;
                item.start += t.m_delay;
                t.m_delay = t.m_delayElapsed = 0f;
                item.span = t.fullDuration;
                item.tween = t;
            }
            else if (callback == null) return;
            // Join reuses this position, which is taken before the nested tween's delay is added
            // to its start. DOTween itself records the start with the delay added, so in this stub
            // a Join after a delayed tween begins earlier than in DOTween.
            m_lastInsert = at;
            m_items.Add(item);
            m_duration = Math.Max(m_duration, item.start + item.span);
        }
        internal void AddInterval(float interval)
        {
            if (!m_active || m_started) return;
            m_lastInsert = m_duration;
            m_duration += Math.Max(0f, interval);
        }

        internal override void Render(int loop, float from, float to, bool entering, bool fire)
        {
            float a = m_duration * Eased(from), b = m_duration * Eased(to);
            if (b >= a)
                foreach (Item it in m_items)
                {
                    if (!m_active) return;
                    if (b < it.start) continue;
                    if (it.tween == null) { if (fire && (it.start > a || entering && it.start == a)) DOTween.Call(it.callback); }
                    else if (a < it.start + it.span || entering && a <= it.start + it.span) Move(it, b, fire);
                }
            else
                for (int i = m_items.Count - 1; i >= 0 && m_active; i--)
                {
                    Item it = m_items[i];
                    if (it.tween == null) { if (fire && b < it.start && it.start <= a) DOTween.Call(it.callback); }
                    else if (it.tween.m_started && a > it.start && b < it.start + it.span) Move(it, b, fire);
                }
        }
        /// <summary>Moves a nested tween to the sequence's position (its end once the position is past it: no rounding short of it).</summary>
        static void Move(Item it, float position, bool fire)
        {
            if (!it.tween.TargetGone()) it.tween.GotoTime(position >= it.start + it.span ? it.span : position <= it.start ? 0f : position - it.start, fire);
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (Item it in m_items) if (it.tween != null) it.tween.KillNow();
        }
        internal override void ResetState()
        {
            base.ResetState();
            foreach (Item it in m_items) if (it.tween != null) it.tween.ResetState();
        }
    }
}
