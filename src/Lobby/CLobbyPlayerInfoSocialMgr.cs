/*
 * Drives the lobby's social panel. Four tab toggles each show one of four panels built from
 * prefabs, and a red-dot image shows the friend-request tip flag kept by
 * CLobbyToolbarPingingTipMgr. Awake builds the panels, wires the toggles and selects the friends
 * tab. Opening or closing the request tab clears that flag and refreshes the dot, which also
 * raises m_onEventFreshImageTip for outside listeners. Static helpers join a two-byte header with
 * data built from a player ID and send the result through XMain.
 */
using UnityEngine;
using A;
using UnityEngine.UI;

namespace Lobby
{
    public class CLobbyPlayerInfoSocialMgr : MonoBehaviour
    {
        public delegate void EVENT_FRESH_CALLBACK();
        //链接到FriendMgr著个脚本刷新事件
        public EVENT_FRESH_CALLBACK m_onEventFreshImageTip;
        [SerializeField]
        Toggle m_toggleFriends;
        [SerializeField]
        Toggle m_toggleInvite;
        [SerializeField]
        Toggle m_toggleSeeAllUsers;
        [SerializeField]
        Toggle m_toggleRequet;
        [SerializeField]
        Transform m_transContent;
        //好友的预制
        [SerializeField]
        GameObject m_preFriend;
        //邀请好友的预制
        [SerializeField]
        GameObject m_preInviteFrend;
       //推荐好友的预制
        [SerializeField]
        GameObject m_preSuggestFriend;
        //请求好友的预制
        [SerializeField]
        GameObject m_preRequestFriend;
        //好友脚本
        CLobbyFriendsMgrFriends m_friendMgr;
        /// <summary>
        /// Each panel reference below comes from Awake's instantiation, so none of them is usable
        /// before Awake has run.
        /// </summary>
        CLobbyFriendMgrInvite m_inviteMgr;
        CSociaSuggestionFriendMgr m_suggetionMgr;
        CLobbyFriendMgrRequest m_requestMgr;

        [SerializeField]
        Image m_imageRequestTip;
        /// <summary>
        /// Resolved through CPublicUseResource on every read; nothing is cached here.
        /// </summary>
        static public Sprite _spriteDefaultHead { get { return CPublicUseResource.getDefaultHead(); } }
        /// <summary>
        /// The four panels are created once and kept for the life of this object, so switching tabs
        /// only flips their active state and each panel keeps its contents between switches.
        /// </summary>
        void Awake()
        {
            //模板的生成,切换时候,每次隐藏
            m_inviteMgr = Instantiate<GameObject>(m_preInviteFrend, m_transContent).GetComponent<CLobbyFriendMgrInvite>();
            m_suggetionMgr = Instantiate<GameObject>(m_preSuggestFriend, m_transContent).GetComponent<CSociaSuggestionFriendMgr>();
            m_requestMgr = Instantiate<GameObject>(m_preRequestFriend, m_transContent).GetComponent<CLobbyFriendMgrRequest>();
            m_friendMgr = Instantiate<GameObject>(m_preFriend, m_transContent).GetComponent<CLobbyFriendsMgrFriends>();

            m_inviteMgr.gameObject.SetActive(false);
            m_suggetionMgr.gameObject.SetActive(false);
            m_requestMgr.gameObject.SetActive(false);
            // Only the friends panel starts visible, which matches the friends toggle being
            // switched on at the end of Awake.
            m_friendMgr.gameObject.SetActive(true);


            m_toggleFriends.onValueChanged.AddListener
                ((b) =>
                {
                    onClickedValueChanged(b, m_friendMgr.gameObject);
                }
                );

            m_toggleInvite.onValueChanged.AddListener((b) =>
            {
                onClickedValueChanged(b, m_inviteMgr.gameObject);
            }
                );

            m_toggleSeeAllUsers.onValueChanged.AddListener((b) =>
            {
                onClickedValueChanged(b, m_suggetionMgr.gameObject);
            }
                );

            m_toggleRequet.onValueChanged.AddListener((b) =>
            {
                onClickedValueChanged(b, m_requestMgr.gameObject);
            }
                );
            // Unity's Toggle raises onValueChanged only when isOn actually changes, so if this
            // toggle already starts on, no listener runs; the friends panel was activated above
            // for that case.
            m_toggleFriends.isOn = true;
            // Sets the red dot from the current flag at start-up, before any tab has been touched.
            refreshImageTip();
        }
        public void refreshImageTip()
        {
            // The dot follows the shared toolbar flag rather than any local state, so another
            // caller can change it and then call this method to resync.
            bool showTip = CLobbyToolbarPingingTipMgr.getToolBarUpTip(CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.FRIEND_REUEST);
            m_imageRequestTip.gameObject.SetActive(showTip);

            // Listeners run after the dot is updated, so they see the new state.
            if (m_onEventFreshImageTip != null)
            {
                m_onEventFreshImageTip();
            }
        }
        void OnDestroy()
        {
            // Drops all subscribers so the delegate no longer holds them once this panel is gone.
            m_onEventFreshImageTip = null;
        }

