/*
 * Drives the add-friend, remove-friend and send-gift buttons on a profile panel. initData stores
 * the profile info and refreshes the buttons. They are visible only in other-player mode: remove
 * shows for an existing friend, add shows otherwise, and the info flags decide which can be
 * pressed. Every click goes through one dispatcher to a handler that sends a social request
 * through CLobbyPlayerInfoSocialMgr, and handlers disable the buttons they used so the action is
 * not sent twice. Removal first asks for confirmation.
 */
namespace Lobby
{
    using Friend;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class COtherPlayerButtonMgr : MonoBehaviour
    {
        [SerializeField]
        private Button m_btnAddFriend;
        [SerializeField]
        private Button m_btnRemove;
        [SerializeField]
        private Button m_btnSendGift;
        private string m_PlayerId = string.Empty;
        private CPlayerProfileMgr.STR_PROFILE_INFO m_strInfo;

        private void Awake()
        {
            // Each listener passes its own button's GameObject so onClickBtn can tell which button
            // was pressed.
            this.m_btnRemove.onClick.AddListener(delegate {
                this.onClickBtn(this.m_btnRemove.gameObject);
            });
            this.m_btnSendGift.onClick.AddListener(delegate {
                this.onClickBtn(this.m_btnSendGift.gameObject);
            });
            this.m_btnAddFriend.onClick.AddListener(delegate {
                this.onClickBtn(this.m_btnAddFriend.gameObject);
            });
            // All buttons start hidden until initData reports other-player mode.
            this.setEnableButton(false);
        }

        public void initData(CPlayerProfileMgr.STR_PROFILE_INFO info)
        {
            this.m_strInfo = info;
            this.m_PlayerId = this.m_strInfo.m_playerId;
            this.refreshUI();
        }

        private void onClickBtn(GameObject obj)
        {
            if (obj == this.m_btnRemove.gameObject)
            {
                this.onRemoveFriend();
            }
            else if (obj == this.m_btnSendGift.gameObject)
            {
                this.onSendGift();
            }
            else if (obj == this.m_btnAddFriend.gameObject)
            {
                this.onFriendMe();
            }
        }

        private void onFriendMe()
        {
            // For a player whose status is still TYPE_ASK_PLAYER_INFO, an invite is sent with the
            // player data currently held by COtherPlayerData before the ADD_ME request.
            if (CFriendsMgr.getFriendStatus(this.m_PlayerId) == Friend.E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO)
            {
                CFriendsMgr.invitStranger(COtherPlayerData._strPlayerInfo);
            }
            CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.ADD_ME, this.m_PlayerId);
        }

        private void onRemoveFriend()
        {
            string sMessage = CMessageLibrary.GetSystemMsg(0x453);
            // OK/Cancel box: only OK runs onSendRemoveFriend, and Cancel leaves everything
            // unchanged.
            UIMsgBox.Show(sMessage, string.Empty, new UnityAction(this.onSendRemoveFriend), null, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
        }

        private void onSendGift()
        {
            // Disabled at once so repeated taps do not resend; only a later initData with
            // m_bSendGift set enables it again.
            this.m_btnSendGift.interactable = false;
            CLobbyPlayerInfoSocialMgr.SendGiftToFriend(this.m_PlayerId);
        }

        private void onSendRemoveFriend()
        {
            CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.DEL_FRIEND, this.m_PlayerId);
            this.m_btnRemove.interactable = false;
            this.m_btnSendGift.interactable = false;
        }

        private void refreshUI()
        {
            // setEnableButton first shows all three buttons in other-player mode, then
            // setButtonStatus hides either remove or add. In self mode all stay hidden and
            // setButtonStatus changes nothing.
            this.setEnableButton(this.m_strInfo.m_eProFileMode == CPlayerProfileMgr.E_PLAYER_MODE.OTHER_PLAYER);
            this.setButtonStatus();
        }

        private void setButtonStatus()
        {
            if (this.m_strInfo.m_eProFileMode == CPlayerProfileMgr.E_PLAYER_MODE.OTHER_PLAYER)
            {
                this.m_btnRemove.gameObject.SetActive(this.m_strInfo.m_bAlreadyFriend);
                this.m_btnAddFriend.gameObject.SetActive(!this.m_strInfo.m_bAlreadyFriend);
                this.m_btnAddFriend.interactable = this.m_strInfo.m_bAddFriend;
                this.m_btnSendGift.interactable = this.m_strInfo.m_bSendGift;
            }
        }

        private void setEnableButton(bool bEnable)
        {
            this.m_btnRemove.gameObject.SetActive(bEnable);
            this.m_btnSendGift.gameObject.SetActive(bEnable);
            this.m_btnAddFriend.gameObject.SetActive(bEnable);
        }
    }
}
