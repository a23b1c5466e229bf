/*
 * Holds one board, the left and right bets, and the line pay table used by the checker.
 * getLineReward scales the given side's bet by the table entry for the icon and link count.
 */
namespace GameService029
{
    /// <summary>
    /// 遊戲資料: 盤面、左右兩邊的押注與賠率表
    /// </summary>
    public class CGameService029GameData
    {
        //各圖示連3、4、5個的賠率(單位: 該邊押注的1/10)
        private readonly int[][] m_iAryLineOdds = new int[][]
        {
            new int[] { 2, 5, 10 },
            new int[] { 2, 5, 10 },
            new int[] { 3, 6, 15 },
            new int[] { 3, 6, 15 },
            new int[] { 5, 10, 25 },
            new int[] { 5, 10, 25 },
            new int[] { 8, 15, 40 },
            new int[] { 10, 25, 50 },
            new int[] { 15, 40, 100 },
            new int[] { 25, 100, 500 }
        };

        private int[] m_iArySlotData;                   //盤面(row優先, 每row 5格)
        public int m_iBet_L;                            //左bet
        public int m_iBet_R;                            //右bet

        public int[] iArySlotData
        {
            get { return m_iArySlotData; }
            set { m_iArySlotData = value; }
        }

        /// <summary>
        /// 一條線的獎勵
        /// </summary>
        /// <param name="_iIcon">圖示</param>
        /// <param name="_iLinkCount">連線數(3~5)</param>
        /// <param name="_iBet">該邊的押注</param>
        public int getLineReward(int _iIcon, int _iLinkCount, int _iBet)
        {
            int iReward = 0;
            // Icons outside 0 to 9 (wilds and bonus) or link counts outside 3 to 5 pay 0.
            if (_iIcon >= 0 && _iIcon < m_iAryLineOdds.Length && _iLinkCount >= 3 && _iLinkCount <= 5)
            {
                // Integer division truncates: icon 9 with 5 links on a bet of 100 gives 100*500/10
                // = 5000, while icon 0 with 3 links on a bet of 4 gives 4*2/10 = 0.
                iReward = _iBet * m_iAryLineOdds[_iIcon][_iLinkCount - 3] / 10;
            }
            return iReward;
        }
    }
}
