/*
 * Shows mission progress as a fill ratio and a "now/max" label with thousands separators.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Mission
{
	public class CDailyMissionProgressBar : MonoBehaviour
	{
		[SerializeField]
		private Image m_imgProgressBar;
		[SerializeField]
		private UIModifiedCharGenerator m_charGenerator;

		public void init()
		{
			m_imgProgressBar.fillAmount = 0;
			m_charGenerator.ShowWords (string.Empty);
		}

		public void setBarValue( uint _iNowValue, uint _iMaxValue )
		{
			// Example: 3 of 10 gives fill 0.3 and "3/10". A zero max, or progress past the max,
			// shows a full bar labelled "0/0".
			if ((_iNowValue <= _iMaxValue) && (0 < _iMaxValue)) {

				m_imgProgressBar.fillAmount = (float)_iNowValue / _iMaxValue;

				m_charGenerator.ShowWords (_iNowValue.ToString("N0") + "/" + _iMaxValue.ToString("N0") );

				return;
			}

			m_charGenerator.ShowWords ("0/0");
			m_imgProgressBar.fillAmount = 1;
		}
	}
}
