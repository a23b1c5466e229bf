/*
 * Drives a recycled two-column friend list. refreshData merges the friend manager's dictionary
 * into m_listData, drops entries that are no longer in it, puts online friends first and calls
 * refreshDraw, which sizes the content and redraws each row. UIScrollOptimize calls OnupdateItem
 * whenever a row object shows a new row index; each row maps to entries row*2 and row*2+1. Head
 * pictures are requested the first time an entry is drawn and arrive through
 * onCallBackPicDownload. The slot buttons are wired once per row object and read the slot's
 * current entry when clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using Common;
using Friend;
using Player;
using UITools;
using Event;


namespace Lobby
{
    /// <summary>
    /// 綁在scrollView上
    /// </summary>
    [RequireComponent(typeof(UIScrollOptimize))]
    public class CFriendScrollMgr : MonoBehaviour, IUIScrollSetup
    {
        private UIScrollOptimize m_scrollOptimize;
        private RectTransform m_rectTransform;
        private string m_sSearchName;
        private CGenerallyDialogView m_dialogView;
        /// <summary>
        /// Sorted entries that back the rows; entry n is shown in row n/2, slot n%2, so list order
        /// is on-screen order.
        /// </summary>
        public List<CFriendItemInfo> m_listData = new List<CFriendItemInfo>();//排序用資料
        /// <summary>
        /// Display state kept for each friend across refreshes: the head stays the default sprite
        /// until a download callback replaces it, and m_bRequestFbHead limits each entry to one
        /// picture request.
        /// </summary>
        public class CFriendItemInfo
        {
            public Sprite m_spriteHead;//FB大頭照
            public CFriendInfo m_friendInfo;
            public bool m_bRequestFbHead;
            public CFriendItemInfo(CFriendInfo info)
            {
                m_friendInfo = new CFriendInfo(info);
                m_spriteHead = CLobbyPlayerInfoSocialMgr._spriteDefaultHead;
            }
        }
        private UIScrollOptimize _scrollOptimize
        {
            get
            {
                if (null == m_scrollOptimize)
                    m_scrollOptimize = GetComponent<UIScrollOptimize>();
                return m_scrollOptimize;
            }
        }
        private RectTransform _rectTransform
        {
            get
            {
                if (null == m_rectTransform)
                    m_rectTransform = gameObject.GetComponent<RectTransform>();
                return m_rectTransform;
            }
        }

        private bool m_bFirstOpened = true;
        private void Awake()
        {
            m_dialogView = GetComponentInParent<CGenerallyDialogView>();
            _scrollOptimize.onUpdateItem.AddListener(OnupdateItem);
            Utility.FbFriendManager.getInstance().AddDelegateFriendPictureData(onCallBackPicDownload);
        }

        private void onEventAfterAnimationOpen()
        {
            // Passed to startShowDialog as its callback, so scrolling is switched on only after
            // the open animation ends.
            _scrollOptimize.m_scrollRect.enabled = true;
        }

        private void OnDestroy()
        {
            // Unsubscribing here stops the picture manager from calling back into this destroyed
            // component.
            Utility.FbFriendManager.getInstance().ClearFbGameIdList();
            Utility.FbFriendManager.getInstance().removeDelegateFriendPictureData(onCallBackPicDownload);
        }

        //Fb大頭照callback
        private void onCallBackPicDownload(Utility.FbFriendManager.EFbDataType _eFbDataType,
                                            string _sId, string _sName, Sprite _Sprite, string sMessage)
        {
            // Entries are matched by picture id, not friend id; when no entry matches, the sprite
            // is dropped but the visible rows are still redrawn.
            int iIndex = m_listData.FindIndex((CFriendItemInfo a) => {
                return a.m_friendInfo.m_account._sPictureID.Equals(_sId);
            });
            if(iIndex >= 0)
            {
                m_listData[iIndex].m_spriteHead = _Sprite;
            }
            refreshDraw();
        }
    
        public void OnPostSetupItems()
        {
            refreshData();
            foreach (RectTransform tran in _scrollOptimize.m_listItem)
            {
                int iIdx;
                // Only rows whose object name parses as an integer are set up, and that integer is
                // used as the row index.
                if (int.TryParse(tran.gameObject.name, out iIdx))
                {
                    CFriendsGroupItem friendGroupItem = tran.GetComponent<CFriendsGroupItem>();
                    friendGroupItem.m_iCurrentBarIdx = iIdx;
                    //添加按鍵事件
                    for (int i = 0, max = friendGroupItem.m_aryItem.Length; i < max; i++)
                    {
                        // Copied into a loop-local variable so each listener captures its own
                        // slot; because rows are reused, the listeners act on whatever entry the
                        // slot shows when clicked.
                        CFriendsItem friendItem = friendGroupItem.m_aryItem[i];
                        friendGroupItem.m_aryItem[i].m_btnGift.onClick.AddListener(() => {
                            onClickGift(friendItem); });
                        friendGroupItem.m_aryItem[i].m_btnHead.onClick.AddListener(() => {
                            onClickFriend(friendItem); });
                    }
                    OnupdateItem(iIdx, friendGroupItem.gameObject);
                }
            }

            if (true == m_bFirstOpened)
            {
                m_bFirstOpened = false;
                m_dialogView.startShowDialog(onEventAfterAnimationOpen);
            }
        }

        //調整item狀態
        public void OnupdateItem(int iBarIdx, GameObject obj)
        {
            CFriendsGroupItem barItem = obj.GetComponent<CFriendsGroupItem>();
            int iMaxCount = barItem.m_aryItem.Length;
            barItem.m_iCurrentBarIdx = iBarIdx;
            // Rows at a negative index or past the last data row are hidden; with 5 friends
            // getMaxShowBarItem gives 3, so row index 3 is hidden.
            if (iBarIdx < 0 || iBarIdx >= getMaxShowBarItem())
            {
                obj.SetActive(false);
                return;
            }
            obj.SetActive(true);
            for (int i = 0; i < iMaxCount; i++)
            {
                // Row 2 with two slots maps to entries 4 and 5; with 5 entries, slot 1 is hidden
                // by the check below.
                int iDataIdx = iBarIdx * iMaxCount + i;
                if (iDataIdx >= m_listData.Count)
                {
                    barItem.m_aryItem[i].gameObject.SetActive(false);
                    continue;
                }
                barItem.m_aryItem[i].gameObject.SetActive(true);
                barItem.m_aryItem[i].m_friendItemInfo = m_listData[iDataIdx];
                // facebook
                if (m_listData[iDataIdx].m_friendInfo.m_account._bFacebookLogin)
                {
                    //要求下載fb照片
                    if (!m_listData[iDataIdx].m_bRequestFbHead)
                    {
                        // Setting the flag before the call keeps later redraws of this entry from
                        // requesting the picture again.
                        m_listData[iDataIdx].m_bRequestFbHead = true;
                        m_listData[iDataIdx].m_friendInfo.getHeadDownload();
                    }
                }
                barItem.m_aryItem[i].setImageHead(m_listData[iDataIdx].m_spriteHead);
                barItem.m_aryItem[i].m_btnGift.interactable = (m_listData[iDataIdx].m_friendInfo._bEnableSendGift && true);
                CTextCalculator.setShowTextLimit(m_listData[iDataIdx].m_friendInfo._sNickName, barItem.m_aryItem[i].m_textNickName);
                barItem.m_aryItem[i].setOnlineStatus(m_listData[iDataIdx].m_friendInfo._bOnline);
                barItem.m_aryItem[i].setLastOnlineTime(m_listData[iDataIdx].m_friendInfo._byteOnlineStatus);
            }
        }

        private void updateContentSize()
        {
            Vector2 newSize = _rectTransform.sizeDelta;
            // Content height is one item size per row; for example, an item size of 100 and 5
            // friends give 3 rows and a height of 300.
            newSize.y = _scrollOptimize._fItemSize * getMaxShowBarItem();
            _rectTransform.sizeDelta = newSize;
        }

        private int getMaxShowBarItem()
        {
            // This is the count divided by 2 and rounded up, where 2 is the slot count of
            // CFriendsGroupItem: 0 entries give 0 rows, 5 give 3. OnupdateItem indexes by the slot
            // array length, so this divisor must stay equal to it.
            int iItemCount = m_listData.Count / 2;
            if (m_listData.Count % 2 != 0)
                iItemCount++;
            return iItemCount;
        }

        //送出贈品
        private void onSendGiftToFriend(GameObject obj)
        {
            CFriendsItem item = obj.GetComponent<CFriendsItem>();
            // Uses the entry currently bound to the slot, so the gift goes to the friend on screen
            // at click time.
            string sFriendId = item.m_friendItemInfo.m_friendInfo._sID;
            CLobbyPlayerInfoSocialMgr.SendGiftToFriend(sFriendId);
        }

        private void onClickGift(CFriendsItem scrollItem)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            onSendGiftToFriend(scrollItem.gameObject);
        }

        public void onClickFriend(CFriendsItem scrollItem)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            COtherPlayerData.Show(scrollItem.m_friendItemInfo.m_friendInfo._sID, null);
        }

        //更新顯示畫面
        public void refreshDraw()
        {
            updateContentSize();
            // Each row is redrawn at the index it last stored, which also hides rows that fall
            // beyond a shorter list.
            foreach (RectTransform tran in _scrollOptimize.m_listItem)
            {
                CFriendsGroupItem friendGroupItem = tran.GetComponent<CFriendsGroupItem>();
                OnupdateItem(friendGroupItem.m_iCurrentBarIdx, friendGroupItem.gameObject);
            }
        }

        //更新資料
        public void refreshData()
        {
            foreach (var keyValue in CGameMgr._instacne._friendsMgr.m_dictFriendsList)
            {
                int iIndex = m_listData.FindIndex((CFriendItemInfo a) =>
                {
                    return (a.m_friendInfo._sID.Equals(keyValue.Key));
                });
                // Existing entries only get their friend info replaced, so their head sprite and
                // download flag are kept.
                if (iIndex != -1)//已存在
                {
                    m_listData[iIndex].m_friendInfo = keyValue.Value;
                    continue;
                }
                CFriendItemInfo itemInfo = new CFriendItemInfo(keyValue.Value);
                m_listData.Add(itemInfo);
            }

            //移除無效的資料
            for (int i = m_listData.Count - 1; i >= 0; i--)
            {
                // Walking backwards lets RemoveAt drop an entry without shifting the indices still
                // to be checked; any entry whose id is no longer a dictionary key is removed.
                bool isValidId = false;
                if (CGameMgr._instacne._friendsMgr.m_dictFriendsList.ContainsKey(m_listData[i].m_friendInfo._sID))
                {
                    isValidId = true;
                }
                if (!isValidId)
                {
                    m_listData.RemoveAt(i);
                }
            }

            makeSort();
            refreshDraw();
        }

        private void makeSort()
        {
            m_listData.Sort((CFriendItemInfo a, CFriendItemInfo b) =>
            {
                return CFriendInfo.ComparerFirnedInfo(a.m_friendInfo, b.m_friendInfo);
            });

            // Online entries are collected in sorted order, then each is moved to the front. This
            // places them ahead of all offline entries but reverses their order: sorted A(on),
            // B(off), C(on) becomes C, A, B.
            List<CFriendItemInfo> listOnlineData = new List<CFriendItemInfo>();
            for (int i = 0; i < m_listData.Count; i++)
            {
                if (m_listData[i].m_friendInfo._bOnline)
                {
                    listOnlineData.Add(m_listData[i]);
                }
            }

            for (int i = 0; i < listOnlineData.Count; i++)
            {
                m_listData.Remove(listOnlineData[i]);
                m_listData.Insert(0, listOnlineData[i]);
            }            
        }

        [ContextMenu("排序")]
        private void testSort()
        {
            refreshData();
        }
    }
}
