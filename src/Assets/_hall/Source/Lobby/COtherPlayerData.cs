/*
 * Lazily created singleton that caches other players' profiles by player ID and tracks which
 * player was last clicked. Show records the clicked ID, then opens the info page if the cached
 * entry is still usable, or otherwise sends a request. The local player's own ID opens the self
 * dialog instead. refresh rebuilds the clicked entry from the friend, invite or be-invited lists
 * and redraws the open page. closePageAck runs the registered close callbacks once and clears
 * them, and DoDestroy drops the singleton so the next access starts with an empty cache.
 */
namespace Lobby
{
    using Friend;
    using UnityEngine;

    public class COtherPlayerData
    {
        public CProfileDataMgr<CFriendInfo> m_dataMgr = new CProfileDataMgr<CFriendInfo>();
        private EVENT_CLOSE_CALLBACK m_eventClose;
        private static COtherPlayerData m_otherPlayerData = null;

        public static void AddDelegateFriendPictureData(EVENT_CLOSE_CALLBACK _DelegateFriendPictureData)
        {
            // Removing before adding keeps the same delegate from being registered twice.
            _instance.m_eventClose -= _DelegateFriendPictureData;
            _instance.m_eventClose += _DelegateFriendPictureData;
        }

        /// <summary>
        /// Acts only when sID is the player currently shown. bActive adds a notice box, and in
        /// either case the cached entry is dropped and the page closed.
        /// </summary>
        public static void CheckRemoveID(string sID, bool bActive)
        {
            if (_instance.m_dataMgr.m_sClickPlayerID == sID)
            {
                if (bActive)
                {
                    UIMsgBox.Show(CMessageLibrary.GetSystemMsg(0x45c), string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
                }
                _instance.m_dataMgr.removeItem(sID);
                UIOtherPlayerInfoPage.closeUIPage();
            }
        }

        public static void closePageAck()
        {
            if (_instance.m_eventClose != null)
            {
                _instance.m_eventClose();
                // Cleared after running, so each callback fires for only one page close.
                _instance.m_eventClose = null;
            }
        }

        public static void DoDestroy()
        {
            m_otherPlayerData = null;
        }

        public static void initPlayerInfo(CFriendInfo friendInfo)
        {
            // addItem replaces any existing entry for the ID, which also gives it a new timer.
            _instance.m_dataMgr.addItem(friendInfo._sID, friendInfo);
        }

        public static void refresh()
        {
            _instance.refreshData();
            UIOtherPlayerInfoPage.refreshUI();
        }

        private void refreshData()
        {
            string sID = this.m_dataMgr.m_sClickPlayerID;
            CFriendInfo _info = null;
            // The friend list is checked first, then invites, then received invites. An ID found
            // in none leaves the cache untouched.
            if (CFriendsMgr.getFriendList().ContainsKey(sID))
            {
                _info = CFriendsMgr.getFriendList()[sID];
            }
            else if (CFriendsMgr.getInviteList().ContainsKey(sID))
            {
                _info = CFriendsMgr.getInviteList()[sID];
            }
            else if (CFriendsMgr.getBeInviteList().ContainsKey(sID))
            {
                _info = CFriendsMgr.getBeInviteList()[sID];
            }
            if (_info != null)
            {
                initPlayerInfo(_info);
            }
        }

        public static void sendAskPlayerInfo(string sID)
        {
            // The player's own ID opens the self-info dialog instead of sending a request.
            if (sID == CGameMgr._instacne._playerMgr._sID)
            {
                CLobbyGameToolbar.openSlefInfoDialog(EPriority.NONE, true);
            }
            else
            {
                // The loading indicator covers the wait for the server reply.
                UILoading.ShowSimple(0f);
                byte[] buffer = new byte[] { 12, 15 };
                byte[] buffer2 = Codec.ByteHelper.pack(sID);
                // The two command bytes and the packed ID are combined with pack into one message.
                buffer = Codec.ByteHelper.pack(new byte[][] { buffer, buffer2 });
                bool _bSuccess = XMain.sendMessage(buffer);
            }
        }

        public static void Show(string sID, EVENT_CLOSE_CALLBACK _eventClose = null)
        {
            // The clicked ID is set before either branch, so getClickPlayerData and the page read
            // this player once the data is there.
            _instance.m_dataMgr.m_sClickPlayerID = sID;
            if (_instance.m_dataMgr.isUsefulData(sID))
            {
                DialogViewSetUp.openOtherPlayerInfo(null);
            }
            else
            {
                sendAskPlayerInfo(sID);
            }
            // The callback is registered whether the page opens now or after the reply.
            if (_eventClose != null)
            {
                AddDelegateFriendPictureData(_eventClose);
            }
        }

        public static COtherPlayerData _instance
        {
            get
            {
                if (m_otherPlayerData == null)
                {
                    m_otherPlayerData = new COtherPlayerData();
                }
                return m_otherPlayerData;
            }
        }

        /// <summary>
        /// Needs the clicked ID to be in the cache; the dictionary indexer throws
        /// KeyNotFoundException otherwise.
        /// </summary>
        public static CFriendInfo _strPlayerInfo
        {
            get
            {
                return _instance.m_dataMgr.getClickPlayerData();
            }
        }

        public delegate void EVENT_CLOSE_CALLBACK();

        public delegate void EVENT_FRESH_CALLBACK();
    }
}
