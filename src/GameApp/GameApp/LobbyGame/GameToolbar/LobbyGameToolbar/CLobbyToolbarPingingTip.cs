/*
 * Keeps one on/off flag per toolbar notification type and mirrors those flags onto badge images in
 * the lobby toolbar. The manager's static setter stores a flag and then pushes it to the view, and
 * the view's refresh reads the flag back through the manager's getter. Flags may be set before any
 * view exists: the view pulls every flag when it wakes, and refreshes made with no live view are
 * skipped while the flag is kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
    public class CLobbyToolbarPingingTipMgr
    {
        public enum E_LOBBY_PINYING : int
        {
            MAIL = 0,         //是否有新邮件
            DIALY_MISSION,    //日常任务(有就开，无则关)
            FRIEND_REUEST,    //社交好友请求

        }

        /// <summary>
        /// Sized from FRIEND_REUEST, the last member, so MAIL through FRIEND_REUEST gives 3 slots,
        /// all false at start.
        /// </summary>
        bool[] m_aryToolBarUpTip = new bool[(int)E_LOBBY_PINYING.FRIEND_REUEST + 1];

        public CLobbyToolbarPingingTipMgr()
        {

        }

        static CLobbyToolbarPingingTipMgr m_pingingMgr = null;
        /// <summary>
        /// Created lazily on first access; after doDestroy the next access builds a fresh manager
        /// with every flag false again.
        /// </summary>
        public static CLobbyToolbarPingingTipMgr _instance
        {
            get
            {
                if (m_pingingMgr == null)
                    m_pingingMgr = new CLobbyToolbarPingingTipMgr();
                return m_pingingMgr;
            }
        }

        public static bool getToolBarUpTip(E_LOBBY_PINYING eType)
        {
            int iType = (int)eType;
            // Values at or past the array length read as false instead of throwing.
            if (iType >= _instance.m_aryToolBarUpTip.Length)
                return false;

            return _instance.m_aryToolBarUpTip[iType];
        }

        public static void setToolBarUpTip(E_LOBBY_PINYING eType, bool bShow)
        {
            int iType = (int)eType;
            if (iType >= _instance.m_aryToolBarUpTip.Length)
                return;

            _instance.m_aryToolBarUpTip[iType] = bShow;
            // Stores before refreshing, because the view reads the value back through
            // getToolBarUpTip rather than taking bShow.
            refeshView(eType);
        }

        static void refeshView(E_LOBBY_PINYING eType)
        {
            CLobbyToolbarPingingTip.refreshLobbyTip(eType);
        }

        public static void doDestroy()
        {
            m_pingingMgr = null;
        }
    }

    public class CLobbyToolbarPingingTip : MonoBehaviour
    {
        [SerializeField]
        Image[] m_aryImagePingingTip;

        static CLobbyToolbarPingingTip m_pingingTipMgr = null;
        public static CLobbyToolbarPingingTip _instacne
        {
            get { return m_pingingTipMgr; }
        }

        void Awake()
        {
            // Registers itself before the loop, since refreshLobbyTip returns early while
            // _instacne is null; the loop then applies flags set while no view was alive.
            m_pingingTipMgr = this;
            for (int i = 0; i < m_aryImagePingingTip.Length; ++i)
            {
                refreshLobbyTip((CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING)i);
            }
        }

        void OnDestroy()
        {
            m_pingingTipMgr = null;
        }

        void setPingingImage(CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING eType, bool bShow)
        {
            int iTipType = (int)eType;
            if (null != m_aryImagePingingTip[iTipType])
                m_aryImagePingingTip[iTipType].gameObject.SetActive(bShow);
        }

        public static void refreshLobbyTip(CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING eType)
        {
            // With no live view the flag stays stored in the manager and is shown on the next
            // Awake.
            if (null == _instacne)
                return;

            _instacne.setPingingImage(eType, CLobbyToolbarPingingTipMgr.getToolBarUpTip(eType));
        }
    }
}
