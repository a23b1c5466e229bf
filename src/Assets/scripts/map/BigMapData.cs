/*
 * Serializable pair of a BigMap reference and an index, defaulting to null and -1.
 */
using System;

namespace LobbyMap
{
    [Serializable]
    public class BigMapData
    {
        public BigMap m_BigMap = null;
        public int m_iIndex = -1;
    }
}
