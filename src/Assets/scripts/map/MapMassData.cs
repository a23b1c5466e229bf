/*
 * Serializable record for one block of the map band. It stores the small map and texture it
 * belongs to, its position within the small map and within the whole data array, the texture
 * rectangle, and whether it is open. The block and data indices are stored but not exposed.
 */
using System;
using UnityEngine;

namespace LobbyMap
{
    /// <summary>
    /// 地圖上一格 Block 的資料：屬於第幾張小地圖、第幾張貼圖、在小地圖中的第幾格、UV 範圍、是否開放
    /// </summary>
    [Serializable]
    public class MapMassData
    {
        [SerializeField] private int m_iMapIndex;
        [SerializeField] private int m_iTextureIndex;
        [SerializeField] private int m_iBlockIndex;
        [SerializeField] private int m_iDataIndex;
        [SerializeField] private Rect m_TextureRect;
        /// <summary>
        /// Written through MapMassDataMgr.SetMapOpenStatus; MapBlock reads it to choose between the
        /// open and locked materials.
        /// </summary>
        public bool bOpen;

        public MapMassData(int iMapIndex, int iTextureIndex, int iBlockIndex, int iDataIndex, Rect rect)
        {
            m_iMapIndex = iMapIndex;
            m_iTextureIndex = iTextureIndex;
            m_iBlockIndex = iBlockIndex;
            m_iDataIndex = iDataIndex;
            m_TextureRect = rect;
        }

        public int _iMapIndex { get { return m_iMapIndex; } }
        public int _iTextureIndex { get { return m_iTextureIndex; } }
        public Rect TextureRect { get { return m_TextureRect; } set { m_TextureRect = value; } }
    }
}
