/*
 * Renders a non-negative integer as a centred row of digit sprites. Awake builds eight hidden
 * Image children from a prefab. ShowNum hides them all, then enables and places one per decimal
 * digit, picking each sprite by that digit's value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ShowNum
{
	public class NumShow : MonoBehaviour {

		[SerializeField]
		private Sprite[]		m_sprNum;
		[SerializeField]
		private GameObject		m_pObjNum;

		private static int MAX_UNIT;

		private int		m_iNumCount;
		private float	m_fInterval;
		private float	m_fWidth;
		private string	m_strNum = string.Empty;

		private Transform[]	m_ArrTransNum = new Transform[8];
		private Image[]		m_ArrImgNum = new Image[8];

		void Awake ()
		{
			for (int i = 0; i < 8; i++)
			{
				GameObject objNum = Instantiate<GameObject>(m_pObjNum);
				m_ArrTransNum[i] = objNum.transform;
				m_ArrTransNum[i].SetParent(transform);
				m_ArrTransNum[i].localScale = new Vector3(1f, 1f, 1f);
				m_ArrTransNum[i].localPosition = new Vector3(0f, 0f, 0f);
				m_ArrImgNum[i] = m_ArrTransNum[i].GetComponent<Image>();
				m_ArrImgNum[i].enabled = false;
			}

			// Spacing comes from the first copy's width as set in the prefab; SetNativeSize in
			// ShowNum later resizes each image but leaves this spacing unchanged.
			m_fWidth = m_ArrImgNum[0].rectTransform.sizeDelta.x;
			m_fInterval = m_fWidth * 0.5f;
		}

		public void ShowNum(int _iNum)
		{
			if (_iNum < 0)
			{
				return;
			}

			m_strNum = _iNum.ToString();
			m_iNumCount = m_strNum.Length;
			Hide();

			for (int i = 0; i < m_iNumCount; i++)
			{
				m_ArrImgNum[i].sprite = m_sprNum[int.Parse(m_strNum.Substring(i, 1))];
				m_ArrImgNum[i].SetNativeSize();
				m_ArrImgNum[i].enabled = true;
				// Centres the row on x = 0: with a width of 40 and three digits the offsets are
				// -40, 0 and 40.
				m_ArrTransNum[i].localPosition = new Vector3(m_fWidth * i - m_fInterval * (m_iNumCount - 1), 0f, 0f);
			}
		}

		public void Hide()
		{
			for (int i = 0; i < 8; i++)
			{
				m_ArrImgNum[i].enabled = false;
			}
		}

		private int getNumLen(int _iNum)
		{
			return _iNum.ToString().Length;
		}
	}
}
