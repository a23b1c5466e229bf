/*
 * Keeps a static reference to the live instance so the static refreshData can forward to its
 * scroll manager, and on Awake requests suggestions from the server unless m_bSendSuggestionList
 * is already set.
 */
using UnityEngine;

namespace Lobby
{
    public class CSociaSuggestionFriendMgr : MonoBehaviour
    {
        [SerializeField]
        public CSocialSuggestionScrollMgr m_scrollMgr;

        static CSociaSuggestionFriendMgr m_suggestionFriendMgr = null;

        public static bool m_bSendSuggestionList;

        void Awake()
        {
            if (!m_bSendSuggestionList)
            {
                var protocol = new byte[] { 12, 10 };
                var bIsSend = XMain.sendMessage(protocol);
            }

            m_suggestionFriendMgr = this;
        }

        void OnDestroy()
        {
            m_suggestionFriendMgr = null;
        }

        public static void refreshData()
        {
            // Returns quietly when no instance is alive, since OnDestroy clears the reference.
            if (null == m_suggestionFriendMgr)
            {
                return;
            }

            m_suggestionFriendMgr.m_scrollMgr.refreshData();
        }
    }
}
