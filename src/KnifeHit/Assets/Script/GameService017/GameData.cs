/*
 * Holds the latest slot result for this game on one lazily created instance. ParseData reads a
 * result packet into m_ResultData along with the server's money and win. CheckData then receives
 * the client-computed wins, validates the icons and compares the totals. If any icon is bad, it
 * swaps in the spare board set by SetSpareData and drops the win data, so the view shows that
 * board with no win animation.
 */
using System.Collections.Generic;

namespace GameService017
{
    public class GameData
    {
        public delegate void ParseDataOver();

        //當局盤面：每一盤(9格)與其重轉標記
        public class ResultData
        {
            public int DataCount = 0;                                   //盤數
            public List<int[]> m_listAryiIconData = new List<int[]>();
            public List<int> m_listIRespinTag = new List<int>();
        }

        //單盤：中獎線、法寶、全滿、重轉與鎖住的格子、得分
        public class WinData
        {
            public int m_iWinScore = 0;
            public bool m_bAll = false;
            public bool m_bRespin = false;
            public List<int> m_list_iLine = new List<int>();
            public List<int> m_list_Dharma = new List<int>();
            public List<int> m_listAryiLockUnit = new List<int>();
        }

        public class AllWinData
        {
            public int AllWinScore = 0;                 //此局贏得分數(含免費遊戲)
            public bool m_bFreeSpin = false;
            public int m_iFreeGameCount = 0;
            public ResultData m_ResultData = null;
            public List<WinData> m_listWinData = new List<WinData>();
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

        /// <summary>
        /// Each board has 9 cells; valid icons are below MAX_ICONTYPE, and LOCK_MARK is the one
        /// allowed value outside that range.
        /// </summary>
        static int MAX_UNIT = 9;
        static int MAX_ICONTYPE = 10;
        static int LOCK_MARK = 153;

        public ResultData m_ResultData = new ResultData();
        public AllWinData m_AllWinData = new AllWinData();
        public int m_iBetMoney = 0;
        public int m_iTotalMoney = 0;
        public int m_iBonusMoney = 0;
        /// <summary>
        /// The single fallback board used when the parsed icons fail validation.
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
            m_SpareResultData.m_listAryiIconData.Clear();
            // Holds exactly one board, which is all the view's SetResult reads.
            m_SpareResultData.m_listAryiIconData.Add(_iAryIconData);
        }

        public void ParseData(byte[] Data, ParseDataOver _CallBack)
        {
            m_byteAryData = Data;
            ParseMission(Data);
            if (_CallBack != null)
                _CallBack();
        }

        /// <summary>
        /// 解析封包：[21, 1, 最新錢(4), 贏分(4), 盤數, 每盤(重轉標記, 9格)]
        /// </summary>
        private void ParseMission(byte[] Data)
        {
            ByteArray read = new ByteArray(Data);
            // Any status other than 1 is an error: the reader is moved past the two header bytes
            // and handed to the error handler, and nothing else is parsed.
            if (Data[1] != 1)
            {
                read.position = 2;
                MainService.ShowErrorMsgAndGoLobby(read, "gameService017\\GameData\\ParseMission", 3);
                return;
            }
            read.position = 2;
            m_iServerMoney = read.readUInt(4);
            m_iServerScore = read.readUInt(4);

            // Receives the packet by ref together with the server's money and win, but only when
            // the main instance exists.
            if (null != GameService017Main.Instance)
                GameService017Main.Instance.setServerGameResult(ref Data, m_iServerMoney, m_iServerScore);

            // A fresh object for each packet, so a previously assigned spare board is not altered
            // by parsing.
            m_ResultData = new ResultData();
            // Layout example: 2 boards take 1 count byte plus 2 × (1 tag + 9 icons) = 21 bytes
            // after the 10-byte header, 31 bytes in all.
            m_ResultData.DataCount = read.readUnsignedByte();
            for (int i = 0; i < m_ResultData.DataCount; i++)
            {
                m_ResultData.m_listIRespinTag.Add(read.readUnsignedByte());
                int[] iAryIcon = new int[MAX_UNIT];
                for (int j = 0; j < MAX_UNIT; j++)
                {
                    iAryIcon[j] = read.readUnsignedByte();
                }
                m_ResultData.m_listAryiIconData.Add(iAryIcon);
            }
        }

        public void CheckData(AllWinData _AllWinData)
        {
            m_AllWinData = _AllWinData;
            // A null argument counts as a client win of zero.
            if (_AllWinData != null)
                m_iTotalMoney = _AllWinData.AllWinScore;
            else
                m_iTotalMoney = 0;

            bool bDataCorrect = true;
            for (int i = 0; i < m_ResultData.m_listAryiIconData.Count; i++)
            {
                for (int j = 0; j < m_ResultData.m_listAryiIconData[i].Length; j++)
                {
                    if (m_ResultData.m_listAryiIconData[i][j] >= MAX_ICONTYPE && m_ResultData.m_listAryiIconData[i][j] != LOCK_MARK)
                        bDataCorrect = false;
                }
            }

            if (!bDataCorrect)
                MainService.sendScoreErrorToGoogle("[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameSrvice017Icon超出範圍");

            // A mismatch is only reported; the parsed board and win data are still used.
            if (m_iServerScore != m_iTotalMoney)
            {
                string strLog = "[client] Bet:" + m_iBetMoney + "[client] Win:" + m_iTotalMoney + "[Service] Win:" + m_iServerScore +
                    "[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData);
                MainService.sendScoreErrorToGoogle(strLog, "GameSrvice017盤面計算錯誤");
            }

            if (!bDataCorrect)
            {
                // The spare object itself is assigned, so a later SetSpareData also changes
                // m_ResultData until the next packet is parsed.
                m_ResultData = m_SpareResultData;
                m_AllWinData = null;
            }
        }
    }
}
