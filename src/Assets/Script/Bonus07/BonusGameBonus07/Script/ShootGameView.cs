/*
 * Coordinates the whole shooting bonus across its Round objects, keeping the round at index
 * m_iRound active. Init subscribes to each round's events and hides the other rounds, and the help
 * panel starts play by opening that round. A win event leads through the win animation, the reveal
 * of the remaining icons and the score display to EndGame, which hands the joined shot record to
 * the completion callback. A level-up event instead swaps the background and opens the next round,
 * carrying over auto mode. Every step is chained through one DelayTimer, so pauseAnimation holds
 * the whole sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Public;
using UTimer_Test;

namespace Bonus07
{
    public class ShootGameView : MonoBehaviour, IBonusTimer, IBonusPause
    {
        private DelayTimer m_DelayTimer;
        [SerializeField]
        private Image m_LevelUp;
        [SerializeField]
        private Image m_imgBack;
        [SerializeField]
        private Sprite[] m_sprBackGroup;
        [SerializeField]
        private Round[] m_AryRound;
        [SerializeField]
        private AniMgr m_AniMgr;
        [SerializeField]
        private ShowScore m_ShowScore;
        [SerializeField]
        private GameObject m_ObjYouWin;
        [SerializeField]
        private BonusHelp m_Help;
        [SerializeField]
        private Button m_btnOpenHelp;
        private int m_iRound;
        private float m_fExpAniTime = 0.6f;
        
        public delegate void OnCompleteEvent( string _strCourse );
        private OnCompleteEvent m_Complete;
        private int m_iFinalScore;

        [SerializeField]
        private Canvas m_AutoCanvas;
        private bool m_bAutoMode;
        [SerializeField]
        private Round m_NowRound;
        [SerializeField]
        private BonusSoundMgr m_SoundMgr;
        [SerializeField]
        private EventTrigger m_eventTriggerSkipWait;
        public void Init( OnCompleteEvent _Complete)
        {
            m_Complete = _Complete;
            m_eventTriggerSkipWait.enabled = false;
            if ( null != m_AryRound && 0 < m_AryRound.Length )
            {
                for( int i = 0; i < m_AryRound.Length; ++i )
                {
                    m_AryRound[ i ].Initial( i );
                    m_AryRound[ i ].m_LevelUpEvent += LevelUp;
                    m_AryRound[ i ].m_WinEvent += Win;
                    m_AryRound[ i ].m_ArrowUpEvent += ArrowUp;
                    m_AryRound[ i ].m_StartAutoPlay += AutoPlay;
                }
            }
            // m_iRound is 0 on a first Init, so the first round starts active; m_AryRound must
            // hold at least one round.
            m_NowRound = m_AryRound[ m_iRound ];
            m_NowRound.gameObject.SetActive( true );
            m_ShowScore.initScoreAni();
            m_DelayTimer = ( DelayTimer )this.gameObject.AddComponent( typeof( DelayTimer ) );
            m_Help.init( m_btnOpenHelp, this );
            // Play begins only when the help panel reports the game is ready and calls
            // startGameAni.
            m_Help.openOnGameReady( startGameAni );
            if ( null != m_AryRound && 0 < m_AryRound.Length )
            {
                for ( int i = 0; i < m_AryRound.Length; ++i )
                {
                    if ( m_AryRound[ i ] != m_NowRound )
                        m_AryRound[ i ].gameObject.SetActive( false );
                }
            }
        }
        private void startGameAni()
        {
            m_NowRound.Open( false );
        }
        public void SetRoundResult( ShootGameData.ResultData _ResultData )
        {
            m_iFinalScore = _ResultData.iFinalScore;
            for ( int i = 0; i < _ResultData.iListTarget.Count; ++i )
            {
                // Round i takes entry i of both lists, so iListAniTarget and m_AryRound must be at
                // least as long as iListTarget.
                m_AryRound[ i ].SetResult( _ResultData.iListTarget[ i ], _ResultData.iListAniTarget[ i ] );
            }
        }

        private void Win()
        {
            // Waits m_fExpAniTime (0.6 s) after the winning shot before the win sequence starts.
            m_DelayTimer.DelayTimeToDo( m_fExpAniTime, DoWinAni );
        }

        private void DoWinAni()
        {
            m_SoundMgr.playSound("ngGrow", false, false, 1.0f);
            m_NowRound.DoWinAni();
            // Timeline: the win animation plays, the remaining icons are revealed 2.5 s later, and
            // ShowScore follows 1.5 s after the reveal callback.
            m_DelayTimer.DelayTimeToDo( 2.5f, delegate () {
            m_NowRound.ShowAllIcon( delegate() {
            m_DelayTimer.DelayTimeToDo( 1.5f, ShowScore ); } ); } );
        }

        private void ShowScore()
        {
            // Hides the auto panel and clears the view's auto flag before the win screen.
            OnClickAutoPanel();
            m_SoundMgr.stopBGM();
            m_SoundMgr.playSound("ngWin", false, false, 1.0f);
            m_ObjYouWin.SetActive( true );
            m_DelayTimer.DelayTimeToDo( 1.5f, delegate () {
            m_ShowScore.playScoreAni( m_iFinalScore, ShowScoreOver ); } );
        }

        private void ShowScoreOver()
        {
            m_DelayTimer.DelayTimeToDo( 4.0f, EndGame );
            // EndGame follows in 4 s unless the player skips; the skip trigger is enabled only at
            // this point.
            m_eventTriggerSkipWait.enabled = true;
        }

        public void onSkipGameWait()
        {
            m_eventTriggerSkipWait.enabled = false;
            // Cancels the pending EndGame so the completion callback fires only once.
            m_DelayTimer.CancelDelay();
            m_SoundMgr.stopSound("ngWin");
            EndGame();
        }

        private void EndGame()
        {
            m_Complete(StringCourse());
        }

        private void ArrowUp()
        {
            m_DelayTimer.DelayTimeToDo( m_fExpAniTime, m_AniMgr.PlayArrow_Up );
        }

        private void LevelUp()
        {
            m_DelayTimer.DelayTimeToDo( m_fExpAniTime, DoLevelIconAni );
        }

        private void DoLevelIconAni()
        {
            m_SoundMgr.playSound("ngGrow", false, false, 1.0f);
            m_NowRound.DoWinAni();
            m_DelayTimer.DelayTimeToDo( 2.5f, delegate () {
            m_NowRound.ShowAllIcon( delegate() {
            m_DelayTimer.DelayTimeToDo( 2.0f, DoLevelUpAni ); } ); } );
        }

        private void DoLevelUpAni()
        {
            m_SoundMgr.playSound("ngLevelup", false, false, 0.5f);
            m_LevelUp.enabled = true;
            // Hides the finished round and shows the next round's background, so m_sprBackGroup
            // needs an entry at m_iRound + 1.
            m_AryRound[ m_iRound ].gameObject.SetActive( false );
            m_AniMgr.PlayLevelUp( true );
            m_imgBack.sprite = m_sprBackGroup[ m_iRound + 1 ];
            
            m_DelayTimer.DelayTimeToDo( 2.0f, delegate () {
            m_AniMgr.PlayLevelUp( false ); } );

            // The level-up banner stops at 2.0 s and the next round opens at 2.5 s.
            m_DelayTimer.DelayTimeToDo( 2.5f, DoLevelUpEnd );
        }

        private void DoLevelUpEnd()
        {
            m_LevelUp.enabled = false;
            m_iRound ++;
            m_NowRound = m_AryRound[ m_iRound ];
            // Opens with the view's auto flag, so auto play continues into the next level unless
            // the auto panel was clicked.
            m_NowRound.Open( m_bAutoMode );
        }

        private string StringCourse()
        {
            string strCourse = string.Empty;
            for ( int i = 0; i < m_AryRound.Length; ++i )
            {
                // Rounds are joined in array order, for example "0,3,20. 0,1,150. " followed by
                // round 1's entries.
                strCourse += m_AryRound [ i ].strCourse;
            }
            return strCourse;
        }

        private void AutoPlay()
        {
            m_bAutoMode = true;
            m_AutoCanvas.enabled = true;
        }
        
        public void OnClickAutoPanel()
        {
            // Changes only the view's flag and canvas; the current round keeps its own auto mode
            // until the round ends.
            m_bAutoMode = false;
            m_AutoCanvas.enabled = false;
        }
        
        public void onHelpClose()
        {
            m_SoundMgr.unPauseAllSound();
            if ( false == m_NowRound.bAutoMode )
            {
                // Restarts the prompt and auto-play timers from zero, but only when a manual round
                // was waiting on them.
                if ( true == m_NowRound.bTimerActive )
                {
                    m_NowRound.ResetAutoPlay();
                    m_NowRound.ReadyAutoPlay();
                }
            }
        }

        public void onHelpOpen()
        {
            m_SoundMgr.pauseAllSound();
        }

		public void pauseAnimation ()
		{
			m_DelayTimer.AllPause();
		}
		
		public void unPauseAnimation ()
		{
			m_DelayTimer.CancelAllPause();
		}
    }
}
