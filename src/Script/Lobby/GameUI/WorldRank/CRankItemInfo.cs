using UnityEngine;

namespace WorldRanking
{
	/// <summary>
	/// 排行榜上一位玩家的頭像資訊 (Facebook 大頭貼的緩存)
	/// </summary>
	public class CRankItemInfo
	{
		public string m_sID = string.Empty;		//已取得頭像的 Facebook ID
		public Friend.CFriendInfo m_friendInfo;
		public Sprite m_spriteHead;
		public bool m_bRequestFbHead;

		public CRankItemInfo(Friend.CFriendInfo info)
		{
			m_friendInfo = new Friend.CFriendInfo(info);
		}
	}
}
