// Stand-in helper for Unity's native per-frame updates: the animators, audio, video and particle systems that advance on the loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Ticker
    {
        static readonly List<KeyValuePair<Component, Action>> s_ticking = new List<KeyValuePair<Component, Action>>();
        static readonly HashSet<Component> s_set = new HashSet<Component>();

        /// <summary>Calls tick once a frame (after coroutines) while the component lives; Loop.Reset drops the subscription, so each add renews it.</summary>
        internal static void Add(Component c, Action tick)
        {
            Loop.onUpdate -= Tick;
            Loop.onUpdate += Tick;
            if (s_set.Add(c)) s_ticking.Add(new KeyValuePair<Component, Action>(c, tick));
        }

        static void Tick()
        {
            s_ticking.RemoveAll(p => { bool gone = p.Key.m_destroyed; if (gone) s_set.Remove(p.Key); return gone; });
            foreach (var p in s_ticking.ToArray())
                if (!p.Key.m_destroyed && p.Key.m_live)
                {
                    try { p.Value(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }
    }
}
