/*
 * Daily mission page inside the mission dialog's toggle set. Its first activation asks CMissionMgr
 * to initialize it; later activations call the page-load callback given to initView, so the owner
 * can refresh data. updateDailyMissionView pushes the item list into the scroll view and applies
 * the lock overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Mission
{
	public class CDailyMissionView : MonoBehaviour, ITogglePage
	{
		[SerializeField]
		CDailyMissionScrollView m_dailyScrollView;
		[SerializeField]
		private GameObject m_goLockPage;
		[SerializeField]
		private ScrollRect m_scrollRect;

		UnityAction<CMissionMgr.EMissionPage> m_uaPageLoadCallback;
		public void initPage(){}

		bool m_bFirstOpen = true;

		public void setPageState(bool _bPageOn)
		{
			gameObject.SetActive( _bPageOn );

			if ( _bPageOn ) {

				if (m_bFirstOpen) {

					CMissionMgr.Instance.onDailyMissionViewInit ( this );
					m_bFirstOpen = false;

				} else if (m_uaPageLoadCallback != null) {

					m_uaPageLoadCallback ( CMissionMgr.EMissionPage.DAILY );
				}
			}
		}

		public GameObject getPageInsance()
		{
			return gameObject;
		}

		public void initView(UnityAction<CMissionMgr.EMissionPage> _uaPageLoadCallback, UnityAction<int, Transform> _uaCollectCallback)
		{
			m_uaPageLoadCallback = _uaPageLoadCallback;

			m_dailyScrollView.setCollectCallback (_uaCollectCallback);
		}

		public void updateDailyMissionView( CDailyMissionData _dailyMissionData )
		{
			if (_dailyMissionData != null) {

				m_dailyScrollView.gameObject.SetActive (true);
				m_dailyScrollView.updateItemData ( _dailyMissionData.listDailyItemData.ToArray() );
				m_dailyScrollView.updateMissionView ();
				// The lock is applied after updateMissionView, so the zero content height set by
				// lockMissionPage isn't overwritten by the refresh's own resize.
				m_goLockPage.SetActive (_dailyMissionData.bMissionLock);
				m_dailyScrollView.lockMissionPage (_dailyMissionData.bMissionLock);
			}
		}

		public void lockScrollRect( bool _bLock )
		{
			m_scrollRect.enabled = !_bLock;
		}
	}
}
