/*
 * Runs one round of the shooting bonus over the Board children found at Initial. Open raises the
 * boards and, half a second later, ReadyAutoPlay either starts auto shooting or arms prompt and
 * auto-play timers. A player click (BeShoot) or a DoAutoShoot tick sends the chosen board through
 * DoShoot, which consumes the next entry of the preset target list given by SetResult.
 * ShootAniBack then decides from the collected rates and the level-up count whether the round ends
 * in a win, a level-up or another turn, and reports to the owner through the events. m_iShootCount
 * is the shared cursor into m_iAryTarget for both the shots and the final reveal in ShowAllIcon.
 */
using UnityEngine;
using System.Collections.Generic;

using Public;
using UTimer_Test;

namespace Bonus07
{
    public class Round : MonoBehaviour, IBonusPause
    {
        public delegate void AniBack();
        public delegate void ArrowBack();
        public event AniBack m_LevelUpEvent;
        public event AniBack m_WinEvent;
        public event AniBack m_ShowIconBack;
        public event AniBack m_StartAutoPlay;
        public event ArrowBack m_ArrowUpEvent;
        private DelayTimer m_DelayTimer;
        private Board m_BeShootBoard;
        /// <summary>
        /// Non-zero rates hit so far; hitting any of them a second time ends the round with a win.
        /// </summary>
        private List<int> m_iListRate = new List<int>();
        /// <summary>
        /// Number of zero targets hit; reaching exactly 2 raises m_LevelUpEvent.
        /// </summary>
        private int m_iLevelUp;
        /// <summary>
        /// Cursor into m_iAryTarget, advanced once per shot and once per board revealed by
        /// ShowAllIcon.
        /// </summary>
        private int m_iShootCount;
        private int m_iCallBackCount;
        private int m_iCallCount;
        private bool m_bEnd;
        private bool m_bGetLevelUp;
        private List<Board> m_listBoard = new List<Board>();
        private List<Board> m_ilistAniBoard = new List<Board>();
        /// <summary>
        /// Open clears this and nothing here sets it again, so once a round is opened boards
        /// receive true for the level-2 flag.
        /// </summary>
        private bool m_bLevel_1 = true;
        private bool m_bIsTimerCount;

        private int[] m_iAryTarget;
        /// <summary>
        /// Shot positions whose boards play the win animation in DoWinAni.
        /// </summary>
        private int[] m_iAryAniIndex;
        private string m_strCourse = string.Empty;
        private bool m_bAutoMode;
        private float m_fPromptTime;
        /// <summary>
        /// Timings in seconds: the prompt starts 2 s after ReadyAutoPlay and auto play takes over
        /// at 6 s; prompts repeat every 0.5 s up to 2 s of prompting, then every 0.25 s up to 4 s.
        /// </summary>
        private static float AUTO_PLAY_TIME = 6.0f;
        private static float PROMPT_TIME_2 = 2.0f;
        private static float PROMPT_TIME_1 = 4.0f;
        private static float PROMPT_PER_TIME_1 = 0.5f;
        private static float PROMPT_PER_TIME_2 = 0.25f;
        private static float AUTO_SHOOT_TIME = 0.5f;
        private int m_iRoundIndex;
        private bool m_bRoundOver;
        [SerializeField]
        private BonusSoundMgr m_SoundMgr;

        public string strCourse
        {
            get { return m_strCourse; }
        }

        public bool bAutoMode
        {
            get { return m_bAutoMode; }
        }

        public bool bTimerActive
        {
            get { return m_bIsTimerCount; }
        }

        public void Initial( int _iRoundIndex )
        {
            m_iRoundIndex = _iRoundIndex;
            for ( int i = 0, iMax = this.transform.childCount; i < iMax; ++i )
            {
                Board l_Board = null;
                l_Board = transform.GetChild( i ).GetComponent < Board >();
                // Only children that carry a Board are kept; the index is the child position, so
                // it skips numbers when some children have no Board.
                if ( null != l_Board )
                {
                    m_listBoard.Add( l_Board );
                    l_Board.Initial( BeShoot );
                    l_Board.SetIndex( i );
                    l_Board.name = l_Board.name + "_"+ i;
                }
            }
            m_DelayTimer = ( DelayTimer )this.gameObject.AddComponent( typeof( DelayTimer ) );
        }

        public void Open( bool _bAutoMode )
        {
            m_bAutoMode = _bAutoMode;
            this.gameObject.SetActive( true );
            // Boards stay locked while rising; each Board.PlayUp unlocks its own board after 0.4
            // s, before ReadyAutoPlay runs at 0.5 s.
            LockBoard( false );
            m_bLevel_1 = false;
            m_iCallCount = 0;
            for ( int i = 0; i < m_listBoard.Count; ++i )
            {
                m_iCallCount ++;
                m_listBoard[ i ].PlayUp();
            }
            m_DelayTimer.DelayTimeToDo( 0.5f, ReadyAutoPlay );
        }

