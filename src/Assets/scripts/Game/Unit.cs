/*
 * Holds one reel cell's icon, size and frame index, the same three values getSprIcon takes.
 */
using UnityEngine;

namespace GameService023
{
    public class Unit
    {
        public int m_iIcon;
        public int m_iSize;
        public int m_iIndex;

        public Unit(int _iIcon, int _iSize, int _iIndex)
        {
            this.m_iIcon = _iIcon;
            this.m_iSize = _iSize;
            this.m_iIndex = _iIndex;
        }

        /// <summary>
        /// Lets an existing Unit be reassigned in place instead of creating a new one.
        /// </summary>
        public void SetUnit(int _iIcon, int _iSize, int _iIndex)
        {
            this.m_iIcon = _iIcon;
            this.m_iSize = _iSize;
            this.m_iIndex = _iIndex;
        }
    }
}
