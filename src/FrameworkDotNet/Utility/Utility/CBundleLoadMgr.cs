/*
 * Lazily created singleton that loads AssetBundles from the local bundle folder. It caches them by
 * name, so each bundle is read from disk once until it is unloaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    /**
     * AssetBundle 管理: 由本機存放的 bundle 檔載入, 記錄已載入的 bundle
     **/
    public class CBundleLoadMgr
    {
        public delegate void EventCreateComplete(GameObject _gameObject);

        private static CBundleLoadMgr m_instance = null;
        private Dictionary<string, AssetBundle> m_dictionaryBundle = new Dictionary<string, AssetBundle>();

        public static CBundleLoadMgr getInstance()
        {
            if (null == m_instance)
                m_instance = new CBundleLoadMgr();
            return m_instance;
        }

        //  取得 bundle (已載入的直接使用)
        public AssetBundle loadBundle(string sBundleName)
        {
            AssetBundle bundle;
            // Only a non-null cached bundle counts as a hit; a stored null is retried from disk.
            if (m_dictionaryBundle.TryGetValue(sBundleName, out bundle) && null != bundle)
                return bundle;

            string sPath = CFileManager.GetInstance().GetSubfolders(CConfiguration.BUNDLE_STORE_FOLDER);
            // AssetBundle.LoadFromFile returns null on failure. That null is cached and returned,
            // and the next call tries again.
            bundle = AssetBundle.LoadFromFile(CFileManager.GetInstance().GetFilePath(sBundleName, sPath));
            m_dictionaryBundle[sBundleName] = bundle;
            return bundle;
        }

        public void unloadBundle(string sBundleName, bool bUnloadAllLoadedObjects)
        {
            AssetBundle bundle;
            if (m_dictionaryBundle.TryGetValue(sBundleName, out bundle))
            {
                // The entry is removed before Unload. Passing true also destroys the objects
                // loaded from the bundle. Unknown names are ignored.
                m_dictionaryBundle.Remove(sBundleName);
                if (null != bundle)
                    bundle.Unload(bUnloadAllLoadedObjects);
            }
        }
    }
}
