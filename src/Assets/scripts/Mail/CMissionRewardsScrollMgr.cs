/*
 * Shows the reward mails from the player's mail data in a recycled scroll list, twenty per page,
 * and sends claims for them. CMissionRewardsScrollMgr copies one page of the shared reward packet
 * list into m_listItemInfo. The scroll optimizer calls OnupdateItem to bind each reused
 * CMissionRewardItem row to a page-local index, while the row keeps its absolute index into the
 * full list. Claiming one row or the whole page removes the packets from both lists, shows them in
 * the reward box through a wait list, lowers the mail manager's reward count and sends the mail
 * numbers to the server. Sender heads are cached on the packets and in m_listData, which the
 * picture download callback fills before it redraws the page.
 */
using Friend;
using System.Collections.Generic;
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility;

namespace Mail
{
    /// <summary>
    /// One row of the list: message text with a masked scrolling label, deadline, sender head
    /// button, claim button and up to three reward slots built in Awake.
    /// </summary>
    public class CMissionRewardItem : MonoBehaviour
    {
        /// <summary>
        /// Sender id of the packet last bound to this row; the head button opens that player's data
        /// with it.
        /// </summary>
        [HideInInspector]
        public string m_sID;

        [SerializeField]
        private Sprite[] m_SprRewardGroup;

        public Button m_btnGetReward;
        /// <summary>
        /// Absolute index of the bound packet in the full reward list, which is the page base plus
        /// the local index; it is set even while the row is hidden, so page switches can shift it.
        /// </summary>
        public int m_iCurrentItemNo;
        /// <summary>
        /// Set to -1 while the row has no packet and to 0 while it shows one.
        /// </summary>
        public int m_iTagNo;
        public Text m_text;

        public Text m_tDeadLine;
        public Button m_btnHead;

        [SerializeField]
        private CTrophyRewardItem m_pRewardItem;

        /// <summary>
        /// Next free reward slot while setReward fills them.
        /// </summary>
        private int m_iRewardCount = 0;
        private static int REWARD_COUNT;

        [SerializeField]
        private Transform m_Reward;

        [SerializeField]
        private UIScrolledTextMgr m_UIScrollMsg;

        public RectTransform m_rectText;

        [SerializeField]
        private RectMask2D m_Mask;

        /// <summary>
        /// Records whether the text mask is on, so UpdateTick switches it only when the label
        /// crosses the limits.
        /// </summary>
        private bool bMaskSet = true;

        /// <summary>
        /// The serialized entries are replaced by fresh copies of m_pRewardItem in
        /// CreateRewardItem.
        /// </summary>
        [SerializeField]
        private CTrophyRewardItem[] m_aryReward = new CTrophyRewardItem[3];

        //------------------------------
        private void Awake()
        {
            // The Reward child must be found before CreateRewardItem parents the slots to it; this
            // lookup replaces any serialized value.
            m_Reward = transform.Find("Reward");
            CreateRewardItem();
        }
        //------------------------------
        public void SetText( string _sMsg )
        {
            m_text.text = _sMsg;
            // The scroll text manager is refreshed with the same message; OnupdateItem later
            // compares the label against the message to set m_bOpenFrame.
            m_UIScrollMsg.Refresh(0,_sMsg);
        }
        //------------------------------
        public void UpdateTick()
        {
            // Turns the mask back on only once the label's world y is back inside the band between
            // -5.9 and 3.
            if (!bMaskSet)
            {
                if (m_text.transform.position.y < 3)
                {
                    if (m_text.transform.position.y > -5.9f)
                    {
                        m_Mask.enabled = true;
                        bMaskSet = true;
                    }
                }
            }

            // Above 3 (while the mask is on) or below -5.9 (in any state) the mask is turned off.
            if ((bMaskSet && (m_text.transform.position.y > 3)) || (m_text.transform.position.y < -5.9f))
            {
                m_Mask.enabled = false;
                bMaskSet = false;
            }

        }


