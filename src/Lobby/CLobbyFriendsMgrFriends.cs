/*
 * Exposes the friend scroll list through a static reference that Awake sets and OnDestroy clears,
 * so other code can call refreshData without holding the object; the call does nothing when no
 * instance is alive. A context-menu command adds test friends by passing built byte records to the
 * friend manager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DragonBones;
using common;
using Common;
using Facebook.Unity;
using Friend;
using Player;
using Utility;
using UITools;
using common.ChineseCalendar;
using GameMessage.Client;
using Event;

namespace Lobby
{
    /// <summary>
    /// 綁在overlay
    /// </summary>
    public class CLobbyFriendsMgrFriends : MonoBehaviour
    {
        static private CLobbyFriendsMgrFriends m_friendMgr;
        [SerializeField]
        public CFriendScrollMgr m_scrollMgr;

        private void Awake()
        {
            m_friendMgr = this;
        }
        private void OnDestroy()
        {
            m_friendMgr = null;
        }

        static public void refreshData()
        {
            if (null == m_friendMgr)
            {
                return;
            }
            m_friendMgr.m_scrollMgr.refreshData();
        }

        [ContextMenu("生成測試好友")]
        public void AddTestFriend()
        {
            for (int i = 0; i < 10; i++)
            {
                // The name suffix is the current friend count plus one, written as two digits; for
                // example, with 3 friends it reads testFriend04.
                string sName = "testFriend" + (CFriendsMgr.getFriendList().Count + 1).ToString("00");
                string sAcc = ("0" + "@" + sName);
                string sHeadPicId = sName;
                byte bHeadPicLength = 0x01;
                bool bIsOnline = false;
                byte[] aryHeadPicUrlLength = new byte[] { 0x01 };
                byte[] aryNameLength = StringUtils.toVsString(sName);
                byte[] aryAccount = StringUtils.toVsString(sAcc);
                byte[] aryHeadPic = StringUtils.toVsString(sHeadPicId);
                byte[] aryflagH = { bHeadPicLength };
                byte[] aryflagO = bIsOnline ? new byte[] { 0xFF } : new byte[1];

                // The fields are joined in this order into one buffer and passed to
                // revAddFriendInfo as a friend-type record.
                byte[] aryData = StringUtils.concatBytes(aryHeadPicUrlLength, aryNameLength, aryAccount, aryHeadPic, aryflagH, aryflagO);
                ByteArray byteArray = new ByteArray(aryData);
                CGameMgr._instacne._friendsMgr.revAddFriendInfo(byteArray, E_FRIEND_INFO_TYPE.TYPE_FRIEND);
            }
        }
    }
}
