using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UITools;
using Lobby;
using Friend;
using Message;
using System;
using Utility;
using Login;

namespace Lobby
{
    [RequireComponent(typeof(UIScrollOptimize))]
    public class CRequestScrollMgr : MonoBehaviour, IUIScrollSetup
    {
        private UIScrollOptimize m_scrollOptimize = null;
        private RectTransform m_rectTransform = null;
        public List<CRequestItemInfo> m_listData = new List<CRequestItemInfo>();

        public class CRequestItemInfo
        {
            public Friend.CFriendInfo m_friendInfo;
            public bool m_bRequestFbHead;
            public Sprite m_spriteHead = CLobbyPlayerInfoSocialMgr._spriteDefaultHead;

            public CRequestItemInfo(Friend.CFriendInfo info)
            {
                m_friendInfo = new Friend.CFriendInfo(info);
            }
        }

        // attribute
        private UIScrollOptimize _scrollOptimize
        {
            get
            {
                if (null == m_scrollOptimize)
	            {
                    m_scrollOptimize = GetComponent<UIScrollOptimize>();
                }
                return m_scrollOptimize;
            }
        }

        private RectTransform _rectTransform
        {
            get
            {
                if (null == m_rectTransform)
                {
                    m_rectTransform = gameObject.GetComponent<RectTransform>();
                }
                return m_rectTransform;
            }
        }

        void Awake()
        {
            _scrollOptimize.onUpdateItem.AddListener(OnupdateItem);
            FbFriendManager.getInstance().AddDelegateFriendPictureData(onCallBackPicDownload);
        }

        void OnEnable()
        {
            refreshData();
        }

        void OnDestroy()
        {
            FbFriendManager.getInstance().removeDelegateFriendPictureData(onCallBackPicDownload);
        }

        #region IUIScrollSetup
        public void OnPostSetupItems()
        {
            refreshData();

            int iBarIdx = 0;
            foreach (RectTransform rectTransform in _scrollOptimize.m_listItem)
            {
                if (int.TryParse(rectTransform.gameObject.name, out iBarIdx))
                {
                    {
                        CRequestItem scrollItem = rectTransform.GetComponent<CRequestItem>();
                        scrollItem.m_iCurrentItemIdx = iBarIdx;
                        scrollItem.m_btnOk.onClick.AddListener(
                            () =>
                            {
                                onClickBtnOk(scrollItem);
                            }//delegate
                        );

                        scrollItem.m_btnNo.onClick.AddListener(
                            () =>
                                {
                                    onClickBtnNo(scrollItem);
                                }//delegate
                            );

                        scrollItem.m_btnCancel.onClick.AddListener(
                            () =>
                            {
                                onClickBtnCancel(scrollItem);
                            }//delegate
                        );

                        scrollItem.m_btnHead.onClick.AddListener(
                            () =>
                            {
                                onClickHead(scrollItem);
                            }//delegate
                        );

                        OnupdateItem(scrollItem.m_iCurrentItemIdx, scrollItem.gameObject);
                    }
                }
            }
        }  

        void updateContentSize()
        {
            Vector2 tSizeDelta = _rectTransform.sizeDelta;
            tSizeDelta.y = _scrollOptimize._fItemSize * getMaxShowBarItem();
            _rectTransform.sizeDelta = tSizeDelta;
        }

        public void OnupdateItem(int iBarIdx, GameObject obj)
        {
            CRequestItem scrollItem = obj.GetComponent<CRequestItem>();
            scrollItem.m_iCurrentItemIdx = iBarIdx;
            if (iBarIdx < 0 || iBarIdx >= getMaxShowBarItem())
            {
                obj.SetActive(false);
                scrollItem.gameObject.SetActive(false);

                return;
            }

            obj.SetActive(true);

            if(m_listData[iBarIdx].m_friendInfo._eType == E_FRIEND_INFO_TYPE.TYPE_INVITED)
            {
                scrollItem.m_textMsg.text = CMessageLibrary.GetSystemMsg(1118, m_listData[iBarIdx].m_friendInfo._sNickName, true);
            }
            else if (m_listData[iBarIdx].m_friendInfo._eType == E_FRIEND_INFO_TYPE.TYPE_BE_INVITED)
            {
                scrollItem.m_textMsg.text = CMessageLibrary.GetSystemMsg(1117, m_listData[iBarIdx].m_friendInfo._sNickName, true);
            }

            scrollItem.m_sID = m_listData[iBarIdx].m_friendInfo._sID;

            scrollItem.m_imageHead.sprite = m_listData[iBarIdx].m_spriteHead;

            scrollItem.setBtnStatus(m_listData[iBarIdx].m_friendInfo);

            if (m_listData[iBarIdx].m_friendInfo.m_account._bFacebookLogin)
            {
                if (!m_listData[iBarIdx].m_bRequestFbHead)
                {
                    m_listData[iBarIdx].m_bRequestFbHead = true;
                    m_listData[iBarIdx].m_friendInfo.getHeadDownload();
                }
            }
        }

