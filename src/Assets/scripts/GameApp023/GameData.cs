using System.Collections.Generic;

namespace GameService023
{
	public class GameData 
	{
		public delegate void ParseDataOver();
		public class ResultData
		{
			public byte[] m_btBonusData;
			public List<int[]> m_iListAryIconData = new List<int[]>();
			public List<int> m_ilistReIconData = new List<int>();
		}

		public class AllWinData
		{
			public int AllWinScore = 0;
			public ResultData m_ResultData = null;
			public WinData m_WinData = new WinData();
		}

		public class WinData
		{
			public List<SingleWinData> m_listSingleWinData = new List<SingleWinData>();
		}

		public class SingleWinData
		{
			public int WinScore = 0;
			public bool m_bBonus = false;
			public List<int> m_listAryiWinUnit  = new List<int>();
			public List<int> m_listAryiFreeUnit  = new List<int>();
			public List<int> m_listAryiBonusUnit  = new List<int>();
		    public List<int> m_list_iLine = new List<int>();

		}

		//建構子
		private GameData() {}
		private static GameData instance = null;
		public static GameData Instance
		{
			get { if (instance == null) instance = new GameData(); return instance; }
		}
		
		public ResultData m_ResultData = new ResultData();
		public AllWinData m_AllWinData = new AllWinData();
		public int m_iBetMoney = 0;
		public int m_iTotalMoney = 0;
		public int m_iBonusMoney = 0;
		static int MAX_UNIT = 20;
		static int MAX_ICONTYPE = 9 - 1;
		bool m_bDataCorrect = true;
		ResultData m_SpareResultData = new ResultData();
		ParseDataOver m_ParseDataOver = null;
		byte[] m_byteAryData = null;

		uint m_iServerMoney = 0;
		public uint iServerMoney { get{ return m_iServerMoney; }}
		uint m_iServerScore = 0;
	
		public void SetSpareData(int[] _iAryIconData)
		{
			m_SpareResultData.m_iListAryIconData.Add(_iAryIconData);
		}
		
		public void ParseData(byte[] Data,ParseDataOver _CallBack)
		{
			#if TEST
			Data = new byte[] {
				0x15,0x01,0x00,0x59,0xc4,0xdf,0x00,0x00,0x50,0x14,0x05,0x04,0x07,0x09,
				0x09,0x01,0x07,0x07,0x05,0x05,0x02,0x04,0x04,0x08,0x08,0x02,
				0x04,0x05,0x08,0x08,0x22,0x64,0x02,0x03,0x03,0x03,0x05,0x06,
				0x03,0x03,0x03,0x04,0x06,0x03,0x03,0x03,0x05,0x05,0x02,0x06,
				0x06,0x06,0x02,0x03,0x03,0x03,0x05,0x06,0x03,0x03,0x03,0x04,
				0x06,0x03,0x03,0x03,0x05,0x05,0x02,0x06,0x06,0x06,0x04,0x04,
				0x04,0x04,0x05,0x03,0x04,0x04,0x04,0x02,0x02,0x04,0x04,0x04,
				0x03,0x07,0x04,0x04,0x04,0x05
			};
			#endif
			m_byteAryData = Data;
			m_ParseDataOver = _CallBack;
			if(GameNetworkMgr._bOffline) RandomData();
			else ParseMission(Data);
			if(m_ParseDataOver != null) m_ParseDataOver();
		}
		
		int [] data = null;
		private void RandomData()
		{
			data = new int[20];
			for(int i =0;i < 20;i++)
				data[i] = UnityEngine.Random.Range(0,9);
			m_ResultData.m_iListAryIconData.Add(data);
		}

		public void CheckServerMoney(int _iServerMoney,int _iServerScore)
		{
			if(null != GameServiceMain.Instance)
					GameServiceMain.Instance.setServerGameResult(ref m_byteAryData,(uint)_iServerMoney,(uint)_iServerScore);  
		}
		
