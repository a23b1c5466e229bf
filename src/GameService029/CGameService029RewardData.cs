/*
 * Accumulates the line hits, winning cells and totals for one board, and converts the cells into
 * per-reel flags for display.
 */
using System.Collections.Generic;

namespace GameService029
{
    /// <summary>
    /// 遊戲中獎資料: 左右兩邊的中獎線、中獎格子、贏分
    /// </summary>
    public class CGameService029RewardData
    {
        private static int BIG_WIN_TIMES = 30;                              //大獎的最低倍數

        public int m_iTotalReward;                                          //盤面贏分(左+右)
        public int m_iBonusReward;                                          //Bonus獎勵
        public int m_iTotalBet;                                             //總押注(左+右)
        /// <summary>
        /// Each entry records the side and an index into the checker's line table.
        /// </summary>
        public List<SRewardLine> m_listRewardLine = new List<SRewardLine>();
        public List<int> m_iListRewardUnits = new List<int>();              //中獎的格子

        public bool[][] getRewardIcon(int _iColumn, int _iRow)
        {
            bool[][] result = new bool[_iColumn][];
            for (int i = 0; i < _iColumn; i++)
            {
                result[i] = new bool[_iRow];
            }
            for (int i = 0; i < m_iListRewardUnits.Count; i++)
            {
                // A row-major index maps to [reel][row]: with 5 columns, cell 12 sets
                // result[2][2].
                result[m_iListRewardUnits[i] % _iColumn][m_iListRewardUnits[i] / _iColumn] = true;
            }
            return result;
        }

        public SRewardLine[] getRewardLines()
        {
            return m_listRewardLine.ToArray();
        }

        public bool isBigWin()
        {
            // The bonus reward counts toward the threshold; for example, a total bet of 200 needs
            // combined winnings of at least 6000.
            return m_iTotalReward + m_iBonusReward >= m_iTotalBet * BIG_WIN_TIMES;
        }
    }
}
