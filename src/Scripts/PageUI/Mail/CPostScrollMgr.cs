/*
 * Shows one page of mail with attachments in a recycled scroll list. OnPostSetupItems wires each
 * numbered item's claim button and shows page 1, and Show slices the player's shared post list,
 * rebinds every item and sizes the content. Claiming one mail, or every non-coupon mail on the
 * page, queues its attachments into CUIRewardBox, removes the packets from both lists, lowers the
 * post count and sends the mail numbers. The button that was used is kept in m_tBtn, so OnGetReply
 * can play the reward animation from it before running the caller's callback.
 */
using System.Collections.Generic;
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility;

namespace Mail
{
    /// <summary>
    /// 信件分頁：每頁 20 封，顯示信件內容、期限與附件，領取單封或整頁(禮券除外)的附件
    /// </summary>
    [RequireComponent(typeof(UIScrollOptimize))]
    public class CPostScrollMgr : MonoBehaviour, IUIScrollSetup, IMailView
    {
        private const int PAGE_MAILCOUNT = 20;
        /// <summary>
        /// AllReceive skips mails with this message number; they can only be claimed one at a time.
        /// </summary>
        private const uint MSG_COUPON = 40001;      // 禮券：不能一次領取

        [SerializeField]
        private ScrollRect m_ScrollRect;

        private UIScrollOptimize m_scrollOptimize;
        private int m_iPageIndex;
        private List<CMailPostPacket> m_listItemInfo = new List<CMailPostPacket>();
        private List<CPostItem> m_listPostItem = new List<CPostItem>();
        /// <summary>
        /// Transform of the last claim button, passed to the reward animation in OnGetReply.
        /// AllReceive sets it only when it actually sends something.
        /// </summary>
        private Transform m_tBtn;
        /// <summary>
        /// Stored so the animation's finish callback calls whichever callback was given last.
        /// </summary>
        private UnityAction m_OnGetReplyOver;

        private List<CMailPostPacket> _listPostPacket
        {
            get { return CGameMgr._instacne._playerMgr.MailData.m_listPostPacket; }
        }

        private UIScrollOptimize _scrollOptimize
        {
            get
            {
                if (m_scrollOptimize == null)
                    m_scrollOptimize = GetComponent<UIScrollOptimize>();
                return m_scrollOptimize;
            }
        }

