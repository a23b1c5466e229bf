/*
 * Shows one page of friends' ticket requests in a recycled scroll list. After the scroll items
 * exist, OnPostSetupItems wires each numbered item's OK and NO buttons and shows page 1. Show
 * copies that page's slice of the player's shared request list into m_listItemInfo, rebinds every
 * item and sizes the content to the row count. Replying to one request or to the whole page
 * removes the packets from both lists, lowers the mail manager's request count by one per packet
 * and sends the ticket numbers to the server.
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
    /// 戰鬥禮券(朋友的門票請求)分頁：每頁 20 則，同意或拒絕單則，或整頁同意
    /// </summary>
    [RequireComponent(typeof(UIScrollOptimize))]
    public class CMailRequestScrollMgr : MonoBehaviour, IUIScrollSetup, IMailView
    {
        /// <summary>
        /// Page size: page n (1-based) covers indices (n-1)*20 through n*20-1 of the shared list.
        /// </summary>
        private const int PAGE_MAILCOUNT = 20;

        [SerializeField]
        private ScrollRect m_ScrollRect;

        private UIScrollOptimize m_scrollOptimize;
        private int m_iPageIndex;
        /// <summary>
        /// Packets of the current page only; an item's m_iCurrentItemNo indexes this list, not the
        /// shared one.
        /// </summary>
        private List<CMailRequestPacket> m_listItemInfo = new List<CMailRequestPacket>();
        /// <summary>
        /// Every scroll item whose object name parses as an integer, collected in OnPostSetupItems
        /// and rebound on each page change.
        /// </summary>
        private List<CMailRequestItem> m_listRequestItem = new List<CMailRequestItem>();

        private List<CMailRequestPacket> _listRequestPacket
        {
            get { return CGameMgr._instacne._playerMgr.MailData.m_listRequestPacket; }
        }

        private UIScrollOptimize _scrollOptimize
        {
            get
            {
                // Fetched on first use and cached.
                if (m_scrollOptimize == null)
                    m_scrollOptimize = GetComponent<UIScrollOptimize>();
                return m_scrollOptimize;
            }
        }

        #region IMailView
        public void setRectEnable()
        {
            // Falls back to the parent's ScrollRect when none is assigned; if neither exists,
            // nothing is enabled.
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
            // Callers pass 1-based pages, so page 1 becomes index 0.
            m_iPageIndex = iPage - 1;
            SetDataRange();
        }

        // 整頁同意：[252, 4, 禮券編號...]
        public void AllReceive(Transform _tBtn)
        {
            byte[] aryTicketNum = new byte[0];
            // The loop walks backwards so Remove can delete from m_listItemInfo without skipping
            // entries. Each ticket number is prepended, which keeps the bytes in page order: for
            // items A, B, C the result is A B C.
            for (int i = m_listItemInfo.Count - 1; i >= 0; i--)
            {
                aryTicketNum = CByteArray.Append(CByteArray.ToBytes((long)m_listItemInfo[i].m_longTicketNum), aryTicketNum);
                Remove(m_listItemInfo[i]);
            }

            // An empty page sends nothing.
            if (aryTicketNum.Length > 0)
                XMain.sendMessage(CByteArray.Append(new byte[] { 252, 4 }, aryTicketNum));
        }

        public void OnGetReply(UnityAction _OnGetReplyOver)
        {
            // No reply animation is played here; the finished callback runs at once.
            if (_OnGetReplyOver != null)
                _OnGetReplyOver();
        }
        #endregion

        #region IUIScrollSetup
        public void OnPostSetupItems()
        {
            // Registers the handler the scroll component calls whenever it rebinds an item to a
            // new index.
            _scrollOptimize.onUpdateItem.AddListener(OnupdateItem);

            int iIndex;
            foreach (RectTransform item in _scrollOptimize.m_listItem)
            {
                // Only items named with a number take part, and that number is the item's starting
                // index.
                if (int.TryParse(item.gameObject.name, out iIndex))
                {
                    CMailRequestItem requestItem = item.GetComponent<CMailRequestItem>();
                    requestItem.m_iCurrentItemNo = iIndex;
                    // The lambdas capture the item itself, so a click reads the index the item
                    // holds at click time, not the one it had at setup.
                    requestItem.m_btnOK.onClick.AddListener(() => onClickReply(requestItem, true));
                    requestItem.m_btnNO.onClick.AddListener(() => onClickReply(requestItem, false));
                    m_listRequestItem.Add(requestItem);
                }
            }
            Show(1);
        }

        public void OnupdateItem(int iItemIdx, GameObject obj)
        {
            CMailRequestItem requestItem = obj.GetComponent<CMailRequestItem>();
            requestItem.m_iCurrentItemNo = iItemIdx;

            // Indices outside the current page hide the item and tag it -1; e.g. with 5 requests,
            // items 5 and above are hidden.
            if (iItemIdx < 0 || iItemIdx >= m_listItemInfo.Count)
            {
                obj.SetActive(false);
                requestItem.m_iTagNo = -1;
                return;
            }

            obj.SetActive(true);
            CMailRequestPacket packet = m_listItemInfo[iItemIdx];
            requestItem.m_text.text = packet.m_sNickName;
            requestItem.m_tDeadLine.text = packet.m_sDate;
            requestItem.m_sID = packet.m_sID;
            requestItem.m_iTagNo = 0;
        }
        #endregion

        private void SetDataRange()
        {
            m_listItemInfo.Clear();
            List<CMailRequestPacket> listRequest = _listRequestPacket;
            // E.g. page 2 with 27 requests copies indices 20 to 26, which is seven packets.
            for (int i = m_iPageIndex * PAGE_MAILCOUNT; i < (m_iPageIndex + 1) * PAGE_MAILCOUNT && i < listRequest.Count; i++)
                m_listItemInfo.Add(listRequest[i]);

            // Every item is rebound to its current index, so rows beyond the new page length get
            // hidden.
            for (int i = 0; i < m_listRequestItem.Count; i++)
                OnupdateItem(m_listRequestItem[i].m_iCurrentItemNo, m_listRequestItem[i].gameObject);

            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 size = rectTransform.sizeDelta;
            // Content height is the item size times the rows on this page, e.g. 7 rows of 100 give
            // 700.
            size.y = _scrollOptimize._fItemSize * m_listItemInfo.Count;
            rectTransform.sizeDelta = size;
        }

        // 同意或拒絕一則：[252, 3, 禮券編號, 1 同意 / 0 拒絕]
        private void onClickReply(CMailRequestItem requestItem, bool bAgree)
        {
            // Ignores a click on a row whose index no longer maps to a packet on this page.
            if (requestItem.m_iCurrentItemNo < 0 || requestItem.m_iCurrentItemNo >= m_listItemInfo.Count)
                return;

            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            CMailRequestPacket packet = m_listItemInfo[requestItem.m_iCurrentItemNo];
            // The packet is removed locally before the message is sent.
            Remove(packet);

            byte[] ary = CByteArray.Append(new byte[] { 252, 3 }, CByteArray.ToBytes((long)packet.m_longTicketNum));
            XMain.sendMessage(CByteArray.Append(ary, new byte[] { (byte)(bAgree ? 1 : 0) }));
        }

        private void Remove(CMailRequestPacket packet)
        {
            // Removal is by reference from both the page list and the shared list, and the count
            // drops by one for each call.
            m_listItemInfo.Remove(packet);
            _listRequestPacket.Remove(packet);
            CMailMgr._instance.m_iRequestCount--;
        }
    }
}
