// Stand-in for Unity's animation: Animator (the state playing, its time on the loop, parameters, speed), Animation, AnimationClip,
// AnimationCurve and Keyframe. Nothing moves: the states' lengths, transitions and events come from the host's AnimationTable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] string m_state;
        [NonSerialized] AnimationTable.State m_info;
        [NonSerialized] float m_time, m_prev, m_speed = 1f;
        [NonSerialized] int m_entered;
        [NonSerialized] bool m_playedOff;
        [NonSerialized] readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        [NonSerialized] readonly HashSet<string> m_triggers = new HashSet<string>(), m_changed = new HashSet<string>();

        public float speed { get { return m_speed; } set { m_speed = value; } }
        public static int StringToHash(string name) { return AnimationTable.Hash(name); }

        /// <summary>Plays the state; without a time, a state already playing goes on.</summary>
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash) { Play(AnimationTable.NameOf(stateNameHash), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!isActiveAndEnabled) m_playedOff = true;
            if (float.IsNegativeInfinity(normalizedTime)) { if (m_state != stateName) Enter(stateName, 0f); }
            else Enter(stateName, normalizedTime);
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }

        public void SetTrigger(string name) { m_triggers.Add(name); }
        public void ResetTrigger(string name) { m_triggers.Remove(name); }
        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return m_params.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { Set(name, value); }
        void Set(string name, object value)
        {
            if (m_params.TryGetValue(name, out object old) && Equals(old, value)) return;
            m_params[name] = value;
            m_changed.Add(name);
        }

        /// <summary>The host's name for this animator in the table: its object's name without "(Clone)".</summary>
        string Owner { get { return AnimationTable.OwnerName(gameObject); } }

        void Enter(string state, float normalizedTime)
        {
            m_state = state;
            m_info = AnimationTable.Find(Owner, state);
            m_time = normalizedTime * m_info.length;
            m_prev = m_time - 1e-4f;
            m_entered++;
            Ticker.Add(this, Tick);
        }

        // Unity starts an animator over (default state, parameters cleared) each time it is enabled.
        void OnEnable()
        {
            Ticker.Add(this, Tick);
            if (m_playedOff) { m_playedOff = false; return; }
            m_params.Clear(); m_triggers.Clear(); m_changed.Clear();
            m_state = null;
            string start = AnimationTable.DefaultState(Owner);
            if (start != null) Enter(start, 0f);
        }

        void Tick()
        {
            foreach (AnimationTable.Transition t in AnimationTable.Transitions(Owner))
            {
                bool go = t.value == null ? m_triggers.Remove(t.param) || m_changed.Contains(t.param) && Equals(m_params[t.param], true)
                    : m_changed.Contains(t.param) && string.Equals(Convert.ToString(m_params[t.param], CultureInfo.InvariantCulture), t.value, StringComparison.OrdinalIgnoreCase);
                if (go) { Enter(t.state, 0f); break; }
            }
            m_changed.Clear();
            if (m_state == null || m_speed <= 0f) return;
            float from = m_prev;
            m_time += Time.deltaTime * m_speed;
            m_prev = m_time;
            int entered = m_entered;
            FireEvents(from, m_time, entered);
            if (entered == m_entered && !m_info.loop && m_info.next != null && m_time >= m_info.length)
            {
                float over = m_time - m_info.length;
                Enter(m_info.next, 0f);
                m_time = Math.Min(over, m_info.length);
            }
        }

        void FireEvents(float from, float to, int entered)
        {
            if (m_info.events.Count == 0) return;
            float len = m_info.length;
            int first = m_info.loop && len > 0f ? Math.Max(0, (int)Math.Floor(from / len)) : 0;
            int last = m_info.loop && len > 0f ? Math.Min(first + 1000, (int)Math.Floor(to / len)) : 0;
            for (int k = first; k <= last; k++)
                foreach (AnimationTable.Event e in m_info.events)
                {
                    float at = k * len + e.time;
                    if (at <= from || at > to) continue;
                    Fire(e);
                    if (entered != m_entered || m_destroyed) return;
                }
        }

        /// <summary>An animation event: the method on the object's scripts (only on the named component type when given), as Unity sends it.</summary>
        void Fire(AnimationTable.Event e)
        {
            bool received = false;
            foreach (Component c in gameObject.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
                if (e.component != null && c.GetType().Name != e.component && c.GetType().FullName != e.component) continue;
                MethodInfo m = Lifecycle.Find(c.GetType(), e.method, 1) ?? Lifecycle.Find(c.GetType(), e.method, 0);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { AnimationTable.Parse(e.arg, m.GetParameters()[0].ParameterType) };
                if (Lifecycle.Invoke(m, c, args) is IEnumerator routine && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.method + "' on animation '" + m_state + "' has no receiver! Are you missing a component?");
        }
    }

    /// <summary>The legacy animation component: only held in fields by the scripts.</summary>
    public sealed class Animation : Behaviour { }

    public sealed class AnimationClip : Object { }

    /// <summary>The host's animation table: the states' (and clips') lengths, loops, default states, transitions and events.
    /// Names may be "OBJECT/STATE": then they hold only for animators on objects of that name (without "(Clone)").</summary>
    public static class AnimationTable
    {
        internal sealed class Event { public float time; public string component, method, arg; }
        internal sealed class Transition { public string param, value, state; }
        internal sealed class State { public float length = 1f; public bool loop; public string next; public readonly List<Event> events = new List<Event>(); }

        static readonly Dictionary<string, State> s_states = new Dictionary<string, State>();
        static readonly Dictionary<string, string> s_defaults = new Dictionary<string, string>();
        static readonly Dictionary<string, List<Transition>> s_transitions = new Dictionary<string, List<Transition>>();
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        static readonly State s_unknown = new State();

        public static void Clear() { s_states.Clear(); s_defaults.Clear(); s_transitions.Clear(); }

        /// <summary>A state's length in seconds (default 1), whether it loops, whether an animator starts in it when enabled,
        /// the state that follows when it ends (or null), and the parameter that moves an animator into it: "PARAM" (a trigger,
        /// or a bool set true) or "PARAM=VALUE" (a bool, int or float set to that value), or null.</summary>
        public static void SetState(string name, float length, bool loop, bool isDefault, string next, string on)
        {
            State s = Get(name);
            s.length = length; s.loop = loop; s.next = next;
            Split(name, out string owner, out string state);
            Hash(state);
            if (isDefault) s_defaults[owner] = state;
            if (on == null) return;
            int eq = on.IndexOf('=');
            if (!s_transitions.TryGetValue(owner, out List<Transition> list)) s_transitions[owner] = list = new List<Transition>();
            list.Add(new Transition { param = eq < 0 ? on : on.Substring(0, eq), value = eq < 0 ? null : on.Substring(eq + 1), state = state });
        }

        /// <summary>An event of a state: at that many seconds into it, "Method" or "Component.Method" is called with the argument (or none).</summary>
        public static void AddEvent(string name, float time, string function, string arg)
        {
            int dot = function.LastIndexOf('.');
            State s = Get(name);
            s.events.Add(new Event { time = time, component = dot < 0 ? null : function.Substring(0, dot), method = function.Substring(dot + 1), arg = arg });
            s.events.Sort((a, b) => a.time.CompareTo(b.time));
        }

        static State Get(string name)
        {
            if (!s_states.TryGetValue(name, out State s)) s_states[name] = s = new State();
            return s;
        }
        static void Split(string name, out string owner, out string state)
        {
            int slash = name.LastIndexOf('/');
            owner = slash < 0 ? "" : name.Substring(0, slash);
            state = name.Substring(slash + 1);
        }

        internal static string OwnerName(GameObject go)
        {
            string n = go.name;
            while (n.EndsWith("(Clone)")) n = n.Substring(0, n.Length - 7).TrimEnd();
            return n;
        }
        internal static State Find(string owner, string state)
        {
            return s_states.TryGetValue(owner + "/" + state, out State s) || s_states.TryGetValue(state, out s) ? s : s_unknown;
        }
        internal static string DefaultState(string owner)
        {
            return s_defaults.TryGetValue(owner, out string s) || s_defaults.TryGetValue("", out s) ? s : null;
        }
        internal static IEnumerable<Transition> Transitions(string owner)
        {
            if (s_transitions.TryGetValue(owner, out List<Transition> own)) foreach (Transition t in own) yield return t;
            if (owner != "" && s_transitions.TryGetValue("", out List<Transition> any)) foreach (Transition t in any) yield return t;
        }

        /// <summary>A stable hash of a name (FNV-1a); the name is kept so that Play(hash) finds it again.</summary>
        internal static int Hash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            s_names[(int)h] = name;
            return (int)h;
        }
        internal static string NameOf(int hash) { return s_names.TryGetValue(hash, out string n) ? n : "#" + hash; }

        internal static object Parse(string s, Type t)
        {
            if (string.IsNullOrEmpty(s)) return t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? "" : null;
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            if (t == typeof(string) || t == typeof(object)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>A curve of keyframes, evaluated by Hermite interpolation with the keys' tangents, clamped outside its keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_keys;
        public AnimationCurve() { m_keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_keys.Clone(); }
            set { m_keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length { get { return m_keys.Length; } }
        public float Evaluate(float time)
        {
            if (m_keys.Length == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            if (time >= m_keys[m_keys.Length - 1].time) return m_keys[m_keys.Length - 1].value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
