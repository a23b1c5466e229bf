/*
 * Drives the bottom control bar of a slot-style game that supports a two-sided bet. Awake clones
 * each sub-panel prefab under the background image, and Start then initialises those clones, so
 * every later call reaches the live instances rather than the prefabs. Public methods and
 * base-class overrides mostly forward to the clones: spin and auto-spin go to the button panel,
 * bet amounts and bet locking go to the double-bet panel, winnings go to the win panel, and
 * free-spin mode is spread across several panels at once. The double-bet object may arrive before
 * or after Awake, and the m_bInit flag makes sure it is built exactly once in either order.
 */
using LobbyMap;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UITools;
using Utility;
using Utility.Data;

namespace Public
{
    public class UIGameControlDoubleBetting : CGameControlStructure
    {
        public enum EButtonType
        {
            SPIN,
            INFO,
            STOP,
            AUTOSTP,
            CUSTOMIZE,
            Mission,
            BET
        }

        public enum EImageType
        {
            BG,
            WIN,
            TOTAL_BET_BG,
            COMPELETE_REQUIR,
            BAR,
            BAR_BG,
            TASK_MESSAGE_BG,
            TASK_MESSAGE_LEFT,
            TASK_MESSAGE_RIGHT,
            TASK_MESSAGE_TITLE,            
            TASK_MESSAGE_INNERFRAME,
            TASK_MESSAGE_COMPLETE,
        }

        [SerializeField]
        private Image m_imageBg;

        [SerializeField]
        private UIAllButton m_uiallbutton;

        [SerializeField]
        private UIInfo m_uiinfo;

        [SerializeField]
        private UITaskProgressSecondEdition m_uitaskprogress;
        [SerializeField]
        private UITotalDoubleBet m_uitotaldoublebet;

        [SerializeField]
        private UIWin m_uiwin;

        [SerializeField]
        private UIFreeSpinTip m_freeSpinTip;

        /// <summary>
        /// Local positions given to each cloned panel under the background image, matched to the
        /// prefab fields above.
        /// </summary>
        [SerializeField]
        private Vector3 m_v3UIAllButton = Vector3.zero;
        [SerializeField]
        private Vector3 m_v3UIInfo = Vector3.zero;
        [SerializeField]
        private Vector3 m_v3UITaskProgress = Vector3.zero;
        [SerializeField]
        private Vector3 m_v3UITotalDoubleBet = Vector3.zero;
        [SerializeField]
        private Vector3 m_v3UIWin = Vector3.zero;
        [SerializeField]
        private Vector3 m_v3UIFreeSpin = Vector3.zero;

        /// <summary>
        /// Set at the end of Awake; tells setDoubleBet whether the panels exist yet so it can build
        /// the double-bet object now or leave it to Awake.
        /// </summary>
        private bool m_bInit;

        /// <summary>
        /// Stored by setDoubleBet and built into the double-bet panel by instantiateDoubleBet.
        /// </summary>
        private GameObject m_goDoubleBet;

        private void Awake()
        {
            base.Awake();

            Transform transHolder = m_imageBg.transform;

            m_imageBg.sprite = CGameControlResources.getResource("bg_down") as Sprite;

            // Each prefab field is overwritten with its own clone, so from here on the field
            // refers to the scene instance and the prefab is no longer reachable through it.
            this.m_uiallbutton = Instantiate<UIAllButton>(this.m_uiallbutton, transHolder);
            this.m_uiallbutton.transform.localPosition = this.m_v3UIAllButton;

            this.m_uiinfo = Instantiate<UIInfo>(this.m_uiinfo, transHolder);
            this.m_uiinfo.transform.localPosition = this.m_v3UIInfo;

            this.m_uitaskprogress = Instantiate<UITaskProgressSecondEdition>(this.m_uitaskprogress, transHolder);
            this.m_uitaskprogress.transform.localPosition = this.m_v3UITaskProgress;

            this.m_uiwin = Instantiate<UIWin>(this.m_uiwin, transHolder);
            this.m_uiwin.transform.localPosition = this.m_v3UIWin;

            this.m_uitotaldoublebet = Instantiate<UITotalDoubleBet>(this.m_uitotaldoublebet, transHolder);
            this.m_uitotaldoublebet.transform.localPosition = this.m_v3UITotalDoubleBet;

            this.m_freeSpinTip = Instantiate<UIFreeSpinTip>(this.m_freeSpinTip, transHolder);
            this.m_freeSpinTip.transform.localPosition = m_v3UIFreeSpin;

            m_bInit = true;

            // Covers the case where setDoubleBet ran before Awake; at that point m_bInit was still
            // false, so the build was left for now.
            if (null != m_goDoubleBet)
            {
                instantiateDoubleBet();
            }
        }

