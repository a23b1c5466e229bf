/*
 * Dialog for a locked special level. It shows the unlock text, current against required stars, the
 * diamond count and ticket progress. The player can unlock it with diamonds or friend tickets
 * through the mission canvas. Init fills the view from the message package; run shows it through
 * DialogMgr, and close also closes the canvas background.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace LobbyMap
{
    /// <summary>
    /// 尚未解鎖的特殊關卡：顯示目前星星與需要的星星，可用寶石或朋友門票解鎖
    /// </summary>
    public class Mission_UnlockSpecial : AbstractDialog
    {
        [SerializeField] private Text m_txtContent;
        [SerializeField] private UIModifiedCharGenerator m_txtStars;        // 目前星星/需要星星
        [SerializeField] private UIModifiedCharGenerator m_txtDiamonds;     // 解鎖寶石數
        [SerializeField] private UIModifiedCharGenerator m_txtTickets;      // 現有門票/目標門票
        [SerializeField] private Button m_btnDiamonds;
        [SerializeField] private Button m_btnFriends;
        [SerializeField] private Transform m_DlgWindow;
        [SerializeField] private CLobbyMissionCanvas m_scriptParent;

        private CLobbyMissionCanvas _scriptParent
        {
            get
            {
                if (m_scriptParent == null)
                    m_scriptParent = CLobbyMissionCanvas._Instance;
                return m_scriptParent;
            }
        }

        void Awake()
        {
            // The lambdas read _scriptParent at click time, so the canvas is found then even if it
            // was not assigned at Awake.
            m_btnDiamonds.onClick.AddListener(() => _scriptParent.OpenSkipByDiamodsDlg());
            m_btnFriends.onClick.AddListener(() => _scriptParent.FriendListBtn());
        }

        // bUse: 是否可以用寶石或門票解鎖
        public void Init(int iLevel, string msg, bool bUse, int iCurrentStars, LobbyMessagePackage msgPackage)
        {
            // A null package shows zero for the targets and tickets, for example 12/0 stars, and
            // leaves the friends button disabled.
            int iTargetStars = msgPackage == null ? 0 : msgPackage.m_iNumStars;
            int iTargetTickets = msgPackage == null ? 0 : msgPackage.m_iNumTargetTickets;
            int iTickets = msgPackage == null ? 0 : msgPackage.m_iNumTickets;

            m_txtContent.text = msg;
            m_txtStars.ShowWords(iCurrentStars + "/" + iTargetStars);
            m_txtDiamonds.ShowWords(_scriptParent._iDiamonds.ToString());
            m_txtTickets.ShowWords(iTickets + "/" + iTargetTickets);
            // Both buttons require bUse; when it is false they stay disabled whatever the diamond
            // or ticket counts are.
            m_btnDiamonds.interactable = bUse && _scriptParent._iDiamonds > 0;
            m_btnFriends.interactable = bUse && iTargetTickets > 0;
        }

        #region IDialog
        public override void load()
        {
        }

        public override void run()
        {
            gameObject.SetActive(true);
            UILoading.Cancel();
            _tfDialog = m_DlgWindow;
            DialogMgr.ShowDlg(this);
        }

        public override void close()
        {
            _bOpened = false;
            gameObject.SetActive(false);
            _scriptParent.CloseBG();
        }

        public override void destroyImmediate()
        {
            close();
        }
        #endregion
    }
}
