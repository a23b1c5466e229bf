/*
 * Keeps running IExcutionData tasks, each tagged with a scene type, and starts each task's
 * runAction coroutine as soon as it is added. suspendAll stops and drops the tasks that match a
 * scene type, while removeData drops matching entries without stopping them. doDestroy clears the
 * singleton, so the next _Instance access creates a fresh, empty registry.
 */
using System.Collections.Generic;

namespace Utility.Data
{
    /**
     * 執行緒狀態管理
     * 同時處理串流使用
     **/ 
    public class CExcutionStatusManager
    {
        private List<Data> m_listData = new List<Data>();
        
        public CExcutionStatusManager()
        { }

        static CExcutionStatusManager          m_Instance = null;
        public static CExcutionStatusManager _Instance {
            get {
                if (null == m_Instance)
                    m_Instance = new CExcutionStatusManager();

                return m_Instance;
            }
        }

        public static void doDestroy()
        {
            m_Instance = null;            
        }

        public void addData(IExcutionData data, ESceneType eSceneType = ESceneType.OTHER)
        {
            m_listData.Add(
                new Data(data, eSceneType)
                );


            // The coroutine starts immediately, so a task runs even if it is removed from the list
            // later.
            UnityEngine.Coroutine cotoryoutinedata = CCoroutine.getInstance().RunStartCoroutine(data.runAction());
        }

        public void removeData(IExcutionData data)
        {
            // The index advances only when nothing was removed, so back-to-back matches are not
            // skipped.
            for (int i = 0; i < m_listData.Count; )
                if (true == data.Equals(m_listData[i].data))
                    m_listData.Remove(m_listData[i]);
                else
                    ++i;
        }

        public void suspendAll(ESceneType eSceneType = ESceneType.ALL)
        {
            for (int i = 0; i < m_listData.Count; )
            {
                // ALL matches every entry; any other value keeps only entries with that exact
                // type.
                if (!eSceneType.Equals(ESceneType.ALL))
                {
                    if (!eSceneType.Equals(m_listData[i].type))
                    {
                        ++i;
                        continue;
                    }
                }

                // The task is stopped before its entry is dropped, and the index stays put because
                // the list shifts down.
                m_listData[i].data.stopWorking();
                m_listData.Remove(m_listData[i]);
            }
        }

        private sealed class Data
        {
            public IExcutionData data;
            public ESceneType type = ESceneType.OTHER;
            public Data(IExcutionData ExcutionData, ESceneType eSceneType)
            {
                data = ExcutionData;
                type = eSceneType;
            }
        }

        public enum ESceneType
        {
            //  清除時使用
            ALL = 0,
            OTHER,
            GAME,
        }
    }
}
