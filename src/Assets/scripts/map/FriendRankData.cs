namespace LobbyMap
{
	/// <summary>
	/// 關卡好友排行榜的一筆資料 (FriendRanksDataMgr.onRevRank 填入)
	/// </summary>
	public class FriendRankData
	{
		public string m_sID = string.Empty;
		public string m_sNickName = string.Empty;
		public long m_lScore = 0;
	}
}
