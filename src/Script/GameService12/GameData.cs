/*
 * Singleton holding one spin's data for this slot game. ParseData reads a server packet into
 * money, score and plate lists, then calls back. CheckData later takes the locally computed win
 * result, checks every icon value and compares the totals, reporting mismatches. When icons are
 * out of range it falls back to the spare plate with no win data. SetSpareData must run before
 * that fallback has a plate, since the spare starts empty.
 */
using System.Collections.Generic;

namespace GameService012
{
    public class GameData
    {
        public delegate void ParseDataOver();

        //當局盤面
        public class ResultData
        {
            public List<int[]> m_iListAryIconData = new List<int[]>();                  //一般遊戲的每一盤(15格)
            public List<List<int[]>> m_listAryiFreeIconData = new List<List<int[]>>();  //每一局免費遊戲的每一盤
        }

        //單盤：中獎(留住)的格子
        public class SingleWinData
        {
            /// <summary>
            /// Cell indices 0–14. Entries added through LineCheck.AddWinUnit appear once each.
            /// </summary>
            public List<int> m_listAryiWinUnit = new List<int>();
        }

        //一輪(一般遊戲或一局免費遊戲)：每盤的中獎格子，最後一盤的中獎線與得分
        public class WinData
        {
            public int WinScore = 0;
            public List<int> m_list_iLine = new List<int>();
            public List<SingleWinData> m_listSingleWinData = new List<SingleWinData>();
        }

        public class AllWinData
        {
            public int AllWinScore = 0;                 //此局贏得分數(含免費遊戲)
            public ResultData m_ResultData = null;
            public WinData m_WinData = new WinData();
            /// <summary>
            /// Empty rather than null by default, so loops over it run zero times.
            /// </summary>
            public WinData[] m_AryFreeWinData = new WinData[0];
        }

        private GameData() { }
        private static GameData instance = null;
        public static GameData Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameData();
                return instance;
            }
        }

        static int MAX_UNIT = 15;
        static int MAX_ICONTYPE = 10;
        static int WILD_MARK = 153;

        public ResultData m_ResultData = new ResultData();
        public AllWinData m_AllWinData = new AllWinData();
        public int m_iBetMoney = 0;
        public int m_iTotalMoney = 0;
        public int m_iBonusMoney = 0;
        /// <summary>
        /// Fallback plates used when the packet holds invalid icons.
        /// </summary>
        ResultData m_SpareResultData = new ResultData();
        byte[] m_byteAryData = null;

        uint m_iServerMoney = 0;     //server的最新錢
        uint m_iServerScore = 0;     //此次拉霸server的中獎結果

        public uint iServerMoney
        {
            get { return m_iServerMoney; }
        }

        public void SetSpareData(int[] _iAryIconData)
        {
            m_SpareResultData.m_iListAryIconData.Clear();
            // Replaces rather than appends, so the spare holds exactly one plate. The array is
            // stored by reference.
            m_SpareResultData.m_iListAryIconData.Add(_iAryIconData);
        }

        public void ParseData(byte[] Data, ParseDataOver _CallBack)
        {
            m_byteAryData = Data;
            ParseMission(Data);
            if (_CallBack != null)
                _CallBack();
        }

        /// <summary>
        /// 解析封包：[21, 1, 最新錢(4), 贏分(4), 盤數, 每盤15格, 免費遊戲局數, 每局(盤數, 每盤15格)]
        /// </summary>
        private void ParseMission(byte[] Data)
        {
            ByteArray read = new ByteArray(Data);
            // Byte 1 is the success flag. Any other value passes the packet from offset 2 to the
            // error handler and leaves the previous plate data in place.
            if (Data[1] != 1)
            {
                read.position = 2;
                MainService.ShowErrorMsgAndGoLobby(read, "gameService012\\GameData\\ParseMission", 3);
                return;
            }
            // Reading starts at offset 2, after the packet code and flag.
            read.position = 2;
            m_iServerMoney = read.readUInt(4);
            m_iServerScore = read.readUInt(4);

            // The main game receives the raw packet and both amounts before plates are parsed. The
            // null check allows parsing when no game instance exists.
            if (null != GameService012Main.Instance)
                GameService012Main.Instance.setServerGameResult(ref Data, m_iServerMoney, m_iServerScore);

            // A fresh object is built so free-game lists from the last spin are not carried over.
            m_ResultData = new ResultData();
            m_ResultData.m_iListAryIconData = ReadPlates(read);

            // Counts are single bytes, so at most 255 of each. Example: a plate count of 2
            // consumes 1 + 2 × 15 = 31 bytes.
            int iFreeCount = read.readUnsignedByte();
            for (int i = 0; i < iFreeCount; i++)
            {
                m_ResultData.m_listAryiFreeIconData.Add(ReadPlates(read));
            }
        }

        private List<int[]> ReadPlates(ByteArray read)
        {
            List<int[]> listPlate = new List<int[]>();
            int iPlateCount = read.readUnsignedByte();
            for (int i = 0; i < iPlateCount; i++)
            {
                int[] iAryIcon = new int[MAX_UNIT];
                for (int j = 0; j < MAX_UNIT; j++)
                {
                    iAryIcon[j] = read.readUnsignedByte();
                }
                listPlate.Add(iAryIcon);
            }
            return listPlate;
        }

        public void CheckData(AllWinData _AllWinData)
        {
            m_AllWinData = _AllWinData;
            if (_AllWinData != null)
                m_iTotalMoney = _AllWinData.AllWinScore;
            else
                m_iTotalMoney = 0;

            bool bDataCorrect = true;
            // Normal and free-game plates are checked together. Values 0–9 and the wild mark pass;
            // anything else marks the data bad.
            List<int[]> listPlate = new List<int[]>(m_ResultData.m_iListAryIconData);
            for (int i = 0; i < m_ResultData.m_listAryiFreeIconData.Count; i++)
                listPlate.AddRange(m_ResultData.m_listAryiFreeIconData[i]);
            for (int i = 0; i < listPlate.Count; i++)
            {
                for (int j = 0; j < listPlate[i].Length; j++)
                {
                    if (listPlate[i][j] >= MAX_ICONTYPE && listPlate[i][j] != WILD_MARK)
                        bDataCorrect = false;
                }
            }

            if (!bDataCorrect)
                MainService.sendScoreErrorToGoogle("[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameSrvice012Icon超出範圍");

            // Checked even when icons were bad. A null result counts as a total of 0, so a server
            // win with no local win is reported.
            if (m_iServerScore != m_iTotalMoney)
            {
                string strLog = "[client] Bet:" + m_iBetMoney + "[client] Win:" + m_iTotalMoney + "[Service] Win:" + m_iServerScore +
                    "[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData);
                MainService.sendScoreErrorToGoogle(strLog, "GameSrvice012盤面計算錯誤");
            }

            // Bad icons swap in the spare plates and drop the win data, so nothing from the bad
            // packet stays held here.
            if (!bDataCorrect)
            {
                m_ResultData = m_SpareResultData;
                m_AllWinData = null;
            }
        }
    }
}
