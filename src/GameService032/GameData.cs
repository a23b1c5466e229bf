/*
 * Holds one slot round's data as a single shared GameData. ParseData takes a server packet and,
 * unless offline mode is set, unpacks it into a 15-cell icon board in m_ResultData; then it runs
 * the caller's callback. CheckData is called afterwards with the computed win data. It checks
 * every icon and compares the client total with the server score, and it reports mismatches. When
 * an icon is out of range, the board given earlier through SetSpareData replaces the parsed one
 * and the win data is dropped. The server money and score read from the packet are also passed on
 * to GameService032Main.
 */
using Utility;
using System.Collections.Generic;

namespace GameService032
{
    public class GameData
    {
        /// <summary>
        /// Icon ids for the board; after ParseMission there are 15 entries, ordered column by
        /// column.
        /// </summary>
        public class ResultData
        {
            public int[] m_iAryiIconData;
        }
        //單線
        public class SingleWinData
        {
            public int m_iIconType;//圖形種類
            public int m_iLine;//中獎線號
            public bool m_bLeft;//由左往右是否中獎
            public bool m_bRight;//由右往左是否中獎
            public int m_iWinScore;//此線得分

            public List<int> m_listAryiWinUnit = new List<int>();
        }

        //非單線(中獎)
        public class WinData
        {
            public List<int> m_list_iLine = new List<int>();//中獎線號
            public bool m_bBonus;//是否開Bonus
            public int iWinScore;//此回合贏得分數
            public List<SingleWinData> m_listSingleWinData = new List<SingleWinData>();

            public List<int> m_listAryiBonusUnit = new List<int>();//Bonus中獎格子
        }

        public class AllWinData
        {         
            public int AllWinScore;//此局當局贏得分數
            public ResultData m_ResultData;//當局結果
            public WinData m_WinData = new WinData();
        }

		public delegate void ParseDataOver();
        public int m_iBetMoney = 0;
        private static int MAX_UNIT;//寬
        private static int MAX_ICONTYPE;//高
        public ResultData m_ResultData = new ResultData();
        public AllWinData m_AllWinData = new AllWinData();
        public int m_iTotalMoney = 0;
        public int m_iBonusMoney = 0;
        /// <summary>
        /// Cleared by CheckData when an icon is out of range and set back to true once the spare
        /// board is swapped in, so each round starts out marked correct.
        /// </summary>
        private bool m_bDataCorrect = true;
        /// <summary>
        /// Fallback board given through SetSpareData; CheckData shares its array when the parsed
        /// board is bad.
        /// </summary>
        ResultData m_SpareResultData = new ResultData();
        ParseDataOver m_ParseDataOver;
        /// <summary>
        /// Last packet passed to ParseData, kept so CheckServerMoney and the error reports can pass
        /// it on or print it.
        /// </summary>
        byte[] m_byteAryData;
        private GameData()
        {
        }

