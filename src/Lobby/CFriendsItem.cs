/*
 * Displays one friend slot: head sprite, online icon, last-online text, and either the gift button
 * or the add-me button. CFriendScrollMgr pushes each value in through the setters.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using Lobby;
using Friend;
using Common;
using Event;

namespace Lobby
{
    /// <summary>
    /// 綁在Friends中的物件下 (單一物件資料)
    /// </summary>
    public class CFriendsItem : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_arySpriteOnline;
        [SerializeField]
        private Image m_imageHead;
        [SerializeField]
        private Image m_imgOnline;
        [SerializeField]
        private Text m_textLastTime;

        public Text m_textNickName;
        public Button m_btnHead;
        public Button m_btnGift;
        public Button m_btnAddMe;
        [HideInInspector]
        public string m_sID = string.Empty;
        public CFriendScrollMgr.CFriendItemInfo m_friendItemInfo;

        private E_ONLINE m_eOnline = E_ONLINE.OFFLINE;

        //上線/下線
        private enum E_ONLINE
        {
            ONLINE = 0,//在線
            OFFLINE,//不在線
        }

        public enum BTN_MODE
        {
            GIFT = 0,//送禮
            ADD_ME,//找我
        }

        private void Awake()
        {
            // Starts in gift mode and shown as offline until the scroll manager draws real data.
            switchBtnMode(BTN_MODE.GIFT);
            setOnlineStatus(false);
        }

        //替換大頭照
        public void setImageHead(Sprite _sprite)
        {
            m_imageHead.sprite = _sprite;
        }

        //替換在線狀態
        public void setOnlineStatus(bool bOnline)
        {
            // The enum value is the sprite index, so ONLINE uses m_arySpriteOnline[0] and OFFLINE
            // uses [1]; the array needs at least two sprites, and the enum order must match it.
            m_eOnline = bOnline ? E_ONLINE.ONLINE : E_ONLINE.OFFLINE;
            int iIdx = (int)m_eOnline;
            m_imgOnline.sprite = m_arySpriteOnline[iIdx];
        }

        public void switchBtnMode(BTN_MODE eMode)
        {
            // Exactly one of the two buttons is active: the gift button for GIFT, the add-me
            // button otherwise.
            bool bEnableGift = (BTN_MODE.GIFT == eMode) ? true : false;
            m_btnGift.gameObject.SetActive(bEnableGift);
            m_btnAddMe.gameObject.SetActive(!bEnableGift);
        }

        //離線顯示時間
        public void setLastOnlineTime(int iDay)
        {
            // A value of 255 hides the text; any other value is passed to CPublicOnlineShow to
            // build the displayed string.
            if (255 == iDay)
            {
                m_textLastTime.gameObject.SetActive(false);
                return;
            }
            m_textLastTime.gameObject.SetActive(true);
            m_textLastTime.text = CPublicOnlineShow.getLastOnlineTime(iDay);
        }
    }
}
