// Stand-in for Unity's player loop: one static entry that advances frames with a fixed time step, drives Time,
// calls Start/Update/LateUpdate/FixedUpdate, Invoke and coroutines, and ends destroys and scene loads. Nothing runs on its own thread.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Loop
    {
        /// <summary>Seconds of game time one frame advances.</summary>
        public static float step = 1f / 30f;
        /// <summary>Builds a scene's objects by name (the host's table); false when the host has no such scene.</summary>
        public static Func<string, bool> sceneBuilder;
        /// <summary>Answers Resources and AssetBundle loads (the host's table): path or "bundle/asset", and the type asked for.</summary>
        public static Func<string, Type, Object> assetLoader;
        /// <summary>Called once a frame after coroutines, for the stand-ins that animate (tweens, animators).</summary>
        public static event Action onUpdate;
        /// <summary>Exceptions the scripts threw (and Debug.LogError lines) since the start or the last Reset.</summary>
        public static int errors;

        internal static int s_building;
        static readonly List<GameObject> s_built = new List<GameObject>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<Component> s_registered = new List<Component>();
        static readonly HashSet<Component> s_registeredSet = new HashSet<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<float, Action>> s_scheduled = new List<KeyValuePair<float, Action>>();
        internal static readonly List<Action> s_endOfFrame = new List<Action>();

        class Invocation { public MonoBehaviour owner; public string method; public float due; public float repeat; }

        // ---- the frame ----
        public static void Frame()
        {
            Time.Advance(step);
            Phase("FixedUpdate", false);
            Phase("Start", true);
            Phase("Update", false);
            RunInvokes();
            RunCoroutines(false);
            RunScheduled();
            onUpdate?.Invoke();
            Phase("LateUpdate", false);
            RunDestroys();
            SceneManager.RunPendingLoads();
            RunCoroutines(true);
            foreach (Action a in s_endOfFrame.ToArray()) a();
            s_registered.RemoveAll(c => { bool gone = !c.m_live || c.m_destroyed; if (gone) s_registeredSet.Remove(c); return gone; });
        }
        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void Run(float seconds) { Frames(Math.Max(1, (int)Math.Ceiling(seconds / step - 1e-4))); }
        /// <summary>Runs frames until the condition holds, at most the given seconds; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t <= maxSeconds; t += step) { if (condition()) return true; Frame(); }
            return condition();
        }

        static void Phase(string message, bool start)
        {
            foreach (Component c in s_registered.ToArray())
            {
                if (!c.m_live || c.m_destroyed) continue;
                if (start)
                {
                    if (c.m_started) continue;
                    c.m_started = true;
                    Lifecycle.Call(c, "Start");
                }
                else if (c.m_started) Lifecycle.Call(c, message);
            }
        }

        internal static void Register(Component c)
        {
            if (s_registeredSet.Contains(c)) return;
            if (!(Lifecycle.Has(c, "Start") || Lifecycle.Has(c, "Update") || Lifecycle.Has(c, "LateUpdate") || Lifecycle.Has(c, "FixedUpdate"))) { c.m_started = true; return; }
            s_registeredSet.Add(c);
            s_registered.Add(c);
        }

        static void RunDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object[] list = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in list) if (o != null) o.DestroyNow();
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && co.Ready(endOfFrame)) co.Step();
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method)); }
        static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.owner.m_destroyed) { s_invokes.Remove(inv); continue; }
                if (Time.time + 1e-5f < inv.due || !s_invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.due += inv.repeat; else s_invokes.Remove(inv);
                var m = Lifecycle.Find(inv.owner.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Lifecycle.Invoke(m, inv.owner, null);
            }
        }

        // ---- delayed calls for the stand-ins ----
        /// <summary>Calls the action once the game time has advanced by the delay.</summary>
        public static void Schedule(float delay, Action action) { s_scheduled.Add(new KeyValuePair<float, Action>(Time.time + delay, action)); }
        static void RunScheduled()
        {
            foreach (var s in s_scheduled.ToArray())
                if (Time.time + 1e-5f >= s.Key) { s_scheduled.Remove(s); s.Value(); }
        }

        // ---- building objects for the host ----
        /// <summary>From here to EndBuild, new objects get no messages; EndBuild then wakes those that are active.</summary>
        public static void BeginBuild() { s_building++; }
        public static void EndBuild()
        {
            if (--s_building > 0) return;
            List<GameObject> built = s_built.ToList();
            s_built.Clear();
            foreach (GameObject go in built)
                if (!go.m_destroyed && go.transform.m_parent == null) Lifecycle.Refresh(go);
            foreach (GameObject go in built)   // objects built under a parent that existed before
                if (!go.m_destroyed && go.transform.m_parent != null && !built.Contains(go.transform.m_parent.m_gameObject)) Lifecycle.Refresh(go);
        }
        internal static void Built(GameObject go) { if (s_building > 0) s_built.Add(go); }

        /// <summary>Builds an asset (a prefab): an object outside every scene, that gets no messages until it is instantiated.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            Scene.Data was = SceneManager.s_creation;
            SceneManager.s_creation = SceneManager.s_assets;
            s_building++;
            try { return build(); }
            finally { s_building--; SceneManager.s_creation = was; }
        }

        /// <summary>Destroys every object, clears the loop's lists and sets the time back to zero (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in SceneManager.AllRoots().ToList()) go.DestroyNow();
            s_pendingDestroy.Clear(); s_registered.Clear(); s_registeredSet.Clear(); s_coroutines.Clear();
            s_invokes.Clear(); s_scheduled.Clear(); s_endOfFrame.Clear(); s_built.Clear(); s_building = 0;
            onUpdate = null; errors = 0;
            SceneManager.Reset();
            Time.Reset();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_levelLoad; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        static float s_levelLoad;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            unscaledTime += step;
            realtimeSinceStartup += step;
        }
        internal static void LevelLoaded() { s_levelLoad = time; }
        internal static void Reset() { frameCount = 0; deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = s_levelLoad = 0f; timeScale = 1f; }
    }
}
