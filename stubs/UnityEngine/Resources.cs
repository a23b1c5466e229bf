// Stand-in for UnityEngine.Resources, AssetBundle and ScriptableObject: loads are answered from the host's table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object o = Loop.assetLoader == null ? null : Loop.assetLoader(path, type);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>Every object of the type, inactive ones and loaded assets included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in SceneManagement.SceneManager.AllRoots(true).SelectMany(r => r.Descendants(true)))
            {
                if (go is T g) found.Add(g);
                foreach (Component c in go.m_components) if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }
        /// <summary>
        /// Completes at once and frees nothing, and UnloadAsset below does nothing; Unity unloads
        /// the assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();

        /// <summary>A bundle named after the file; its assets come from the host's table as "bundle/asset" or "bundle".</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string n = Path.GetFileNameWithoutExtension(path);
            if (s_loaded.Exists(b => b.name == n)) { Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            AssetBundle bundle = new AssetBundle { name = n };
            s_loaded.Add(bundle);
            return bundle;
        }
        public T LoadAsset<T>(string assetName) where T : Object { return (T)LoadAsset(assetName, typeof(T)); }
        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public Object LoadAsset(string assetName, Type type)
        {
            if (Loop.assetLoader == null) return null;
            Object o = Loop.assetLoader(name + "/" + assetName, type) ?? Loop.assetLoader(name, type);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>
        /// unloadAllLoadedObjects is ignored, so assets already loaded from the bundle stay alive;
        /// Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { s_loaded.Remove(this); m_destroyed = true; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }
}
