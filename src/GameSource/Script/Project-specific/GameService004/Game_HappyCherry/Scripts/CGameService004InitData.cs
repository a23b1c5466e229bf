/*
 * Turns a flat, row-ordered array of cell codes into a jagged array indexed [column][row]; for
 * example, with 3 columns, flat index 5 lands in result[2][1].
 */
namespace GameService004
{
    public class CGameService004InitData
    {
        public int[] m_iArySlotInitData;

        public CGameService004InitData(int[] _iAryInitData)
        {
            m_iArySlotInitData = _iAryInitData;
        }

        public int[][] getInitData(int _iSlotColumn, int _iSlotRow)
        {
            int[][] result = null;

            if (m_iArySlotInitData != null && m_iArySlotInitData.Length == (_iSlotColumn * _iSlotRow))
            {
                result = new int[_iSlotColumn][];
                for (int i = 0; i < _iSlotColumn; i++)
                {
                    result[i] = new int[_iSlotRow];
                    for (int j = 0; j < _iSlotRow; j++)
                    {
                        result[i][j] = m_iArySlotInitData[j * _iSlotColumn + i];
                    }
                }
            }
            else
            {
                // On a null array, or a length other than columns times rows, a fixed 3x3 of zeros
                // is returned whatever size was asked for.
                result = new int[][]{new int[]{0,0,0},new int[]{0,0,0} ,new int[]{0,0,0}};
            }

            return result;
        }
    }
}