        //------------------------------
        public void setReward(int _iMoney,int _iDiamond,int _iLottery)
        {
            // Slots are hidden first and then filled in the order money, diamond, lottery, so
            // rewards pack to the left with no gaps; a mail with only diamonds uses slot 0.
            m_iRewardCount = 0;
            for (int i = 0; i < m_aryReward.Length; ++i)
            {
                m_aryReward[i].gameObject.SetActive( false );
            }

            if (_iMoney > 0)
            {
                m_aryReward[m_iRewardCount].setReward(m_SprRewardGroup[0], _iMoney);
                m_iRewardCount++;
            }
            if (_iDiamond > 0)
            {
                m_aryReward[m_iRewardCount].setReward(m_SprRewardGroup[1], _iDiamond);
                m_iRewardCount++;
            }
            if (_iLottery > 0)
            {
                // The lottery amount uses the fourth sprite of m_SprRewardGroup and the next free
                // slot.
                m_aryReward[m_iRewardCount].setReward(m_SprRewardGroup[3], _iLottery);
            }
            
        }
        //------------------------------
        private void CreateRewardItem()
        {
            // One slot per array element, parented to Reward and spaced 162 units apart on x;
            // scale is reset because SetParent keeps the world transform by default.
            for (int i = 0; i < m_aryReward.Length; ++i)
            {
                m_aryReward[i] = Object.Instantiate<CTrophyRewardItem>(m_pRewardItem).GetComponent<CTrophyRewardItem>();
                Transform tObjInst = m_aryReward[i].transform;
                tObjInst.SetParent(m_Reward);
                tObjInst.localPosition = new Vector3(162 * i,0, 0);
                tObjInst.localScale = new Vector3(1, 1, 1);
            }
        }
        //------------------------------
    }

    /// <summary>
    /// Sender head record cached on a packet; m_sID stays empty until a picture download reports
    /// this sender's picture id.
    /// </summary>
    public class CRewardItemInfo
    {
        public string m_sID = string.Empty;
        public CFriendInfo m_friendInfo;
        public Sprite m_spriteHead;
        public CRewardItemInfo(CFriendInfo info)
        {
            // Wraps a new CFriendInfo built from the given one.
            m_friendInfo = new CFriendInfo(info);
        }
    }

    /// <summary>
    /// The required UIScrollOptimize supplies the reused row objects, their item height and the
    /// onUpdateItem event.
    /// </summary>
    [RequireComponent(typeof(UIScrollOptimize))]
    public class CMissionRewardsScrollMgr : MonoBehaviour, IUIScrollSetup, IMailView
    {
        private UIScrollOptimize m_scrollOptimize;
        private RectTransform m_rectTransform;

        [SerializeField]
        private ScrollRect m_ScrollRect;

        /// <summary>
        /// Zero-based current page; Show takes the one-based page number.
        /// </summary>
        private int m_iPageIndex;
        /// <summary>
        /// Number of pages the last Show moved; SetDataRange uses it to shift row numbers.
        /// </summary>
        private int m_iPageDifferent;
        //---------------------------------------------------------
        private System.Collections.Generic.List<CMailRewardPacket> m_listRewardPacket;
        //---------------------------------------------------------
        private static int PAGE_MAILCOUNT;
        //---------------------------------------------------------

        public System.Collections.Generic.List<CMailRewardPacket> m_listItemInfo = new List<CMailRewardPacket>();
        /// <summary>
        /// Packets that were claimed but not yet shown in the reward box; ShowReward empties it.
        /// </summary>
        private List<CMailRewardPacket> m_listWaitRevPacket = new List<CMailRewardPacket>();

        /// <summary>
        /// Rows wired up in OnPostSetupItems; SetDataRange rebinds each of them.
        /// </summary>
        private List<CMissionRewardItem> m_ListMissionRewardItem = new List<CMissionRewardItem>();
        /// <summary>
        /// Direction of the last page change; SetDataRange resets it to NOCHANGE after use.
        /// </summary>
        private EPAGE m_ePage = EPAGE.NOCHANGE;
        /// <summary>
        /// Head records waiting for or holding a downloaded picture, searched by the download
        /// callback and getListDataFBSprite.
        /// </summary>
        public System.Collections.Generic.List<CRewardItemInfo> m_listData = new System.Collections.Generic.List<CRewardItemInfo>();

        [SerializeField]
        private Sprite m_SprCS;
        [SerializeField]
        private Sprite m_SprSYS;
        [SerializeField]
        private Sprite m_SprTOP;
        [SerializeField]
        private Sprite m_SprLIKE;

