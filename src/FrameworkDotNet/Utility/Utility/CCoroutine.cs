/*
 * Lazily creates one persistent GameObject carrying this component, so plain classes can start and
 * stop coroutines and register per-frame callbacks. Update calls the combined delegate once every
 * frame.
 */
using System.Collections;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// 給非 MonoBehaviour 的物件執行協程與每幀更新
    /// </summary>
    public class CCoroutine : MonoBehaviour
    {
        public delegate void UpdateDelegate();

        private static CCoroutine m_instance = null;
        private UpdateDelegate m_updateDelegate = null;

        public static CCoroutine getInstance()
        {
            if (null == m_instance)
            {
                GameObject go = new GameObject("CCoroutine");
                // DontDestroyOnLoad keeps the object across scene loads, so its coroutines and
                // callbacks survive.
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<CCoroutine>();
            }
            return m_instance;
        }

        public Coroutine RunStartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void RunStopCoroutine(Coroutine routine)
        {
            // A null handle is ignored.
            if (null != routine)
                StopCoroutine(routine);
        }

        public void addUpdateDelegate(UpdateDelegate update)
        {
            // Removing before adding makes registration idempotent: a method registered twice
            // still runs once per frame.
            m_updateDelegate -= update;
            m_updateDelegate += update;
        }

        public void removeUpdateDelegate(UpdateDelegate update)
        {
            m_updateDelegate -= update;
        }

        private void Update()
        {
            // The delegate is null when nothing is registered.
            if (null != m_updateDelegate)
                m_updateDelegate();
        }
    }
}
