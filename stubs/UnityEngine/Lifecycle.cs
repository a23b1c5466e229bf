// Stand-in for Unity's message dispatch: Awake, OnEnable, OnDisable, OnDestroy and SendMessage, called by reflection like Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most-derived method of that name taking that many arguments, private or public.</summary>
        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        internal static bool Has(Component c, string message) { return Find(c.GetType(), message, 0) != null; }

        /// <summary>Sends a message with no arguments; a coroutine method (Start returning IEnumerator) is started as one.</summary>
        internal static void Call(Component c, string message)
        {
            MethodInfo m = Find(c.GetType(), message, 0);
            if (m == null) return;
            object result = Invoke(m, c, null);
            if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        /// <summary>SendMessage: a method with no argument, or one taking the value; true when there was one.</summary>
        internal static bool CallWithArg(Component c, string name, object value)
        {
            MethodInfo m = Find(c.GetType(), name, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                object r = Invoke(m, c, new[] { value });
                if (r is IEnumerator e && c is MonoBehaviour mb1) mb1.StartCoroutine(e);
                return true;
            }
            m = Find(c.GetType(), name, 0);
            if (m == null) return false;
            object r0 = Invoke(m, c, null);
            if (r0 is IEnumerator e0 && c is MonoBehaviour mb0) mb0.StartCoroutine(e0);
            return true;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- activation ----
        internal static void Added(Component c) { if (Loop.s_building == 0) RefreshComponent(c); }

        /// <summary>After an object's active state or parent changed: the messages for it and everything below it.</summary>
        internal static void Refresh(GameObject go)
        {
            if (Loop.s_building > 0) return;
            foreach (GameObject g in go.Descendants(true).ToList())
                foreach (Component c in g.m_components.ToArray())
                    RefreshComponent(c);
        }

        internal static void RefreshComponent(Component c)
        {
            if (Loop.s_building > 0 || c.m_destroyed || c.m_gameObject == null) return;
            bool goActive = c.m_gameObject.activeInHierarchy;
            if (goActive && !c.m_awoken)
            {
                c.m_awoken = true;
                Call(c, "Awake");
                if (c.m_destroyed) return;
                goActive = c.m_gameObject.activeInHierarchy;
            }
            bool live = goActive && (!(c is Behaviour b) || b.enabled);
            if (live && !c.m_live)
            {
                c.m_live = true;
                Loop.Register(c);
                Call(c, "OnEnable");
            }
            else if (!live && c.m_live)
            {
                c.m_live = false;
                Call(c, "OnDisable");
            }
            if (!goActive && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // ---- destruction ----
        internal static void DestroyTree(GameObject go)
        {
            List<GameObject> all = go.Descendants(true).ToList();
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c.m_live) { c.m_live = false; Call(c, "OnDisable"); }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_components.ToArray())
                    Forget(c);
                g.m_destroyed = true;
            }
            Transform t = go.transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            else if (go.m_rootScene != null) go.m_rootScene.roots.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_live) { c.m_live = false; Call(c, "OnDisable"); }
            Forget(c);
            c.m_gameObject.m_components.Remove(c);
        }

        static void Forget(Component c)
        {
            if (c.m_destroyed) return;
            if (c.m_awoken && !(c is Transform)) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); Loop.CancelInvoke(mb, null); }
            c.m_destroyed = true;
        }
    }
}
