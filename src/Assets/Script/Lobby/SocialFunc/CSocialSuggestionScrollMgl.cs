/*
 * Shows suggested friends in a recycled scroll list, two per row. refreshData syncs m_listData
 * with the friends manager's suggestion dictionary: it updates known IDs, adds new ones and drops
 * those no longer suggested. It then sorts the list with online players first and redraws every
 * pooled row. OnupdateItem maps a row index to the two data entries it shows and asks once per
 * entry for a Facebook head. The download callback swaps in the sprite and redraws. Row objects
 * are named by their integer index, which OnPostSetupItems parses to wire each slot's buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UITools;
using Friend;
using Shop;
using Backpack;
using Utility;

namespace Lobby
{
    //顯示滑動的滾動條 type：建議好友
    [RequireComponent(typeof(UIScrollOptimize))]
    public class CSocialSuggestionScrollMgr : MonoBehaviour,IUIScrollSetup
    {
        private UIScrollOptimize m_scrollOptimize;
        private UIScrollOptimize _scrollOptimize
        {
            get
            {
                if(m_scrollOptimize == null)
                {
                    m_scrollOptimize = this.GetComponent<UIScrollOptimize>();
                }
                return m_scrollOptimize;
            }
        }
        private RectTransform m_rectTransform;
        private RectTransform _rectTransform
        {
            get
            {
                if (m_rectTransform == null)
                {
                    m_rectTransform = this.gameObject.GetComponent<RectTransform>();
                }
                return m_rectTransform;
            }
        }
        public class CSuggestionItemInfo
        {
            public CFriendInfo m_friendInfo;                          //好友的詳細資訊
            public Sprite m_spriteHead;                               //好友的頭像
            public bool m_bRequestFbHead;                             //是否執行取得FB頭像
            public CSuggestionItemInfo(CFriendInfo info)
            {
                this.m_friendInfo = new CFriendInfo(info);
                m_spriteHead = CLobbyPlayerInfoSocialMgr._spriteDefaultHead;   //把好友頭像清空(等待取得好友頭像)        
            }
        }
        public List<CSuggestionItemInfo> m_listData = new List<CSuggestionItemInfo>();

        private void Awake()
        {
            // The scroll component calls OnupdateItem whenever it recycles a row; the picture
            // callback is removed again in OnDestroy.
            _scrollOptimize.onUpdateItem.AddListener(OnupdateItem);
            FbFriendManager.getInstance().AddDelegateFriendPictureData(onCallBackPicDownload);
        }

        void OnEnable()
        {
            refreshData();
        }

        private void OnDestroy()
        {
            FbFriendManager.getInstance().removeDelegateFriendPictureData(onCallBackPicDownload);
        }
        #region =====實現IUIScrollSetup介面=====
        public void OnPostSetupItems()
        {
            refreshData();
            foreach (RectTransform item in _scrollOptimize.m_listItem)     //初始化好友的按鈕
            {
                int iBarIdx = 0;
                // Only rows named by an integer are wired up; any other child is skipped.
                if (Int32.TryParse(item.gameObject.name,out iBarIdx))
                {
                    CSuggestionGroupItem group = item.GetComponent<CSuggestionGroupItem>();
                    group.m_iCurrentBarIdx = iBarIdx;
                    foreach (var sugestItem in group.m_aryItem)
                    {
                        sugestItem.m_btnAddMe.onClick.AddListener(() => { onClickAddInviteFriend(sugestItem); });
                        sugestItem.m_btnHead.onClick.AddListener(() => { onClickHead(sugestItem); });
                        sugestItem.switchBtnMode(CFriendsItem.BTN_MODE.ADD_ME);
                    }
                    OnupdateItem(iBarIdx, group.gameObject);
                }
            }
        }

        private void updateContentSize()
        {
            Vector2 vSize = _rectTransform.sizeDelta;
            // Content height is the item height times the number of rows; for example, 5
            // suggestions give 3 rows.
            vSize.y = _scrollOptimize._fItemSize * getMaxShowBarItem();
            _rectTransform.sizeDelta = vSize;
        }

        public void OnupdateItem(int iBarIdx, GameObject obj)
        {      
            CSuggestionGroupItem suggestionItem = obj.GetComponent<CSuggestionGroupItem>();
            int iFriendCountInItem = suggestionItem.m_aryItem.Length;
            suggestionItem.m_iCurrentBarIdx = iBarIdx;

            //檢查IDX
            if (iBarIdx < 0 || iBarIdx >= getMaxShowBarItem())
            {
                obj.SetActive(false);
                return;
            }
            obj.SetActive(true);

            int iDataIdx;
            for (int i = 0; i < iFriendCountInItem; i++)
            {
                // For example, row 3 with two slots shows entries 6 and 7; with 7 entries, slot 7
                // is hidden.
                iDataIdx = iBarIdx * iFriendCountInItem + i;
                if (iDataIdx >= m_listData.Count)
                {
                    suggestionItem.m_aryItem[i].gameObject.SetActive(false);
                    continue;
                }
                suggestionItem.m_aryItem[i].gameObject.SetActive(true);
                CTextCalculator.setShowTextLimit(this.m_listData[iDataIdx].m_friendInfo._sNickName, suggestionItem.m_aryItem[i].m_textNickName);
                suggestionItem.m_aryItem[i].m_sID = this.m_listData[iDataIdx].m_friendInfo._sID;
                suggestionItem.m_aryItem[i].setImageHead(m_listData[iDataIdx].m_spriteHead);
                suggestionItem.m_aryItem[i].setOnlineStatus(this.m_listData[iDataIdx].m_friendInfo._bOnline);
                suggestionItem.m_aryItem[i].setLastOnlineTime(m_listData[iDataIdx].m_friendInfo._byteOnlineStatus);

                // The flag makes the head download happen once per entry, however often the row is
                // redrawn.
                if (m_listData[iDataIdx].m_friendInfo.m_account._bFacebookLogin && !m_listData[iDataIdx].m_bRequestFbHead)
                {
                    //要求fb頭像
                    m_listData[iDataIdx].m_bRequestFbHead = true;
                    m_listData[iDataIdx].m_friendInfo.getHeadDownload();
                }
            }
        }
        private int getMaxShowBarItem()
        {
            // Rounds up, since a trailing single entry still needs a row. The divisor 2 matches
            // the two slots CSuggestionGroupItem creates.
            int iTotalPlayer = m_listData.Count / 2;
            if (m_listData.Count % 2 != 0)
            {
                iTotalPlayer++;
            }
            return iTotalPlayer;
        }

        #endregion

        #region =====自已的功能=====
        //送出好友邀請
        private void onSendAddFriend(GameObject obj)
        {
            CFriendsItem go = obj.GetComponent<CFriendsItem>();
            CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.ADD_ME, go.m_sID);
        }
        private void showMsgCheckAddFriend(CFriendsItem item)
        {
            onSendAddFriend(item.gameObject);
        }
        //按鈕，按下後送出好友要求
        void onClickAddInviteFriend(CFriendsItem item)
        {
            // Clicks on a slot whose ID has left the list are ignored.
            var iIdx = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(item.m_sID));
            if (iIdx == -1)
                return;
            //play sound            
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            showMsgCheckAddFriend(item);
        }
        //按下使用者的頭像
        void onClickHead(CFriendsItem item)
        {
            int iIdx = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(item.m_sID));
            if (iIdx != -1)
            {
                //play sound
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
                COtherPlayerData.Show(m_listData[iIdx].m_friendInfo._sID, null);
            }
        }

        //刷新好友頭像
        void onCallBackPicDownload(FbFriendManager.EFbDataType _eFbDataType, string _sId, string _sName, Sprite _Sprite, string sMessage)
        {
            // Matches on the account's picture ID, not the player ID. The redraw below runs even
            // when no entry matches.
            int iIdx = m_listData.FindIndex(a => a.m_friendInfo.m_account._sPictureID.Equals(_sId));
            if (iIdx >= 0)
            {
                m_listData[iIdx].m_spriteHead = _Sprite;
            }
            refreshDraw();  //更新訊息
        }
        public void refreshDraw()
        {
            updateContentSize();
            foreach (RectTransform item in _scrollOptimize.m_listItem)
            {
                CSuggestionGroupItem group = item.GetComponent<CSuggestionGroupItem>();
                OnupdateItem(group.m_iCurrentBarIdx, group.gameObject);
            }
        }
        public void refreshData()
        {
            foreach (var keyValue in CGameMgr._instacne._friendsMgr.m_dictSuggestionList)
            {
                int iIdx = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(keyValue.Key));
                if (iIdx != -1)
                {
                    // Replacing only the info keeps the entry's downloaded head sprite and its
                    // request flag.
                    this.m_listData[iIdx].m_friendInfo = keyValue.Value;
                    continue;
                }
                CSuggestionItemInfo newInfo = new CSuggestionItemInfo(keyValue.Value);
                this.m_listData.Add(newInfo);
            }
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            for (int i = m_listData.Count - 1; i >= 0; i--)
            {
                bool isExist = false;
                if (CFriendsMgr.getSuggestList().ContainsKey(m_listData[i].m_friendInfo._sID))
                {
                    isExist = true;
                }
                if (isExist==false)
                {
                    m_listData.RemoveAt(i);
                }
            }
            makeSort();
            refreshDraw();
        }

        //做排列
        private void makeSort()
        {
            //先做排序       
            this.m_listData.Sort((a, b) =>
            {
                return CFriendInfo.ComparerFirnedInfo(a.m_friendInfo, b.m_friendInfo);
            }
            );
            //把在線上的玩家往前移
            var onlineList = new List<CSuggestionItemInfo>();
            for (int i = 0; i < this.m_listData.Count; i++)
            {
                if (this.m_listData[i].m_friendInfo._bOnline)
                {
                    onlineList.Add(this.m_listData[i]);
                }
            }
            // Each online entry is moved to index 0 in turn, so online players end up in reverse
            // sorted order. For example, [A(on),B,C(on)] becomes [C,A,B].
            for (int i = 0; i < onlineList.Count; i++)
            {
                this.m_listData.Remove(onlineList[i]);
                this.m_listData.Insert(0, onlineList[i]);
            }
        }
        #endregion

    }
}
