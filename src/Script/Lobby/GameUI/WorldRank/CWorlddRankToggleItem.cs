/*
 * Drives one ranking tab. Init clears and hides its end-time text, SetToggleEnable switches the
 * toggle and shows that text only while the tab is on, and ShowEndTime fills the text in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldRanking
{
	/// <summary>
	/// 排行榜上方的分頁 (今日、昨日、本週、上週), 選到時顯示結束倒數
	/// </summary>
	public class CWorlddRankToggleItem : MonoBehaviour
	{
		public Toggle m_MainToggle;
		[SerializeField] private Text m_textEndTime;

		public void Init()
		{
			m_textEndTime.text = string.Empty;
			m_textEndTime.gameObject.SetActive(false);
		}

		public void SetToggleEnable(bool bEnable)
		{
			m_MainToggle.isOn = bEnable;
			m_textEndTime.gameObject.SetActive(bEnable);
		}

		public void ShowEndTime(string sEndTime)
		{
			m_textEndTime.text = sEndTime;
		}
	}
}
