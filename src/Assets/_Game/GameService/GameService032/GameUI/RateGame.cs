/*
 * Runs a big/small guessing side game. Initial binds the four buttons to the caller's actions plus
 * a click sound, and caches the result material's gray property. OpenRateGame counts a round and
 * plays the opening video, after which the big/small buttons are enabled. A choice records the
 * pick and locks those buttons. ShowResult plays the video for the pick, then PlayLightOver raises
 * m_RateFixMoney and goes to ShowWin or ShowLose. The lose path fades to gray and ends on its own.
 * ShowTakeWin fades the panel out, and RateGameOver resets the round, buttons and layout before
 * raising m_RateGameOver.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UITools;
using Video_Play;
using DG.Tweening;

namespace GameService032
{
    public class RateGame : MonoBehaviour, IRateGame
    {
        [SerializeField]
        protected GameObject m_objBattle;
        [SerializeField]
        protected Image m_ImgResult;
        [SerializeField]
        protected Sprite[] m_SprResult;

        [SerializeField]
        protected GameObject m_ObjWin;
        [SerializeField]
        protected UIModifiedCharGenerator m_UIWinScore;

        [SerializeField]
        protected GameObject m_ObjLose;

        [SerializeField]
        protected VideoPlay m_VideoPlay;

        [SerializeField]
        protected Material m_MatResult;
        [SerializeField]
        protected UIModifiedCharGenerator m_uiRoundCount;

        [SerializeField]
        protected Button m_btnBig;
        [SerializeField]
        protected Button m_btnSmall;
        [SerializeField]
        protected Button m_btnDoubleUp;
        [SerializeField]
        protected Button m_btnTakeWin;
        [SerializeField]
        private CanvasGroup m_Result;

        /// <summary>
        /// Rounds since the last RateGameOver; ShowBattle increments it and shows it in
        /// m_uiRoundCount.
        /// </summary>
        protected int m_iRound;
        /// <summary>
        /// 1 for big and 0 for small; PlayLight picks video 1 or 2 from it.
        /// </summary>
        protected int m_iChoice;
        protected int m_iWinMoney;
        protected bool m_bWin;
        /// <summary>
        /// Gray amount that FadeGray drives from 1 to 0 and pushes to the material.
        /// </summary>
        protected float m_fGray = 1;
        /// <summary>
        /// Shader property ID that Initial resolves from m_sGrayValue.
        /// </summary>
        protected int m_iGrayValue;
        protected string m_sGrayValue = "_GrayValue";

        protected SoundMgr m_SoundMgr;

        protected UTimer_Test.DelayTimer m_DelayTimer;

        public virtual void Initial(SoundMgr _SoundMgr, UnityAction _ChooseBigEvent, UnityAction _ChooseSmallEvent,
            UnityAction _ChoosemDoubleUpEvent, UnityAction _ChooseTakeWinEvent)
        {
            m_SoundMgr = _SoundMgr;
            m_DelayTimer = this.gameObject.AddComponent(typeof(UTimer_Test.DelayTimer)) as UTimer_Test.DelayTimer;

            // Each button gets two listeners: the caller's action and PlayButtonSound.
            m_btnBig.onClick.AddListener(_ChooseBigEvent); //大
            m_btnSmall.onClick.AddListener(_ChooseSmallEvent); //小
            m_btnDoubleUp.onClick.AddListener(_ChoosemDoubleUpEvent); //雙倍
            m_btnTakeWin.onClick.AddListener(_ChooseTakeWinEvent); //帶走

            m_btnBig.onClick.AddListener(PlayButtonSound);
            m_btnSmall.onClick.AddListener(PlayButtonSound);
            m_btnDoubleUp.onClick.AddListener(PlayButtonSound);
            m_btnTakeWin.onClick.AddListener(PlayButtonSound);

            // Takes the Image's material in place of the serialized one and starts it at a gray
            // value of 1.
            m_MatResult = m_ImgResult.material;
            m_iGrayValue = Shader.PropertyToID(m_sGrayValue);
            m_MatResult.SetFloat(m_iGrayValue, 1);
        }

        public void InitVideoUrl(VideoSource[] _AryVideoSource)
        {
            m_VideoPlay.InitVideoUrl(_AryVideoSource);
        }

        public void PlayButtonSound()
        {
            m_SoundMgr.PlaySound(5, 1f);
        }

        public void OpenRateGame()
        {
            this.gameObject.SetActive(true);
            ShowBattle();
        }
        protected virtual void ShowBattle()
        {
            m_iRound++;
            m_uiRoundCount.ShowWords(m_iRound.ToString());
            m_SoundMgr.PlaySound(6, 1);
            // Video 0 is the opening clip; when it ends, ShoeBattleOver enables the buttons.
            m_VideoPlay.PlayVideo(0, ShoeBattleOver);
        }

        protected virtual void ShoeBattleOver()
        {
            m_objBattle.gameObject.SetActive(true);
            SetButtonActive(true);
        }

        public virtual void ChooseBig()
        {
            m_iChoice = 1;
            // The sprite index follows m_iChoice (0 small, 1 big), so m_SprResult needs at least
            // two entries.
            m_ImgResult.sprite = m_SprResult[1];
            SetButtonActive(false);
        }

        public virtual void ChooseSmall()
        {
            m_iChoice = 0;
            m_ImgResult.sprite = m_SprResult[0];
            SetButtonActive(false);
        }
        public virtual void ShowResult(int _iResult, int _iWinMoney)
        {
            m_iWinMoney = _iWinMoney;
            // Only a result of 1 counts as a win; any other value is a loss.
            m_bWin = (_iResult == 1);
            PlayLight();
        }

        protected virtual void PlayLight()
        {
            if (m_iChoice == 1)
            {
                m_VideoPlay.PlayVideo(1, PlayLightOver);
            }
            else
            {
                m_VideoPlay.PlayVideo(2, PlayLightOver);
            }

            if (m_bWin)
            {
                m_SoundMgr.PlaySound(7, 1);
            }
            else
            {
                m_SoundMgr.PlaySound(8, 1);
            }

            m_objBattle.gameObject.SetActive(false);
        }
        private void PlayLightOver()
        {
            // Raised before the result is shown, on both the win and the loss path.
            if (null != m_RateFixMoney)
            {
                m_RateFixMoney();
            }

            m_VideoPlay.Close();
            m_MatResult.SetFloat(m_iGrayValue, 1);
            m_fGray = 1;
            if (m_bWin)
            {
                ShowWin();
            }
            else
            {
                ShowLose();
            }
        }

        private static int VIDEO_COLLISION;
        private static int VIDEO_AKECHI;
        private static int VIDEO_ODA;

        protected virtual void ShowWin()
        {
            m_ImgResult.enabled = true;
            m_ObjWin.SetActive(true);
            m_UIWinScore.ShowWords(m_iWinMoney.ToString("N0"));
            // At 2,000,000 or more the double-up button hides and the take-win button moves to the
            // centre. RateGameOver restores both.
            if (m_iWinMoney >= 2000000)
            {
                m_btnDoubleUp.gameObject.SetActive(false); //雙倍
                m_btnTakeWin.transform.localPosition = new Vector3(0, 0, 0); //帶走
            }
        }

        protected virtual void ShowLose()
        {
            m_fGray = 1;
            m_ImgResult.enabled = true;
            FadeGray();
        }

        public void ShowTakeWin(int _iNowMoney, UnityAction _CallBack)
        {
            Lobby.CCoinAniMgr.Instance.showGameCoinEmissionAni((uint)_iNowMoney, 0.5f, this.transform.localPosition, _CallBack);
            // Fades m_Result from its current alpha to 0 over one second; RateGameOver then resets
            // the alpha to 1.
            DOTween.To(() => { return m_Result.alpha; }, x => { m_Result.alpha = x; }, 0, 1).OnComplete(RateGameOver);
        }

        private void SetButtonActive(bool _bEnable)
        {
            // Only big and small are toggled; double-up and take-win keep their state.
            m_btnBig.enabled = _bEnable;
            m_btnSmall.enabled = _bEnable;
        }

        private void FadeGray()
        {
            // Tweens m_fGray from its current value to 0 over one second after a 0.5 second delay.
            // OnUpdate pushes each step to the material.
            DOTween.To(() =>
            {
                return m_fGray;
            }, x =>
            {
                m_fGray = x;
            }, 0, 1).SetDelay(0.5f).OnUpdate(() =>
             {
                 m_MatResult.SetFloat(m_iGrayValue, m_fGray);
             }).OnComplete(FadeGrayOver);
        }

        private void FadeGrayOver()
        {
            m_ObjLose.SetActive(true);
            // The lose path ends itself after 1.5 seconds, whereas ShowWin leaves the ending to
            // ShowTakeWin or another call to RateGameOver.
            m_DelayTimer.DelayTimeToDo(1.5f, RateGameOver);
        }

        public virtual void CloseRateGame()
        {
            m_objBattle.SetActive(false);
            m_ImgResult.enabled = false;
            m_ObjWin.SetActive(false);
            m_ObjLose.SetActive(false);
        }

        public virtual void RateGameOver()
        {
            Lobby.CCoinAniMgr.Instance.setCoinDisplay(true);
            CloseRateGame();
            m_Result.alpha = 1;
            m_iRound = 0;
            m_btnDoubleUp.gameObject.SetActive(true); //雙倍
            // Restores the take-win x position of 160 that ShowWin may have set to 0.
            m_btnTakeWin.transform.localPosition = new Vector3(160, 0, 0); //帶走
            if (null != m_RateGameOver)
            {
                m_RateGameOver();
            }
        }


        public event RateMgr.ActionEvent m_RateFixMoney;

        public event RateMgr.ActionEvent m_RateGameOver;
    }
}
