/*
 * Serializable list holder for one small map's decoration objects, kept in order.
 */
using System;
using System.Collections.Generic;

namespace LobbyMap
{
    /// <summary>
    /// 一張小地圖上的美化物件(依 MapLevelsDB 中美化物資料的順序)
    /// </summary>
    [Serializable]
    public class SceneObjects
    {
        public List<MapObject> m_listObjects = new List<MapObject>();
    }
}