        int getMaxShowBarItem()
        {
            return m_listData.Count;
        }
        #endregion

        void onCallBackPicDownload(FbFriendManager.EFbDataType _eFbDataType, string _sId, string _sName, Sprite _Sprite, string sMessage)
        {
            var nIdx = m_listData.FindIndex(a => a.m_friendInfo.m_account._sPictureID.Equals(_sId));
            if(nIdx >= 0)
            {
                m_listData[nIdx].m_spriteHead = _Sprite;
            }

            refreshDraw();
        }

        void onSendCanceFriendInvite(GameObject obj)
        {
            CRequestItem scrollItem = obj.GetComponent<CRequestItem>();

            CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.CANCEL_ADD_FRIEND, scrollItem.m_sID);
        }

        void cancelFriendInvite(CRequestItem item)
        {
            string sMsg = CMessageLibrary.GetSystemMsg(1110);

            UIMsgBox.Show(sMsg, string.Empty, () =>
            {
                onSendCanceFriendInvite(item.gameObject);
            }, null, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel);
        }

        void onClickBtnOk(CRequestItem item)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.ACCEPT_FRIEND, item.m_sID);
        }

        void onClickBtnNo(CRequestItem item)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);

            cancelFriendInvite(item);
        }

        void onClickBtnCancel(CRequestItem item)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);

            cancelFriendInvite(item);
        }

        void onClickAcceptFriend(CRequestItem item)
        {
            int iIdex = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(item.m_sID));
            if (-1 != iIdex)
            {
                CLobbyPlayerInfoSocialMgr.SendFriendInfo(E_SOCIAL_SEND.ACCEPT_FRIEND, item.m_sID);
                refreshDraw();
            }
        }

        void onClickCancelFriend(CRequestItem item)
        {
            int iIdex = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(item.m_sID));
            if (-1 != iIdex)
            {
                refreshDraw();
            }
        }

        void onClickHead(CRequestItem item)
        {
            int iIdex = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(item.m_sID));
            if (-1 != iIdex)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
                COtherPlayerData.Show(m_listData[iIdex].m_friendInfo._sID, null);
            }
        }

        public void refreshDraw()
        {
            updateContentSize();

            foreach (RectTransform rectTransform in _scrollOptimize.m_listItem)
            {
                CRequestItem scrollItem = rectTransform.GetComponent<CRequestItem>();
                OnupdateItem(scrollItem.m_iCurrentItemIdx, scrollItem.gameObject);
            }
        }

        public void refreshData()
        {
            m_listData = new List<CRequestItemInfo>();

            int iIdx = 0;
            foreach (var keyValue in CGameMgr._instacne._friendsMgr.m_dictBeInvitedList)
            {
                iIdx = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(keyValue.Key));
                if (-1 != iIdx)
                {
                    continue;
                }

                CRequestItemInfo item = new CRequestItemInfo(keyValue.Value);
                m_listData.Add(item);
            }

            foreach (var keyValue in CGameMgr._instacne._friendsMgr.m_dictInvitedList)
            {
                iIdx = m_listData.FindIndex(a => a.m_friendInfo._sID.Equals(keyValue.Key));
                if (-1 != iIdx)
                {
                    continue;
                }

                CRequestItemInfo item = new CRequestItemInfo(keyValue.Value);
                m_listData.Add(item);
            }

            refreshDraw();
        }
    }
}   // namespace Lobby
