// Stand-in for DOTween's settings and control extensions: SetEase, SetLoops, SetDelay, ..., OnComplete/OnUpdate, the Sequence builders, Kill/Pause/Play/Rewind.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        static bool Ok(Tween t) { return t != null && t.m_active; }
        static bool Open(Tween t) { return Ok(t) && !t.m_started && t.m_parent == null; }   // timing can still change

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (Ok(t)) { t.m_ease = ease; t.m_curve = null; } return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { if (Ok(t)) t.m_curve = animCurve; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, Ok(t) ? t.m_loopType : LoopType.Restart); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (Open(t)) { t.m_loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; t.m_loopType = loopType; }
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (Open(t)) t.m_delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (Ok(t)) t.m_autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (Ok(t)) t.m_id = objectId; return t; }
        /// <summary>
        /// DOTween ignores SetRelative on a tween that has already been put in a Sequence. This
        /// stub still sets it there, as long as the tween has not started.
        /// </summary>
        public static T SetRelative<T>(this T t) where T : Tween { if (Ok(t) && !t.m_started) t.m_relative = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.m_onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.m_onUpdate = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { if (Ok(s) && t != null) s.Add(s.m_duration, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { if (Ok(s) && t != null) s.Add(s.m_lastInsert, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { if (Ok(s) && t != null) s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (Ok(s)) s.AddInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { if (Ok(s) && callback != null) s.Add(s.m_duration, null, callback); return s; }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween; with complete, it first jumps to its end and calls back.</summary>
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
        public static T Pause<T>(this T t) where T : Tween { if (t != null && t.m_active && t.m_parent == null) t.m_playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.m_active && t.m_parent == null && !t.m_complete) t.m_playing = true; return t; }
        public static void TogglePause(this Tween t) { if (t != null && t.m_playing) t.Pause(); else t.Play(); }
        /// <summary>Goes back to the start without calling back, and pauses.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t != null) t.DoRewind(includeDelay); }
        public static bool IsActive(this Tween t) { return t != null && t.m_active; }
    }
}
