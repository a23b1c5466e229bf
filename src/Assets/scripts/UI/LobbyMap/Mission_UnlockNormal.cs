/*
 * Dialog for a level that is not yet unlocked. It shows the unlock text and borrows the mission
 * canvas's logo object to display the level's logo and number. run activates it and registers it
 * with DialogMgr; close hides the logo and the canvas background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LobbyMap
{
    /// <summary>
    /// 尚未解鎖的一般關卡：顯示關卡 logo 與解鎖任務說明
    /// </summary>
    public class Mission_UnlockNormal : AbstractDialog
    {
        [SerializeField] private Text m_txtContent;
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

        public void Init(int iLevel, string msg)
        {
            m_txtContent.text = msg;

            // 任務畫布的關卡 logo 放到此對話框(CloseDlgs 時收回)
            _scriptParent.goLogo.transform.SetParent(m_DlgWindow, false);
            _scriptParent.goLogo.SetActive(true);
            _scriptParent.imgLogo.sprite = MapInfoMgr._Instance.GetGameLogoSprite(iLevel);
            _scriptParent.m_scriptLevel.ShowWords(iLevel.ToString());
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
            // The logo is only hidden here; it stays parented to this window.
            _scriptParent.goLogo.SetActive(false);
            _scriptParent.CloseBG();
        }

        public override void destroyImmediate()
        {
            close();
        }
        #endregion
    }
}
