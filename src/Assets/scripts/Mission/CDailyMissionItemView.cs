/*
 * Renders one row of the daily mission list: icon, summary, reward strip, progress bar, and a
 * collect button whose state follows the mission status. initItemView must run before
 * setDailyItemVIew, because it supplies the icon set the row reads and wires the button. The
 * scroll view reuses each row for different data indexes. The row remembers its current index so
 * that a collect click reports which mission it belongs to.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;

namespace Mission
{
	public class CDailyMissionItemView : MonoBehaviour
	{
		[SerializeField]
		private Image m_imgMissionIcon;
		[SerializeField]
		private Text m_textMissionSummary;
		[SerializeField]
		private CRewardItemMgr m_rewardItemMgr;
		[SerializeField]
		private CDailyMissionProgressBar m_progressBar;
		[SerializeField]
		private Button m_btnCollect;
		[SerializeField]
		private GameObject m_goCompleteMask;

		CDailyMissionIconSet m_IconSet;
		/// <summary>
		/// Index into the scroll view's data array; it is stored even when the row is hidden for
		/// having no data.
		/// </summary>
		int m_iItemDataIndex;
		UnityAction<int, Transform> m_uaBtnCallback;

		public int iDataIndex{ get { return m_iItemDataIndex; }}

		public void initItemView( CDailyMissionIconSet _IconSet )
		{
			m_IconSet = _IconSet;

			clearItemView ();

			// Each call adds one more listener to the button.
			m_btnCollect.onClick.AddListener (onCollect);
		}

		public void clearItemView()
		{
			m_imgMissionIcon.enabled = false;
			m_textMissionSummary.text = string.Empty;
			m_rewardItemMgr.clearRewardItem ();
			m_progressBar.init ();

			m_btnCollect.interactable = false;
			m_goCompleteMask.SetActive (false);
		}

		public void setBtnCollectCallback( UnityAction<int, Transform> _uaBtnCallback )
		{
			m_uaBtnCallback = _uaBtnCallback;
		}

		public void setDailyItemVIew( int _iItemDataIndex, CDailyMissionItemData _dailyMissionItemData )
		{
			m_iItemDataIndex = _iItemDataIndex;

			// Null data means no mission for this slot, so the row is hidden rather than filled.
			if ( _dailyMissionItemData != null ) {
				gameObject.SetActive (true);
			
				m_imgMissionIcon.sprite = m_IconSet.getMissionIcon( _dailyMissionItemData.iMissionTypeNum );
				// The image is hidden when the type has no icon, so an Image without a sprite
				// doesn't render as a blank rectangle.
				m_imgMissionIcon.enabled = ( m_imgMissionIcon.sprite != null );
				m_textMissionSummary.text = _dailyMissionItemData.sMissionSummary;

				m_rewardItemMgr.setRewardItem(_dailyMissionItemData.aryRewardItem);

				m_progressBar.setBarValue ( _dailyMissionItemData.iNowProgress, _dailyMissionItemData.iTargetProgress );

				// A status outside these three leaves the button and mask as they were from the
				// row's previous use.
				if (_dailyMissionItemData.eMissionStatus == EMissionStatus.NOT_YET_REACHED) {

					m_btnCollect.interactable = false;
					m_goCompleteMask.SetActive (false);

				} else if ( _dailyMissionItemData.eMissionStatus == EMissionStatus.REACHED ) {

					m_btnCollect.interactable = true;
					m_goCompleteMask.SetActive (false);

				} else if ( _dailyMissionItemData.eMissionStatus == EMissionStatus.RECEIVED ) {

					m_btnCollect.interactable = false;
					m_goCompleteMask.SetActive (true);
				}

			} else {
				gameObject.SetActive (false);
			}
		}

		void onCollect()
		{
			CPublicSoundPlayMgr.playSound (CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);

			if (m_uaBtnCallback != null) {

				// The button is disabled before calling back so a second tap can't ask for the
				// same reward. It stays off until the next setDailyItemVIew.
				m_btnCollect.interactable = false;

				m_uaBtnCallback (m_iItemDataIndex, m_btnCollect.transform);
			}
		}
	}
}
