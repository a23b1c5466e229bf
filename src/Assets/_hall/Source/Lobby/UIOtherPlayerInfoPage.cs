/*
 * Dialog page that shows another player's profile from COtherPlayerData's cache entry for the
 * clicked player. Start registers the static instance, fills the child profile manager in
 * other-player mode, loads the cached history and shows the dialog. refreshUI can be called
 * statically to redraw while the page is open. OnDestroy clears the static reference and fires
 * COtherPlayerData's close callbacks, and closeUIPage closes through the dialog view when a page
 * exists.
 */
namespace Lobby
{
    using Friend;
    using UnityEngine;

    public class UIOtherPlayerInfoPage : MonoBehaviour
    {
        private CGenerallyDialogView m_dialogView;
        private CPlayerProfileMgr m_proFileMgr;
        private CLobbyProfileHistory m_history;
        private static UIOtherPlayerInfoPage m_otherPlayerPage = null;

        private void Awake()
        {
            // The dialog view sits on this same object, not on a parent.
            this.m_dialogView = base.GetComponent<CGenerallyDialogView>();
        }

        private void Start()
        {
            // The static reference is set only in Start, so refreshUI and closeUIPage calls made
            // before that do nothing.
            m_otherPlayerPage = this;
            this.m_proFileMgr = base.GetComponentInChildren<CPlayerProfileMgr>();
            this.initPlayerInfo();
            this.m_history = base.GetComponentInChildren<CLobbyProfileHistory>(true);
            // The cached history goes straight to the history component; the profile manager only
            // receives an empty one.
            this.m_history.initData(COtherPlayerData._instance.m_dataMgr.getClickPlayerData().m_strHistory);
            this.m_dialogView.startShowDialog(null);
        }

        private void initPlayerInfo()
        {
            refreshUI();
        }

        private void OnDestroy()
        {
            m_otherPlayerPage = null;
            COtherPlayerData.closePageAck();
        }

        public static void refreshUI()
        {
            if (null == m_otherPlayerPage)
            {
            }
            else
            {
                // Needs the clicked ID to be cached; the dictionary indexer throws otherwise.
                CFriendInfo info = COtherPlayerData._instance.m_dataMgr.getClickPlayerData();
                CPlayerProfileMgr.STR_PROFILE_INFO item_info = new CPlayerProfileMgr.STR_PROFILE_INFO();
                item_info.m_eProFileMode = CPlayerProfileMgr.E_PLAYER_MODE.OTHER_PLAYER;
                item_info.m_playerId = info._sID;
                item_info.m_sAccount = info.m_account._sAccount;
                item_info.m_sNickName = info._sNickName;
                item_info.m_byteOnlineStatus = info._byteOnlineStatus;
                item_info.m_bAddFriend = info._bCanAddFriend;
                item_info.m_bSendGift = info._bEnableSendGift;
                item_info.m_bAlreadyFriend = info._bAlreadyFrined;
                m_otherPlayerPage.m_proFileMgr.setProFileInfo(item_info);
                STR_PROFILE_BASE base_info = new STR_PROFILE_BASE();
                base_info.m_ushortLV = info.m_strBase.m_ushortLV;
                base_info.m_iMoney = info.m_strBase.m_iMoney;
                base_info.m_iDiamond = info.m_strBase.m_iDiamond;
                base_info.m_ushortLotoery = info.m_strBase.m_ushortLotoery;
                base_info.m_ushortFriends = info.m_strBase.m_ushortFriends;
                base_info.m_ushortStars = info.m_strBase.m_ushortStars;
                base_info.m_ushortAchievements = info.m_strBase.m_ushortAchievements;
                m_otherPlayerPage.m_proFileMgr.setBaseData(base_info, info.m_account._bFacebookLogin);
                m_otherPlayerPage.m_proFileMgr.setHistoryData(new STR_PROFILE_HISTORY());
            }
        }

        public static void closeUIPage()
        {
            // Returns quietly when no page has started or it has no dialog view.
            if (null == m_otherPlayerPage)
            {
                return;
            }
            if (null == m_otherPlayerPage.m_dialogView)
            {
                return;
            }
            m_otherPlayerPage.m_dialogView.setCloseDialog();
        }

        /// <summary>
        /// Editor context-menu entry that requests the clicked player's info again.
        /// </summary>
        [ContextMenu("取得玩家history")]
        private void testSendAskPlayerHistor()
        {
            COtherPlayerData.sendAskPlayerInfo(COtherPlayerData._instance.m_dataMgr.getClickPlayerData()._sID);
        }
    }
}