        public void SetResult( int[] _iAryTarget, int[] _iAryAniIndex )
        {
            m_iAryTarget = _iAryTarget;
            m_iAryAniIndex = _iAryAniIndex;
        }

        public void ReadyAutoPlay()
        {
            if ( true == m_bAutoMode )
                AutoPlay();
            else
            {
                // Cancels pending timers first, so repeated calls do not stack prompt chains or
                // auto-play starts.
                ResetAutoPlay();
                
                m_bIsTimerCount = true;
                
                m_DelayTimer.DelayTimeToDo( PROMPT_TIME_2, Prompt );
                // BeShoot cancels both timers, so auto play starts only if no click arrives within
                // 6 s.
                m_DelayTimer.DelayTimeToDo( AUTO_PLAY_TIME, AutoPlay );
            }
        }

        public void ResetAutoPlay()
        {
            m_DelayTimer.CancelDelay();
            m_bIsTimerCount = false;
            m_fPromptTime = 0;
        }

        public void Prompt()
        {
            if ( true == m_bAutoMode )
                return;

            if ( false == m_bRoundOver )
            {
                // Trace: the first call, at 2 s, adds 0.5, and three more calls follow at 0.5 s
                // intervals until the total is 2.0. Eight calls at 0.25 s then bring it to 4.0,
                // and the call at 6 s prompts once more and schedules nothing, the same moment
                // AutoPlay falls due.
                if ( m_fPromptTime < PROMPT_TIME_2 )
                {
                    m_fPromptTime += PROMPT_PER_TIME_1;
                    BoardPrompt( PROMPT_PER_TIME_1, Prompt );
                }
                else if ( m_fPromptTime < PROMPT_TIME_1 )
                {
                    m_fPromptTime += PROMPT_PER_TIME_2;
                    BoardPrompt( PROMPT_PER_TIME_2, Prompt );
                }
                else
                    BoardPrompt( PROMPT_PER_TIME_2, null );
            }
        }

        public void AutoPlay()
        {
            // m_StartAutoPlay fires only on the switch from manual play and is invoked directly,
            // so the owner must subscribe before auto play can start.
            if ( false == m_bAutoMode )
                m_StartAutoPlay();

            m_bAutoMode = true;
            LockBoard( false );
            DoAutoShoot();
        }

        private void DoAutoShoot()
        {
            if ( true == m_bAutoMode )
            {
                // Candidates are rebuilt on every tick from boards not yet shot, and one is picked
                // uniformly.
                List< Board > AurlistBoard = new List< Board >();
                for ( int i = 0; i < m_listBoard.Count; ++i )
                {
                    if ( false == m_listBoard[ i ].bShoot )
                        AurlistBoard.Add( m_listBoard[ i ] );
                }
                int iRand = Random.Range( 0, AurlistBoard.Count );
                m_BeShootBoard = AurlistBoard[ iRand ];
                m_SoundMgr.playSound("ngSelect", false, false, 1.0f);
                DoShoot();
                // Reschedules itself every 0.5 s; the loop ends when ShootAniBack clears
                // m_bAutoMode at round end and the next tick takes the else branch.
                m_DelayTimer.DelayTimeToDo( AUTO_SHOOT_TIME, DoAutoShoot );
            }
            else
            {
                m_DelayTimer.CancelDelay();
                m_bIsTimerCount = false;
            }
        }

        private void BoardPrompt( float _fDelayTime, UnityEngine.Events.UnityAction _AniBack )
        {
            for ( int i = 0; i < m_listBoard.Count; ++i )
                m_listBoard[ i ].DoPrompt();

            // A null callback ends the prompt chain after this last prompt.
            if ( null != _AniBack )
                m_DelayTimer.DelayTimeToDo( _fDelayTime, _AniBack );
        }

        public void ShowAllIcon( AniBack _ShowIconBack )
        {
            m_ShowIconBack = _ShowIconBack;
            m_iCallCount = 0;
            for ( int i = 0; i < m_listBoard.Count; ++i )
            {
                if ( false == m_listBoard[ i ].bShoot )
                {
                    m_iCallCount ++;
                    // Unshot boards take the following targets in order, continuing after the last
                    // shot; _bClick false makes each Board call ShowAllIconBack directly.
                    m_listBoard[ i ].ShowIcon( m_iAryTarget[ m_iShootCount ], ShowAllIconBack, !m_bLevel_1, false );
                    m_iShootCount ++;
                }
            }
        }