        #region IMailView
        public void setRectEnable()
        {
            if (m_ScrollRect == null)
                m_ScrollRect = transform.parent.GetComponent<ScrollRect>();
            if (m_ScrollRect != null)
                m_ScrollRect.enabled = true;
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Show(int iPage)
        {
            m_iPageIndex = iPage - 1;
            SetDataRange();
        }

        public void AllReceive(Transform _tBtn)
        {
            byte[] aryMailNum = new byte[0];
            // Walking backwards lets Remove delete entries without skipping any, and prepending
            // keeps the mail numbers in page order. E.g. mails A, a coupon, then C send A then C.
            for (int i = m_listItemInfo.Count - 1; i >= 0; i--)
            {
                CMailPostPacket packet = m_listItemInfo[i];
                // Coupon mails stay both on the page and in the shared list.
                if (packet.m_iMsgNum == MSG_COUPON)
                    continue;

                aryMailNum = CByteArray.Append(CByteArray.ToBytes((long)packet.m_longMailNum), aryMailNum);
                AddRewardItems(packet);
                Remove(packet);
            }

            // If the page held only coupons, nothing is sent and m_tBtn keeps its earlier value.
            if (aryMailNum.Length > 0)
            {
                m_tBtn = _tBtn;
                Send(aryMailNum);
            }
        }

        public void OnGetReply(UnityAction _OnGetReplyOver)
        {
            m_OnGetReplyOver = _OnGetReplyOver;
            // The animation starts from the stored button; the null check runs when the animation
            // finishes.
            CUIRewardBox.showJustWashAni(() => { if (m_OnGetReplyOver != null) m_OnGetReplyOver(); }, m_tBtn);
        }
        #endregion

        #region IUIScrollSetup
        public void OnPostSetupItems()
        {
            _scrollOptimize.onUpdateItem.AddListener(OnupdateItem);

            int iIndex;
            foreach (RectTransform item in _scrollOptimize.m_listItem)
            {
                if (int.TryParse(item.gameObject.name, out iIndex))
                {
                    CPostItem postItem = item.GetComponent<CPostItem>();
                    postItem.m_iCurrentItemNo = iIndex;
                    postItem.m_btnGetReward.onClick.AddListener(() => onClickGetReward(postItem));
                    m_listPostItem.Add(postItem);
                }
            }
            Show(1);
        }

        public void OnupdateItem(int iItemIdx, GameObject obj)
        {
            CPostItem postItem = obj.GetComponent<CPostItem>();
            postItem.m_iCurrentItemNo = iItemIdx;

            if (iItemIdx < 0 || iItemIdx >= m_listItemInfo.Count)
            {
                obj.SetActive(false);
                postItem.m_iTagNo = -1;
                return;
            }

            obj.SetActive(true);
            CMailPostPacket packet = m_listItemInfo[iItemIdx];
            // Attachment types that are missing show as 0, and if a type appears more than once
            // the last value wins.
            int iMoney = 0, iDiamond = 0, iLottery = 0;
            for (int i = 0; i < packet.m_listMailContents.Count; i++)
            {
                CMailContents content = packet.m_listMailContents[i];
                // Item types 1, 2 and 4 fill the three row slots. Other types are not shown on the
                // row, but AddRewardItems still adds them.
                if (content.m_bytetemType == 1)
                    iMoney = (int)content.m_iValue;
                else if (content.m_bytetemType == 2)
                    iDiamond = (int)content.m_iValue;
                else if (content.m_bytetemType == 4)
                    iLottery = (int)content.m_iValue;
            }
            postItem.setReward(iMoney, iDiamond, iLottery);
            // The row text comes from the message number and its parameters.
            postItem.m_text.text = CMessageLibrary.GetSystemMsg((int)packet.m_iMsgNum, packet.m_sParam, true);
            postItem.m_tDeadLine.text = packet.m_sDate;
            postItem.m_sID = packet.m_sID;
            postItem.m_iTagNo = 0;
        }
        #endregion

        private void SetDataRange()
        {
            m_listItemInfo.Clear();
            List<CMailPostPacket> listPost = _listPostPacket;
            // E.g. page 1 with 8 mails copies indices 0 to 7.
            for (int i = m_iPageIndex * PAGE_MAILCOUNT; i < (m_iPageIndex + 1) * PAGE_MAILCOUNT && i < listPost.Count; i++)
                m_listItemInfo.Add(listPost[i]);

            for (int i = 0; i < m_listPostItem.Count; i++)
                OnupdateItem(m_listPostItem[i].m_iCurrentItemNo, m_listPostItem[i].gameObject);

            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 size = rectTransform.sizeDelta;
            // Content height is the item size times the rows on this page.
            size.y = _scrollOptimize._fItemSize * m_listItemInfo.Count;
            rectTransform.sizeDelta = size;
        }

        private void onClickGetReward(CPostItem postItem)
        {
            // Ignores a click on a row whose index no longer maps to a packet on this page.
            if (postItem.m_iCurrentItemNo < 0 || postItem.m_iCurrentItemNo >= m_listItemInfo.Count)
                return;

            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            CMailPostPacket packet = m_listItemInfo[postItem.m_iCurrentItemNo];
            // Attachments are queued into the reward box before the packet is removed, and the
            // button transform is kept for the animation in OnGetReply.
            AddRewardItems(packet);
            Remove(packet);
            m_tBtn = postItem.m_btnGetReward.transform;
            // A single claim sends just this mail's number after the header.
            Send(CByteArray.ToBytes((long)packet.m_longMailNum));
        }

        private void AddRewardItems(CMailPostPacket packet)
        {
            for (int i = 0; i < packet.m_listMailContents.Count; i++)
                CUIRewardBox.addItem((int)packet.m_listMailContents[i].m_bytetemType, packet.m_listMailContents[i].m_iValue);
        }

        private void Remove(CMailPostPacket packet)
        {
            // Removal is by reference from both lists, and the count drops by one for each call.
            m_listItemInfo.Remove(packet);
            _listPostPacket.Remove(packet);
            CMailMgr._instance.m_iPostCount--;
        }

        // 領取附件：[252, 5, 信件編號...]
        private void Send(byte[] aryMailNum)
        {
            XMain.sendMessage(CByteArray.Append(new byte[] { 252, 5 }, aryMailNum));
        }
    }
}
