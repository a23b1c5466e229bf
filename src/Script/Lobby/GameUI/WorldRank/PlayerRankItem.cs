/*
 * Fills the player's own rank row. Initial sets the default head and the player's nickname once.
 * UpdateData then writes the rank, score and prize, or a dash in all three when the rank is not
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldRanking
{
	/// <summary>
	/// 排行榜下方玩家自己的名次列
	/// </summary>
	public class PlayerRankItem : MonoBehaviour
	{
		[SerializeField] private Image m_imgHead;
		[SerializeField] private Text m_textNickName;
		[SerializeField] private Text m_textRank;
		[SerializeField] private Text m_textScore;
		[SerializeField] private Text m_textPrize;

		public void Initial()
		{
			m_imgHead.sprite = CPublicUseResource.getDefaultHead();
			CTextCalculator.setShowTextLimit(CGameMgr._instacne._playerMgr._sNickName, m_textNickName);
		}

		/// <summary>
		/// 名次為 0 時表示未上榜
		/// </summary>
		public void UpdateData(PlayerRankData _PlayerData)
		{
			if(_PlayerData.iRank > 0)
			{
				m_textRank.text = _PlayerData.iRank.ToString();
				// Format "n0" adds group separators and no decimals, e.g. 1234567 becomes
				// 1,234,567 under a culture that groups digits with commas.
				m_textScore.text = _PlayerData.ulScore.ToString("n0");
				m_textPrize.text = _PlayerData.uiPrize.ToString("n0");
			}
			else
			{
				m_textRank.text = "－";
				m_textScore.text = "－";
				m_textPrize.text = "－";
			}
		}
	}
}