        public void DoShoot()
        {
            for ( int i = 0; i < m_iAryAniIndex.Length; ++i )
            {
                // Marks this board for the win animation when the current shot position appears in
                // m_iAryAniIndex.
                if ( m_iShootCount == m_iAryAniIndex[ i ] )
                    m_ilistAniBoard.Add( m_BeShootBoard );
            }

            for( int i = 0; i < m_iListRate.Count; ++i )
            {
                // The check runs before the rate is added, so only a repeat ends the round. With
                // targets 3,0,5,3, the fourth shot matches the stored 3 and sets m_bEnd, while the
                // 0 only counts a level-up.
                if( m_iAryTarget[ m_iShootCount ] == m_iListRate[ i ] )
                    m_bEnd = true;
            }

            if( m_iAryTarget[ m_iShootCount ] == 0 )
            {
                m_iLevelUp++;
                m_bGetLevelUp = true;
            }
            else
                m_iListRate.Add( m_iAryTarget[ m_iShootCount ] );

            // Board calls ShootAniBack immediately, so it runs before m_strCourse and
            // m_iShootCount are updated below.
            m_BeShootBoard.DoShootAni( m_iAryTarget[ m_iShootCount ], !m_bLevel_1, ShootAniBack );
            int l = m_iAryTarget[m_iShootCount];
            // Worked values: a target of 25 gives (25-10)*10 = 150, a target of 4 gives 20, and 0
            // stays 0.
            if (l > 20)
                l = (l - 10) * 10;
            else
                l *= 5;
            // Appends entries such as "0,3,20. ", giving round index, board index and the
            // converted value.
            m_strCourse += string.Format( "{0},{1},{2}. ", m_iRoundIndex, m_BeShootBoard.iIndex, l );
            m_iShootCount ++ ;
        }
        
        public void DoWinAni()
        {
            for( int i = 0; i < m_ilistAniBoard.Count; ++i )
                m_ilistAniBoard[ i ].PlayIconWin( 2.0f );
        }

        private void BeShoot( Board _Board )
        {
            m_SoundMgr.playSound("ngSelect", false, false, 1.0f);
            // Cancels the prompt and auto-play timers and locks every board before shooting, so no
            // second click or timer shot lands mid-shot.
            m_DelayTimer.CancelDelay();
            m_bIsTimerCount = false;
            m_BeShootBoard = _Board;
            LockBoard( false );
            DoShoot();
        }

        private void ShootAniBack()
        {
            m_bRoundOver = false;
            // A win takes precedence, so the arrow and level-up checks are skipped when m_bEnd is
            // set.
            if( true == m_bEnd )
            {
                m_bRoundOver = true;
                m_WinEvent();
            }
            else
            {
                if( true == m_bGetLevelUp ) 
                {
                    m_ArrowUpEvent();
                    m_bGetLevelUp = false;
                }

                if( 2 == m_iLevelUp )
                {
                    m_bRoundOver = true;
                    m_LevelUpEvent();
                }
            }

            if( false == m_bRoundOver )
            {
                // In auto mode the DoAutoShoot loop is already scheduled; in manual mode the
                // boards unlock and the prompt and auto-play timers restart.
                if ( false == m_bAutoMode )
                {
                    LockBoard( true );
                    ReadyAutoPlay();
                }
            }
            else
            {
                // Ending the round cancels this round's timers and clears auto mode, which also
                // stops DoAutoShoot from rescheduling.
                m_DelayTimer.CancelDelay();
                m_bIsTimerCount = false;
                m_bAutoMode = false;
            }
        }

        private void ShowAllIconBack()
        {
            m_iCallBackCount ++;
           
            // Fires m_ShowIconBack when the callbacks counted since the last reset equal
            // m_iCallCount, then resets the counter.
            if ( m_iCallBackCount == m_iCallCount )
            {
                if( null != m_ShowIconBack )
                    m_ShowIconBack();
                
                m_iCallBackCount = 0;
            }
        }

        private void LockBoard( bool _bEnable )
        {
            for( int i = 0; i < m_listBoard.Count; ++i )
                m_listBoard[ i ].Lock( _bEnable );
        }
		
        public void pauseAnimation ()
		{
			m_DelayTimer.AllPause();
		}
		
		public void unPauseAnimation ()
		{
			m_DelayTimer.CancelAllPause();
		}

        /// <summary>
        /// Same timer calls as unPauseAnimation and pauseAnimation, resuming or holding the prompt
        /// and auto-play timers.
        /// </summary>
        public void StartCountTime()
        {
            m_DelayTimer.CancelAllPause();
        }

        public void StopCountTime()
        {
            m_DelayTimer.AllPause();
        }

    }  
}
