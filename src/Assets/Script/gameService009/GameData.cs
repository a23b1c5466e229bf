/*
 * Parses and checks one round of this slot game's server result as a lazily created singleton.
 * ParseData keeps the raw bytes and fills m_ResultData with one icon array and one line-head rate
 * array per board. CheckData is called later with the client's computed win and compares it with
 * the server score. Any mismatch or icon out of range is sent to MainService as an error report.
 * Only bad icons make it swap in the spare board that SetSpareData built.
 */
using System.Collections.Generic;

namespace GameService009
{
    public class GameData
    {
        public class ResultData
        {
            /// <summary>
            /// ParseMission sets this from a single byte, so it ranges from 0 to 255.
            /// </summary>
            public int DataCount;//盤面數(含消除後補上的盤面)
            public List<int[]> m_listAryiIconData = new List<int[]>();//每個盤面的圖示
            public List<int[]> m_listAryiRateData = new List<int[]>();//每個盤面線頭的賠率
        }
        //單線
        public class SingleWinData
        {
            public int m_iIconType;//圖形種類
            public float m_fWinScore;//此線得分

            public List<int> m_listAryiWinUnit = new List<int>();
        }

        //單一盤面(中獎)
        public class WinData
        {
            public bool m_bBonus;//是否開Bonus
            public int iWinScore;//此盤面贏得分數
            public List<SingleWinData> m_listSingleWinData = new List<SingleWinData>();

            public List<int> m_listAryiBonusUnit = new List<int>();//Bonus中獎格子
        }

        public class AllWinData
        {
            public int AllWinScore;//此局當局贏得分數
            public ResultData m_ResultData;//當局結果
            public List<WinData> m_listWinData = new List<WinData>();
        }

        public delegate void ParseDataOver();
        /// <summary>
        /// 19 cells packed two per byte take 10 bytes per board, and the last byte's low nibble is
        /// unused.
        /// </summary>
        private const int MAX_UNIT = 19;//格子數
        private const int MAX_ICONTYPE = 8;//圖示種類
        public int m_iBetMoney = 0;
        public ResultData m_ResultData = new ResultData();
        public AllWinData m_AllWinData = new AllWinData();
        public int m_iTotalMoney = 0;
        public int m_iBonusMoney = 0;
        /// <summary>
        /// The fallback board used when icons fail the check.
        /// </summary>
        ResultData m_SpareResultData = new ResultData();
        /// <summary>
        /// Kept only so error reports can include the whole packet.
        /// </summary>
        byte[] m_byteAryData;
        private GameData()
        {
        }

        static GameData instance = null;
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
            m_SpareResultData.DataCount = 1;
            m_SpareResultData.m_listAryiIconData.Clear();
            m_SpareResultData.m_listAryiIconData.Add(_iAryIconData);
            m_SpareResultData.m_listAryiRateData.Clear();
            // The spare board's rates are all zero, one for each line head.
            m_SpareResultData.m_listAryiRateData.Add(new int[GameRule.Instance.m_LineHead.Length]);
        }

        /// <summary>
        /// 當從server上收到data，解析此局數據
        /// </summary>
        /// <param name="Data"></param>
        public void ParseData(byte[] Data, ParseDataOver _CallBack)
        {
            m_byteAryData = Data;

            ParseMission(Data);

            if (_CallBack != null)
            {
                _CallBack();
            }
        }

        /// <summary>
        /// 解析封包: 錢(4) 贏分(4) 盤面數(1)，每個盤面19格圖示(各半個byte，共10 byte)及8個線頭賠率(各1 byte)
        /// </summary>
        /// <param name="Data"></param>
        private void ParseMission(byte[] Data)
        {
            ByteArray read = new ByteArray(Data);
            // The first two bytes are skipped; the money field starts at offset 2.
            read.position = 2;

            m_iServerMoney = read.readUInt(4);
            m_iServerScore = read.readUInt(4);

            if (null != GameService009Main.Instance)
            {
                //此局的封包資料
                GameService009Main.Instance.setServerGameResult(ref Data, m_iServerMoney, m_iServerScore);
            }

            // A fresh instance each round, so anyone holding the previous ResultData keeps the old
            // boards.
            m_ResultData = new ResultData();
            m_ResultData.DataCount = read.readUnsignedByte();
            for (int n = 0; n < m_ResultData.DataCount; n++)
            {
                int[] iAryIconData = new int[MAX_UNIT];
                byte ucTmp;
                // Covers cells 0–17 in 9 bytes. Example: byte 0x3A gives icon 3 for the even cell
                // and 10 for the odd cell.
                for (int i = 0; i < MAX_UNIT - 1; i += 2)
                {
                    ucTmp = read.readUnsignedByte();
                    iAryIconData[i] = (ucTmp & 0xf0) >> 4;
                    iAryIconData[i + 1] = (ucTmp & 0x0f);
                }
                ucTmp = read.readUnsignedByte();
                // Cell 18 takes the high nibble of a tenth byte; the low nibble is dropped.
                iAryIconData[MAX_UNIT - 1] = (ucTmp & 0xf0) >> 4;

                // One rate byte per line head, so the packet length depends on GameRule's
                // line-head count.
                int[] iAryRateData = new int[GameRule.Instance.m_LineHead.Length];
                for (int i = 0; i < iAryRateData.Length; i++)
                {
                    iAryRateData[i] = read.readUnsignedByte();
                }

                m_ResultData.m_listAryiIconData.Add(iAryIconData);
                m_ResultData.m_listAryiRateData.Add(iAryRateData);
            }
        }

        public void CheckData(AllWinData _AllWinData)
        {
            // A null result is stored as it is and counts as a total win of 0.
            m_AllWinData = _AllWinData;
            bool bDataCorrect = true;

            if (null != _AllWinData)
            {
                m_iTotalMoney = _AllWinData.AllWinScore;
            }
            else
            {
                m_iTotalMoney = 0;
            }

            for (int n = 0; n < m_ResultData.m_listAryiIconData.Count; n++)
            {
                for (int i = 0; i < m_ResultData.m_listAryiIconData[n].Length; i++)
                {
                    // A nibble can hold 0–15, but only values below 8 are valid icons; a cell of
                    // 10, for example, marks the whole round as bad.
                    if (m_ResultData.m_listAryiIconData[n][i] >= MAX_ICONTYPE)
                    {
                        bDataCorrect = false;
                        MainService.sendScoreErrorToGoogle("[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameSrvice009Icon超出範圍");
                    }
                }
            }
            // A score mismatch is only reported; the parsed boards are kept.
            if (m_iServerScore != m_iTotalMoney)
            {
                string strLog =
                    "[client] Bet:" + m_iBetMoney +
                    "[client] Win:" + m_iTotalMoney +
                    "[Service] Win:" + m_iServerScore +
                    "[Game] Packet:" + Utility.CArrays.ToString(m_byteAryData);

                MainService.sendScoreErrorToGoogle(strLog, "GameSrvice009盤面計算錯誤");
            }
            if (bDataCorrect == false)
            {
                // Bad icons replace the boards with the one-board spare and drop the win data.
                m_ResultData = m_SpareResultData;
                m_AllWinData = null;
            }
        }

        public void OnDestroy()
        {
            // The next Instance access then creates a fresh GameData.
            instance = null;
        }
    }
}