        private void Start()
        {
            // Init runs in Start, after Awake has replaced every field with a clone, so these
            // calls configure the instances that are shown.
            this.m_uiallbutton.init(this);
            this.m_uiinfo.init();
            this.m_uitaskprogress.init(new UnityAction(startShowMessag), _CallbackSymbolSprite);
            // Hands the task-progress clone to the base class.
            this.SetTask(this.m_uitaskprogress);
            this.m_uiwin.init(this);
            m_freeSpinTip.init();
        }

        /// <summary>
        /// Only forwards to the base implementation; without this call the base per-frame logic
        /// would be hidden by this private method.
        /// </summary>
        private void Update()
        {
            base.Update();
        }

        private void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Write-only; passes the help data to the info panel, which must already be cloned, so it
        /// should not be set before Awake.
        /// </summary>
        public GameHelp gamehelp
        {
            set
            {
                this.m_uiinfo.m_gamehelp = value;
            }
        }

        // multi bet 的左邊金額
        public int _iLeft
        {
            get { return _iArrBetMoney[0]; }
            set
            {
                _iArrBetMoney[0] = value;
                m_uitotaldoublebet.SetTextBetMoney();
            }
        }
        /// <summary>
        /// Right-hand amount, stored at index 1 of the shared bet array; like _iLeft, its setter
        /// also redraws the bet text.
        /// </summary>
        public int _iRight
        {
            get { return _iArrBetMoney[1]; }
            set
            {
                _iArrBetMoney[1] = value;
                m_uitotaldoublebet.SetTextBetMoney();
            }
        }

        /// <summary>
        /// Works in either order: if Awake has already run, the object is built now; if not, it is
        /// only stored and Awake builds it.
        /// </summary>
        public void setDoubleBet(GameObject _go)
        {
            m_goDoubleBet = _go;

            if (m_bInit)
            {
                instantiateDoubleBet();
            }
        }

        /// <summary>
        /// Mission has no case here, so asking for it returns null.
        /// </summary>
        public Button GetButton(EButtonType _eButtonType)
        {
            Button retButton = null;
            switch (_eButtonType)
            {
                case EButtonType.SPIN:
                    retButton = m_uiallbutton.m_btnSpin;
                    break;

                case EButtonType.INFO:
                    retButton = m_uiinfo.m_btnInfo;
                    break;

                case EButtonType.STOP:
                    retButton = m_uiallbutton.m_btnStop;
                    break;

                case EButtonType.AUTOSTP:
                    retButton = m_uiallbutton.m_btnAutoSpin;
                    break;

                case EButtonType.CUSTOMIZE:
                    retButton = m_uiallbutton.m_btnCustomize;
                    break;

                case EButtonType.BET:
                    retButton = m_uitotaldoublebet.m_btnBet;
                    break;
            }
            return retButton;
        }

        /// <summary>
        /// Only BG, WIN and TOTAL_BET_BG are mapped; every other image type returns null.
        /// </summary>
        public Image GetImage(EImageType _eImageType)
        {
            Image retImage = null;
            switch (_eImageType)
            {
                case EImageType.BG:
                    retImage = m_imageBg;
                    break;

                case EImageType.WIN:
                    retImage = m_uiwin.m_imageWin;
                    break;

                case EImageType.TOTAL_BET_BG:
                    retImage = m_uitotaldoublebet.m_imageTotalBet;
                    break;
            }
            return retImage;
        }

        public void showCustomize(bool _bShow, string sCountMsg = "")
        {
            this.m_uiallbutton.showCustomize(_bShow, sCountMsg);
        }

        public void SetSpinImageToPlay()
        {
            this.m_uiallbutton.SetSpinImageToPlay();
        }

        public void setSpinImageToSpin()
        {
            m_uiallbutton.setSpinImageToSpin();
        }

        /// <summary>
        /// Locks the controls first and then marks the base game state as PLAYING.
        /// </summary>
        public void SetSpinStatusToPlaying()
        {
            setGameState(true);
            _stateGameState = GameState.PLAYING;
        }

