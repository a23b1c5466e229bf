/*
 * One grid cell: its icon, its column (X), its row (Y), search flags and up to four neighbours
 * filled in by CGameService015Data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameService015
{
    public class CGameService015UnitData
    {
        public List<CGameService015UnitData> m_listNeighbor = new List<CGameService015UnitData>();
        public int m_iIconIndex;
        public int m_iPositionX;
        public int m_iPositionY;
        public bool m_bIsChecked;
        public bool m_bIsLinked;
        public bool m_bIsBonus;
    }
}
