/*
 * Fills one leaderboard row's texts. Rank is written plainly, while score and prize use the n0
 * format, which groups thousands and shows no decimals.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldRanking
{
	/// <summary>
	/// 排行榜列表的一列 (第四名以後)
	/// </summary>
	public class CRankItem : MonoBehaviour
	{
		[SerializeField] private Text m_textRank;
		[SerializeField] private Text m_textNickName;
		[SerializeField] private Text m_textScore;
		[SerializeField] private Text m_textPrize;

		public Button m_btnHead;
		public Button m_btnAddFriend;
		[HideInInspector]
		public int m_iCurrentItemNo;
		[HideInInspector]
		public string m_sID = string.Empty;
		public Friend.CFriendInfo m_friendInfo;

		public void SetPlayerID(string sNickName)
		{
			// The nickname and target Text are passed to CTextCalculator.setShowTextLimit rather
			// than assigned here.
			CTextCalculator.setShowTextLimit(sNickName, m_textNickName);
		}

		public void ShowRank(int iRank)
		{
			m_textRank.text = iRank.ToString();
		}

		public void ShowScore(ulong ulScore)
		{
			// n0 uses the current culture's group separator, e.g. 1234567 shows as 1,234,567 under
			// en-US.
			m_textScore.text = ulScore.ToString("n0");
		}

		public void ShowPrize(uint uiPrize)
		{
			m_textPrize.text = uiPrize.ToString("n0");
		}
	}
}
