/*
 * Parses world-ranking packets from the server into four cached datasets (today, yesterday, this
 * week, last week) and tracks which one is current. ParseDataType reads the packet kind from byte
 * 2. ParseData decodes the body from offset 3, files it by the period code in byte 1, and sets the
 * daily or weekly countdown from the end time. HasData, called with a toggle index, reports
 * whether a usable dataset is cached and also makes that dataset current.
 */
using UnityEngine;

namespace WorldRanking
{
	public class WorldRankData
	{
		public enum E_PARSE_TYPE
		{
			NOW_STATISITCS = 0,
			REV_DATE = 1,
			DATA_UPDATE_FLAG = 2
		}

		private WorldRankingData m_ToDayData;		//當日
		private WorldRankingData m_LastDayData;	//昨日
		private WorldRankingData m_ThisWeekData;	//本週
		private WorldRankingData m_LastWeekData;	//前週

		public CCountdownSec m_dailyDataCountdown = new CCountdownSec();
		public CCountdownSec m_weekDataCountdown = new CCountdownSec();

		/// <summary>
		/// Set by both ParseData and HasData. An unknown period code in ParseData leaves it
		/// unchanged.
		/// </summary>
		public WorldRankingData m_NowRankData;

		public E_PARSE_TYPE ParseDataType(byte[] _btData)
		{
			byte bParseTypeByte = _btData[2];
			E_PARSE_TYPE eResult = (E_PARSE_TYPE)bParseTypeByte;
			return eResult;
		}

		public bool ParseData(byte[] _btData)
		{
			// Body order after offset 3: end time, then an unsigned-byte entry count. Each entry
			// has a rank byte, then player ID, account and nickname as length-prefixed strings,
			// then two head bytes, score and prize. After the entries come the player's own rank
			// byte and, only when it is nonzero, that player's score and prize.
			ByteArray _ByteArray = new ByteArray(_btData);

			//先把位子移動到時間那裡(0,1,2,...)
			_ByteArray.position = 3;
			//把全部主要資訊Parse到WorldRankPacket

			WorldRankingData WorldRankingDataPacket = new WorldRankingData();
			//時間
			WorldRankingDataPacket.m_uiEndTime = _ByteArray.readUInt(3);
			//玩家人數
			WorldRankingDataPacket.m_bRankCount = _ByteArray.readUnsignedByte();

			//如果本日或是本週排行榜有人還沒被撥放獎勵,則也要把玩家資訊Parse進來
			if(WorldRankingDataPacket.m_bRankCount > 0)
			{
				for(int i = 0; i < WorldRankingDataPacket.m_bRankCount; i++)
				{
					//創造一個新的WorldRankPacket
					WorldRankPacket _WorldRankPacket = new WorldRankPacket();
					//該玩家目前名次
					_WorldRankPacket.m_iRank = _ByteArray.readUnsignedByte();
					//玩家ID
					_WorldRankPacket.m_sPlayerID = _ByteArray.readStringByLength();
					//玩家帳號
					_WorldRankPacket.m_sAccount = _ByteArray.readStringByLength();
					//玩家暱稱
					_WorldRankPacket.m_sNickName = _ByteArray.readStringByLength();
					//頭像Index1
					_WorldRankPacket.m_bHead1 = _ByteArray.readUnsignedByte();
					//頭像Index2
					_WorldRankPacket.m_bHead2 = _ByteArray.readUnsignedByte();
					//玩家Socre
					_WorldRankPacket.m_iScore = _ByteArray.readULong(6);
					//玩家獎勵
					_WorldRankPacket.m_iPrize = _ByteArray.readUInt(4);
					//把玩家直塞到corlist中
					WorldRankingDataPacket.m_listWorldRankPacket.Add(_WorldRankPacket);
				}

				PlayerRankData PlayerData = new PlayerRankData();
				//玩家自己的實際名次
				int iRank = _ByteArray.readUnsignedByte();
				//玩家自己的實際Score
				//玩家自己的獎勵
				ulong ulScore = 0;
				uint uiPrize = 0;
				// Rank 0 means the player is not ranked, so no score or prize follows and both
				// stay 0.
				if(iRank > 0)
				{
					ulScore = _ByteArray.readULong(6);
					uiPrize = _ByteArray.readUInt(4);
				}

				PlayerData.SetData(iRank,ulScore,uiPrize);

				WorldRankingDataPacket.m_PlayerData = PlayerData;

				//取出前三名
				int iTopThreeCount = 3;
				// The top three are the first min(count, 3) list entries, shared by reference.
				// With 2 entries, slot 2 stays null, which VTopThree shows as a placeholder.
				if(WorldRankingDataPacket.m_bRankCount < 3)
					iTopThreeCount = WorldRankingDataPacket.m_bRankCount;

				for(int i = 0; i < iTopThreeCount; ++i)
				{
					WorldRankingDataPacket.m_AryTopThreeData[i] = WorldRankingDataPacket.m_listWorldRankPacket[i];
				}
			}

			// Byte 1 is read from the raw buffer regardless of the parse position. With a count of
			// zero, nothing past the count is read, so the dataset keeps default player data and
			// an all-null top three.
			byte bDataType = _ByteArray[1];
			switch(bDataType)
			{
				//當日
				case 100:
					// Only the live periods, today and this week, reset a countdown. The end time
					// is used as the countdown's remaining seconds.
					m_ToDayData = WorldRankingDataPacket;
					m_NowRankData = m_ToDayData;

					//當日結束的時間
					m_dailyDataCountdown._iCountdownSec = m_ToDayData.m_uiEndTime;
					break;
				//昨日
				case 101:
					m_LastDayData = WorldRankingDataPacket;
					m_NowRankData = m_LastDayData;
					break;
				//本週
				case 102:
					m_ThisWeekData = WorldRankingDataPacket;
					m_NowRankData = m_ThisWeekData;

					//當週結束的時間
					m_weekDataCountdown._iCountdownSec = m_ThisWeekData.m_uiEndTime;
					break;
				//前週
				case 103:
					m_LastWeekData = WorldRankingDataPacket;
					m_NowRankData = m_LastWeekData;
					break;
			}
			// Returns true for every input, including unknown period codes.
			return true;
		}

