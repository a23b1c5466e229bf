/*
 * Wraps a MapMassData array and answers lookups by block index. For a null array or an
 * out-of-range index it returns -1, false or null instead of throwing. Open flags are changed on
 * the entries themselves, so any holder of the same array sees the new value.
 */
namespace LobbyMap
{
    /// <summary>
    /// 查詢整條地圖帶上各格 MapMassData 的貼圖、小地圖與開放狀態
    /// </summary>
    public class MapMassDataMgr
    {
        private MapMassData[] m_arrMapData;

        public MapMassDataMgr(MapMassData[] arrMapData)
        {
            m_arrMapData = arrMapData;
        }

        public int GetTotalNumOfBlocks()
        {
            return m_arrMapData == null ? 0 : m_arrMapData.Length;
        }

        public MapMassData GetMapDataByIndex(int index)
        {
            // Valid indices run from 0 to Length−1. A null array counts as zero blocks, so every
            // index fails.
            if (index < 0 || index >= GetTotalNumOfBlocks())
                return null;

            return m_arrMapData[index];
        }

        public int GetTextureIndex(int index)
        {
            MapMassData data = GetMapDataByIndex(index);
            return data == null ? -1 : data._iTextureIndex;
        }

        public int GetMapIndex(int index)
        {
            MapMassData data = GetMapDataByIndex(index);
            return data == null ? -1 : data._iMapIndex;
        }

        public void SetMapOpenStatus(int index, bool bOpen)
        {
            MapMassData data = GetMapDataByIndex(index);
            // An out-of-range index is silently ignored.
            if (data != null)
                data.bOpen = bOpen;
        }

        public bool IsMapBlockOpen(int index)
        {
            MapMassData data = GetMapDataByIndex(index);
            return data != null && data.bOpen;
        }
    }
}
