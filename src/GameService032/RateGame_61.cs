/*
 * Runs one double-up round on screen. OpenRateGame counts the round and plays the collision video,
 * and that video's callback shows the battle panel and turns the Big and Small buttons back on. A
 * choice stores 1 or 0. ShowResult then records the outcome and money and plays a video picked by
 * that choice; the video's callback raises m_RateFixMoney and goes to the win panel or to a
 * grayscale fade into the lose panel. A loss ends in RateGameOver after a delay, a win ends there
 * when the caller runs ShowTakeWin, and RateGameOver resets the round, buttons and alpha before
 * raising m_RateGameOver.
 */
using UnityEngine;
using DG.Tweening;
using UTimer_Test;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameService032
{
    public class RateGame_61 : MonoBehaviour, IRateGame
    {
        [SerializeField]
        private GameObject m_objBattle;

        [SerializeField]
        private Image m_ImgResult;
        [SerializeField]
        private Sprite[] m_SprResult;

        [SerializeField] private GameObject m_ObjWin;
        [SerializeField]
        private UITools.UIModifiedCharGenerator m_UIWinScore;
        [SerializeField] private GameObject m_ObjLose;

        [SerializeField]
        private Video_Play.VideoPlay m_VideoPlay;
        [SerializeField]
        private Material m_MatResult;

        /// <summary>
        /// Tweened from 1 down to 0 by FadeGray and written into the material on each update;
        /// PlayLightOver and ShowLose set it back to 1 so every fade starts from the same value.
        /// </summary>
        private float m_fGray = 1;

        /// <summary>
        /// Turned once into the integer ID m_iGrayValue by Initial, and every SetFloat call uses
        /// that ID.
        /// </summary>
        private string m_sGrayValue = "_GrayValue";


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

        /// <summary>
        /// Rounds played since the last RateGameOver: ShowBattle adds one before showing it and
        /// RateGameOver resets it, so three double-ups in a row show 1, 2, 3.
        /// </summary>
        private int m_iRound;

        /// <summary>
        /// 1 for Big, 0 for Small; it is also the index into m_SprResult and picks the video in
        /// PlayLight.
        /// </summary>
        private int m_iChoice;
        private int m_iWinMoney;
        private bool m_bWin;

        private int m_iGrayValue;

        private SoundMgr m_SoundMgr;

        /// <summary>
        /// Indices into the video sources handed to InitVideoUrl.
        /// </summary>
        private static int VIDEO_COLLISION = 0;
        private static int VIDEO_AKECHI = 1;
        private static int VIDEO_ODA = 2;

        private DelayTimer m_DelayTimer;

        public event RateMgr.ActionEvent m_RateFixMoney;

        public event RateMgr.ActionEvent m_RateGameOver;

        /// <summary>
        /// 初始化比倍畫面
        /// </summary>
        public void Initial(SoundMgr _SoundMgr, UnityAction _ChooseBigEvent, UnityAction _ChooseSmallEvent, UnityAction _ChoosemDoubleUpEvent, UnityAction _ChooseTakeWinEvent)
        {
            m_SoundMgr = _SoundMgr;

            // Initial has to run before a round starts: ShowBattle needs m_SoundMgr and a losing
            // round needs m_DelayTimer in FadeGrayOver.
            m_DelayTimer = (DelayTimer)gameObject.AddComponent(typeof(DelayTimer));

            m_btnBig.onClick.AddListener(_ChooseBigEvent);
            m_btnSmall.onClick.AddListener(_ChooseSmallEvent);
            m_btnDoubleUp.onClick.AddListener(_ChoosemDoubleUpEvent);
            m_btnTakeWin.onClick.AddListener(_ChooseTakeWinEvent);


            // Each button gets the caller's handler and also the shared click sound.
            m_btnBig.onClick.AddListener(PlayButtonSound);
            m_btnSmall.onClick.AddListener(PlayButtonSound);
            m_btnDoubleUp.onClick.AddListener(PlayButtonSound);
            m_btnTakeWin.onClick.AddListener(PlayButtonSound);

            m_MatResult = m_ImgResult.material;
            m_iGrayValue = Shader.PropertyToID(m_sGrayValue);
            // The gray property starts at 1, the value every later fade begins from.
            m_MatResult.SetFloat(m_iGrayValue, 1);
        }

        public void InitVideoUrl(Video_Play.VideoSource[] _AryVideoSource)
        {
            m_VideoPlay.InitVideoUrl(_AryVideoSource);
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
            m_SoundMgr.PlaySound(6, 1);
            // The battle panel and buttons come up only through the callback passed to PlayVideo
            // here.
            m_VideoPlay.PlayVideo(VIDEO_COLLISION, ShoeBattleOver);
        }

        private void ShoeBattleOver()
        {
            m_objBattle.gameObject.SetActive(true);
            // Only the enabled flag of Big and Small changes; the double-up and take-win buttons
            // are not touched.
            SetButtonActive(true);
        }

        public void ChooseBig()
        {
            m_iChoice = 1;
            // The sprite is set now, but the image stays disabled until ShowWin or ShowLose turns
            // it on.
            m_ImgResult.sprite = m_SprResult[1];
            SetButtonActive(false);
        }

        public void ChooseSmall()
        {
            m_iChoice = 0;
            m_ImgResult.sprite = m_SprResult[0];
            SetButtonActive(false);
        }

        public void ShowResult(int _iResult, int _iWinMoney)
        {
            m_iWinMoney = _iWinMoney;
            // Any result other than 1 counts as a loss, so 0 and 2 both take the lose path.
            m_bWin = (_iResult == 1) ? true : false;
            PlayLight();
        }

        private void PlayLight()
        {
            // The video depends on the choice (1 plays VIDEO_AKECHI, anything else VIDEO_ODA),
            // while the sound below depends on the outcome, giving four combinations.
            if (m_iChoice == 1)
            {
                  m_VideoPlay.PlayVideo(VIDEO_AKECHI, PlayLightOver);
            }
            else
            {
                m_VideoPlay.PlayVideo(VIDEO_ODA, PlayLightOver);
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
            // Raised for both outcomes, before either the win or the lose screen is built.
            if (m_RateFixMoney != null)
            {
                m_RateFixMoney();
            }

            m_VideoPlay.Close();
            // The gray value goes back to 1 here so a win shows the image at full value after an
            // earlier losing fade.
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

        private void ShowWin()
        {
            m_ImgResult.enabled = true;
            m_ObjWin.SetActive(true);
            m_UIWinScore.ShowWords(m_iWinMoney.ToString("N0"));

            // A win of 2000000 or more hides double-up and centres take-win, leaving taking the
            // win as the only choice; RateGameOver restores both.
            if (m_iWinMoney >= 2000000)
            {
                m_btnDoubleUp.gameObject.SetActive(false);
                m_btnTakeWin.transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        private void ShowLose()
        {
            m_fGray = 1;
            m_ImgResult.enabled = true;
            // 轉灰階
            FadeGray();
      
        }

        /// <summary>
        /// 顯示收分畫面
        /// </summary>
        /// <param name="_iNowMoney"></param>
        public void ShowTakeWin(int _iNowMoney, UnityAction _CallBack)
        {
            // The coin animation gets the caller's callback, while the result panel fades out in
            // parallel.
            Lobby.CCoinAniMgr.Instance.showGameCoinEmissionAni((uint)_iNowMoney, 0.5f, transform.localPosition, _CallBack);
            // Fades the result group from 1 to 0 over one second, and its completion runs
            // RateGameOver, so the win path closes itself; RateGameOver puts the alpha back to 1.
            DOTween.To(() => m_Result.alpha, x => m_Result.alpha = x, 0, 1)
                   .OnComplete(RateGameOver);
        }

        private void SetButtonActive(bool _bEnable)
        {
            m_btnBig.enabled = _bEnable;
            m_btnSmall.enabled = _bEnable;
        }

        private void FadeGray()
        {
   
            // Waits 0.5 seconds, then moves m_fGray from 1 to 0 over one second and writes each
            // step to the material; FadeGrayOver then shows the lose panel.
            DOTween.To(() => m_fGray, x => m_fGray = x, 0, 1).SetDelay(0.5f).OnUpdate(() =>
            {
                m_MatResult.SetFloat(m_iGrayValue, m_fGray);
            }).OnComplete(FadeGrayOver);
        }

        private void FadeGrayOver()
        {
            m_ObjLose.SetActive(true);
            // RateGameOver is handed to the timer with 1.5 seconds, so a loss closes itself with
            // no caller action.
            m_DelayTimer.DelayTimeToDo(1.5f, RateGameOver);
        }

        /// <summary>
        /// Hides the panels and result image only; the round count, buttons and alpha are reset in
        /// RateGameOver.
        /// </summary>
        public void CloseRateGame()
        {
            m_objBattle.SetActive(false);
            m_ImgResult.enabled = false;
            m_ObjWin.SetActive(false);
            m_ObjLose.SetActive(false);
        }

        /// <summary>
        /// 比倍結束
        /// </summary>
        public void RateGameOver()
        {
            Lobby.CCoinAniMgr.Instance.setCoinDisplay(true);

            CloseRateGame();
            // Resetting here makes the next OpenRateGame show round 1.
            m_iRound = 0;

            m_Result.alpha = 1;
            m_btnDoubleUp.gameObject.SetActive(true);
            // Undoes the layout change ShowWin makes for large wins.
            m_btnTakeWin.transform.localPosition = new Vector3(160, 0, 0);

            // Raised last, after every reset, so listeners see the screen back in its starting
            // state.
            if (m_RateGameOver != null)
            {
                m_RateGameOver();
            }
        }
    }
}
