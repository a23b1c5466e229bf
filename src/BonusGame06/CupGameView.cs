/*
 * Runs the cup game screens by chaining manager animations through callbacks: the start sequence,
 * each round's odds, the cups dropping and shuffling, a timed pick with auto-select, results and
 * scores, and a final total whose wait follows the win sound. Most show methods pass their end
 * callback down the chain, and cup picks go out through the callback given to initView. initCanvas
 * points every canvas at the game camera and forces it orthographic until undoCameraSetting.
 * Opening help stops the pick countdown, and pausing stops the delay timer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BonusGame06 {
    public class CupGameView : MonoBehaviour , Public.IBonusTimer , Public.IBonusPause {

        [SerializeField]
        private Canvas[] m_AryCanvas;

        [SerializeField]
        private Public.BonusHelp m_help;

        [SerializeField]
        private Button m_btnOpenHelp;

        [SerializeField]
        private OddsMgr m_OddsMgr;

        [SerializeField]
        private CupsMgr m_CupsMgr;

        [SerializeField]
        private SunsMgr m_SunsMgr;

        [SerializeField]
        private ScoreMgr m_ScoreMgr;

        [SerializeField]
        private EventTrigger m_eventTriggerSkipWin;

        private UnityAction m_ViewShowEndCallback;
        private UnityAction<int> m_CupSelectCallback;

        private int m_iSunFallCount;
        private bool m_bAutoSelect;
        private bool m_bReCountTimer;

        private int m_iBet;

        static private int MAX_SUN_NUM = 3;

        /// <summary>
        /// This is the index of the auto-select panel canvas, so m_AryCanvas needs at least three
        /// entries.
        /// </summary>
        static private int AUTO_PANEL_INDEX = 2;

        [SerializeField]
        private BonusSoundMgr m_soundMgr;

        [SerializeField]
        private float m_fWaitForSpeedUpTime = 4;

        [SerializeField]
        private float m_fGameEndDelay = 1;

        /// <summary>
        /// m_delayTimer times the end-of-game wait, and m_delayBonusTimer times the pick countdown.
        /// Both advance only in Update.
        /// </summary>
        private AcTween.CVirtualTween m_delayTimer = new AcTween.CVirtualTween();
        private AcTween.CVirtualTween m_delayBonusTimer = new AcTween.CVirtualTween();

        private Camera m_GameCamera;
        private bool m_bSavedOrthographic;

        public void initCanvas(Camera _camGameCamera) {

            // The camera's orthographic flag is saved before being forced on, so undoCameraSetting
            // can restore it.
            m_GameCamera = _camGameCamera;
            m_bSavedOrthographic = m_GameCamera.orthographic;
            m_GameCamera.orthographic = true;

            for (int i = 0 ; i < m_AryCanvas.Length ; ++i) {
                m_AryCanvas[ i ].worldCamera = _camGameCamera;
            }
        }

        public void undoCameraSetting() {
            if (m_GameCamera != null) {
                m_GameCamera.orthographic = m_bSavedOrthographic;
            }
        }

        public void initView(UnityAction<int> _CupSelectCallback, UnityAction _CupSelectUpAniCallback) {
            m_OddsMgr.init();
            m_CupSelectCallback = _CupSelectCallback;
            m_CupsMgr.init(onPlayerSelectCup,_CupSelectUpAniCallback);
            m_ScoreMgr.init();
            m_SunsMgr.init();
            m_help.init( m_btnOpenHelp , this); 
            m_AryCanvas[ AUTO_PANEL_INDEX ].enabled = false;
            m_eventTriggerSkipWin.enabled = false;
        }

        enum ETimerState {
            FREE,
            WAIT_FOR_HELP,
            SHOW_ODDS,
            TIMER_ON
        }

        bool m_bTimerStop;

        public void showStart(int _iBet, UnityAction _endCallback = null) {
            m_ViewShowEndCallback = _endCallback;
            m_iBet = _iBet;
            
            // The start sequence is help on ready, then the bet display, then the next sun
            // falling, then all cups rising, and finally m_ViewShowEndCallback.
            m_help.openOnGameReady(showBet);
        }

        private void showBet() {
            m_ScoreMgr.showBet( m_iBet , delegate() {
                showNextSunDown(showAllCupUp);
            });
        } 

        private void showAllCupUp() {
            m_CupsMgr.showAllCupUp( m_ViewShowEndCallback );
        }

        public void showUpdateOdds(int[] _iAryOdds, UnityAction _endCallback = null) {
            m_ViewShowEndCallback = _endCallback;

            // After the odds show, the cups drop and shuffle, and then the pick countdown starts.
            m_OddsMgr.showRadomOdds( _iAryOdds , showCupsDown);
         }

        private void delayShowCupDown() {
            m_delayTimer.stopTween();
            m_delayTimer.delayToCallback( 1f , showCupsDown );
        }

        private void showCupsDown() {
            m_CupsMgr.showCupDown( showMoveCup );
        }

        private void showMoveCup() {
            m_CupsMgr.showCupMove( startAutoTimer );
        }

        private void startAutoTimer() {
            m_CupsMgr.showCupsTip();

            // With the default 4 s wait, the tips speed up at 4 s and speedUpTip picks at 6 s.
            // After an automatic pick, with the panel not yet clicked, the next pick comes after
            // 0.5 s. A wait of 6 s or more skips the speed-up and picks at 6 s.
            if (6f > m_fWaitForSpeedUpTime) {
                if (m_bAutoSelect == false) {
                    m_delayBonusTimer.delayToCallback( m_fWaitForSpeedUpTime , speedUpTip );
                } else {
                    m_delayBonusTimer.delayToCallback( 0.5f , autoSelectCup );
                }
            } else {
                m_delayBonusTimer.delayToCallback( 6f , autoSelectCup );
            }
        }

        private void speedUpTip() {
            m_CupsMgr.speedUpCupTips();
            m_delayBonusTimer.delayToCallback( 6f - m_fWaitForSpeedUpTime , autoSelectCup );
        }

        private void autoSelectCup() {
            m_bAutoSelect = true;
            m_AryCanvas[ AUTO_PANEL_INDEX ].enabled = true;
            // This invokes a random cup button's onClick, which runs the same listeners as a tap.
            m_CupsMgr.radomSelectCup();
        }

        public void onClickAutoPanel() {
            m_bAutoSelect = false;
            m_AryCanvas[ AUTO_PANEL_INDEX ].enabled = false;
        }

        private void onPlayerSelectCup(int _iCup) {
            m_soundMgr.playSound("ngSelect");
            // Stopping the countdown keeps a pending automatic pick from firing after the player
            // has chosen.
            m_delayBonusTimer.stopTween();

            if (m_CupSelectCallback != null) {
                m_CupSelectCallback( _iCup );
            }
        }

        public void setOdds(int[] _iAryOdds) {
            m_OddsMgr.setAllOdds( _iAryOdds );
        }

        public void showSelectResult(bool _bSelectResult, UnityAction _endCallback = null) {
            if (_bSelectResult == false) {
                m_soundMgr.playSound("ngCollect");
            } else {
                m_soundMgr.playSound("ngAward");
            }

            m_CupsMgr.showCupSelectResult( _bSelectResult , _endCallback );
        }

        public void showReward(int _iReward, UnityAction _endCallback = null) {
            m_ScoreMgr.showNomalScore( _iReward , _endCallback );
        }

        public void showNextSunDown(UnityAction _endCallback = null ) {
            // Once three suns have fallen, further calls do nothing and their callbacks never run.
            if ( m_iSunFallCount < MAX_SUN_NUM) {
                m_SunsMgr.showSunFall( m_iSunFallCount , _endCallback );
                m_iSunFallCount ++;
            }
        }

        public void showOtherOdds(bool _bShowBear, UnityAction _endCallback = null) {
            m_CupsMgr.showOtherCupUp( _endCallback , _bShowBear );
        }

        public void showGameResult(int _iTotalWinMoney, bool _bTotalWin , UnityAction _endCallback = null) {
            m_soundMgr.playSound("ngWin");
            m_soundMgr.stopBGM();
            m_AryCanvas[ AUTO_PANEL_INDEX ].enabled = false;
            m_ViewShowEndCallback = _endCallback;
            m_CupsMgr.showCupTotalResult( _bTotalWin );
            // The serialized delay field holds the start time here, and showEndScoreDelay turns it
            // into the remaining wait.
            m_fGameEndDelay = Time.time;
            m_ScoreMgr.showTotalScore( _iTotalWinMoney , showEndScoreDelay );
        }

        private void showEndScoreDelay() {
            m_eventTriggerSkipWin.enabled = true;
            // The remaining wait is the win sound length minus the time already spent. For
            // example, a 5 s sound after 3 s of score counting leaves 2 s.
            m_fGameEndDelay = m_soundMgr.getSoundLength("ngWin") - ( Time.time - m_fGameEndDelay );
            m_delayTimer.delayToCallback( m_fGameEndDelay , showEndTimeUp );
        }

        private void showEndTimeUp() {
            m_soundMgr.stopSound("ngCoin");

            if (m_ViewShowEndCallback != null) {
                m_ViewShowEndCallback();
            }
        }

        private void Update() {
            m_delayTimer.UpdateTween();
            m_delayBonusTimer.UpdateTween();
        }

        public void skipWinWait() {
            m_eventTriggerSkipWin.enabled = false;
            m_soundMgr.stopSound( "ngWin" );

            // This calls showEndTimeUp only while the end wait is running. Stopping the timer
            // first keeps the callback from running twice.
            if (m_delayTimer.bIsActive) {

                m_delayTimer.stopTween();
                showEndTimeUp();
            }
        }

        public void onHelpClose() {

            m_soundMgr.unPauseAllSound();

            // The countdown restarts from its beginning and shows the tips again, rather than
            // resuming where it stopped.
            if( m_bReCountTimer){
                startAutoTimer();
                m_bReCountTimer = false;
            }
        }

        public void onHelpOpen() {
            m_soundMgr.pauseAllSound();

            // Only an active pick countdown is stopped. Its tips stay hidden until onHelpClose
            // restarts it.
            if (m_delayBonusTimer.bIsActive) {
                
                m_CupsMgr.closeCupsTip();
                m_delayBonusTimer.stopTween();
                m_bReCountTimer = true;
            }
        }

        public void pauseAnimation() {
            // Only m_delayTimer is halted, and the pick countdown in m_delayBonusTimer keeps its
            // state.
            if (m_delayTimer.bIsActive) {
                m_delayTimer.stopTween();
                m_bTimerStop = true;
            }
        }

        public void unPauseAnimation() {
            if (m_bTimerStop) {
                m_delayTimer.playTween();
            }
        }
    }
}