        /// <summary>
        /// Button transform from the last ShowReward, used as the anchor of the wash animation in
        /// OnGetReply.
        /// </summary>
        private Transform m_tBtn;

        //---------------------------------------------------------
        private UIScrollOptimize _scrollOptimize
        {
            // Fetched from this object on first use and then cached.
            get
            {
                if (m_scrollOptimize == null)
                {
                    m_scrollOptimize = GetComponent<UIScrollOptimize>();
                }
                return m_scrollOptimize;
            }
        }
        //---------------------------------------------------------
        private RectTransform _rectTransform
        {
            get
            {
                if (m_rectTransform == null)
                {
                    m_rectTransform = gameObject.GetComponent<RectTransform>();
                }
                return m_rectTransform;
            }
        }
        //---------------------------------------------------------------------
        public void setRectEnable()
        {
            // Falls back to the parent's ScrollRect when none was assigned; it is enabled only if
            // one is found.
            if (null == m_ScrollRect)
            {
                m_ScrollRect = transform.parent.GetComponent<ScrollRect>();
            }

            if (null != m_ScrollRect)
            {
                m_ScrollRect.enabled = true;
            }
        }
        //---------------------------------------------------------------------
        public void Open()
        {
            gameObject.SetActive(true);
        }
        
        //---------------------------------------------------------------------
        public void AllReceive(Transform _tBtn)
        {
            // Checks the whole reward list, but getAllReward claims only the current page.
            int agreeCount = m_listRewardPacket.Count;
            if (agreeCount > 0)
            {
                // getAllReward fills the wait list that ShowReward then totals and clears, so this
                // order is required.
                getAllReward();
                ShowReward(_tBtn);
            }
        }
        //-------------------------------------------------------------------
        public void Show(int iPage)
        {

            // Compares the one-based target with the current one-based page to record direction
            // and distance; going from page 1 to page 3 gives NEXT with a difference of 2.
            if (m_iPageIndex + 1 == (int)iPage)
            {
                m_ePage = EPAGE.NOCHANGE;
                m_iPageDifferent = 0;
            }
            else if (m_iPageIndex + 1 > (int)iPage)
            {
                m_ePage = EPAGE.LAST;
                m_iPageDifferent = (m_iPageIndex + 1) - (int)iPage;

            }
            else if (m_iPageIndex + 1 < (int)iPage)
            {
                m_ePage = EPAGE.NEXT;
                m_iPageDifferent = (int)iPage - (m_iPageIndex + 1);
            }
            // Stored zero-based before the range is rebuilt.
            m_iPageIndex = iPage;
            m_iPageIndex--;
            SetDataRange(m_iPageIndex);
        }
        //-------------------------------------------------------------------
        private void SetDataRange(int iPageIndex)
        {
            // Rebuilds the page slice from the shared list and reloads m_listRewardPacket, so
            // claims and newly arrived data are seen.
            m_listItemInfo.Clear();
            //Set data range
            m_listRewardPacket = CGameMgr._instacne._playerMgr.MailData.m_listRewardPacket;
            // Twenty packets per page: page index 2 copies items 40 to 59, or fewer when the list
            // ends earlier.
            for (int i = iPageIndex * 20; i < iPageIndex * 20 + 20; ++i)
            {
                if (i >= m_listRewardPacket.Count)
                {
                    break;
                }
                else
                {
                    m_listItemInfo.Add(m_listRewardPacket[i]);
                }
            }
            // Each row still holds its absolute number from the old page; iDifferent moves it by
            // whole pages so the row lands at the same local slot on the new page.
            int iDifferent = 0;
            if (m_ePage == EPAGE.LAST)
            {
                iDifferent = -20 * m_iPageDifferent;
            }
            else if (m_ePage == EPAGE.NEXT)
            {
                iDifferent = 20 * m_iPageDifferent;
            }
            int i11_ListIndex = 0;
            foreach (CMissionRewardItem item in m_ListMissionRewardItem)
            {
                // Example: a row at local slot 5 on page index 0 holds number 5; moving to page
                // index 2 adds 40 and subtracts 40, which gives local index 5 again.
                i11_ListIndex = item.m_iCurrentItemNo + iDifferent - iPageIndex * 20;
                OnupdateItem(i11_ListIndex, item.gameObject);
            }
            m_ePage = EPAGE.NOCHANGE;
            updateContentSize();
        }
        //-------------------------------------------------------------------