        static GameData instance = null;
        /// <summary>
        /// Created on first access; the constructor is private, so this property is the only way to
        /// get a GameData.
        /// </summary>
        public static GameData Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameData();
                return instance;
            }
        }

        private uint m_iServerMoney = 0; //server的最新錢
        private uint m_iServerScore;//此次拉霸服務器中獎結果

        /// <summary>
        /// 取得server的最新錢
        /// </summary>
        public uint iServerMoney
        {
            get
            {
                return m_iServerMoney;
            }
        }

        public void SetSpareData(int[] _iAryIconData)
        {
            m_SpareResultData.m_iAryiIconData = _iAryIconData;
        } 

        /// <summary>
        /// 當從server上收到data，解析此局數據
        /// </summary>
        /// <param name="Data"></param>
        public void ParseData( byte[] Data, ParseDataOver _CallBack)
        {
            // The packet and the callback are stored before parsing so that later calls can still
            // reach them.
            m_byteAryData = Data;
            m_ParseDataOver = _CallBack;

            // In offline mode no packet is read and RandomData runs instead.
            if (GameNetworkMgr._bOffline)
            {
                RandomData();
            }
            else
            {
                ParseMission(Data);
            }

            // The callback runs on both paths, including after ParseMission returns early on a
            // packet it rejects.
            if (m_ParseDataOver != null)
            {
                m_ParseDataOver();
            }
        }

        //假資料
        private void RandomData()
        {
        }

        /// <summary>
        /// Hands the stored packet, with the given money and score cast to uint, to
        /// GameService032Main; it does nothing when there is no GameService032Main instance.
        /// </summary>
        public void CheckServerMoney(int _iServerMoney, int _iServerScore)
        {  
            if (null != GameService032Main.Instance)
            {
                //此局的封包資料                
                GameService032Main.Instance.setServerGameResult(ref m_byteAryData, (uint)_iServerMoney, (uint)_iServerScore);
            }
        }
      
        /// <summary>
        /// 解析封包
        /// </summary>
        /// <param name="Data"></param>
        private void ParseMission(byte[] Data)
        {
            // The second byte must be 1; any other value shows an error read from byte 2 on and
            // returns to the lobby without touching the board.
            ByteArray read = new ByteArray(Data);
            //封包格式錯誤
            if (Data[1] != 1)
            {
                read.position = 2;
                MainService.ShowErrorMsgAndGoLobby(read, "gameService032\\GameData\\ParseMission", 3);
                return;
            }
            // After the two header bytes come a 4-byte server money, a 4-byte server score, and
            // then eight bytes of packed icons starting at offset 10.
            read.position = 2;

            m_iServerMoney = read.readUInt(4);
            m_iServerScore = read.readUInt(4);


            // The values just read are forwarded with the packet before the icons are decoded.
            if (null != GameService032Main.Instance)
            {
               
                //此局的封包資料                
               GameService032Main.Instance.setServerGameResult(ref Data, m_iServerMoney, m_iServerScore);
            }

            // Each byte carries two 4-bit icons, high nibble first, so seven bytes give cells 0 to
            // 13 and only the high nibble of the eighth gives cell 14; for example 0x35 yields 3
            // then 5, and any icon lies in 0 to 15.
            int[] iAryResultData = new int[15];
            byte ucTmp;
            for (int i = 0; i < 7; i++)            {               
                ucTmp = (byte)read.readUnsignedByte();
                iAryResultData[i * 2] = (ucTmp & 0xf0) >> 4;
                iAryResultData[i * 2 + 1] = (ucTmp & 0x0f);
            }
            ucTmp = (byte)read.readUnsignedByte();
            iAryResultData[14] = (ucTmp & 0xf0) >> 4;


            // Reorders a row-major board of 3 rows by 5 columns into column-major order, where
            // output i*3+j takes source j*5+i; so output 1 is source 5 and output 3 is source 1.
            int[] iAryTmpResultData = new int[15];
            int index = 0;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    iAryTmpResultData[index] = iAryResultData[j * 5 + i];
                    index++;
                }
            }

            // A new array is stored, so anyone still holding the previous array keeps the old
            // board.
            m_ResultData.m_iAryiIconData = iAryTmpResultData;
        }

        /// <summary>
        /// Needs m_ResultData.m_iAryiIconData to be set, by ParseMission or a spare swap, since it
        /// reads its Length.
        /// </summary>
        public void CheckData(AllWinData _AllWinData)
        {
            // Stored even when null; a null argument makes the total 0.
            m_AllWinData = _AllWinData;           

            if (null != _AllWinData)
            {
                m_iTotalMoney = _AllWinData.AllWinScore;
            }
            else
            {
                m_iTotalMoney = 0;
            }

            // Every cell of 9 or more sends its own report with the packet and marks the round
            // bad.
            for(int i = 0; i < m_ResultData.m_iAryiIconData.Length; i++)
            {
                if (m_ResultData.m_iAryiIconData[i] >= 9)
                {
                    m_bDataCorrect = false;
                    MainService.sendScoreErrorToGoogle("[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameSrvice032Icon超出範圍");
                }
            }
            // A total that differs from the server score is only reported; the board and win data
            // are kept.
            if (m_iServerScore != m_iTotalMoney)
            {
                string strLog =
                    "[client] Bet:" + m_iBetMoney +
                    "[client] Win:" + m_iTotalMoney +
                    "[Service] Win:" + m_iServerScore +
                    "[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData);

                MainService.sendScoreErrorToGoogle(strLog, "GameSrvice032盤面計算錯誤");
            }
            // A bad board is replaced by a new ResultData that shares the spare array, the win
            // data becomes null, and the flag is reset for the next round.
            if (m_bDataCorrect == false)
            {
                m_ResultData = new ResultData();
                m_ResultData.m_iAryiIconData = m_SpareResultData.m_iAryiIconData;
                m_AllWinData = null;
                m_bDataCorrect = true;
            }
        }

        /// <summary>
        /// Writes a timestamped line to the GameDataLog file: an error line when server score plus
        /// bonus money differs from the total, otherwise the round total.
        /// </summary>
        private void PrintTest()
        {
            string strTest = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            if (m_iServerScore + m_iBonusMoney != m_iTotalMoney)
            {
                CFileManager.GetInstance().WriteOrdinary(true, strTest + " Game032Service 分數錯誤!正確：" + (m_iServerScore + m_iBonusMoney) + "錯誤：" + m_iTotalMoney + " [Game] Packet:" + CArrays.ToString(m_byteAryData), "GameDataLog");
            }
            else
            {
                DebugMgr.Log("此局結束," + m_iTotalMoney);
                CFileManager.GetInstance().WriteOrdinary(true, strTest + " Game032Service 此局結束," + m_iTotalMoney, "GameDataLog");
            }
        }
    }
}