        /// <summary>
        /// b is the toggle's new state and obj is the panel that toggle controls.
        /// </summary>
        void onClickedValueChanged(bool b, GameObject obj)
        {
            //不同toggle切换界面时候的声音
            if (obj.gameObject.activeSelf != b)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_PAG);
            }
            obj.SetActive(b);
            //好友界面加上请求按钮上红点的逻辑
            if (obj == m_requestMgr.gameObject)
            {

                    CLobbyToolbarPingingTipMgr.setToolBarUpTip(CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.FRIEND_REUEST, false);
                    refreshImageTip();
                
            }
        }

        /// <summary>
        /// 社交功能请求
        /// </summary>
        /// <param name="type"></param>
        /// <param name="sID"></param>
        public static void sendFriendInfo(E_SOCIAL_SEND type, string sID)
        {
            // Without an XMain instance nothing is sent and no loading indicator appears.
            if (XMain.m_instance == null)
                return;

            // Enum values without a case here send nothing.
            switch (type)
            {
                case E_SOCIAL_SEND.ADD_ME://添加好友
                    {
                        byte[] data = new byte[2] {12,2 };
                        byte[] dataID = be.se(sID);
                        data = be.sd(new byte[][] { data, dataID });
                        bool isSend = XMain.sendMessage(data);
                        // Only the add request shows the loading indicator; the other cases send
                        // without it.
                        UILoading.ShowSimple();
                    }
                    break;
                // These three cases fall through and send the same header {12,3}.
                case E_SOCIAL_SEND.DEL_INVITED_FIREND://接受熟人页面删除
                case E_SOCIAL_SEND.CANCEL_ADD_FRIEND://取消请求
                case E_SOCIAL_SEND.DEL_FRIEND://删除好友
                    {
                        byte[] data = new byte[2] { 12,3 };
                        byte[] dataID = be.se(sID);
                        data = be.sd(new byte[][] { data, dataID });
                        bool isSend = XMain.sendMessage(data);
                    }
                    break;
                case E_SOCIAL_SEND.ACCEPT_FRIEND://接受请求
                    {
                        byte[] data = new byte[2] { 12, 1 };
                        byte[] dataID = be.se(sID);
                        data = be.sd(new byte[][] { data, dataID });
                        bool isSend = XMain.sendMessage(data);
                    }
                    break;
            }
        }
        public static void SendGiftToFriend(string sID)
        {
           
            // Unlike sendFriendInfo there is no XMain instance check here, and the loading
            // indicator is always shown.
            byte[] data = new byte[2] { 12, 6 };
            byte[] dataID = be.sd(sID);
            data = be.sd(new byte[][] { data, dataID });
            bool isSend = XMain.sendMessage(data);
            UILoading.ShowSimple();
        }
        /// <summary>
        /// Capitalised alias that forwards unchanged to sendFriendInfo.
        /// </summary>
        public static void SendFriendInfo(E_SOCIAL_SEND type, string sID)
        {
            sendFriendInfo(type, sID);
        }
    }
}