        private void onClickMissionBtn(CMissionRewardItem item, Button _btn)
        {
            // After claims, hidden rows can keep a number past the end of the list; such clicks
            // are ignored.
            if (item.m_iCurrentItemNo >= m_listRewardPacket.Count) { return; }

            int iItemNo = item.m_iCurrentItemNo;

            Transform _tReceiveBtn = _btn.transform;
            getReward(iItemNo, false, _tReceiveBtn);

        }
        //----------------------------------------------------------
        private void onClickHead(CMissionRewardItem item)
        {
            Lobby.COtherPlayerData.Show(item.m_sID);
        }
        //----------------------------------------------------------
        private void Update()
        {
            // Each row checks its text position every frame to toggle its mask.
            for (int i = 0; i < m_ListMissionRewardItem.Count; ++i)
            {
                m_ListMissionRewardItem[i].UpdateTick();
            }
        }

        //----------------------------------------------------------
        public void OnPostSetupItems()
        {
            // Registers for picture downloads so rows can swap in heads when they arrive;
            // OnDestroy removes this registration.
            FbFriendManager.getInstance().AddDelegateFriendPictureData(onCallBackPicDownload);
            UIScrollOptimize scrollOptimize = this.GetComponent<UIScrollOptimize>();
            // The optimizer calls OnupdateItem with a page-local index whenever it recycles a row.
            scrollOptimize.onUpdateItem.AddListener(OnupdateItem);

            //-------------
            Show(1);
            // Show(1) runs before any row is registered, so here it only fills the first page
            // slice.
            int iLIndex;
            foreach (RectTransform item in _scrollOptimize.m_listItem)
            {
                // Only row objects named by an integer are bound; the name gives the row's
                // starting index.
                if (int.TryParse(item.gameObject.name, out iLIndex))
                {
                    OnupdateItem(iLIndex, item.gameObject);

                    CMissionRewardItem missionItem = item.GetComponent<CMissionRewardItem>();
                    // Overwrites the number that OnupdateItem set, which is the same value on page
                    // 0.
                    missionItem.m_iCurrentItemNo = iLIndex;
                    // The lambdas capture missionItem per row, so each button claims or opens its
                    // own row.
                    missionItem.m_btnGetReward.onClick.AddListener(() => { onClickMissionBtn(missionItem, missionItem.m_btnGetReward); });
                    missionItem.m_btnHead.onClick.AddListener(() => { onClickHead(missionItem); });
                    m_ListMissionRewardItem.Add(missionItem);
                }
            }
            updateContentSize();
        }

