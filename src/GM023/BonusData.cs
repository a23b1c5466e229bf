/*
 * Turns a bonus packet into per-result scores and their total, kept on one lazily created instance
 * for the bonus view to read.
 */
using System.Collections.Generic;

namespace GameService023
{
    public class BonusData
    {
        public delegate void ParseDataOver();

        private BonusData() { }
        private static BonusData instance = null;
        public static BonusData Instance
        {
            get { if (instance == null) instance = new BonusData(); return instance; }
        }

        public List<int> m_listResultData = new List<int>();
        private int m_iWinMoney = 0;
        public int iWinMoney { get { return m_iWinMoney; } }

        /// <summary>
        /// 每個bonus byte是一次結果: 十分之一押注的倍數
        /// </summary>
        public void ParseData(byte[] _Data, int _iBetMoney, ParseDataOver _CallBack)
        {
            m_listResultData.Clear();
            m_iWinMoney = 0;
            for (int i = 0; i < _Data.Length; i++)
            {
                // Integer math: byte 25 with bet 100 gives 250, while byte 3 with bet 5 gives 15 /
                // 10 = 1, dropping the remainder.
                int iScore = _Data[i] * _iBetMoney / 10;
                m_listResultData.Add(iScore);
                m_iWinMoney += iScore;
            }
            // The callback is required; it runs after the results and the total are rebuilt.
            _CallBack();
        }
    }
}
