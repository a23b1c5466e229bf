/*
 * Dialog that shows the friend ranking for a level: top entries from the friend ranking manager's
 * excellent users, the ranked player count and the player's own score. A ranking message that
 * arrives while the object is inactive is kept and replayed when OpenDlg activates the dialog. The
 * IDialog overrides map run to OpenDlg, and both close and destroyImmediate to CloseDlg.
 */
using UnityEngine;
using UITools;

namespace LobbyMap
{
    /// <summary>
    /// 任務對話框旁的好友關卡排行：前三名(PersonalRecorder)、排行人數與自己的分數
    /// </summary>
    public class Mission_Ranking : AbstractDialog
    {
        public Sprite[] m_spriteFirendState;        // 好友狀態圖(在線、自己)

        [SerializeField] private UIModifiedCharGenerator m_txtTotalRank;
        [SerializeField] private UIModifiedCharGenerator m_txtScore;
        [SerializeField] private PersonalRecorder[] m_aryRecorder = new PersonalRecorder[3];    // 前三名
        [SerializeField] private UIScrolledTextMgr m_UIScrolledTextMgr;                         // 前三名的名字

        private LobbyMessagePackage m_msgWaiting = null;       // 對話框開啟前收到的排行資料

        public class CFriendData
        {
            public Sprite spriteHead = null;
            public Friend.CFriendInfo Info = null;
        }

        // 跟在任務對話框上一層開啟
        public void OpenDlg(EPriority ePriority, int iLayer)
        {
            _ePriority = ePriority;
            _iLayer = iLayer;
            _bOpened = true;
            gameObject.SetActive(true);
            if (m_msgWaiting != null)
                ShowRanking(m_msgWaiting);
        }

        public void CloseDlg()
        {
            _bOpened = false;
            gameObject.SetActive(false);
        }

        // 好友排行資料：排行人數與自己在此關的分數
        public void ShowRanking(LobbyMessagePackage msg)
        {
            // When the dialog is active, any earlier pending message is cleared and this one is
            // drawn now.
            m_msgWaiting = gameObject.activeInHierarchy ? null : msg;      // 名字的跑馬燈只在開啟時找得到文字
            if (m_msgWaiting != null)
                return;
            FriendRankData[] aryUsers = FriendRanksDataMgr._Instance._ExcellentUsers;
            // Stops at the shorter of the three recorders and the user list, so with fewer ranked
            // friends the later recorders are not updated.
            for (int i = 0; i < m_aryRecorder.Length && i < aryUsers.Length; i++)
            {
                bool bPlayer = aryUsers[i].m_sID == CGameMgr._instacne._playerMgr._sID;
                Friend.CFriendInfo info;
                // A user missing from the friends list gets a new empty info object, so
                // SetExcellentUsers always receives a non-null info.
                if (!CGameMgr._instacne._friendsMgr.m_dictFriendsList.TryGetValue(aryUsers[i].m_sID, out info))
                    info = new Friend.CFriendInfo();
                // Writes into the shared rank data: the player's own nickname for the player's
                // entry, otherwise the name from the friends list.
                aryUsers[i].m_sNickName = bPlayer ? CGameMgr._instacne._playerMgr._sNickName : info._sNickName;
                m_aryRecorder[i].SetExcellentUsers(i, m_UIScrolledTextMgr, aryUsers[i], info, bPlayer);
            }
            m_txtTotalRank.ShowWords(msg.m_iCurrnetWork.ToString());
            // The score shown is the message's m_lLimitedTime field, formatted with group
            // separators.
            m_txtScore.ShowWords(ConvertScoreToString(msg.m_lLimitedTime));
        }

        public string ConvertScoreToString(long lScore)
        {
            // "N0" groups digits with no decimals: 1234567 becomes 1,234,567 in cultures that use
            // commas.
            return lScore.ToString("N0");
        }

        #region IDialog
        public override void load()
        {
        }

        public override void run()
        {
            // Reuses the priority and layer already stored on the dialog.
            OpenDlg(_ePriority, _iLayer);
        }

        public override void close()
        {
            CloseDlg();
        }

        public override void destroyImmediate()
        {
            CloseDlg();
        }
        #endregion
    }
}
