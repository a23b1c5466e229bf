/*
 * Switches the game frame between its normal and free-game look behind a curtain animation. Init
 * resolves the canvas camera and picks one of two frame modes. TurnToFreeGame and BackToNormal
 * store a callback and a direction flag, fade the lobby coins and play the clip for the configured
 * game. ChangeSprite and DoCallBack act on whatever the last of those two calls stored, so they
 * must run after one of them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameService012
{
    public class FreeGameAni : MonoBehaviour
    {
        [SerializeField] private Canvas m_GameCanvas;
        [SerializeField] private Animator m_CurtainAni;
        [SerializeField] private Sprite m_sprFree, m_sprNormal;
        [SerializeField] private Image m_imgFreeCount;
        [SerializeField] private Sprite[] m_sprFreeCount;

        private Image m_imgChange;
        private UnityAction m_Callback;

        private GameObject m_objNormal, m_objFreeGame;
        private bool m_bTurnFree;
        [SerializeField] private bool m_bNormal = false;

        [SerializeField] private EGAME_NO m_eGameNo = EGAME_NO.GAME_35;

        private enum EGAME_NO
        {
            GAME_12,
            GAME_35
        }

        public void Init()
        {
            if(null != m_GameCanvas)
            {
                // The lobby camera is used only when none is assigned and a lobby exists.
                if(null == m_GameCanvas.worldCamera && null != Lobby.Lobby.m_lobby)
                {
                    m_GameCanvas.worldCamera = Lobby.Lobby.m_lobby.m_lobyCamera;
                }
            }

            // With m_bNormal false, the sprite of one Image is swapped. With it true, two child
            // objects are toggled. Both paths are looked up under the parent transform.
            if (!m_bNormal)
            {
                m_imgChange = transform.parent.Find("Canvas/Bg/Frame").GetComponent<Image>();
            }
            else
            {
                m_objNormal = transform.parent.Find("Canvas/Bg/Frame/BG_Normal").gameObject;
                m_objFreeGame = transform.parent.Find("Canvas/Bg/Frame/BG_FreeGame").gameObject;
            }
        }

        public void DoCallBack()
        {
            if (m_Callback != null)
                m_Callback();
        }

        public void TurnToFreeGame(int _iCount, UnityAction _CallBack)
        {
            m_Callback = _CallBack;
            m_bTurnFree = true;
            // A count of 5 picks the first sprite and 7 the third, so _iCount must be at least 5
            // and below 5 plus the array length.
            m_imgFreeCount.sprite = m_sprFreeCount[_iCount - 5];
            Lobby.CCoinAniMgr.Instance.setCoinFadeOut();

            switch (m_eGameNo)
            {
                case EGAME_NO.GAME_12:
                    m_CurtainAni.Play("TurnToFree");
                    break;
                case EGAME_NO.GAME_35:
                    m_CurtainAni.Play("Curtain");
                    break;
            }
        }

        public void BackToNormal(UnityAction _CallBack)
        {
            m_Callback = _CallBack;
            m_bTurnFree = false;
            Lobby.CCoinAniMgr.Instance.setCoinFadeIn();
            switch (m_eGameNo)
            {
                case EGAME_NO.GAME_12:
                    m_CurtainAni.Play("BackToNormal");
                    break;
                case EGAME_NO.GAME_35:
                    m_CurtainAni.Play("CurtainBack");
                    break;
            }
        }

        /// <summary>
        /// The mode is chosen by whether m_imgChange was found, not by m_bNormal. In object mode
        /// both branches show BG_FreeGame only while turning to free.
        /// </summary>
        public void ChangeSprite()
        {
            if (m_bTurnFree)
            {
                if (null != m_imgChange)
                {
                    m_imgChange.sprite = m_sprFree;
                }
                else
                {
                    m_objNormal.SetActive(!m_bTurnFree);
                    m_objFreeGame.SetActive(m_bTurnFree);
                }
            }
            else
            {
                if (null != m_imgChange)
                {
                    m_imgChange.sprite = m_sprNormal;
                }
                else
                {
                    m_objNormal.SetActive(!m_bTurnFree);
                    m_objFreeGame.SetActive(m_bTurnFree);
                }
            }
        }
    }
}
