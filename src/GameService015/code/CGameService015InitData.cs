/*
 * Holds the starting icon array and the grid size; the constructor stores the array reference as
 * given, without copying or checking its length.
 */
using UnityEngine;

namespace GameService015
{
    public class CGameService015InitData
    {
        public int[] m_iArySushiInitData;
        public int m_iSushiRow;
        public int m_iSushiColum;
        public CGameService015InitData(int[] _iArySushiInitData, int _iSushiRow, int _iSushiColum)
        {
            m_iArySushiInitData = _iArySushiInitData;
            m_iSushiRow = _iSushiRow;
            m_iSushiColum = _iSushiColum;
        }
    }
}