		private void ParseMission(byte[] Data)
		{
			ByteArray DataByte = new ByteArray(Data);
			if (Data[1] != 0x01)
			{
				DataByte.position = 2;
				MainService.ShowErrorMsgAndGoLobby(DataByte, "gameService023\\GameData\\ParseMission", 3);
				return;
			}
			DataByte.position = 2;
			m_iServerMoney = DataByte.readUInt(4);
			m_iServerScore = DataByte.readUInt(4);
			if(null != GameServiceMain.Instance)
					GameServiceMain.Instance.setServerGameResult(ref Data,m_iServerMoney,m_iServerScore);   
	
			m_ResultData = new ResultData();
			byte btData = 0;
			List<byte> listByte = new List<byte>();
			while(DataByte.available >= 20)
			{
				btData = DataByte.readUnsignedByte();
				if(btData >= 10)
				{
					listByte.Add(btData);
					continue;
				}
							
				int[] iAryIcon = new int[MAX_UNIT];
				for(int j=0;j<MAX_UNIT;++j)
				{
					if(j==0)
					{
						 iAryIcon[j] = btData-1;
					}
					else
					{
						iAryIcon[j] = DataByte.readUnsignedByte()-1;
					}
				}
				int[] iAryIcon2 = new int[MAX_UNIT];
				int iCount = 0;
				for(int p = 0;p<5;++p)
				{
					for(int k=0;k<4;++k)
					{
						iAryIcon2[iCount] = iAryIcon[k*5+p];
						iCount++;
					}
				}
				m_ResultData.m_iListAryIconData.Add(iAryIcon2);
			}
			while(DataByte.available > 0)
			{
				btData = DataByte.readUnsignedByte();
				if(btData >= 10)
				{
					listByte.Add(btData);
					UnityEngine.Debug.Log(btData);
				}
			}
			if(listByte.Count > 0)
			{
				m_ResultData.m_btBonusData = new byte[listByte.Count];
				for(int i=0;i<listByte.Count;++i)
				{
					m_ResultData.m_btBonusData[i] = listByte[i];
				}
			}
		}
		
		public void CheckData(GameData.AllWinData _AllWinData)
		{
			m_AllWinData = _AllWinData;
			if(_AllWinData!=null)
			{
				m_iTotalMoney = _AllWinData.AllWinScore;	
			}
			else
			{
				m_iTotalMoney = 0;	
			}
			
			m_bDataCorrect = true;
			for(int i=0;i<m_ResultData.m_iListAryIconData.Count;++i)
			{
				for(int j=0;j<m_ResultData.m_iListAryIconData[i].Length;++j)
				{
					if(m_ResultData.m_iListAryIconData[i][j]>=9)
					{
						m_bDataCorrect = false;
						MainService.sendScoreErrorToGoogle("[Game] Packet:"+Utility.CArrays.ToString(m_byteAryData),"GameSrvice023Icon超出範圍");		
					}
				}
			}	
	
			if(((ulong)(m_iServerScore)!=(ulong)m_iTotalMoney))
			{
				string str = "[client] Bet:" + m_iBetMoney+"[client] Win:" +m_iTotalMoney + "[Service] Win:" +m_iServerScore + "[Game] Packet:"+Utility.CArrays.ToString(m_byteAryData);
				MainService.sendScoreErrorToGoogle(str,"GameSrvice023盤面計算錯誤");					
			}		
			
			if(!m_bDataCorrect)
			{
				m_ResultData = m_SpareResultData;
				m_AllWinData = null;
			}
		}
		

		private void PrintTest()
		{
			string timeString =  System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			if( ( (long)m_iServerScore + m_iBonusMoney) != m_iTotalMoney)
			{
				Utility.CFileManager.GetInstance().WriteOrdinary(true,timeString+" Game023Service 分數錯誤!正確："+ ( m_iServerScore + m_iBonusMoney) +"錯誤："+m_iTotalMoney+" [Game] Packet:"+Utility.CArrays.ToString(m_byteAryData),"GameDataLog");
						
			}
			else
			{
				DebugMgr.Log("此局結束,"+m_iTotalMoney);
				Utility.CFileManager.GetInstance().WriteOrdinary(true,timeString+" Game023Service 此局結束,"+m_iTotalMoney,"GameDataLog");
			}
		}


	}
}