        //----------------------------------------------------------
        public void OnupdateItem(int iItemIdx, GameObject obj)
        {
            CMissionRewardItem missionItem = obj.GetComponent<CMissionRewardItem>();

            // Out-of-range indexes hide the row but still store its absolute number, so the next
            // page change can shift it.
            if (iItemIdx >= m_listItemInfo.Count || iItemIdx < 0)
            {
                obj.SetActive(false);
                missionItem.m_iCurrentItemNo = iItemIdx + m_iPageIndex * 20;
                missionItem.m_iTagNo = -1;
            }
            else
            {
                obj.SetActive(true);

                //---------------------------------------
                CMailRewardPacket packet = m_listItemInfo[iItemIdx];
                int iMoney = 0;
                int iDiamond = 0;
                int iLottery = 0;
                // Only the first m_MailCount contents are read; types other than 1, 2 and 4 are
                // ignored, and a repeated type keeps its last value.
                for (int i = 0; i < packet.m_MailCount; ++i)
                {
                    switch (packet.m_listMailContents[i].m_bytetemType)
                    {
                        case 1:
                            iMoney = (int)packet.m_listMailContents[i].m_iValue;
                            break;
                        case 2:
                            iDiamond = (int)packet.m_listMailContents[i].m_iValue;
                            break;
                        case 4:
                            iLottery = (int)packet.m_listMailContents[i].m_iValue;
                            break;
                    }
                }
                missionItem.setReward(iMoney, iDiamond, iLottery);
                string strMsg = CMessageLibrary.GetSystemMsg((int)packet.m_iMsgNum, packet.m_sParam ,true);
                missionItem.m_iCurrentItemNo = iItemIdx + m_iPageIndex * 20;
                missionItem.SetText(strMsg);
                // m_bOpenFrame is true only when the label no longer equals the full message after
                // SetText and the scroll manager's refresh.
                packet.m_bOpenFrame = !(strMsg.Equals(missionItem.m_text.text));

                missionItem.m_tDeadLine.text = packet.m_sDate;
                missionItem.m_iTagNo = 0;

                missionItem.m_sID = packet.m_sID;
                // The button's name marks the case: message number 40001, a message whose label
                // differs from it, or a plain claim.
                if (packet.m_iMsgNum == 40001)
                {

                    missionItem.m_btnGetReward.name = "btnGetRewardSYS";
                }
                else if (packet.m_bOpenFrame)
                {
                    missionItem.m_btnGetReward.name = "btnGetRewardOpenFrame";
                }
                else
                {
                    missionItem.m_btnGetReward.name = "btnGetReward";
                }
                // Head clicks are allowed only for player senders; the fixed ids SYS, CS, TOP and
                // LIKE get their own sprite and a disabled button.
                missionItem.m_btnHead.enabled = false; 
                if ("SYS" == packet.m_sID)
                {
                    missionItem.m_btnHead.image.sprite = m_SprSYS;
                }
                else if ("CS" == packet.m_sID)
                {
                    missionItem.m_btnHead.image.sprite = m_SprCS;
                }
                else if ("TOP" == packet.m_sID)
                {
                    missionItem.m_btnHead.image.sprite = m_SprTOP;
                }
                else if( "LIKE" == packet.m_sID)
                {
                    missionItem.m_btnHead.image.sprite = m_SprLIKE;
                }
                else
                {
                    missionItem.m_btnHead.image.sprite = CPublicUseResource.getDefaultHead();
                    missionItem.m_btnHead.enabled = true;
                }

                // The cached record is read from the full list by absolute number, so it survives
                // page changes and row reuse.
                CRewardItemInfo info = m_listRewardPacket[missionItem.m_iCurrentItemNo].m_Info;
                if (info == null)
                {
                    // A record is built only once per packet, and only for a non-empty player
                    // sender id.
                    if ("SYS" != packet.m_sID && "CS" != packet.m_sID && "TOP" != packet.m_sID && "LIKE" != packet.m_sID)
                    {
                        if (string.Empty != packet.m_sID)
                        {
                            if (string.Empty != packet.m_sID)
                            {
                                CFriendInfo friendInfo = new CFriendInfo();
                                // Known friends supply their full info; other senders get a bare
                                // record with only the packet's account and id.
                                if (CFriendsMgr.getFriendList().ContainsKey(packet.m_sID))
                                {
                                    friendInfo = CFriendsMgr.getFriendList()[packet.m_sID];
                                }
                                else
                                {
                                    friendInfo.m_account._sAccount = packet.m_sAccount;
                                    friendInfo._sID = packet.m_sID;
                                }
                                info = new CRewardItemInfo(friendInfo);
                                // A sprite already downloaded for this picture id is reused;
                                // otherwise the default head is shown and the record is queued in
                                // m_listData.
                                info.m_spriteHead = getListDataFBSprite(info.m_friendInfo.m_account._sPictureID);
                                m_listRewardPacket[missionItem.m_iCurrentItemNo].m_Info = info;
                                if (null == info.m_spriteHead)
                                {
                                    info.m_spriteHead = CPublicUseResource.getDefaultHead();
                                    m_listData.Add(info);
                                    // Only senders who logged in through Facebook start a head
                                    // download; the result arrives in onCallBackPicDownload.
                                    if (info.m_friendInfo.m_account._bFacebookLogin)
                                    {
                                        m_listData.Add(info);
                                        info.m_friendInfo.getHeadDownload();
                                    }

                                }
                                missionItem.m_btnHead.image.sprite = info.m_spriteHead;
                            }
                        }
                    }
                }
                else
                {
                    // For a cached record the sprite is looked up again each time, since the
                    // download may have finished after the record was cached.
                    missionItem.m_btnHead.image.sprite = getListDataFBSprite(info.m_friendInfo.m_account._sPictureID);
                    if (null == missionItem.m_btnHead.image.sprite)
                    {
                        missionItem.m_btnHead.image.sprite = CPublicUseResource.getDefaultHead();
                    }
                }
            }
        }
        //----------------------------------------------------------
        private void onCallBackPicDownload(FbFriendManager.EFbDataType _eFbDataType, string _sId, string _sName, Sprite _Sprite, string sMessage)
        {
            // Matches records by picture id, stores the sprite, sets m_sID to that id so
            // getListDataFBSprite can find it, then redraws the current page; only the first
            // matching record is updated.
            int iSpriteIndex = m_listData.FindIndex(a => { return a.m_friendInfo.m_account._sPictureID.Equals(_sId); });
            if (iSpriteIndex >= 0)
            {
                m_listData[iSpriteIndex].m_spriteHead = _Sprite;
                m_listData[iSpriteIndex].m_sID = _sId;

                SetDataRange(m_iPageIndex);
            }
        }

