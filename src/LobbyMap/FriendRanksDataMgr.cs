/*
 * Keeps one lazily created manager that asks for a level's friend ranking and decodes the reply.
 * GetFriendRankListByLevelIndex sends the request through LobbyMapMessageCenter, and onRevRank
 * reads the reply into three reused top-user entries before pushing the serial number, total
 * ranked count and level score as a FRIEND_RANKING_DATA message.
 */
using UnityEngine;

/////////////////////////////////////////////////
namespace LobbyMap
{
	public class FriendRanksDataMgr
	{

		private FriendRankData[] m_FriendRankData = null;
		/// <summary>
		/// The three entries are allocated on first read and then overwritten in place by every
		/// reply, so a caller holding the array sees later results.
		/// </summary>
		public FriendRankData[] _ExcellentUsers
		{
			get
			{
				if (m_FriendRankData == null)
				{
					m_FriendRankData = new FriendRankData[3];
					for (int i = 0; i < 3; i++)
					{
						m_FriendRankData[i] = new FriendRankData();
					}
				}
				return m_FriendRankData;
			}
		}
		
		public void OnDestroy()
		{
			// Clearing the static reference makes the next _Instance read build a new manager with
			// fresh entries.
			m_Instance = null;
		}

		private static FriendRanksDataMgr m_Instance = null;		
		public static FriendRanksDataMgr _Instance
		{
			get
			{
				if( m_Instance == null )
				{
					m_Instance = new FriendRanksDataMgr();
				}
				
				return m_Instance;
			}						
		}

		private static int iNumOfRankingPeople = 0;

		public void GetFriendRankListByLevelIndex( int iLevelIndex )
		{
			if( MapInfoMgr._Instance.IsBonus( iLevelIndex )!=true )//noted:no Rank for bonus
			{
				LobbyMapMessageCenter._Instance.Rank_SendToServer( 11,  iLevelIndex );
			}
		}
		
		public bool onRevRank( ref byte[] data)
		{
			ByteArray m_ByteArrayData = new ByteArray( data );
			uint ui = 0;//seriel number
			uint uiTotalRankNum = 0;
			uint gameLevelScore = 0;

			// In test mode nothing is parsed or pushed, yet the call still reports success.
			if( XMain.m_instance.m_bTestMode == true )
				return true;
			
			// Reading starts at byte offset 2 and follows a fixed order: 2-byte serial, three
			// name/4-byte-score pairs, 1-byte total, 4-byte level score.
			m_ByteArrayData.position = 2;
			ui = m_ByteArrayData.readUInt ( 2 ); //序號

			for (int i = 0; i < 3; i++)
			{
				_ExcellentUsers[i].m_sID = m_ByteArrayData.readStringByLength();
				_ExcellentUsers[i].m_lScore = m_ByteArrayData.readUInt ( 4 );
			}
			
			uiTotalRankNum = m_ByteArrayData.readUnsignedByte();// 回應:: 總排行榜人數
			gameLevelScore = m_ByteArrayData.readUInt(4);
			
			LobbyMapMessageCenter._Instance.Push( ELobbyMessageType.FRIEND_RANKING_DATA
			                                     , ( int )ui
			                                     , (int)uiTotalRankNum
			                                     , 0
			                                     , 0
			                                     , 0
			                                     , 0
			                                     , 0
			                                     , 0
			                                     , 0
			                                     , gameLevelScore
			                                     );
			return true;
		}
	}//FriendRanksDataMgr
}//LobbyMap
