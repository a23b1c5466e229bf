/*
 * Holds one card of the top three. The setters fill the background, nickname, score and prize,
 * while the public buttons, ID and friend info are set and read from outside. SetNull blanks the
 * card and disables both buttons when a rank has no player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldRanking
{
	/// <summary>
	/// 排行榜前三名的一張卡
	/// </summary>
	public class TopItem : MonoBehaviour
	{
		[SerializeField] private Image m_imgBG;
		[SerializeField] private Text m_textNickName;
		[SerializeField] private Text m_textScore;
		[SerializeField] private Text m_textPrize;

		public Button m_btnHead;
		public Button m_btnAddFriend;
		/// <summary>
		/// Hidden from the Inspector but still public, so the ID is set by code rather than in the
		/// scene.
		/// </summary>
		[HideInInspector]
		public string m_sID = string.Empty;
		public Friend.CFriendInfo m_friendInfo;
		//按鈕事件是否已加入
		[HideInInspector]
		public bool m_bSetClick = false;

		public void SetBG(Sprite spriteBG)
		{
			m_imgBG.sprite = spriteBG;
		}

		public void SetPlayerNickName(string sNickName)
		{
			CTextCalculator.setShowTextLimit(sNickName, m_textNickName);
		}

		public void ShowScore(ulong ulScore)
		{
			// Format "n0" groups digits with no decimals, e.g. 25000 shows as 25,000 under a
			// comma-grouping culture.
			m_textScore.text = ulScore.ToString("n0");
		}

		public void ShowPrize(uint uiPrize)
		{
			m_textPrize.text = uiPrize.ToString("n0");
		}

		/// <summary>
		/// 這個名次沒有玩家
		/// </summary>
		public void SetNull()
		{
			// Both the visible texts and the public ID and friend fields are cleared, so the card
			// keeps nothing of the player it showed before.
			m_sID = string.Empty;
			m_friendInfo = null;
			m_textNickName.text = string.Empty;
			m_textScore.text = string.Empty;
			m_textPrize.text = string.Empty;
			m_btnHead.interactable = false;
			m_btnAddFriend.interactable = false;
		}
	}
}
