/*
 * Keeps the starting board only when its length equals rows × columns, and regroups it per reel
 * for display.
 */
namespace GameService029
{
    /// <summary>
    /// 遊戲Model初始資料: 初始盤面(row優先, 每row 5格)與連線規則
    /// </summary>
    public class CGameService029InitData
    {
        public int[] m_iAryInitData;            //初始盤面
        public int[][] m_iAryLinkRule;          //連線規則

        public CGameService029InitData(int[] _iAryInitData, int _iRow, int _iColumn)
        {
            // A null or wrong-length array leaves m_iAryInitData null, and getInitColumnRowData
            // then returns reels filled with zeros.
            if (_iAryInitData != null && _iAryInitData.Length == _iRow * _iColumn)
            {
                m_iAryInitData = _iAryInitData;
            }
        }

        /// <summary>
        /// 初始盤面轉成各滾輪(column)的圖示
        /// </summary>
        public int[][] getInitColumnRowData(int _iColumn, int _iRow)
        {
            int[][] result = new int[_iColumn][];
            for (int i = 0; i < _iColumn; i++)
            {
                result[i] = new int[_iRow];
                for (int j = 0; j < _iRow; j++)
                {
                    if (m_iAryInitData != null)
                    {
                        // The argument order here is (_iColumn, _iRow), the reverse of the
                        // constructor; with 5 columns, reel 2 row 1 reads index 1*5+2 = 7.
                        result[i][j] = m_iAryInitData[j * _iColumn + i];
                    }
                }
            }
            return result;
        }
    }
}
