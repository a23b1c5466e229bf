/*
 * Attaches a mini-map's decoration objects to map blocks and puts them back under their original
 * parent when they are hidden. ShowAllDescoration takes the objects from the scene group and their
 * data from MapInfoMgr, picks a block for each one, records its first parent in m_dicHome and
 * lists it in m_listShown. The Hide methods move objects back under that recorded parent and
 * deactivate them. The singleton's state lasts until DoDestroy drops the instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LobbyMap
{
    /// <summary>
    /// 小地圖美化物的擺放：把小地圖組裡的美化物掛到對應的地圖 Block 上，Block 移走時收回原本的組
    /// </summary>
    public class DecorationMgr
    {
        private static DecorationMgr m_Instance = null;
        public static DecorationMgr _Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new DecorationMgr();
                return m_Instance;
            }
        }

        private List<MapObject> m_listShown = new List<MapObject>();                            // 目前掛在 Block 上的美化物
        private Dictionary<MapObject, Transform> m_dicHome = new Dictionary<MapObject, Transform>(); // 美化物原本所在的組

        // 顯示第 iMapIndex 張小地圖的美化物；iMapDataIndex 不為 -1 時只顯示該格資料的美化物到 currentBlockIndex 上
        public void ShowAllDescoration(int iMapIndex, int startBlockIndex, int iMapDataIndex = -1, int currentBlockIndex = -1)
        {
            SectorController controller = SectorController._Instance;
            SceneObjects[] arrLevelObjects = controller._arrLevelObjects;
            if (arrLevelObjects == null || arrLevelObjects.Length == 0)
                return;

            // The modulo wraps map indices onto the available groups: with 3 groups, map 4 uses
            // group 1.
            List<MapObject> listObjects = arrLevelObjects[iMapIndex % arrLevelObjects.Length].m_listObjects;
            SectorMap sectorMap = controller._SectorMap;
            int iNumOfBlocks = controller._MapData.iNumAllBlocks;
            int iNumOfObjects = MapInfoMgr._Instance.GetNumOfDescorations(iMapIndex);

            // Stops at the shorter of the data count and the object list, so any extra data or
            // objects are ignored.
            for (int i = 0; i < iNumOfObjects && i < listObjects.Count; i++)
            {
                MapObject mapObject = listObjects[i];
                MapObjectsData data = MapInfoMgr._Instance.GetDescoration(iMapIndex, i);
                if (mapObject == null || data == null)
                    continue;

                // In single-block mode, only decorations whose data block equals iMapDataIndex are
                // placed, and all of them go onto currentBlockIndex.
                int iBlockIndex = currentBlockIndex;
                if (iMapDataIndex == -1)
                {
                    // Data block numbers are absolute; subtracting the start gives the local
                    // block. For example, block 12 with start 10 goes to local block 2. It is
                    // skipped if it falls outside 0..iNumAllBlocks-1 or if block 12 is not open.
                    iBlockIndex = data.iBlockIndex - startBlockIndex;
                    if (iBlockIndex < 0 || iBlockIndex >= iNumOfBlocks || !sectorMap.IsMapBlockOpen(data.iBlockIndex))
                        continue;
                }
                else if (data.iBlockIndex != iMapDataIndex)
                {
                    continue;
                }

                // Only the first parent is recorded, so an object shown again after being moved
                // still returns to its group.
                if (!m_dicHome.ContainsKey(mapObject))
                    m_dicHome.Add(mapObject, mapObject.transform.parent);

                mapObject.SetData(data, sectorMap.GetMapBlockByIndex(iBlockIndex));
                // The Contains check keeps an object shown twice from being listed twice.
                if (!m_listShown.Contains(mapObject))
                    m_listShown.Add(mapObject);
            }
        }

        public void HideDecorationsInOneBlock(Transform tfChild)
        {
            // Covers only the MapObject components on this transform's own GameObject, not those
            // on its children.
            MapObject[] arrObjects = tfChild.GetComponents<MapObject>();
            for (int i = 0; i < arrObjects.Length; i++)
                Hide(arrObjects[i]);
        }

        public void HideAll()
        {
            // Goes backwards because Hide removes each entry from m_listShown.
            for (int i = m_listShown.Count - 1; i >= 0; i--)
                Hide(m_listShown[i]);
        }

        private void Hide(MapObject mapObject)
        {
            Transform tfHome;
            // Removed before the null check, so objects destroyed with their group also leave the
            // list.
            m_listShown.Remove(mapObject);
            if (mapObject == null)          // 已隨小地圖組一起銷毀
                return;

            if (m_dicHome.TryGetValue(mapObject, out tfHome))
                mapObject.transform.SetParent(tfHome);

            mapObject.gameObject.SetActive(false);
        }

        public void DoDestroy()
        {
            // Only drops the singleton; the next _Instance access creates a new manager with empty
            // collections.
            m_Instance = null;
        }
    }
}
