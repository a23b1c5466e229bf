// Stand-in for UnityEngine.Events.UnityEvent: the calls the editor wired (from the host's table), then the listeners added
// at runtime, called in order by Invoke.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_calls = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls;
        protected void Add(Delegate d) { if (d != null) Calls.Add(d); }
        protected void Remove(Delegate d) { Calls.Remove(d); }
        public void RemoveAllListeners() { Calls.Clear(); }
        internal List<Delegate> Calls { get { return m_calls ?? (m_calls = new List<Delegate>()); } }
        protected Delegate[] Snapshot() { return Calls.ToArray(); }
        protected void InvokePersistent() { if (m_PersistentCalls != null) foreach (PersistentCall c in m_PersistentCalls.ToArray()) c.Invoke(); }
    }

    /// <summary>A call the editor wired in the inspector: the target object, its method ("Component.Method" or "Method", public,
    /// with no parameter or one of a type the inspector takes: a number, bool, enum or string) and the argument it gave.</summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public string m_Argument;

        internal void Invoke()
        {
            GameObject go = m_Target as GameObject ?? (m_Target as Component)?.gameObject;
            if (go == null) return;
            int dot = m_MethodName.LastIndexOf('.');
            string type = dot < 0 ? null : m_MethodName.Substring(0, dot), name = m_MethodName.Substring(dot + 1);
            int count = m_Argument == null ? 0 : 1;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (type != null && c.GetType().Name != type && c.GetType().FullName != type) continue;
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count && (count == 0 || InspectorArgument(x.GetParameters()[0].ParameterType)));
                if (m == null) continue;
                Type pt = count == 0 ? null : m.GetParameters()[0].ParameterType;
                m.Invoke(c, count == 0 ? null : new[] { pt.IsEnum ? Enum.Parse(pt, m_Argument) : Convert.ChangeType(m_Argument, pt, CultureInfo.InvariantCulture) });
                return;
            }
            Debug.LogError("UnityEvent: no method " + m_MethodName + " on " + go.name);
        }

        static bool InspectorArgument(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        /// <summary>
        /// Calls only the runtime listeners. The editor-wired persistent calls are skipped for this
        /// one-argument event and for the two-argument one below. Unity's Invoke runs the
        /// persistent calls of every UnityEvent, ahead of the runtime listeners.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }
}
