/*
 * One reward entry: an icon plus a formatted amount, with a resize step that fits the item's rect
 * to its contents.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Mission
{
	public class CRewardItemView : MonoBehaviour
	{
		[SerializeField]
		private Image m_ImgReward;
		[SerializeField]
		private UIModifiedCharGenerator m_textValue;

		[SerializeField]
		private RectTransform m_rtfTestValue;
		[SerializeField]
		private RectTransform m_rtfRewardItem;

		public void setReward(Sprite _sprItemIcon, uint _iValue)
		{
			if (_sprItemIcon != null) {

				m_ImgReward.sprite = _sprItemIcon;
				m_ImgReward.SetNativeSize ();
			}

			// A zero amount hides the whole item instead of showing 0.
			if ( _iValue > 0 ) {

				m_textValue.ShowWords ( _iValue.ToString ("N0"));

			} else {

				gameObject.SetActive (false);
			}
		}

		public void setItemOn(bool _bActive)
		{
			gameObject.SetActive (_bActive);
		}

		public void setDisplay( bool _bDisplay )
		{
			m_textValue.enabled = _bDisplay;
			m_ImgReward.enabled = _bDisplay;
		}


		[ContextMenu("Resize")]
		public void reSize()
		{
			float fImgHeight = m_ImgReward.rectTransform.sizeDelta.y;

			// Width is icon width plus text width plus the text's x offset, for example 40 + 100 +
			// 8 = 148; height follows the icon.
			float fTotalWidht = m_ImgReward.rectTransform.sizeDelta.x + m_textValue.GetTextWidth () + m_rtfTestValue.anchoredPosition.x;

			m_rtfRewardItem.sizeDelta = new Vector2 ( fTotalWidht , fImgHeight );
		}
	}
}
