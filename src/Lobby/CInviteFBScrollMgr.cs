/*
 * Drives a recycled six-column list of Facebook friends to invite, each with a selection toggle.
 * When the player is logged in with Facebook, Awake requests the invite list, and the completion
 * callback runs refreshData, which appends new ids to m_listData and redraws. Rows map to entries
 * row*6 through row*6+5, and each entry's picture is requested once and arrives through
 * onCallBackPicDownload. Toggle choices are stored on the data entries, not on the reused toggles,
 * so they survive scrolling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using Event;
using Player;
using UITools;
using Common;

namespace Lobby
{
    /// <summary>
    /// 綁在scrollView的Content上/IUIScrollSetup於UIScrollOptimize中的OnPostSetupItems()實作
    /// </summary>
    [RequireComponent(typeof(UIScrollOptimize))]
    public class CInviteFBScrollMgr : MonoBehaviour, IUIScrollSetup
    {
        private UIScrollOptimize m_scrollOptimize;
        private RectTransform m_rectTransform;

        /// <summary>
        /// Per-entry display state: a default head until a download replaces it, a flag that limits
        /// downloads to one request, and the invite selection.
        /// </summary>
        public class CFBInviteItemInfo
        {
            public Friend.CFriendInfo m_friendInfo;
            public Sprite m_spriteHead;//FB大頭照
            public bool m_bRequestFbHead;
            public bool m_bSelected;
            public CFBInviteItemInfo(Friend.CFriendInfo info)
            {
                m_friendInfo = new Friend.CFriendInfo(info);
                m_spriteHead = CLobbyPlayerInfoSocialMgr._spriteDefaultHead;
            }
        }
        /// <summary>
        /// Entries are kept in arrival order and are never sorted or removed in this class; entry n
        /// appears in row n/6, slot n%6.
        /// </summary>
        public List<CFBInviteItemInfo> m_listData = new List<CFBInviteItemInfo>();//資料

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

        private void Awake()
        {
            _scrollOptimize.onUpdateItem.AddListener(OnupdateItem);
            Utility.FbFriendManager.getInstance().AddDelegateFriendPictureData(onCallBackPicDownload);

            //取得FBITEM
            if (CGameMgr._instacne._playerMgr._bFacebookLogin)
            {
                // Subscribed before the read starts so that its completion reaches refreshData.
                Utility.FbFriendManager.getInstance().AddDelegateReadFriendListEnd(onCallBackReadFriendEnd);
                Utility.FbFriendManager.getInstance().ReadFbInviteFriendList(999);
            }
        }

        private void OnDestroy()
        {
            // Removes both subscriptions so the manager no longer calls into this destroyed
            // object.
            Utility.FbFriendManager.getInstance().removeDelegateReadFriendListEnd(onCallBackReadFriendEnd);
            Utility.FbFriendManager.getInstance().removeDelegateFriendPictureData(onCallBackPicDownload);
            Utility.FbFriendManager.getInstance().ClearFbInviteFriendList(true);
        }

        /// <summary>
        /// Unlike the friend list, this does not refresh data; rows are wired and drawn against
        /// whatever m_listData already holds.
        /// </summary>
        public void OnPostSetupItems()
        {
            foreach (RectTransform tran in _scrollOptimize.m_listItem)
            {
                int iIdx;
                if (int.TryParse(tran.gameObject.name, out iIdx))
                {
                    CInviteGroupItem friendGroupItem = tran.GetComponent<CInviteGroupItem>();
                    friendGroupItem.m_iCurrentBarIdx = iIdx;
                    //添加按鍵事件
                    for (int i = 0, max = friendGroupItem.m_aryItem.Length; i < max; i++)
                    {
                        // The loop-local copy gives each toggle listener its own slot; the
                        // listener looks up the entry by the slot's m_sID when the event fires.
                        CInviteFBItem friendItem = friendGroupItem.m_aryItem[i];
                        // The slot index is row*6+slot; for example, row 2 slot 3 is index 15.
                        friendItem.m_iCurrentItemIdx = (iIdx * max) + i;
                        friendGroupItem.m_aryItem[i].m_toggleGift.onValueChanged.AddListener((bool b) => { onToggleValueChanged(b, friendItem); });
                    }
                    OnupdateItem(iIdx, friendGroupItem.gameObject);
                }
            }
        }

        //調整item狀態
        public void OnupdateItem(int iBarIdx, GameObject obj)
        {
            CInviteGroupItem barItem = obj.GetComponent<CInviteGroupItem>();
            barItem.m_iCurrentBarIdx = iBarIdx;
            int iMaxCount = barItem.m_aryItem.Length;
            // Out-of-range rows are hidden, but their slot indices are still updated to match the
            // row index.
            if (iBarIdx < 0 || iBarIdx >= getMaxShowBarItem())
            {
                obj.SetActive(false);
                for (int i = 0; i < iMaxCount; i++)
                {
                    barItem.m_aryItem[i].m_iCurrentItemIdx = (iBarIdx * iMaxCount) + i;
                }
                return;
            }
            obj.SetActive(true);
            for (int i = 0; i < iMaxCount; i++)
            {
                int iDataIdx = iBarIdx * iMaxCount + i;
                barItem.m_aryItem[i].m_iCurrentItemIdx = iDataIdx;
                if (iDataIdx >= m_listData.Count)
                {
                    barItem.m_aryItem[i].gameObject.SetActive(false);
                    continue;
                }
                barItem.m_aryItem[i].gameObject.SetActive(true);
                // facebook
                if (!m_listData[iDataIdx].m_bRequestFbHead)
                {
                    m_listData[iDataIdx].m_bRequestFbHead = true;
                    Utility.FbFriendManager.getInstance().GetFbSprite(m_listData[iDataIdx].m_friendInfo._sID);
                }
                // m_sID is set before isOn because assigning isOn can fire onValueChanged, and
                // onToggleValueChanged finds the entry through m_sID.
                barItem.m_aryItem[i].m_sID = m_listData[iDataIdx].m_friendInfo._sID;
                barItem.m_aryItem[i].m_imageHead.sprite = m_listData[iDataIdx].m_spriteHead;
                // Restoring the stored selection plays no click sound, because if the event fires,
                // the value already equals m_bSelected.
                barItem.m_aryItem[i].m_toggleGift.isOn =  m_listData[iDataIdx].m_bSelected;

                CTextCalculator.setShowTextLimit(m_listData[iDataIdx].m_friendInfo._sNickName, barItem.m_aryItem[i].m_textNickName);
            }
        }

        private void updateContentSize()
        {
            Vector2 newSize = _rectTransform.sizeDelta;
            newSize.y = _scrollOptimize._fItemSize * getMaxShowBarItem();
            _rectTransform.sizeDelta = newSize;
        }

        private int getMaxShowBarItem()
        {
            // This is the count divided by 6 and rounded up, where 6 is the slot count of
            // CInviteGroupItem; 13 entries give 2 full rows plus one, so 3.
            int iItemCount = m_listData.Count / 6;
            if (m_listData.Count % 6 != 0)
            {
                iItemCount++;
            }
            return iItemCount;
        }

        private void onCallBackReadFriendEnd(bool _bStatus, string sMessage)
        {
            refreshData();
        }

        //更新FB大頭照
        private void onCallBackPicDownload(Utility.FbFriendManager.EFbDataType _eFbDataType, 
                                           string _sId, string _sName, Sprite _Sprite, string sMessage)
        {
            // Matches on friend id; a match gets both the downloaded name and the sprite, and the
            // rows are redrawn whether or not anything matched.
            int iIndex = m_listData.FindIndex((CFBInviteItemInfo a) =>
            {
                return a.m_friendInfo._sID.Equals(_sId);
            });
            if (iIndex >= 0)
            {
                m_listData[iIndex].m_friendInfo._sNickName = _sName;
                m_listData[iIndex].m_spriteHead = _Sprite;
            }
            refreshDraw();
        }

        public void onToggleValueChanged(bool bSelect, CInviteFBItem item)
        {
            int iIndex = m_listData.FindIndex((CFBInviteItemInfo a) =>
            {
                return a.m_friendInfo._sID.Equals(item.m_sID);
            });
            if (-1 == iIndex)
            {
                return;
            }

            // The sound plays only on a real change, so redraws that reapply the same value stay
            // silent.
            if(bSelect != m_listData[iIndex].m_bSelected)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            }
            m_listData[iIndex].m_bSelected = bSelect;
        }

        //更新資料
        public void refreshData()
        {
            // Without a Facebook login, the list is left as it is and nothing is redrawn.
            if (!CGameMgr._instacne._playerMgr._bFacebookLogin)
            {
                return;
            }
            //Scroll List
            int iMaxCount = Utility.FbFriendManager.getInstance().GetInviteFriendIdCount();
            for (int i = 0; i < iMaxCount;i++)
            {
                int iListIdx = m_listData.FindIndex((CFBInviteItemInfo a) =>
                {
                    // Looks up the manager's i-th invite id; ids already present are skipped, so
                    // repeated reads only append new friends.
                    return a.m_friendInfo._sID.Equals(Utility.FbFriendManager.getInstance().GetInviteFriendId(i));
                });
                if (iListIdx != -1)
                {//已存在
                    continue;
                }
                else
                {//不存在，新建
                    // New entries start from an empty friend info that is given only the id and
                    // the manager's name for it.
                    CFBInviteItemInfo itemInfo = new CFBInviteItemInfo(new Friend.CFriendInfo());
                    itemInfo.m_friendInfo._sID = Utility.FbFriendManager.getInstance().GetInviteFriendId(i);
                    itemInfo.m_friendInfo._sNickName = Utility.FbFriendManager.getInstance().GetFbName(itemInfo.m_friendInfo._sID);
                    m_listData.Add(itemInfo);
                }
            }
            refreshDraw();
        }

        //更新顯示畫面
        public void refreshDraw()
        {
            // Content height is the item size times the row count; each row is then redrawn at its
            // stored row index.
            updateContentSize();
            foreach (RectTransform tran in _scrollOptimize.m_listItem)
            {
                CInviteGroupItem friendGroupItem = tran.GetComponent<CInviteGroupItem>();
                OnupdateItem(friendGroupItem.m_iCurrentBarIdx, friendGroupItem.gameObject);
            }
        }
    }
}
