/*
 * Carries one spin's board, the bonus flag, and the forecast and bonus cell lists filled by the
 * checker. It also holds the server's money and win figures. The getters reshape the row-major
 * board and the cell lists into [reel][row] arrays for the view.
 */
using System.Collections.Generic;

namespace GameService029
{
    /// <summary>
    /// 遊戲Spin資料: 盤面、預告特效與Bonus的格子、服務器的金錢與贏分
    /// </summary>
    public class CGameService029SpinData
    {
        public byte[] m_btArySpinData;
        public uint m_iPlayerMoney_Server;
        public uint m_iPlayerWin_Server;
        public bool m_bMiddleExtend;                                    //中間滾輪延長轉動
        public List<int> m_iListForecastUnits = new List<int>();        //預告特效的格子
        public List<int> m_iListBonusUnits = new List<int>();           //Bonus的格子

        private bool m_bEnterBonus;
        private int[] m_iArySlotData;                                   //盤面(row優先, 每row 5格)

        public bool bEnterBonus { get { return m_bEnterBonus; } }

        public CGameService029SpinData(bool _bEnterBonus, int[] _iArySlotData)
        {
            m_bEnterBonus = _bEnterBonus;
            m_iArySlotData = _iArySlotData;
        }

        /// <summary>
        /// 盤面轉成各滾輪(column)的圖示
        /// </summary>
        public int[][] getSpinColumnRowData(int _iColumn, int _iRow)
        {
            // Returns null rather than a partial grid when the board is missing or its size does
            // not match columns × rows.
            if (m_iArySlotData == null || m_iArySlotData.Length != _iColumn * _iRow)
            {
                return null;
            }

            int[][] result = new int[_iColumn][];
            for (int i = 0; i < _iColumn; i++)
            {
                result[i] = new int[_iRow];
                for (int j = 0; j < _iRow; j++)
                {
                    // Transposes the row-major board per reel: for 5×3, reel 4 row 2 reads index
                    // 2*5+4 = 14.
                    result[i][j] = m_iArySlotData[j * _iColumn + i];
                }
            }
            return result;
        }

        public bool[][] getForecastFXData(int _iColumn, int _iRow)
        {
            return getUnitsData(m_iListForecastUnits, _iColumn, _iRow);
        }

        public bool[][] getBonusFxData(int _iColumn, int _iRow)
        {
            return getUnitsData(m_iListBonusUnits, _iColumn, _iRow);
        }

        /// <summary>
        /// 格子列表轉成各滾輪(column)的旗標
        /// </summary>
        private bool[][] getUnitsData(List<int> _iListUnits, int _iColumn, int _iRow)
        {
            // Only a null board returns null here; the cell indexes are expected to lie within
            // _iColumn × _iRow.
            if (m_iArySlotData == null)
            {
                return null;
            }

            bool[][] result = new bool[_iColumn][];
            for (int i = 0; i < _iColumn; i++)
            {
                result[i] = new bool[_iRow];
            }
            for (int i = 0; i < _iListUnits.Count; i++)
            {
                // Cells not in the list stay false, so an empty list yields an all-false grid.
                result[_iListUnits[i] % _iColumn][_iListUnits[i] / _iColumn] = true;
            }
            return result;
        }
    }
}
