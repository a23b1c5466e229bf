/*
 * Provides one persistent registry of ResourceLibrary components keyed by library name. On first
 * use, getInstance creates a GameObject named "ResourceManager", marks it DontDestroyOnLoad and
 * keeps it in a static field. AddResourceLibrary runs each library's init before storing it, and
 * assets are then read or added by library key and resource key. ClearGallery removes a library
 * and asks it to destroy its GameObject. doDestroy tears down the manager itself, so the next
 * getInstance builds a new one.
 */
using UnityEngine;
using Archive;
using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    ///  使用 Resources Manager 
    /// </summary>
    public class ResourceManager : MonoBehaviour
    {
        public delegate void ObtainAssectBundleEnd(); // after load bundle call

        private static ResourceManager m_ResourceManager;
        ////GameObject
        private GameObject m_ThisGameObject = null;
        private Transform m_ThisTransform = null;

        private Dictionary<string, ResourceLibrary> m_DictionaryResourceLibrary = new Dictionary<string, ResourceLibrary>();
		private List<string> m_sListAssectBundle = new List<string>();

        private static string CLASS_NAME = null;

        /// 單例模式下的屬性
        // property in singleton.
        public static ResourceManager getInstance()
        {
            if (null == m_ResourceManager)
            {
                GameObject gObj = new GameObject();
                gObj.name = "ResourceManager";
                // init runs at once, so the object already survives scene loads before any caller
                // uses it.
                m_ResourceManager = gObj.AddComponent(typeof(ResourceManager)) as ResourceManager;
                m_ResourceManager.init();
            }
            return m_ResourceManager;
        }

        #region IsExist // avoid dup load bundle
        public bool IsExistLibraryKey(string _sLibraryKey)
        {
			// A key counts as present if it is registered in the dictionary or listed in
			// m_sListAssectBundle.
			bool bIsExist = m_DictionaryResourceLibrary.ContainsKey(_sLibraryKey);
			if (!bIsExist)
			{
				for (int i=0; i<m_sListAssectBundle.Count; i++)
				{
					if (m_sListAssectBundle[i].Equals(_sLibraryKey))
					{
						bIsExist = true;
						break;
					}
				}
			}
			return bIsExist;
        }
        #endregion

        #region Resource Library
        public void AddResourceLibrary(string _sLibraryKey, GameObject _go)
        {
            // A GameObject without a ResourceLibrary component is ignored.
            ResourceLibrary resourcelibrary = _go.GetComponent(typeof(ResourceLibrary)) as ResourceLibrary;
            if (null != resourcelibrary)
            {
                AddResourceLibrary(_sLibraryKey, resourcelibrary);
            }
        }

        public void AddResourceLibrary(string _sLibraryKey, ResourceLibrary _resourcelibraryValue)
        {
            // A second registration under the same key is ignored, and that library's init is not
            // called.
            if (!m_DictionaryResourceLibrary.ContainsKey(_sLibraryKey))
            {
//[1]執行順序一致化，於執行Init()執行自我資源初始化
                _resourcelibraryValue.init();
                //
                m_DictionaryResourceLibrary.Add(_sLibraryKey, _resourcelibraryValue);
            }
        }

        #region func
        public void AddResource(string _sLibraryKey, string _sResourceKey, Object _oValue)
        {
            // An unknown library key is ignored.
            if (m_DictionaryResourceLibrary.ContainsKey(_sLibraryKey))
            {
                m_DictionaryResourceLibrary[_sLibraryKey].AddResource(_sResourceKey, _oValue);
            }
        }
        #endregion

        #region utility
        /// 移除 ResourceLibrary gameObject 和 Library
        public void ClearGallery(string _sLibraryKey)
        {
            if (m_DictionaryResourceLibrary.ContainsKey(_sLibraryKey))
            {
                ResourceLibrary rl = m_DictionaryResourceLibrary[_sLibraryKey];
                bool bDoClear = m_DictionaryResourceLibrary.Remove(_sLibraryKey);
                // The library is removed from the dictionary before it is destroyed, so GetObject
                // with this key returns null from then on.
                rl.DoDestroy();
                rl = null;
            }
        }
        #endregion

        #region func
        public Object GetObject(string _sLibraryKey, string _sResourceKey)
        {
            // Returns null for an unknown library key as well as for an unknown resource key.
            if (m_DictionaryResourceLibrary.ContainsKey(_sLibraryKey))
            {
                ResourceLibrary rl = m_DictionaryResourceLibrary[_sLibraryKey];
                return rl.GetObject(_sResourceKey);
            }
            return null;
        }
        #endregion

        #endregion

        #region utility
        ////使用取代OnStart()的初始化資料方法．
        private void init()
        {
            if (null == m_ThisGameObject)
            {
                m_ThisGameObject = base.gameObject;
            }
            if (null == m_ThisTransform)
            {
                m_ThisTransform = base.transform;
            }

            DontDestroyOnLoad(m_ThisGameObject);
        }
        ////使用取代OnQuit()的銷毀資料方法．
        public void doDestroy()
        {
            if (null != m_ThisGameObject)
            {
                m_ThisTransform = null;
                Destroy(m_ThisGameObject);
                m_ThisGameObject = null;
                // With the static field cleared, the next getInstance creates and inits a fresh
                // manager, and libraries registered before are not carried over.
                m_ResourceManager = null;
            }
        }
        #endregion
    } // public class ResourceManager
}
