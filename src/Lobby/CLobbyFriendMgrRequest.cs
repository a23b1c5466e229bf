using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
    public class CLobbyFriendMgrRequest : MonoBehaviour
    {
        static CLobbyFriendMgrRequest m_requestMgr = null;
        [SerializeField]
        public CRequestScrollMgr m_scrollMgr;

        void Awake()
        {
            m_requestMgr = this;
        }

        void OnDestroy()
        {
            m_requestMgr = null;
        }

        public static void refreshData()
        {
            if (null == m_requestMgr)
            {
                return;
            }

            m_requestMgr.m_scrollMgr.refreshData();
        }
    }
}
