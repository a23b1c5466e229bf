/*
 * Drives one clickable target in the shooting bonus. Initial wires the button to a shot callback
 * supplied by the owner, PlayUp raises the board and unlocks it, and ShowIcon reveals the prize
 * icon and marks the board as shot. Lock and m_bShoot together decide whether clicks get through.
 * A per-board DelayTimer schedules the end of timed animations, so the pause calls can freeze
 * those timers together with the Animator.
 */
using UnityEngine;
using UnityEngine.UI;

using Public;
using UTimer_Test;

namespace Bonus07
{
    public class Board : MonoBehaviour, IBonusPause
    {
        [SerializeField]
        private Button m_btnBoard;
        [SerializeField]
        private Image m_imgIcon;
        [SerializeField]
        private Image m_imgBoard;
        [SerializeField]
        private Sprite m_SprLevelUp_2;
        [SerializeField]
        private Sprite[] m_SprIconGroup;
        [SerializeField]
        private Sprite[] m_SprBoardGroup;
        [SerializeField]
        private Animator m_Animator;
        /// <summary>
        /// Position among the parent's children, set by Round.Initial and written into the shot
        /// record.
        /// </summary>
        private int m_iIndex;
        private DelayTimer m_DelayTimer;

        public delegate void AniBack();
        public delegate void BeShootEvent( Board _Board );

        private BeShootEvent m_BeShootEvent;
        private AniBack m_AniBack;
        private bool m_bShoot = false;
        /// <summary>
        /// Gates OnPlayClick; Lock(false) clears it while boards rise or while another shot is
        /// being handled.
        /// </summary>
        private bool m_bAni = true;

        public int iIndex
        {
            get { return m_iIndex; }
        }

        public bool bShoot
        {
            get { return m_bShoot; }
        }

        public void Initial( BeShootEvent _BeShootEvent )
        {
            // Each board gets its own timer at runtime, so pauseAnimation holds only this board's
            // pending callbacks.
            m_DelayTimer = ( DelayTimer )this.gameObject.AddComponent( typeof( DelayTimer ) );

            m_BeShootEvent = _BeShootEvent;
            m_btnBoard = transform.GetComponent < Button >();
            m_imgBoard = transform.Find( "BounsGameShootingFX_ShootingObject/board" ).GetComponent < Image >();
            m_imgIcon = transform.Find( "BounsGameShootingFX_ShootingObject/Icon" ).GetComponent < Image >();
            m_Animator.enabled = false;
            m_imgBoard.sprite = m_SprBoardGroup[ UnityEngine.Random.Range( 0, m_SprBoardGroup.Length ) ];
            // Pointing the button at the board image makes the button's transitions act on the
            // randomly chosen board sprite.
            m_btnBoard.image = m_imgBoard;
            m_btnBoard.onClick.AddListener( OnPlayClick );
        }

        public void SetIndex( int _iIndex )
        {
            m_iIndex = _iIndex;
        }

        public void OnPlayClick()
        {
            // Clicks reach the owner only while m_bAni is set, even if the button component is
            // still enabled.
            if ( true == m_bAni )
                m_BeShootEvent( this );
        }

        public void Lock( bool _bEnable )
        {
            m_bAni = _bEnable;
            // m_bAni always follows _bEnable, but the button is toggled only for boards not yet
            // shot, so a shot board stays disabled after an unlock.
            if ( false == m_bShoot )
                m_btnBoard.enabled = _bEnable;
        }

        public void DoPrompt()
        {
            if ( false == m_bShoot )
            {
                m_Animator.enabled = true;
                // Layer -1 and time 0 restart the clip on every call, so repeated prompts replay
                // from the start.
                m_Animator.Play( "Prompt", -1, 0 );
            }
        }

        public void DoShootAni( int _iRate, bool _bLevel2, AniBack _AniBack )
        {
            m_AniBack = _AniBack;
            ShowIcon( _iRate, ShootAniOver, _bLevel2 );
        }

        public void PlayUp()
        {
            m_Animator.enabled = true;
            m_Animator.Play( "BoardUp" );
            // After 0.4 s PlayUpBack unlocks the board and switches the animator off again.
            m_DelayTimer.DelayTimeToDo( 0.4f, PlayUpBack );
        }

        public void PlayUpBack()
        {
            Lock( true );
            m_Animator.enabled = false;
        }

        public void PlayDown( bool _bClick )
        {
            m_Animator.enabled = true;

            // With _bClick true, ShootAniOver runs right after BeShoot starts rather than when the
            // clip ends, so the owner's callback runs synchronously inside the shot call.
            if ( true == _bClick )
            {
                m_Animator.Play( "BeShoot" );
                ShootAniOver();
            }
            else
                m_Animator.Play( "BoardFallDown" );
        }

        public void ShowIcon( int _iRate, AniBack _ShowIconBack, bool _bLevel2, bool _bClick = true )
        {
            m_bShoot = true;
            m_imgIcon.enabled = true;
            m_btnBoard.enabled = false;

            if ( _iRate == 0 && _bLevel2)
                m_SprIconGroup[ _iRate ] = m_SprLevelUp_2;

            m_imgIcon.sprite = m_SprIconGroup[ _iRate ];

            PlayDown( _bClick );

            // Reveals without a click play BoardFallDown and report straight to _ShowIconBack;
            // clicked reveals report through m_AniBack instead.
            if ( _bClick == false )
            {
                if ( null != _ShowIconBack )
                    _ShowIconBack();
            }
        }

        public void PlayIconWin( float _fWinAniTime )
        {
            m_Animator.enabled = true;
            m_Animator.Play( "WinAni" );
            m_DelayTimer.DelayTimeToDo( _fWinAniTime, PlayIconWinOver );
        }

        private void PlayIconWinOver()
        {
            m_Animator.enabled = false;
            // Disabling the animator leaves the last animated scale in place, so the icon scale is
            // set back to 1.
            m_imgIcon.transform.localScale = new Vector3( 1, 1, 1 );
        }
        
        private void ShootAniOver()
        {
            m_AniBack();
        }
		public void pauseAnimation ()
		{
			// Speed 0 freezes the clips while AllPause holds the pending timers, keeping each
			// animation and its scheduled follow-up in step.
			m_Animator.speed = 0f;
			m_DelayTimer.AllPause();
		}
		
		public void unPauseAnimation ()
		{
			m_Animator.speed = 1f;
			m_DelayTimer.CancelAllPause();
		}
    }  
}