        //----------------------------------------------------------
        private Sprite getListDataFBSprite(string _sID)
        {
            Sprite _sprite = null;
            // m_sID is filled in by the download callback, so a lookup by picture id succeeds once
            // that picture has arrived.
            int iSpriteIndex = m_listData.FindIndex(a => a.m_sID.Equals(_sID));
            if (iSpriteIndex >= 0)
                _sprite = m_listData[iSpriteIndex].m_spriteHead;
            return _sprite;
        }
        //----------------------------------------------------------
        private void updateContentSize()
        {
            // Content height is the row height times the rows on this page; 12 rows of height 100
            // give 1200.
            Vector2 size = _rectTransform.sizeDelta;
            size.y = _scrollOptimize._fItemSize * this.getMaxShowBarItem();
            _rectTransform.sizeDelta = size;
        }
        //----------------------------------------------------------
        private int getMaxShowBarItem()
        {
            return m_listItemInfo.Count;
        }
        //----------------------------------------------------------
        public void OnGetReply(UnityEngine.Events.UnityAction _OnGetReplyOver)
        {
            // The callback runs when the wash animation, anchored at the last claimed button,
            // finishes.
            m_OnGetReplyOver = _OnGetReplyOver;
            CUIRewardBox.showJustWashAni( WashCallback, m_tBtn );
            
        }
        private void WashCallback()
        {
            if (m_OnGetReplyOver != null)
                m_OnGetReplyOver();
        }
        //----------------------------------------------------------
        private void getReward(int _iCurrentItemNo, bool _bGetAll = false, Transform _tBtn = null)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            // _iCurrentItemNo is absolute: it indexes the full list directly, and minus the page
            // base it indexes the page slice; number 45 on page index 2 removes page item 5.
            CMailRewardPacket packet = m_listRewardPacket[_iCurrentItemNo];
			m_listItemInfo.RemoveAt(_iCurrentItemNo - m_iPageIndex * 20);
			m_listRewardPacket.RemoveAt(_iCurrentItemNo);
			// With _bGetAll false, the ShowReward overload below removes this packet again as the
			// last wait-list entry.
			m_listWaitRevPacket.Add(packet);
			if (!_bGetAll)
            {
                ShowReward(packet, _tBtn);
            }
			// The shared unread reward count drops by one per claim.
			CMailMgr._instance.m_iRewardCount--;

			// Only the packet's mail number is sent to claim it.
			byte[] ary_byteMailNum = CByteArray.ToBytes((long)packet.m_longMailNum);

			SendBt(ary_byteMailNum);
        }

