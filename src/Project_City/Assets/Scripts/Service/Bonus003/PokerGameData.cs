/*
 * Holds the round's numbers: bet, running player score, current odds, and the server's final score
 * and odds. UnpackData fills them from the packet and must run before the other methods.
 * getGameTimes turns the server's final odds into a count of wins by finding them in iArrOddsRule.
 * Each AddOddsAndScore steps one place up that table and sets the score to odds times bet; for
 * example, bet 100 at the third step gives 8 × 100 = 800.
 */
using UnityEngine;

namespace Bonus03
{
    public class PokerGameData
    {
        //玩家積分
        private int m_iPlayerScore;
        public int iPlayerScore
        {
            get { return m_iPlayerScore; }
            set { m_iPlayerScore = value; }
        }
        //倍數
        private int m_iOdds;
        public int iOdds
        {
            get { return m_iOdds; }
            set { m_iOdds = value; }
        }
        //下注分數
        private int m_iBet;
        public int iBet
        {
            get { return m_iBet; }
        }
        //區網結算分數
        private int m_iFinalScore;
        public int iFinalScore { get { return m_iFinalScore; } }
        //連線結算倍數
        private int m_iFinalOdds;
        public int iFinalOdds { get { return m_iFinalOdds; } }

        //紀錄次數
        private int m_iTimes;

        //登場倍數順序表
        public readonly int[] iArrOddsRule = new int[] { 1, 2, 5, 8, 10, 15, 20, 25, 50 };

        //本機留紀錄封包資料，用以跟最終倍數計算，校正正確性用，並用於Debug
        private byte[] m_btAryGamePacket;

        /// <summary>
        /// 將封包拆解
        /// </summary>
        public void UnpackData(byte[] _data)
        {
            m_btAryGamePacket = _data;
            ByteArray data = new ByteArray(_data);
            // Bytes 0 and 1 are skipped; bet, final score and final odds follow as 4, 4 and 1
            // bytes.
            data.position = 2;
            m_iBet = ByteArray.readInt(data,4);
            m_iFinalScore = ByteArray.readInt(data,4);
            m_iFinalOdds = ByteArray.readInt(data, 1);

            // The score starts equal to the bet while m_iOdds is still 0, which matches table
            // entry 1.
            m_iPlayerScore = m_iBet;
        }

        /// <summary>
        /// 分數與倍數增加
        /// </summary>
        public void AddOddsAndScore()
        {
            // m_iTimes stops at MAXTURN, so further calls keep the odds at the last entry, 50.
            if (m_iTimes < PokerGameData.MAXTURN)
            {
                m_iTimes++;
                m_iOdds = iArrOddsRule[m_iTimes];
            }
            m_iPlayerScore = m_iOdds * m_iBet;
           
        }

        /// <summary>
        /// 檢查本機端積分與區網端是否一致以用於除錯或驗算用
        /// </summary>
        public bool checkScoreSame()
        {
            return iPlayerScore == iFinalScore;
        }

        /// <summary>
        /// 檢查倍數是否為最高
        /// </summary>
        public bool checkOddsMax()
        {
            return iArrOddsRule[PokerGameData.MAXTURN] <= m_iOdds;
        }

        /// <summary>
        /// 最終計算次數
        /// 反查區網端返還的而且，到底該猜幾次
        /// </summary>
        public int getGameTimes()
        {
            int times=-1;
            // Searches all nine entries, indices 0 to MAXTURN, and keeps the first match.
            for (int i = 0; i <= PokerGameData.MAXTURN; i++)
            {
                if (iArrOddsRule[i] == m_iFinalOdds)
                {
                    times = i;
                    break;
                }
            }

            //防呆~萬一伺服器掛掉，傳回來的倍數跟房間裡的不同
            if (times == -1)
            {
                MainService.sendScoreErrorToGoogle("[Server] FinalOdds:" + m_iFinalOdds + "[Client] OddsAry:" + Utility.CArrays.ToString(this.iArrOddsRule) + "[Game] Packet:" + Utility.CArrays.ToString(m_btAryGamePacket), "Bonus003封包解析異常");
                // An odds value not found in the table is reported and treated as zero wins, so
                // the first guess loses.
                times = 0;
            }
            return times;
        }

        public const int MAXTURN= 8;
    }
}
