/*
 * Shows a one- or two-digit number with sprites, plus an outline and a special-code marker that
 * can be toggled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService013
{
	public class TableNum : MonoBehaviour
	{
		public Image imgColorOutline;

		public Image SpecialCodeMark;

		public RectTransform m_rfSelf;

		/// <summary>
		/// Each digit's x offset from centre when two digits are shown.
		/// </summary>
		private int m_iHalfFontWidth = 10;

		public Image[] imgNum = new Image[2];

		public void ShowOutline(bool bShow)
		{
			imgColorOutline.enabled = bShow;
		}

		public void ShowSpecialCodeMark(bool bShow)
		{
			SpecialCodeMark.enabled = bShow;
		}

		/// <summary>
		/// A null value2 centres value1 and hides the second image. Otherwise value1 moves to x =
		/// +10 and value2 to x = -10. Either way, the special mark and the outline are turned off.
		/// </summary>
		public void ShowWiningCode(Sprite value1, Sprite value2)
		{
			imgNum[0].sprite = value1;

			if (value2 == null)
			{
				Vector3 v3 = imgNum[0].transform.localPosition;
				v3.x = 0;
				imgNum[0].transform.localPosition = v3;

				imgNum[1].enabled = false;
			}
			else
			{
				Vector3 v3 = imgNum[0].transform.localPosition;
				v3.x = m_iHalfFontWidth;
				imgNum[0].transform.localPosition = v3;

				v3 = imgNum[1].transform.localPosition;
				v3.x = -m_iHalfFontWidth;
				imgNum[1].transform.localPosition = v3;


				imgNum[1].enabled = true;
				imgNum[1].sprite = value2;
			}

			ShowSpecialCodeMark(false);
			ShowOutline(false);
		}
	}
}
