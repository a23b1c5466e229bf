/*
 * Mission dialog with tabbed pages, where each configured entry pairs a page prefab with a toggle
 * and a notice tip. initView instantiates every page, fetches its ITogglePage component and routes
 * toggle changes to switchPageState. switchPageState shows one page, hides the rest and refreshes
 * their tips. Page 0 drives the daily title, whose timer shows only while that page is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;

namespace Mission
{
	[System.Serializable]
	public class CTogglePage
	{
		public GameObject prefabPage;
		public Toggle togglePageLabel;
		public CTip tipPageNotice;
	}

	public class CMissionView : CGenerallyDialogView
	{
		[SerializeField]
		private Canvas m_canvasMissionView;
		[SerializeField]
		private CTogglePage[] m_pageAry;
		[SerializeField]
		private Transform m_tfPageContent;
		[SerializeField]
		private CDailyTitle m_dailyTitle;

		UnityAction m_uaMissionClose;
		ITogglePage[] m_aryTogglePage;
		bool[] m_bAryPageNotice;
		int m_iIndexPage;

		public void setCloseCallback (UnityAction _uaMissionClose)
		{
			m_uaMissionClose = _uaMissionClose;
		}

		public void initView( bool[] _bAryPageNotice )
		{
			if (null != Lobby.Lobby.m_lobby)
				m_canvasMissionView.worldCamera = Lobby.Lobby.m_lobby.m_lobyCamera;

			GameObject goPage = null;

			m_aryTogglePage = new ITogglePage[ m_pageAry.Length ];

			// A notice array of the wrong length is replaced with one where every tip starts off,
			// so the index loop below can't overrun it.
			if (_bAryPageNotice != null && _bAryPageNotice.Length == m_pageAry.Length) {

				m_bAryPageNotice = _bAryPageNotice;

			} else {

				m_bAryPageNotice = new bool[ m_pageAry.Length ];
			}

			for (int i = 0; i < m_pageAry.Length; i++)
			{
				// A copy of the loop variable, so each listener closure captures its own page
				// index.
				int iPageIndex = i;

				goPage = Instantiate ( m_pageAry[ iPageIndex ].prefabPage, m_tfPageContent, false);
				m_aryTogglePage [ iPageIndex ] = goPage.GetComponent ( typeof(ITogglePage) ) as ITogglePage ;
				m_aryTogglePage [ iPageIndex ].initPage ();

				m_pageAry [ iPageIndex ].tipPageNotice.initTip ( m_bAryPageNotice [iPageIndex] );

				m_pageAry[ iPageIndex ].togglePageLabel.onValueChanged.AddListener
				( 
					(bool _bOn) => 
					{
						switchPageState( iPageIndex, _bOn );
					}
				);
			}

			// m_iIndexPage starts at 0, so opening page 0 here plays no tab sound.
			switchPageState ( 0, true );
		}


		public void initDailyTimer( uint _iDailyInitSec )
		{
			m_dailyTitle.initDailyTitle ( _iDailyInitSec, true );
		}

		void switchPageState( int _iPageIndex, bool _bOn )
		{
			if (_bOn) {

				if (m_iIndexPage != _iPageIndex) {

					CPublicSoundPlayMgr.playSound (CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_PAG);
				}

				m_iIndexPage = _iPageIndex;

				for (int i = 0; i < m_pageAry.Length; i++) {

					if (i == _iPageIndex) {

						m_aryTogglePage [i].setPageState (true);
						// Disabling the selected toggle stops it from being clicked off, so one
						// page stays selected.
						m_pageAry [i].togglePageLabel.enabled = false;

					} else {
						
						m_aryTogglePage [i].setPageState (false);
						m_pageAry [i].tipPageNotice.setTipOn ( m_bAryPageNotice[i] );
						// Setting isOn to false fires onValueChanged with false, which
						// switchPageState ignores.
						m_pageAry [i].togglePageLabel.isOn = false;
						m_pageAry [i].togglePageLabel.enabled = true;
					}
				}

				m_dailyTitle.switchPage ( _iPageIndex == 0 );
			}
		} 

		public void setPageNotic( int _iPageIndex, bool _bPageNotice )
		{
			if (_iPageIndex >= 0 && _iPageIndex < m_pageAry.Length) {
				
				// Before initView the notice array is null and the call is dropped.
				if (m_bAryPageNotice != null) {
					
					m_bAryPageNotice [_iPageIndex] = _bPageNotice;

					m_pageAry [_iPageIndex].tipPageNotice.setTipOn (_bPageNotice);
				}
			}
		}

		public override void close()
		{
			if (m_uaMissionClose != null) {
				m_uaMissionClose ();
			}
		}
	}
}
