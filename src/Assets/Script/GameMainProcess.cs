/*
 * Drives a scratch-card round each frame, with an optional automatic mode. Update routes each
 * frame to AutoPlay or NotAuto, then to CommonOperators, and while a round is active it sends the
 * selected position. m_WorkingStae is the outer stage, set here and by callers through
 * SetCurrentWorkState. Inside the SelectScratchNumber stage, m_eCurrentState steps through
 * generating a code, then selecting and matching nine codes with short timed waits between them.
 * Most view work is forwarded to ScratchView._Instance.
 */
using UnityEngine;

namespace GameService013
{
    public class GameMainProcess : MonoBehaviour 
    {
        bool m_bAutoSpin = false;
        private float fTime = 0.0f;
        private float m_fWaittingTime = 0.0f;
        private eScratchGameState m_eCurrentState;
        private eScratchGameState m_eNextState;
        private int m_iSelectedIndex = 0;
        private int m_iSelectedPos = 0;
        private WorkState m_WorkingStae;
        private bool m_bPlaying = false;

        /// <summary>
        /// Awake sets this, so when several instances exist, the last one to awaken is exposed.
        /// </summary>
        private static GameMainProcess m_Instance = null;
        public static GameMainProcess _Instance
        {
            get{ return m_Instance; }
        }

        public bool _bAutoSpin
        {
            set{ m_bAutoSpin = value; }
            get{ return m_bAutoSpin; }
        }

        private bool _bPlaying
        {
            set{ m_bPlaying = value; }
            get{ return m_bPlaying; }
        }

        void Awake()
        {
            m_Instance = this;
        }

        void Update () 
        {
            if( _bAutoSpin )
            {
                AutoPlay();
            }
            else{
                NotAuto();
            }
            CommonOperators();

            if( _bPlaying )
            {
                // This runs every frame from StartShine until StopGameRound clears the flag.
                NormalGame._Instance.SendUserSelectedPosition();
            }
        }

        void NotAuto()
        {
            // Auto mode switches on here when the control manager's auto spin is on, and it is
            // switched off only inside AutoPlay.
            if ( GameRoot._Instance._GameControlMgr != null )
            {
                if ( GameRoot._Instance._GameControlMgr._bAutoSpin )
                {
                    _bAutoSpin = true;
                }
            }
            ScratchView._Instance.SetMaterialShine();
        }

        void CommonOperators()
        {
            switch( m_WorkingStae )
            {
                case WorkState.FINAL_VERIFY:
                    // The state moves to WAITTING_ANIMATION before the result is shown, so
                    // ShowResult runs for one frame only. WASH_WIN_MONEY, by contrast, calls
                    // WashWinMoney every frame until another state is set.
                    SetCurrentWorkState( WorkState.WAITTING_ANIMATION );
                    ScratchView._Instance.ShowResult( NormalGame._Instance._iWinMoney );
                    break;
                case WorkState.WASH_WIN_MONEY:
                    ScratchView._Instance.WashWinMoney();
                    break;
                default:
                    break;
            }
        }

        void AutoPlay()
        {
            WorkState eState = m_WorkingStae;
            switch( eState )
            {
                case WorkState.SelectScratchNumber:
                    SelectScratchPos();
                    break;
                case WorkState.SelectWiningCode:
                    // Spin is pressed only after the air animation stops. While it plays, turning
                    // auto off on the control manager also ends auto mode here.
                    if( !ScratchView._Instance.IsPlayingAirAnimation())
                    {
                        PressAutoSpinBtn();
                        m_WorkingStae = WorkState.Waiting;
                    }
                    else
                    {
                        if(GameRoot._Instance._GameControlMgr._bAutoSpin == false)
                            _bAutoSpin = false;
                    }
                    break;
                case WorkState.DisplayResult:
                    m_WorkingStae = WorkState.Waiting;
                    if(GameRoot._Instance._GameControlMgr._bAutoSpin == false)
                        _bAutoSpin = false;
                    break;
                default:
                    break;
            }
        }

