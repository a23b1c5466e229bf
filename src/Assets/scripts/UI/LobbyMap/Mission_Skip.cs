/*
 * Dialog for skipping a level. It shows the diamond count and ticket progress, and its buttons
 * hand off to the lobby mission canvas for the diamond skip or the friend list. Show fills the
 * text and sets which buttons can be pressed. run activates the dialog and registers it with
 * DialogMgr, and close also closes the canvas background.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace LobbyMap
{
    /// <summary>
    /// 跳關：用寶石直接過關，或以朋友送的門票過關
    /// </summary>
    public class Mission_Skip : AbstractDialog
    {
        [SerializeField] private UIModifiedCharGenerator m_txtDiamonds;     // 跳關寶石數
        [SerializeField] private UIModifiedCharGenerator m_txtTickets;      // 現有門票/目標門票
        [SerializeField] private Button m_btnDiamonds;
        [SerializeField] private Button m_btnFriends;
        [SerializeField] private Transform m_DlgWindow;
        [SerializeField] private CLobbyMissionCanvas m_scriptParent;

        private CLobbyMissionCanvas _scriptParent
        {
            get
            {
                // Falls back to the canvas singleton when the inspector reference is empty, then
                // caches it.
                if (m_scriptParent == null)
                    m_scriptParent = CLobbyMissionCanvas._Instance;
                return m_scriptParent;
            }
        }

        void Awake()
        {
            // The lambdas read _scriptParent at click time, so the canvas is looked up only when a
            // button is pressed.
            m_btnDiamonds.onClick.AddListener(() => _scriptParent.OpenSkipByDiamodsDlg());
            m_btnFriends.onClick.AddListener(() => _scriptParent.FriendListBtn());
        }

        public void Show(LobbyMessagePackage msg)
        {
            // A null message shows 0/0 tickets and disables the friends button.
            int iTargetTickets = msg == null ? 0 : msg.m_iNumTargetTickets;
            int iTickets = msg == null ? 0 : msg.m_iNumTickets;

            m_txtDiamonds.ShowWords(_scriptParent._iDiamonds.ToString());
            m_txtTickets.ShowWords(iTickets + "/" + iTargetTickets);
            // Enabled for any positive diamond count; the count is not compared with a cost here.
            m_btnDiamonds.interactable = _scriptParent._iDiamonds > 0;
            m_btnFriends.interactable = iTargetTickets > 0;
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
