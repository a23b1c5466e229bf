/*
 * Feeds daily mission data into a recycling scroll list. UIScrollOptimize keeps a small pool of
 * row objects and calls back when a row moves to a new data index. OnPostSetupItems initializes
 * every pooled row, sizes the content to the item count and marks the view ready;
 * updateMissionView does nothing before that. Collect clicks from rows are forwarded to one
 * callback set from outside.
 */
using UnityEngine;
using UITools;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Mission
{
	[RequireComponent( typeof(UIScrollOptimize) )]
	public class CDailyMissionScrollView : MonoBehaviour, IUIScrollSetup
	{
		[SerializeField]
		CDailyMissionIconSet m_missionIconSet;
		[SerializeField]
		private RectTransform m_rectTransform;
		[SerializeField]
		private UIScrollOptimize m_scrollOptimize;

		/// <summary>
		/// Never null, because updateItemData replaces null input with an empty array, so the
		/// Length checks below hold.
		/// </summary>
		CDailyMissionItemData[] m_aryItemData = new CDailyMissionItemData[0];
		bool m_bInitScrollView = false;
		UnityAction< int, Transform > m_uaOnCollectBtnClick;

		public void updateItemData( CDailyMissionItemData[] _aryItemData )
		{
			if ( _aryItemData == null ) {

				m_aryItemData = new CDailyMissionItemData[0];

			} else {
				m_aryItemData = _aryItemData;
			}
		}

		public void setCollectCallback( UnityAction<int, Transform> _uaOnCollectBtnClick )
		{
			m_uaOnCollectBtnClick = _uaOnCollectBtnClick;
		}

		public void lockMissionPage( bool _bLock )
		{
			if (_bLock) {

				// Locking shrinks the content to zero height so nothing can be scrolled to;
				// unlocking restores the full height.
				updateContentSize (0);

			} else {

				updateContentSize (m_aryItemData.Length);
			}
		}

		public void OnPostSetupItems ()
		{
			m_scrollOptimize = GetComponent<UIScrollOptimize> ();
			m_scrollOptimize.onUpdateItem.AddListener (OnupdateItem);

			LinkedList<RectTransform> listObj = m_scrollOptimize.m_listItem;
			CDailyMissionItemView missionItemView = null;
			int index;
			foreach (RectTransform rect in listObj)
			{
				// Only rows whose object name parses as an integer are set up, and that name
				// becomes their first data index.
				if (int.TryParse(rect.gameObject.name,out index) )
				{
					missionItemView = rect.GetComponent(typeof(CDailyMissionItemView)) as CDailyMissionItemView;
					missionItemView.initItemView (m_missionIconSet);
					missionItemView.setBtnCollectCallback ( onBtnCollectClick );
					updateItemView (index, missionItemView);
				}
			}

			updateContentSize ( m_aryItemData.Length );

			// Resets the vertical offset so the list doesn't open at an old scroll position.
			m_rectTransform.anchoredPosition = new Vector2 ( m_rectTransform.anchoredPosition.x, 0 );

			m_bInitScrollView = true;
		}

		void updateContentSize( int _iItemCount )
		{
			Vector2 sizeDelta = m_rectTransform.sizeDelta;
			// Height is row size times count; for example, 5 items of 120 units give 600.
			sizeDelta.y = m_scrollOptimize._fItemSize * _iItemCount;
			m_rectTransform.sizeDelta = sizeDelta;
		}

		public void OnupdateItem( int itemCount, GameObject obj )
		{
			CDailyMissionItemView missionItemView = obj.GetComponent(typeof(CDailyMissionItemView)) as CDailyMissionItemView;

			updateItemView( itemCount, missionItemView );
		}

		public void updateMissionView()
		{
			if (m_bInitScrollView) {

				LinkedList<RectTransform> listObj = m_scrollOptimize.m_listItem;
				CDailyMissionItemView missionItemView = null;
				foreach (RectTransform rect in listObj)
				{
					missionItemView = rect.GetComponent(typeof(CDailyMissionItemView)) as CDailyMissionItemView;

					// Each row keeps its last index, so a refresh redraws it with the new data at
					// that same position.
					updateItemView( missionItemView.iDataIndex, missionItemView);
				}

				updateContentSize ( m_aryItemData.Length );
			}
		}

		void updateItemView( int _itemCount, CDailyMissionItemView _itemView )
		{
			// Indexes outside the data, such as pool rows past the end, get null, which hides the
			// row.
			if (_itemCount < 0 || m_aryItemData.Length <= _itemCount)
			{
				_itemView.setDailyItemVIew( _itemCount, null );
			} else {

				_itemView.setDailyItemVIew( _itemCount, m_aryItemData[_itemCount] );
			}
		}

		void onBtnCollectClick( int _iBtnIndex, Transform _tfCoinPoint  )
		{
			if (m_uaOnCollectBtnClick != null) {

				m_uaOnCollectBtnClick (_iBtnIndex, _tfCoinPoint);
			}
		}
	}
}
