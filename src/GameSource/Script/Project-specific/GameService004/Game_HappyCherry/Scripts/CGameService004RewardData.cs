/*
 * Collects one spin's result: the win amount, the indexes of paying lines, and flat cell indexes
 * for normal, bonus and seven-count wins. The getters turn cell indexes into 3x3 flags indexed
 * [column][row], matching the spin data's layout.
 */
using System.Collections.Generic;

namespace GameService004
{
    public class CGameService004RewardData 
    {
        public uint m_iPlayerWin; //玩家獲得的獎金
        public bool m_bAllReward; //是否有全盤獎勵或全盤獎勵轉滾輪

        public List<int> m_iListRewardLine = new List<int>();
        public List<int> m_iListRewardUnits = new List<int>();

        public List<int> m_iListBonusUnits = new List<int>();
        public List<int> m_iListSpRewardUnits = new List<int>();
        
        public bool[][] getRewardUnits(int _iRow,int _iColumn)
        {
            bool[][] result = new bool[][] {new bool[3],new bool[3],new bool[3]};
            for (int index = 0; index < m_iListRewardUnits.Count; ++index)
            {
                int iSlotIndex = m_iListRewardUnits[index];
                // Index 7 with 3 columns sets result[1][2]; the grid is fixed at 3x3, so the
                // indexes and the column count must fit it.
                result[iSlotIndex % _iColumn][iSlotIndex / _iColumn] = true;
            }
            // Seven-count cells are merged into the same flags; a cell that appears in both lists
            // is simply set twice.
            for (int index = 0; index < m_iListSpRewardUnits.Count; ++index)
            {
                int iSlotIndex = m_iListSpRewardUnits[index];
                result[iSlotIndex % _iColumn][iSlotIndex / _iColumn] = true;
            }
            return result;
        }

        public int[] getRewardLine()
        {
            return m_iListRewardLine.ToArray();
        }

        public bool isEnterBonus()
        {
            return (m_iListBonusUnits.Count > 0) ? true : false;
        }

        public bool[][] getBonusData(int _iRow,int _iColumn)
        {
            bool[][] result = new bool[][] { new bool[3], new bool[3], new bool[3] };
            for (int index = 0; index < m_iListBonusUnits.Count; ++index)
            {
                int iSlotIndex = m_iListBonusUnits[index];
                result[iSlotIndex % _iColumn][iSlotIndex / _iColumn] = true;
            }
            return result;
        }
    }
}
