/*
 * Builds the local player's own profile dialog from the global player manager, then decides
 * whether to reuse the cached profile history or ask the server for it. Start fills the child
 * profile view in self mode with identity and stats. If the history is still fresh, the dialog
 * opens at once; otherwise a request is sent, and revHistoryAck later stamps the receive time,
 * loads the history and opens the dialog. A static reference to the live instance, set in Awake
 * and cleared in OnDestroy, lets the static entry points reach the component, and they do nothing
 * while none exists.
 */
namespace Lobby
{
    using Friend;
    using Public;
    using UnityEngine;

    public class CLobbyPlayerInfoMgr : MonoBehaviour
    {
        public static float UPDATE_SECOND = 0f;
        private static CLobbyPlayerInfoMgr m_playerInfoMgr;
        private CGenerallyDialogView m_dialogView;
        private CPlayerProfileMgr m_proFile;
        private CLobbyProfileHistory m_history;

        private void Awake()
        {
            m_playerInfoMgr = this;
            // The dialog view is looked up on parent objects in Awake, so it is ready before Start
            // or revHistoryAck use it.
            this.m_dialogView = base.GetComponentInParent<CGenerallyDialogView>();
        }

        private void initProFile()
        {
            CPlayerProfileMgr.STR_PROFILE_INFO item_info = new CPlayerProfileMgr.STR_PROFILE_INFO();
            item_info.m_eProFileMode = CPlayerProfileMgr.E_PLAYER_MODE.PLAYER_SELF;
            item_info.m_playerId = CGameMgr._instacne._playerMgr._sID;
            item_info.m_sAccount = CGameMgr._instacne._playerMgr._sAccount;
            item_info.m_sNickName = CGameMgr._instacne._playerMgr._sNickName;
            item_info.m_bAddFriend = false;
            item_info.m_bSendGift = false;
            item_info.m_byteOnlineStatus = 0xff;
            this.m_proFile.setProFileInfo(item_info);
            STR_PROFILE_BASE strBase = new STR_PROFILE_BASE();
            strBase.m_ushortLV = CGameMgr._instacne._playerMgr._ushortGameStage;
            strBase.m_iMoney = CGameMgr._instacne._playerMgr._iMoney;
            strBase.m_iDiamond = CGameMgr._instacne._playerMgr._iGamePoint;
            strBase.m_ushortLotoery = CGameMgr._instacne._playerMgr._iLotteryTicket;
            // The displayed friend count comes from the friend list, and setBaseData caps what it
            // shows at 100.
            strBase.m_ushortFriends = (ushort) CFriendsMgr.getFriendList().Count;
            strBase.m_ushortStars = CGameMgr._instacne._playerMgr._ushortTotalStars;
            strBase.m_ushortAchievements = CGameMgr._instacne._playerMgr._iCurrentTrophy;
            this.m_proFile.setBaseData(strBase, CGameMgr._instacne._playerMgr._bFacebookLogin);
            // The profile manager only gets an empty history; the real history goes to the
            // separate m_history component.
            this.m_proFile.setHistoryData(new STR_PROFILE_HISTORY());
        }

        public static void revHistoryAck()
        {
            if (null == m_playerInfoMgr)
            {
            }
            else
            {
                // The receive time is stamped first, so a dialog reopened within the window reuses
                // this history instead of asking again.
                m_playerInfoMgr.setRevHistoryTime();
                m_playerInfoMgr.m_history.initData(CGameMgr._instacne._playerMgr.m_strProfileHistory);
                m_playerInfoMgr.m_dialogView.startShowDialog(null);
            }
        }

        public static void sendAskPlayerProFileHistory()
        {
            byte[] cmdSend = new byte[] { 12, 16 };
            bool _bSuccess = XMain.sendMessage(cmdSend);
        }

        public static void SetNickName(string s)
        {
            if (null == m_playerInfoMgr)
            {
            }
            else
            {
                m_playerInfoMgr.m_proFile.setShowNickName(s);
            }
        }

        public static void setLastNickName()
        {
            if (null == m_playerInfoMgr)
            {
            }
            else
            {
                m_playerInfoMgr.m_proFile.setLastNickName();
            }
        }

        /// <summary>
        /// Returns true only when a receive timestamp exists and isTimeLapse(300f) reports false
        /// for it; with no timestamp the history has never been received, so it must be requested.
        /// </summary>
        private bool isRevHistoryAndTimeLapse()
        {
            if (CGameMgr._instacne._playerMgr.m_timeLapseForHistory == null)
            {
                return false;
            }
            if (CGameMgr._instacne._playerMgr.m_timeLapseForHistory.isTimeLapse(300f))
            {
                return false;
            }
            return true;
        }

        private void OnDestroy()
        {
            m_playerInfoMgr = null;
        }

        private void setRevHistoryTime()
        {
            CGameMgr._instacne._playerMgr.m_timeLapseForHistory = new CTimeLapse();
        }

        private void Start()
        {
            // m_proFile must be fetched before initProFile, which calls into it.
            this.m_proFile = base.GetComponentInChildren<CPlayerProfileMgr>();
            this.initProFile();
            // Passing true also finds the history component on an inactive child.
            this.m_history = base.GetComponentInChildren<CLobbyProfileHistory>(true);
            // Both branches end with the dialog shown: now with cached history, or later through
            // revHistoryAck after the request.
            if (this.isRevHistoryAndTimeLapse())
            {
                this.m_history.initData(CGameMgr._instacne._playerMgr.m_strProfileHistory);
                this.m_dialogView.startShowDialog(null);
            }
            else
            {
                sendAskPlayerProFileHistory();
            }
        }

        /// <summary>
        /// Editor context-menu entry that sends the history request by hand from the inspector.
        /// </summary>
        [ContextMenu("取得玩家history")]
        private void testSendAskPlayerHistor()
        {
            sendAskPlayerProFileHistory();
        }
    }
}
