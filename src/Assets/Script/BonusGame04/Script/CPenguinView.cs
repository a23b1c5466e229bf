/*
 * Drives the penguin game's presentation for CPenguinGame. Most show methods store their callback
 * in the single m_CallBack slot and hand onShowAniEnd to an animator. So only one animation chain
 * is awaited at a time, and a newer call replaces the pending callback. The stop button is run by
 * m_btnTimer: left idle for 6 s it switches to auto mode, which then presses the button 0.5 s
 * after each enable. Opening help cancels that countdown and closing it restarts it. The game
 * camera is forced to perspective for the game and restored by recoverCamera.
 */
using UnityEngine;
using UnityEngine.UI;
using UTimer;
using DG.Tweening;
using Public;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace BonusGame04
{
    public class CPenguinView : MonoBehaviour, IBonusTimer
    {
        private static float PPWER_DIV;
        private static int AUTO_CANV_INDEX;

        public delegate void ViewEndCallBack();
        private CPenguinGame m_GameCtrl;
        [SerializeField]
        BonusHelp m_bonusHelp04;
        [SerializeField]
        Button m_btnHelp;
        [SerializeField]
        BonusSoundMgr m_SoundMgr;
        [SerializeField]
        Canvas[] m_canvAryGame;
        [SerializeField]
        CPenguin m_Pengine;
        [SerializeField]
        CReadyAni m_ReadyAni;
        [SerializeField]
        CWinAni m_WinAni;
        [SerializeField]
        CLevelUpAni m_LevelUpAni;
        [SerializeField]
        CLifeAni m_PagineLifeAni;
        [SerializeField]
        Button m_btnStop;
        [SerializeField]
        CScoreAni m_ScoreAni;
        [SerializeField]
        CSpeedIndicator m_SpeedIndicator;
        [SerializeField]
        CInfoRunAni m_InfoAni;
        [SerializeField]
        EventTrigger m_eventTriggerSkipWait;
        /// <summary>
        /// Number of odds-scroll turns for each power level from 0 to 3.
        /// </summary>
        readonly int[] m_iAryInfoRunTurn = new int[4] { 1, 2, 3, 5 };

        /// <summary>
        /// Stays -1 until setPowerLevel runs on a stop; showPengineReadyToRunAni indexes
        /// m_iAryInfoRunTurn with it.
        /// </summary>
        int m_iPowerLevel = -1;

        /// <summary>
        /// m_btnTimer runs the auto-mode and auto-click delays; m_gameTimer runs only the
        /// end-of-game wait.
        /// </summary>
        DelayTimer m_btnTimer;
        DelayTimer m_gameTimer;
        Camera m_camGameCamera;
        /// <summary>
        /// The camera's own projection, saved so recoverCamera can put it back.
        /// </summary>
        bool m_bGameCameraOrthoGraphic;

        ViewEndCallBack m_CallBack;

        bool m_bAutoMode;
        bool m_bReCountTimer;

        public void setCanvasCamera(Camera _camGameCamera)
        {
            foreach (Canvas c in m_canvAryGame)
            {
                c.worldCamera = _camGameCamera;
            }
            setCameraPerspective(_camGameCamera);
        }

        public void initView(int[] _iAryInitRule, int _iInitLife, int _iInitScore, CPenguinGame _GameCtrl)
        {
            m_bonusHelp04.init(m_btnHelp, this);
            m_GameCtrl = _GameCtrl;
            m_btnTimer = DelayTimer.AddTimerComponent(gameObject);
            m_gameTimer = DelayTimer.AddTimerComponent(gameObject);
            // The skip trigger stays off until the total win animation has finished.
            m_eventTriggerSkipWait.enabled = false;

            m_ReadyAni.initReadyAni();
            m_WinAni.initWinAni();
            m_LevelUpAni.initLevelUpAni();
            m_SpeedIndicator.initIndicator();
            m_InfoAni.init(_iAryInitRule);
            m_PagineLifeAni.initPenguinLife();
            m_ScoreAni.initScore(_iInitScore);
        }

        void setCameraPerspective(Camera _camGameCamera)
        {
            m_camGameCamera = _camGameCamera;
            m_bGameCameraOrthoGraphic = m_camGameCamera.orthographic;
            m_camGameCamera.orthographic = false;
        }

        public void recoverCamera()
        {
            // m_camGameCamera is null until setCanvasCamera has run, so nothing is restored in
            // that case.
            if (m_camGameCamera != null)
            {

                m_camGameCamera.orthographic = m_bGameCameraOrthoGraphic;
            }
        }

        public void resetPenguin()
        {
            m_Pengine.hidePenguin();
        }

        public void showStartAni(UnityAction _uaOnStartAniEnd)
        {
            m_bonusHelp04.openOnGameReady(_uaOnStartAniEnd);
        }

        public void showPengineReadyAni(ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_SoundMgr.playSound("ngJump");
            m_Pengine.playStartAni(onShowAniEnd);
        }

        public void showReadyAni(ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_ReadyAni.playReadyAni(onShowAniEnd);
        }

        public void showIndicatorAni()
        {
            m_SoundMgr.playSound("ngBar", true);
            m_SpeedIndicator.continueIndicatorAni();
        }

        public void showPengineReadyToRunAni(int _iTargetOdds, ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_Pengine.playRunAni(m_iPowerLevel);
            // When the odds scroll ends, stopPengineRunningAni plays the stop animation and then
            // fires the callback stored here.
            m_InfoAni.playOddsAni(_iTargetOdds, m_iAryInfoRunTurn[m_iPowerLevel], stopPengineRunningAni);
        }

        public void stopPengineRunningAni()
        {
            m_Pengine.stopRunAndPlayStopAni(onShowAniEnd);
        }

        public void showPenguinWinToIdle(ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_Pengine.playWinToIdle(onShowAniEnd);
        }

        public void showWinScoreAni(int _iScore, ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_WinAni.playWinAni(_iScore, onShowAniEnd);
        }

        public void showScoreAni(int _iScore, ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_ScoreAni.playScoreAni(_iScore, onShowAniEnd);
        }

        public void showLevelUpAni(ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_SoundMgr.playSound("ngLevelup");
            m_LevelUpAni.playLevelUpAni(onShowAniEnd);
        }

        public void showPengineLifeAni(int _iLife, ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_PagineLifeAni.playLifeAni(_iLife, onShowAniEnd);
        }

        public void showFinishGameAni(int _iTotalScore, ViewEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
			turnOffAutoMode();
            m_SoundMgr.playSound("ngWin");
            m_SoundMgr.stopBGM();
            // fWaitTime first holds the start time, then the rest of the win sound: a 4 s sound
            // with 1.5 s spent on the total win animation leaves 2.5 s before endGame.
            float fWaitTime = Time.time;
            m_WinAni.playTotalWinAni(_iTotalScore, () => {
                m_eventTriggerSkipWait.enabled = true;
				fWaitTime = m_SoundMgr.getSoundLength("ngWin") - (Time.time - fWaitTime);
                m_gameTimer.DelayTimeToDo(fWaitTime, endGame); });
        }


        /// <summary>
        /// Only a pending end wait is cut short and its callback fired; once endGame has run, this
        /// just stops the sound and the trigger.
        /// </summary>
        public void skipEndWait() {
            m_SoundMgr.stopSound("ngWin");
            m_eventTriggerSkipWait.enabled = false;
            if (m_gameTimer.bTimerActive)
            {
                m_gameTimer.CancelDelay();
                onShowAniEnd();
            }       
        }

        void endGame()
        {
            m_eventTriggerSkipWait.enabled = false;
            onShowAniEnd();
        }

        void onShowAniEnd()
        {
            if (m_CallBack != null)
            {
                m_CallBack();
            }
        }

        public void onClickStop()
        {
            // Cancelling the pending timer keeps auto mode from starting after a manual press.
            m_btnTimer.CancelDelay();
            m_btnStop.interactable = false;
            m_SpeedIndicator.stopIndicatorAni();
            m_SoundMgr.stopSound("ngBar");
            m_ReadyAni.stopFadeAni();
            // The indicator is stopped first, so the value read is where it froze.
            setPowerLevel(m_SpeedIndicator.getIndicatorValue());
            m_SoundMgr.playSound("ngStart");
            m_GameCtrl.onClickStop();
        }

        public void setStopBtnEnable(bool _bEnable)
        {
            if (_bEnable)
            {
                // Toggling the animator and replaying Normal from time 0 restarts the button's
                // visual state once it becomes interactable.
                m_btnStop.animator.enabled = false;
                m_btnStop.interactable = _bEnable;
                m_btnStop.animator.enabled = true;
                m_btnStop.animator.Play("Normal", 0, 0.0f);
                m_ReadyAni.playFadeAni();

                // In auto mode the button presses itself after 0.5 s; otherwise, 6 s without a
                // press turns auto mode on, which presses at once.
                if (m_bAutoMode)
                {
                    bool bAutoClickSet = m_btnTimer.DelayTimeToDo(0.5f, autoClick);
                }
                else
                {
                    bool bAutoModeSet = m_btnTimer.DelayTimeToDo(6.0f, turnOnAutoMode);
                }
            }
            else
            {
                m_btnStop.interactable = _bEnable;
            }
        }


        public void updateOddsInfo(int[] _iAryNewRule, int _iLevel)
        {
            m_InfoAni.setOddsLevel(_iLevel);
            m_InfoAni.setOddsRule(_iAryNewRule);
        }

        void turnOnAutoMode()
        {
            m_bAutoMode = true;
            // The third canvas in m_canvAryGame is shown only while auto mode is on.
            m_canvAryGame[2].enabled = true;
            autoClick();
        }
        public void turnOffAutoMode()
        {
            m_bAutoMode = false;
            m_canvAryGame[2].enabled = false;
        }

        /// <summary>
        /// Same steps as onClickStop, but without cancelling the timer, since it has already fired,
        /// and without the start sound.
        /// </summary>
        void autoClick()
        {
            m_btnStop.interactable = false;
            m_SpeedIndicator.stopIndicatorAni();
            m_SoundMgr.stopSound("ngBar");
            m_ReadyAni.stopFadeAni();
            setPowerLevel(m_SpeedIndicator.getIndicatorValue());
            m_GameCtrl.onClickStop();
        }

        /// <summary>
        /// Values in [0, 1) map to floor(value × 4): 0.6 gives level 2 (three turns) and 0.99 gives
        /// level 3 (five turns). Any other value, including 1.0 or a negative one, ends as level 1
        /// (two turns).
        /// </summary>
        void setPowerLevel(float _fPowerValue)
        {
            m_iPowerLevel = -1;
            if (0.0f <= _fPowerValue)
            {
                if (_fPowerValue < 1.0f)
                {
                    m_iPowerLevel = Mathf.FloorToInt(_fPowerValue * 4.0f);
                }
            }

            if (0 > m_iPowerLevel || m_iAryInfoRunTurn.Length < m_iPowerLevel)
            {
                m_iPowerLevel = 1;
            }
        }

        #region Game 暫時停止
        public void onHelpClose()
        {
            // The button is re-enabled only when help interrupted the countdown, which restarts
            // the delay from its full length.
            if (m_bReCountTimer)
            {
                setStopBtnEnable(true);
                m_bReCountTimer = false;
            }
            m_SoundMgr.unPauseAllSound();
        }

        public void onHelpOpen()
        {
            m_SoundMgr.pauseAllSound();
            // A pending auto-mode or auto-click delay is cancelled and the button locked; the flag
            // tells onHelpClose to restart it.
            if (m_btnTimer.bTimerActive)
            {
                m_btnTimer.CancelDelay();
                m_btnStop.interactable = false;
                m_bReCountTimer = true;
            }
        }


        #endregion
    }
}
