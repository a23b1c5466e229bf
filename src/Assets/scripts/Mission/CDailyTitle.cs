/*
 * Header for the daily page: it shows a countdown timer and raises the logo while the timer is
 * visible.
 */
using UnityEngine;
using UITools;

namespace Mission
{
	public class CDailyTitle : MonoBehaviour {

		[SerializeField]
		private RectTransform m_rtfDailyLOGO;
		[SerializeField]
		private GameObject m_goTimer;
		[SerializeField]
		private UIModifiedCharGenerator m_textDailyTimer;

		CCountdownSec m_CountdownSec = null;
		bool m_bTimerOn = false;

		public void initDailyTitle( uint _iInitSec, bool _bTimerOn )
		{
			m_CountdownSec = new CCountdownSec ();
			m_CountdownSec._iCountdownSec = _iInitSec;
			// A zero countdown never shows the timer, even when one is requested.
			m_bTimerOn = _bTimerOn && (_iInitSec != 0) ;

			updateLogo ();
		}

		public void switchPage( bool _bTimerOn )
		{
			if (m_CountdownSec != null) {
				
				m_bTimerOn = _bTimerOn && m_CountdownSec._iCountdownSec != 0;

				updateLogo ();
			}
		}
			
		void Update()
		{
			if (m_bTimerOn) {
				
				if (m_CountdownSec != null) {
					
					// The label is redrawn every frame from the countdown's current seconds;
					// nothing here decrements the value.
					m_textDailyTimer.ShowWords ( sec2strHMS( (int)m_CountdownSec._iCountdownSec ) );
				}
			}
		}

		string sec2strHMS( int _iSec )
		{
			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds ( _iSec ); 
			// Uses TimeSpan's default format; for example, 3725 seconds gives "01:02:05".
			return timeSpan.ToString();
		}
			
		void updateLogo()
		{
			if (m_bTimerOn) {
				m_rtfDailyLOGO.anchoredPosition = new Vector2 (0, 4);
			} else {
				m_rtfDailyLOGO.anchoredPosition = Vector2.zero;
			}

			m_goTimer.SetActive (m_bTimerOn);
		}
	}
}
