/*
 * Holds named assets for one GameObject. When init runs, the sprites and objects assigned in the
 * Inspector are copied into a dictionary keyed by each asset's name, and GetObject looks them up
 * there. m_bDoDestroy, set in Awake, makes init release the serialized arrays after copying and
 * lets DoDestroy destroy the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    ///  使用 Resources Library 連接到 InGame.pkg
    /// </summary>
    public class ResourceLibrary : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_ArrSprite;
        [SerializeField]
        private Object[] m_ArrObject;

        /// 記錄要存放的資源
        private Dictionary<string, Object> m_DictipmaryResource = new Dictionary<string, Object>();
        /// 執行完資源的分配移除
        private bool m_bDoDestroy;

        private GameObject m_ThisGameObject = null;

        void Awake()
        {
            m_bDoDestroy = true;
        }

        ///初始化Dictionary和script。 執行完資源的分配移除 !!必須要執行這個步驟!!
        public void init()
        {
            if (null == m_ThisGameObject)
            {
                m_ThisGameObject = base.gameObject;
            }

            // sprite
            if (m_ArrSprite != null)
            {
                for (int i = 0; i < m_ArrSprite.Length; i++)
                {
                    // When two assets share a name, the first one added is kept, because
                    // AddResource ignores existing keys.
                    AddResource(m_ArrSprite[i].name, m_ArrSprite[i]);
                }

                if (m_bDoDestroy)
                {
                    // With the array cleared, a second init call adds nothing more.
                    m_ArrSprite = null;
                }
            }

            // object
            if (m_ArrObject != null)
            {
                for (int i = 0; i < m_ArrObject.Length; i++)
                {
                    AddResource(m_ArrObject[i].name, m_ArrObject[i]);
                }

                if (m_bDoDestroy)
                {
                    m_ArrObject = null;
                }
            }
        }
        #region func
        public void AddResource(string _sKey, Object _oValue)
        {
            if (!m_DictipmaryResource.ContainsKey(_sKey))
            {
                m_DictipmaryResource.Add(_sKey, _oValue);
            }
        }

        public Object GetObject(string _sKey)
        {
            if (m_DictipmaryResource.ContainsKey(_sKey))
            {
                return m_DictipmaryResource[_sKey];
            }
            // A missing key returns null rather than throwing.
            return null;
        }
        #endregion
        /// 摧毀 gameObject
        public void DoDestroy()
        {
            // m_ThisGameObject is set only by init, so DoDestroy does nothing before init has run.
            if (null != m_ThisGameObject)
            {
                if (m_bDoDestroy)
                {
                    Destroy(m_ThisGameObject);
                }
            }
        }
    }
} // namespace Utility
