/*
 * Runs one double-up round much like RateGame_61, but hands the result art to a RateResultAni. The
 * collision video's callback starts a looping video and enables Big and Small. ShowResult stops
 * that loop, plays VIDEO_TO_RESULT and passes the choice, the outcome and PlayLightOver to
 * m_RateResultAni. PlayLightOver raises m_RateFixMoney and shows the win or lose panel.
 * RateGameOver is reached after a delay on a loss, or through ShowTakeWin on a win, and it resets
 * the round, alphas and buttons before raising m_RateGameOver.
 */
using UnityEngine;
using DG.Tweening;
using UTimer_Test;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameService032
{
    public class RateGame_62 : MonoBehaviour, IRateGame
    {
        [SerializeField]
        private GameObject m_objBattle;

        [SerializeField] private GameObject m_ObjWin;
        [SerializeField]
        private UITools.UIModifiedCharGenerator m_UIWinScore;
        [SerializeField] private GameObject m_ObjLose;

        [SerializeField]
        private Video_Play.VideoPlay m_VideoPlay;

        [SerializeField]
        private UITools.UIModifiedCharGenerator m_uiRoundCount;

        [SerializeField]
        private Button m_btnBig;
        [SerializeField]
        private Button m_btnSmall;

        [SerializeField]
        private Button m_btnDoubleUp;
        [SerializeField]
        private Button m_btnTakeWin;

        [SerializeField]
        private CanvasGroup m_Result;
        [SerializeField]
        private CanvasGroup m_RateResult;

        [SerializeField]
        private RateResultAni m_RateResultAni;

        private SoundMgr m_SoundMgr;

        private DelayTimer m_DelayTimer;

        /// <summary>
        /// Counts rounds since the last RateGameOver; ShowBattle increments it and RateGameOver
        /// sets it to 0.
        /// </summary>
        private int m_iRound;

        /// <summary>
        /// 1 for Big, 0 for Small, passed as the sprite index to RateResultAni.ShowResult.
        /// </summary>
        private int m_iChoice;
        private int m_iWinMoney;
        private bool m_bWin;


        /// <summary>
        /// Indices into the video sources given to InitVideoUrl.
        /// </summary>
        private static int VIDEO_COLLISION = 0;

        private static int VIDEO_COLLISION_LOOP = 1;

        private static int VIDEO_TO_RESULT = 2;

        public event RateMgr.ActionEvent m_RateFixMoney;

        public event RateMgr.ActionEvent m_RateGameOver;

        /// <summary>
        /// 初始化比倍畫面
        /// </summary>
        public void Initial(SoundMgr _SoundMgr, UnityAction _ChooseBigEvent, UnityAction _ChooseSmallEvent, UnityAction _ChoosemDoubleUpEvent, UnityAction _ChooseTakeWinEvent)
        {
            m_SoundMgr = _SoundMgr;

            m_DelayTimer = (DelayTimer)gameObject.AddComponent(typeof(DelayTimer));

            m_btnBig.onClick.AddListener(_ChooseBigEvent);
            m_btnSmall.onClick.AddListener(_ChooseSmallEvent);
            m_btnDoubleUp.onClick.AddListener(_ChoosemDoubleUpEvent);
            m_btnTakeWin.onClick.AddListener(_ChooseTakeWinEvent);

            m_btnBig.onClick.AddListener(PlayButtonSound);
            m_btnSmall.onClick.AddListener(PlayButtonSound);
            m_btnDoubleUp.onClick.AddListener(PlayButtonSound);
            m_btnTakeWin.onClick.AddListener(PlayButtonSound);
        }

        public void InitVideoUrl(Video_Play.VideoSource[] _AryVideoSource)
        {
            // Element 2 is the VIDEO_TO_RESULT source and is resized before the array reaches
            // m_VideoPlay, so the array needs at least three entries.
            _AryVideoSource[2].SetTextureSize(1280, 1440);
            m_VideoPlay.InitVideoUrl(_AryVideoSource);

            // Caches the gray material and property ID, which RateResultAni.ShowResult uses later.
            m_RateResultAni.Inital();
        }

        public void PlayButtonSound()
        {
            m_SoundMgr.PlaySound(5, 1);
        }

        public void OpenRateGame()
        {
            gameObject.SetActive(true);
            ShowBattle();
        }

        private void ShowBattle()
        {
            m_iRound++;
            m_uiRoundCount.ShowWords(m_iRound.ToString());
            m_VideoPlay.PlayVideo(VIDEO_COLLISION, ShoeBattleOver, false, true);
            m_SoundMgr.PlaySound(6, 1);
        }

        private void ShoeBattleOver()
        {
            m_objBattle.gameObject.SetActive(true);
            // The looping video has no callback and keeps playing until PlayResult stops it.
            m_VideoPlay.PlayVideo(VIDEO_COLLISION_LOOP, null, true);
            SetButtonActive(true);
        }

        public void ChooseBig()
        {
            m_iChoice = 1;
            // Only the choice is stored; the matching sprites are chosen later inside
            // RateResultAni.
            SetButtonActive(false);
        }

        public void ChooseSmall()
        {
            m_iChoice = 0;
            SetButtonActive(false);
        }

        public void ShowResult(int _iResult, int _iWinMoney)
        {
            m_iWinMoney = _iWinMoney;
            // Any result other than 1 is a loss.
            m_bWin = (_iResult == 1) ? true : false;
            PlayResult();
        }

        private void PlayResult()
        {
            m_VideoPlay.Stop(VIDEO_COLLISION_LOOP);
            m_VideoPlay.PlayVideo(VIDEO_TO_RESULT, null, false, false, true);

            // PlayLightOver is only stored by RateResultAni and runs when its DoCallBack is
            // invoked, not during ShowResult itself.
            m_RateResultAni.ShowResult(m_iChoice, m_bWin, PlayLightOver);

            m_objBattle.gameObject.SetActive(false);
        }

        private void PlayLightOver()
        {
            if (m_RateFixMoney != null)
            {
                m_RateFixMoney();
            }

            if (m_bWin)
            {
                ShowWin();
            }
            else
            {
                ShowLose();
            }
        }

        private void ShowWin()
        {
            m_ObjWin.SetActive(true);
            m_UIWinScore.ShowWords(m_iWinMoney.ToString("N0"));

            // At 2000000 or more, double-up is hidden and take-win is centred; RateGameOver moves
            // it back to 160.
            if (m_iWinMoney >= 2000000)
            {
                m_btnDoubleUp.gameObject.SetActive(false);
                m_btnTakeWin.transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        private void ShowLose()
        {
            // The lose panel appears at once because the gray fade is done inside RateResultAni.
            m_ObjLose.SetActive(true);
            m_DelayTimer.DelayTimeToDo(1.5f, RateGameOver);
        }

        /// <summary>
        /// 顯示收分畫面
        /// </summary>
        /// <param name="_iNowMoney"></param>
        public void ShowTakeWin(int _iNowMoney, UnityAction _CallBack)
        {
            Lobby.CCoinAniMgr.Instance.showGameCoinEmissionAni((uint)_iNowMoney, 0.5f, transform.localPosition, _CallBack);

            // Both groups fade over one second, but only m_Result's completion calls RateGameOver;
            // both alphas go back to 1 there.
            DOTween.To(() => m_RateResult.alpha, x => m_RateResult.alpha = x, 0, 1);

            DOTween.To(() => m_Result.alpha, x => m_Result.alpha = x, 0, 1)
                   .OnComplete(RateGameOver);
        }

        private void SetButtonActive(bool _bEnable)
        {
            m_btnBig.enabled = _bEnable;
            m_btnSmall.enabled = _bEnable;
        }

        public void CloseRateGame()
        {
            m_objBattle.SetActive(false);
            m_ObjWin.SetActive(false);
            m_ObjLose.SetActive(false);
            // Also closes the video and sends the result animation to its Close state, which
            // RateGame_61 does not do.
            m_VideoPlay.Close();
            m_RateResultAni.Close();
        }

        /// <summary>
        /// 比倍結束
        /// </summary>
        public void RateGameOver()
        {
      

            Lobby.CCoinAniMgr.Instance.setCoinDisplay(true);

            CloseRateGame();

            m_iRound = 0;
            m_Result.alpha = 1;
            // Resets both faded groups so the next round's result is visible.
            m_RateResult.alpha = 1;

            m_btnDoubleUp.gameObject.SetActive(true);
            m_btnTakeWin.transform.localPosition = new Vector3(160, 0, 0);

            if (m_RateGameOver != null)
            {
                m_RateGameOver();
            }
        }
    }
}
