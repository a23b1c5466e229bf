/*
 * Coordinates the cups, the bear Animator and the cup-move Animator for each phase of a round.
 * Rises and drops are started on each CupAni with a shared finish handler that counts down
 * m_iCupMoveCount, and the caller's callback runs when the count reaches 0. A pick disables the
 * buttons, hides the tips, records the index, reports it and raises the picked cup. Fixed delays
 * run on m_bearAniTimer, which Update advances unless the manager is paused.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BonusGame06 {
    public class CupsMgr : MonoBehaviour , Public.IBonusPause {

        [SerializeField]
        private Animator m_aniCupMove;

        [SerializeField]
        private Button[] m_btnCups;

        private RectTransform[] m_rtfCups;

        private CupAni[] m_aniCups;

        private UnityAction<int> m_uaCupSelectCallback;

        private UnityAction m_uaCupSelectShowEndCallback;

        private UnityAction m_uaCupAniEndCallback;

        /// <summary>
        /// showOtherCupUp skips this index, so only the cups that were not picked rise.
        /// </summary>
        private int m_iPlayerSelectCup;

        /// <summary>
        /// This counts cup moves still running, and the finish that brings it to 0 fires
        /// m_uaCupAniEndCallback.
        /// </summary>
        private int m_iCupMoveCount;

        [SerializeField]
        private Animator m_ani3DBear;

        AcTween.CVirtualTween m_bearAniTimer = new AcTween.CVirtualTween();

        bool m_bTimerActive = true;

        /// <summary>
        /// The buttons start disabled. Each button needs a RectTransform and a CupAni, looked up
        /// once here, so init runs before any other call.
        /// </summary>
        public void init(UnityAction<int> _uaCupSelectCallback , UnityAction _uaCupSelectShowEndCallback) {

            m_uaCupSelectCallback = _uaCupSelectCallback;
            m_uaCupSelectShowEndCallback = _uaCupSelectShowEndCallback;
            m_rtfCups = new RectTransform[ m_btnCups.Length ];
            m_aniCups = new CupAni[ m_btnCups.Length ];

            for (int i = 0 ; i < m_btnCups.Length ; ++i) {
                m_btnCups[ i ].enabled = false;
                m_rtfCups[ i ] = m_btnCups[ i ].GetComponent( typeof( RectTransform ) ) as RectTransform;
                m_aniCups[ i ] = m_btnCups[ i ].GetComponent( typeof( CupAni ) ) as CupAni;
                m_aniCups[ i ].closeCupBtnTips();
            }
        }

        public void showAllCupUp(UnityAction _uaCupAniEndCallback) {
            m_uaCupAniEndCallback = _uaCupAniEndCallback;
            m_iCupMoveCount = m_aniCups.Length;

            m_ani3DBear.SetTrigger("UpCup");

            for (int i = 0 ; i < m_aniCups.Length ; ++i) {
                m_aniCups[ i ].showCupUp( onCupUp );
            }
        }

        public void radomSelectCup() {
            // onClick.Invoke runs the button's listeners directly, whether or not the button is
            // enabled.
            m_btnCups[ Random.Range( 0 , m_btnCups.Length ) ].onClick.Invoke();
        }

        public void showCupSelectResult(bool _bSelectRight , UnityAction _uaCupAniEndCallback) {
            m_ani3DBear.SetBool("bSelectRight",_bSelectRight);
            m_ani3DBear.SetTrigger( "ShowSelect" );

            // The result step waits a fixed 1 s on m_bearAniTimer, not for the end of the bear
            // clip.
            m_bearAniTimer.delayToCallback( 1f , _uaCupAniEndCallback );
        }

        public void showOtherCupUp(UnityAction _uaCupAniEndCallback , bool _bShowBear = true) {
            m_uaCupAniEndCallback = _uaCupAniEndCallback;
            // With three cups and one picked, two rises are counted.
            m_iCupMoveCount = m_aniCups.Length - 1;

            if (_bShowBear) {

                m_ani3DBear.SetTrigger( "UpCup" );
            }

            for (int i = 0 ; i < m_aniCups.Length ; ++i) {
                if (i == m_iPlayerSelectCup)
                    continue;

                m_aniCups[ i ].showCupUp( onCupUp );
            }
        }

        private void onCupUp() {
            m_iCupMoveCount--;

            if (m_iCupMoveCount == 0) {
                if (m_uaCupAniEndCallback != null)
                    m_uaCupAniEndCallback();
            }
        }

        public void showCupDown(UnityAction _usCupAniEndCallback) {
            m_uaCupAniEndCallback = _usCupAniEndCallback;
            m_iCupMoveCount = m_aniCups.Length;

            m_ani3DBear.SetTrigger( "DownCup" );

            // Each CupAni lowers its cup only after the rise has finished. A cup that ignores the
            // call never reports, so the count stays above 0 and the callback never fires.
            for (int i = 0 ; i < m_aniCups.Length ; ++i) {
                m_aniCups[ i ].showCupDown( readyCupToMove );

            }
        }

        private void readyCupToMove() {
            m_iCupMoveCount--;
            if (m_iCupMoveCount == 0) {
                if (m_uaCupAniEndCallback != null)
                    m_uaCupAniEndCallback();
            }
        }

        public void showCupMove(UnityAction _usCupAniEndCallback) {
            m_uaCupAniEndCallback = _usCupAniEndCallback;

            m_aniCupMove.Play( "3Dbear_cup" , 0 , 0f );
            m_ani3DBear.Play( "MoveCup" , 0 , 0f );

            // The shuffle ends after a fixed 8.3 s delay, counted from both clips starting at
            // frame 0. The cup buttons become clickable only after that.
            m_bearAniTimer.delayToCallback( 8.3f , onBearMoveEnd  );

        }

        private void onBearMoveEnd() {
            activeAllCupBtn( true );

            if (m_uaCupAniEndCallback != null) {
                m_uaCupAniEndCallback();
            }
        }

        public void showCupsTip() {
            for (int i = 0 ; i < m_aniCups.Length ; ++i) {
                m_aniCups[ i ].showCupBtnTips();
            }
        }

        public void speedUpCupTips() {
            for (int i = 0 ; i < m_aniCups.Length ; ++i) {
                m_aniCups[ i ].speedUpTips();
            }
        }

        public void closeCupsTip() {
            for (int i = 0 ; i < m_aniCups.Length ; ++i) {
                m_aniCups[ i ].closeCupBtnTips();
            }
        }
        
        public void onCupButtonClick(int _iCupIndex) {
            // Disabling every button first blocks further taps until the next shuffle ends.
            activeAllCupBtn( false );

            for (int i = 0 ; i < m_aniCups.Length ; ++i) {
                m_aniCups[ i ].closeCupBtnTips();
            }

            m_iPlayerSelectCup = _iCupIndex;

            if (m_uaCupSelectCallback != null) {
                m_uaCupSelectCallback( _iCupIndex );
            }

            // The pick is reported before the cup starts rising, and the end of the rise runs the
            // callback given to init.
            m_aniCups[ _iCupIndex ].showCupSelect( m_uaCupSelectShowEndCallback );
        }

        public void showCupTotalResult(bool _bWin) {
            m_ani3DBear.SetBool( "bTotalWin" , _bWin );
            m_ani3DBear.SetTrigger( "ShowResult" );
        }

        private void activeAllCupBtn(bool _bActive) {
            for (int i = 0 ; i < m_btnCups.Length ; ++i) {
                m_btnCups[ i ].enabled = _bActive;
            }
        }

        private void Update() {
            if (m_bTimerActive) {
                // While paused, m_bearAniTimer is not updated, so its pending 1 s or 8.3 s
                // callback is held back.
                m_bearAniTimer.UpdateTween();
            }
        }

        public void pauseAnimation() {
            m_bTimerActive = false;
            m_aniCupMove.speed = 0f;
            m_ani3DBear.speed = 0f;
        }

        public void unPauseAnimation() {
            m_bTimerActive = true;
            m_aniCupMove.speed = 1f;
            m_ani3DBear.speed = 1f;
        }
    }
}
