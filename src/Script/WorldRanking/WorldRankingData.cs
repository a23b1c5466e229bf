/*
 * Plain data types for the world ranking: one dataset per period, the player's own result, and one
 * entry per ranked player. Each entry's m_Info caches avatar info built by the views.
 */
using System.Collections.Generic;
using UnityEngine;

// 世界排行榜會使用到的型別資料
namespace WorldRanking
{
	/// <summary>
	/// 世界排行榜資訊
	/// </summary>
	public class WorldRankingData
	{
		//結束時間
		public uint m_uiEndTime = 0;
		//參與獎勵人數
		public byte m_bRankCount = 0;
		//每一筆Item的資訊
		public List<WorldRankPacket> m_listWorldRankPacket = new List<WorldRankPacket>();
		//取出前三名資訊
		public WorldRankPacket[] m_AryTopThreeData = new WorldRankPacket[3];

		//玩家自己的獎勵資訊
		public PlayerRankData m_PlayerData = new PlayerRankData();

		/// <summary>
		/// Saved scroll position for this dataset, written and restored by VRankScroll. The Vector3
		/// converts implicitly to a Vector2.
		/// </summary>
		public Vector2 m_vecPos = new Vector3(0,0);

		/// <summary>
		/// 把Sprite手動銷毀掉,不然不會自動銷毀
		/// </summary>
		public void DestroyFBSprite()
		{
			//將列表中的Item SPRITE取消reference
			for(int i = 0; i < m_listWorldRankPacket.Count; ++i)
			{
				//刪掉Sprite，讓後面重新判定
				m_listWorldRankPacket[i].m_Info = null;
			}

			// Top-three entries filled by ParseData are the same objects as the first list
			// entries. The null check skips slots that were never filled.
			for(int i = 0; i < m_AryTopThreeData.Length; ++i)
			{
				if(m_AryTopThreeData[i] != null)
				{
					m_AryTopThreeData[i].m_Info = null;
				}
			}
		}
	}

	/// <summary>
	/// 玩家自己的當時獎勵資訊
	/// </summary>
	public class PlayerRankData
	{
		//當時的名次
		private int m_iRank = 0;
		//自己Score
		private ulong m_ulScore = 0;
		//獎勵數
		private uint m_uiPrize = 0;

		public int iRank
		{
			get
			{
				return m_iRank;
			}
		}

		public ulong ulScore
		{
			get
			{
				return m_ulScore;
			}
		}

		public uint uiPrize
		{
			get
			{
				return m_uiPrize;
			}
		}

		public void SetData(int _iRank,ulong _ulScore,uint _uiPrize)
		{
			// This is the only way to set these values, since the properties are read-only.
			// ParseData passes rank 0 with zero score and prize for an unranked player.
			m_iRank =  _iRank;
			m_ulScore = _ulScore;
			m_uiPrize = _uiPrize;
		}
	}

	/// <summary>
	/// 世界排行榜每筆資料
	/// </summary>
	public class WorldRankPacket
	{
		//名次
		public int m_iRank = 0;
		//玩家ID
		public string m_sPlayerID = string.Empty;
		//玩家帳號
		public string m_sAccount = string.Empty;
		//玩家暱稱
		public string m_sNickName = string.Empty;
		//頭像編號位0
		public byte m_bHead1 = 0;
		//頭像編號位1
		public byte m_bHead2 = 0;
		//得分
		public ulong m_iScore = 0;
		//獎勵額度
		public uint m_iPrize = 0;

		//紀錄頭像資訊
		public CRankItemInfo m_Info;
	}
}
