/*
 * Stores a spin's cell codes as a [column][row] array built from the row-ordered input, falling
 * back to a 3x3 of zeros when the input is null or of the wrong length.
 */
using UnityEngine;
using ISlot;

namespace GameService004
{
    public class CGameService004SpinData 
    {
        public byte[] m_btArySpinData;
        public uint m_iPlayerWin_Server;
        public uint m_iPlayerMoney_Server;

        private int[][] m_iArySlotResult;

        public CGameService004SpinData(int[] _iArySpinData, int _iSlotColumn, int _iSlotRow)
        {
			if (_iArySpinData != null && _iArySpinData.Length == (_iSlotColumn * _iSlotRow))
            {
				m_iArySlotResult = new int[_iSlotColumn][];
				for (int i = 0; i < _iSlotColumn; i++) {
					m_iArySlotResult [i] = new int[_iSlotRow];
					for (int j = 0; j < _iSlotRow; j++) {
						m_iArySlotResult[i][j] = _iArySpinData[j * _iSlotColumn + i];
					}
				}
			} else {
				m_iArySlotResult = new int[][]{new int[]{0,0,0},new int[]{0,0,0} ,new int[]{0,0,0}};
			}
        }

        public int[][] getSlotData()
        {
            // Clone copies only the outer array, so callers share the column arrays and can change
            // them.
            return (int[][])m_iArySlotResult.Clone();
        }
    }
}