        void SelectScratchPos()
        {
                switch( m_eCurrentState )
                {
                case eScratchGameState.CHOICE_CODE:
                    NormalGame._Instance.AutomaticlyGenerateWiningCode();
                    SetWaittingTime( 0.06f , eScratchGameState.SLECTECT_ONE_CODES );
                    m_iSelectedIndex = 0;
                    break;
                case eScratchGameState.SLECTECT_ONE_CODES:
                    m_iSelectedPos = NormalGame._Instance.SelectOneCode( m_iSelectedIndex );
                    SetWaittingTime( 0.06f , eScratchGameState.MATCH_ONE_NUMBER );
                    break;
                case eScratchGameState.MATCH_ONE_NUMBER:
                    // A null match leaves the index unchanged, so the same index is selected and
                    // matched again on the next pass.
                    if( NormalGame._Instance.MatchTheNumber( m_iSelectedPos , m_iSelectedIndex ) != null )
                    {
                        m_iSelectedIndex++;
                    }
                    // Nine matched codes end the selection. With one 0.06 s wait after generating
                    // and after each selection, nine first-try matches take at least about 0.6 s
                    // before the final 1 s wait.
                    if( m_iSelectedIndex >= 9 )
                    {
                        SoundMgr._Instance.Play( eSoundKind.OPEN );
                        SetWaittingTime( 1f , eScratchGameState.FINISH_GAMING );
                    }
                    else
                    {
                        m_eCurrentState = eScratchGameState.SLECTECT_ONE_CODES;
                    }
                    break;
                case eScratchGameState.FINISH_GAMING:
                    m_WorkingStae = WorkState.DisplayResult;
                    m_eCurrentState = eScratchGameState.NONE;
                    break;
                case eScratchGameState.WAIT_FOR_SOMETIME:
                    // The timer grows by frame time and must exceed the wait, so the next state
                    // begins on the first frame after the delay and never earlier.
                    fTime += Time.deltaTime;
                    if( fTime > m_fWaittingTime )
                    {
                        m_eCurrentState = m_eNextState;
                        fTime = 0.0f;
                    }
                    break;
                }
        }

        void SetWaittingTime( float time , eScratchGameState nextState )
        {
                // Resetting the timer measures each wait from this call, and the target state
                // applies only when the WAIT_FOR_SOMETIME case expires.
                fTime = 0.0f;
                m_eCurrentState = eScratchGameState.WAIT_FOR_SOMETIME;
            m_eNextState = nextState;
                m_fWaittingTime = time;
        }
            
        void PressAutoSpinBtn()
        {
            GameRoot._Instance._GameControlMgr.clickSpin();
        }

        public void SetCurrentWorkState( WorkState state )
        {
            m_WorkingStae = state;
        }

        public void StartPlayGame()
        {
            // Both state levels are set, so in auto mode the next Update begins by generating a
            // code.
            m_WorkingStae = WorkState.SelectScratchNumber;
            m_eCurrentState = eScratchGameState.CHOICE_CODE;

            StartShine();
        }

        public void StartShine()
        {
            ScratchView._Instance.StartShine();
            _bPlaying = true;
        }

        public void StopGameRound()
        {
            ScratchView._Instance.StopShine();
            // Clearing the flag stops the per-frame SendUserSelectedPosition calls.
            _bPlaying = false;
        }

        void OnDestroy()
        {
        }

        public void ActiveScratchArea( bool bActive )
        {
            ScratchView._Instance.SetActiveScratchArea( bActive );
        }

        public void ShowWiningCode( int pos , int type )
        {
            ScratchView._Instance.ShowWiningCode( pos , type );
        }

        public int GetMatchCount()
        {
            return ScratchView._Instance._iMatchCount;
        }
    }

}