		public bool HasData(int _iType)
		{
			bool bResult = false;

			switch(_iType)
			{
				case 0:
					if(m_ToDayData != null)
					{
						// For live periods a cached dataset counts only while its countdown runs.
						// m_NowRankData still switches to it even when false is returned.
						bResult = !m_dailyDataCountdown.isCountdownEnd;
						m_NowRankData = m_ToDayData;
					}
					break;
				case 1:
					if(m_LastDayData != null)
					{
						bResult = true;
						m_NowRankData = m_LastDayData;
					}
					break;
				case 2:
					if(m_ThisWeekData != null)
					{
						bResult = !m_weekDataCountdown.isCountdownEnd;
						m_NowRankData = m_ThisWeekData;
					}
					break;
				case 3:
					if(m_LastWeekData != null)
					{
						bResult = true;
						m_NowRankData = m_LastWeekData;
					}
					break;
			}

			return bResult;
		}

		/// <summary>
		/// 把Sprite手動銷毀掉,不然不會自動銷毀
		/// </summary>
		public void DestroySprite()
		{
			// Clears avatar info on all cached datasets so the views rebuild it the next time they
			// display them.
			if(m_ToDayData != null)
			{
				m_ToDayData.DestroyFBSprite();
			}

			if(m_LastDayData != null)
			{
				m_LastDayData.DestroyFBSprite();
			}

			if(m_ThisWeekData != null)
			{
				m_ThisWeekData.DestroyFBSprite();
			}

			if(m_LastWeekData != null)
			{
				m_LastWeekData.DestroyFBSprite();
			}
		}
	}
}
