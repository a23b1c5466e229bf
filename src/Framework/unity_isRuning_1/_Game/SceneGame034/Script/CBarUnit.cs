/*
 * Adds to the shared reel class an array of PlayUnit overlays indexed by slot; it holds one entry,
 * matching GameRule.BAR_UNIT.
 */
using UnityEngine;

namespace GameService006
{
    public class CBarUnit : Public.CBarUnit
    {
        private PlayUnit[] m_AryPlayUnit = new PlayUnit[1];

        public PlayUnit[] getAryPlayUnit
        {
            get
            {
                return m_AryPlayUnit;
            }
        }

        public void setPlayUnit(int index, PlayUnit _PlayUnit)
        {
            m_AryPlayUnit[index] = _PlayUnit;
        }
    }
}