        public void clickSpin()
        {
            m_uiallbutton.clickSpinBtn();
        }

        public override void setStopSpin()
        {
            // Keeps the auto-spin state from before the stop, so it can be read after auto-spin
            // has been switched off.
            m_bTempLastAutoSpinStatus = _bAutoSpin;
            m_uiallbutton.setAutoSpinOff();
        }

        public override void startAutoSpin()
        {
            m_uiallbutton.setAutoSpinRun();
        }

        public override void switchStopBtn(bool flag)
        {
            m_uiallbutton.switchStopBtn(flag);
        }

        public override void setTotalWin(int money)
        {
            // The amount is added to the running win total, not put in its place; with 100 already
            // won, setTotalWin(50) shows 150.
            AddWinMoney(money);
            m_uiwin.setTxtMoney();
        }

        /// <summary>
        /// A running game locks spin and bet and turns off the home and buy buttons;
        /// setGameState(false) turns all of them back on.
        /// </summary>
        public override void setGameState(bool bRunning)
        {
            setSpinGameState(bRunning);
            setBetGameState(bRunning);
            setBtnHomeEnable(!bRunning);
            SetBtnBuyEnable(!bRunning);
        }

        public override void setSpinGameState(bool bRunning)
        {
            m_uiallbutton.setGameState(bRunning);
        }

        public override void setBetGameState(bool bRunning)
        {
            m_uitotaldoublebet.setGameState(bRunning);
        }

        /// <summary>
        /// Called when a spin's control phase ends. Without auto-spin, the button panel's end state
        /// is restored. With auto-spin on, the next spin starts only if bRunAutoSpin is true;
        /// otherwise nothing happens here.
        /// </summary>
        protected override void runControlEnd()
        {
            if (!_bAutoSpin)
            {
                m_uiallbutton.runControlEnd();
            }
            else
            {
                if (bRunAutoSpin)
                {
                    m_uiallbutton.runSpin();
                }
            }
        }

        protected override UICharGenerator getWinMoney()
        {
            return m_uiwin.m_chargeneratorMoney;
        }

        protected override void setMoneyText()
        {
            m_uitotaldoublebet.SetTextBetMoney();
        }

        /// <summary>
        /// The panel is initialised with this controller before the stored object is built into it.
        /// </summary>
        private void instantiateDoubleBet()
        {
            m_uitotaldoublebet.init(this);
            m_uitotaldoublebet.instantiateDoubleBet(m_goDoubleBet);
        }

        public override void setFreeSpin(bool bOpen)
        {
            if (bOpen)
            {
                // On entering free-spin mode, the bet is replaced by the free-spin bet. Leaving
                // the mode does not set the bet back.
                _iBetMoney = m_freeSpinInfo.m_ushortBet;

                m_uitotaldoublebet.setFreeSpinMode(true);
                m_uiallbutton.setFreeMode(true);

                m_freeSpinTip.setFreeMode(true);
                m_freeSpinTip.setFreeSpinCount(m_freeSpinInfo._byteFreeSpin);
            }
            else
            {
                m_uitotaldoublebet.setFreeSpinMode(false);
                m_uiallbutton.setFreeMode(false);
                m_freeSpinTip.setFreeMode(false);
            }
        }

        protected override void refreshFreeSpinAndShowCongeratulation()
        {
            // The remaining count is refreshed only while the tip is being shown.
            if (m_freeSpinTip.m_bShowView)
            {
                m_freeSpinTip.setFreeSpinCount(m_freeSpinInfo._byteFreeSpin);
            }

            if (m_freeSpinInfo.m_bReadyEndFreeSpin)
            {
                // The flag is cleared before anything else, so the end-of-free-spin steps run once
                // per end rather than on every refresh.
                m_freeSpinInfo.m_bReadyEndFreeSpin = false;
                setFreeSpin(false);

                Lobby.FreeSpin.CLobbyFreeSpinMgr._instaince.refreshUI();

                // Opens the congratulations view with the score won during free spins, after the
                // mode is closed and the lobby free-spin UI is refreshed.
                UIFreeSpinCongeratulations.openUIFreeSpinCongeratulation(m_freeSpinInfo._iWinScoreByFreeSpin);
            }
        }
    }
}