        //----------------------------------------------------------
        private void getAllReward()
        {
            // Starts empty and grows by one encoded mail number per claimed packet, so one message
            // claims the whole page.
            byte[] ary_byteMailNum = new byte[0];
            //----------------------------
            for (int i = m_listItemInfo.Count - 1; i >= 0; --i)
            {
                // The loop runs backwards so removing a packet does not shift indexes still to be
                // visited; packets with message number 40001 are kept.
                if (m_listItemInfo[i].m_iMsgNum != 40001)
                {
                    m_listRewardPacket.RemoveAt(m_iPageIndex * 20 + i);
                }
            }
            //-----------------------------------------------
            uint iRewardCount = 0;
            // The page slice still holds every packet, so this second pass collects the same
            // non-40001 packets for the wait list and the message.
            foreach (CMailRewardPacket packet in m_listItemInfo)
            {
                if (packet.m_iMsgNum != 40001)
                {
                    m_listWaitRevPacket.Add(packet);
                    byte[] temp_ary = CByteArray.ToBytes((long)packet.m_longMailNum);
                    ary_byteMailNum = CByteArray.Append(ary_byteMailNum, temp_ary);
                    ++iRewardCount;
                }
            }
            // The page view is emptied, including the kept 40001 packets, which stay in the full
            // list.
            m_listItemInfo.Clear();
            //-----------------------------------------------
            CMailMgr._instance.m_iRewardCount -= iRewardCount;

            SendBt(ary_byteMailNum);
        }
        //----------------------------------------------------------
        private void SendBt(byte[] _aryByteMailNum)
        {
            // Two fixed header bytes come before the mail numbers.
            byte[] ary = new byte[2] { 252, 5 };
            ary = CByteArray.Append(ary, _aryByteMailNum);
            bool result = XMain.m_instance.m_mainController.mainService.Send(ary);
        }
        //----------------------------------------------------------
        private void ShowReward(CMailRewardPacket packet, Transform _tBtn)
        {
            // Adds each content entry to the reward box separately, then pops this packet from the
            // end of the wait list where getReward put it.
            CMailContents item = null;
            for (int i = 0; i < packet.m_MailCount; ++i)
            {
                item = packet.m_listMailContents[i];

                CUIRewardBox.addItem((int)item.m_bytetemType, item.m_iValue);
            }

            m_listWaitRevPacket.RemoveAt(m_listWaitRevPacket.Count-1);
            m_tBtn = _tBtn;
        }
        //----------------------------------------------------------
        private void ShowReward(Transform _tBtn)
        {
            // Totals the wait list by type so the reward box gets one entry per type; two packets
            // with 100 and 50 money give one money entry of 150.
            uint iMoneyTotal = 0;
            uint iDiamondTotal = 0;
            uint iTicketTotal = 0;
            CMailContents item = null;
            for (int a = 0; a < m_listWaitRevPacket.Count; ++a)
            {
                for (int i = 0; i < m_listWaitRevPacket[a].m_MailCount; ++i)
                {
                    item = m_listWaitRevPacket[a].m_listMailContents[i];
                    if (item.m_bytetemType == 1)
                    {
                        iMoneyTotal += item.m_iValue;
                    }
                    else if (item.m_bytetemType == 2)
                    {
                        iDiamondTotal += item.m_iValue;
                    }
                    else if (item.m_bytetemType == 4)
                    {
                        iTicketTotal += item.m_iValue;
                    }
                }
            }
            if (iMoneyTotal > 0)
            {
                CUIRewardBox.addItem((int)1, iMoneyTotal);
            }
            if (iDiamondTotal > 0)
            {
                CUIRewardBox.addItem((int)2, iDiamondTotal);
            }
            if (iTicketTotal > 0)
            {
                CUIRewardBox.addItem((int)4, iTicketTotal);
            }
            // Stores the button as the animation anchor and empties the wait list for the next
            // claim.
            m_tBtn = _tBtn;

            m_listWaitRevPacket.Clear();
        }
        //----------------------------------------------------------
        private void OnDestroy()
        {
            // Removes the callback registered in OnPostSetupItems and clears the manager's game id
            // list.
            FbFriendManager.getInstance().removeDelegateFriendPictureData(onCallBackPicDownload);
            FbFriendManager.getInstance().ClearFbGameIdList();
        }
        //----------------------------------------------------------

        private enum EPAGE
        {
            /// <summary>
            /// Page direction for SetDataRange: NEXT shifts row numbers forward, LAST shifts them
            /// back, NOCHANGE leaves them.
            /// </summary>
            NEXT = 0,
            LAST,
            NOCHANGE,
        }

        /// <summary>
        /// Set by OnGetReply and called by WashCallback.
        /// </summary>
        private UnityAction m_OnGetReplyOver;
    }
}
