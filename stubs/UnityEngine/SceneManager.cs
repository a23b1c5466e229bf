// Stand-in for UnityEngine.SceneManagement: scenes hold root objects; a load asks the host's table to build the scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal sealed class Data
        {
            public string name = "";
            public readonly List<GameObject> roots = new List<GameObject>();
            public bool loaded;
            public bool isAsset;
            public int handle;
        }
        internal readonly Data m_data;
        internal Scene(Data data) { m_data = data; }

        public string name { get { return m_data == null ? null : m_data.name; } }
        /// <summary>The scene's asset path as Unity writes it; the host's table holds no folders, so it is formed from the name.</summary>
        public string path { get { return m_data == null ? null : "Assets/" + m_data.name + ".unity"; } }
        public int handle { get { return m_data == null ? 0 : m_data.handle; } }
        public bool isLoaded { get { return m_data != null && m_data.loaded; } }
        public bool IsValid() { return m_data != null; }
        public GameObject[] GetRootGameObjects() { return m_data == null ? new GameObject[0] : m_data.roots.ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static int s_handles;
        internal static Scene.Data s_active = NewScene("", true);
        internal static Scene.Data s_dontDestroy = NewScene("DontDestroyOnLoad", true);
        internal static Scene.Data s_assets = new Scene.Data { name = "Assets", isAsset = true };
        internal static Scene.Data s_creation;
        static readonly List<Scene.Data> s_loaded = new List<Scene.Data> { s_active };
        static readonly List<KeyValuePair<string, KeyValuePair<LoadSceneMode, AsyncOperation>>> s_pending = new List<KeyValuePair<string, KeyValuePair<LoadSceneMode, AsyncOperation>>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static Scene.Data NewScene(string name, bool loaded) { return new Scene.Data { name = name, loaded = loaded, handle = ++s_handles }; }

        public static int sceneCount { get { return s_loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_active); }
        public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index]); }

        /// <summary>Loads on the next frame's end, as Unity does.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
        /// <summary>
        /// Loading by build index only logs this error and loads nothing in this stub, unlike
        /// Unity, which loads the scene at that index in the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded: scenes load by name here"); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// An operation is returned here even for a scene name the host's table does not know, and
        /// the error is logged only when the pending load runs, whereas Unity's LoadSceneAsync logs
        /// the error at once and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new KeyValuePair<string, KeyValuePair<LoadSceneMode, AsyncOperation>>(sceneName, new KeyValuePair<LoadSceneMode, AsyncOperation>(mode, op)));
            return op;
        }

        internal static void RunPendingLoads()
        {
            foreach (var p in s_pending.ToArray())
            {
                AsyncOperation op = p.Value.Value;
                op.m_progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                s_pending.Remove(p);
                Load(p.Key, p.Value.Key);
                op.Complete();
            }
        }

        /// <summary>Builds the new scene's objects first (no messages yet); an unknown scene leaves the loaded ones as they are.
        /// Then the old scenes unload (Single mode) and the new objects wake.</summary>
        static void Load(string sceneName, LoadSceneMode mode)
        {
            Scene.Data scene = NewScene(sceneName, true);
            Scene.Data was = s_creation;
            s_creation = scene;
            Loop.BeginBuild();
            bool known = false;
            try { known = Loop.sceneBuilder != null && Loop.sceneBuilder(sceneName); }
            finally
            {
                s_creation = was;
                if (!known)
                {
                    foreach (GameObject go in scene.roots.ToArray()) go.DestroyNow();
                    Loop.EndBuild();
                    Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                }
            }
            if (!known) return;
            if (mode == LoadSceneMode.Single)
                foreach (Scene.Data old in s_loaded.ToArray()) Unload(old);
            s_loaded.Add(scene);
            Scene oldActive = GetActiveScene();
            if (mode == LoadSceneMode.Single || s_active == null || !s_active.loaded) s_active = scene;
            Loop.EndBuild();
            Time.LevelLoaded();
            Console.WriteLine("[scene] " + sceneName + " loaded");
            if (s_active == scene) activeSceneChanged?.Invoke(oldActive, new Scene(scene));
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        static void Unload(Scene.Data scene)
        {
            foreach (GameObject go in scene.roots.ToArray()) go.DestroyNow();
            scene.loaded = false;
            s_loaded.Remove(scene);
            sceneUnloaded?.Invoke(new Scene(scene));
        }

        internal static IEnumerable<GameObject> AllRoots(bool assets = false)
        {
            return s_loaded.SelectMany(s => s.roots).Concat(s_dontDestroy.roots).Concat(assets ? s_assets.roots : new List<GameObject>()).Where(g => !g.m_destroyed).ToList();
        }

        internal static void Reset()
        {
            foreach (Scene.Data s in s_loaded.ToArray()) Unload(s);
            s_pending.Clear();
            s_active = NewScene("", true);
            s_loaded.Add(s_active);
            s_dontDestroy.roots.Clear();
            s_assets.roots.Clear();
            s_creation = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}
