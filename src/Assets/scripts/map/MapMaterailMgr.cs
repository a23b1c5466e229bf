/*
 * Keeps a small pool of materials for texture sheets. Each texture goes into slot texture index
 * modulo pool size, and the pool records which texture each slot holds. SetMaterail fills slots,
 * SetTexture loads a texture into its slot, and GetMaterail returns the slot's material only while
 * it still holds that texture. A null from GetMaterail means the texture must be loaded again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LobbyMap
{
    /// <summary>
    /// 地圖材質的緩衝：幾個材質輪流載入大地圖貼圖(貼圖 index 依材質數取餘數放入)，並記住每個材質目前放的是哪張貼圖
    /// </summary>
    public class MapMaterailMgr : ScriptableObject
    {
        private List<Material> m_listMaterail = new List<Material>();
        /// <summary>
        /// Kept the same length as m_listMaterail because SetMaterail grows both lists together.
        /// </summary>
        private List<int> m_listTextureIndex = new List<int>();     // 各材質目前載入的貼圖 index，-1 為尚未載入

        public void SetMaterail(int index, Material material)
        {
            while (m_listMaterail.Count <= index)
            {
                m_listMaterail.Add(null);
                m_listTextureIndex.Add(-1);
            }

            m_listMaterail[index] = material;
            // Replacing a material clears its recorded texture, so GetMaterail reports that slot
            // as not loaded.
            m_listTextureIndex[index] = -1;
        }

        // 將貼圖放進它的緩衝材質，回傳該材質
        public Material SetTexture(int iTextureIndex, Texture2D texture)
        {
            if (iTextureIndex < 0 || m_listMaterail.Count == 0)
                return null;

            // Example: with 3 materials, texture 7 goes to slot 1. Loading texture 4 later
            // overwrites slot 1, and GetMaterail(7) then returns null.
            int index = iTextureIndex % m_listMaterail.Count;
            Material material = m_listMaterail[index];
            if (material != null)
                material.mainTexture = texture;

            m_listTextureIndex[index] = iTextureIndex;
            return material;
        }

        // 貼圖已載入時回傳它所在的材質，否則為 null(需要讀取)
        public Material GetMaterail(int iTextureIndex)
        {
            if (iTextureIndex < 0 || m_listMaterail.Count == 0)
                return null;

            int index = iTextureIndex % m_listMaterail.Count;
            return m_listTextureIndex[index] == iTextureIndex ? m_listMaterail[index] : null;
        }

        // 玩家還到不了的地圖(最大地圖的下一張之後)顯示為灰色
        public void SetMaterialGrayDegreeByMapIndex(int iTextureIndex)
        {
            Material material = GetMaterail(iTextureIndex);
            // Only a texture that is currently loaded is affected; if either singleton is missing,
            // nothing changes.
            if (material == null || MapInfoMgr._Instance == null || CMapData._Instance == null)
                return;

            int iFirstMapIndex = iTextureIndex * CMapData._Instance.iNumAllMapsPerTexture;
            // Example: with 4 maps per texture and a max map index of 5, texture 1 starts at map 4
            // and stays in color, while texture 2 starts at map 8, which is more than 6, and turns
            // gray.
            bool bGray = iFirstMapIndex > MapInfoMgr._Instance._iMaxMapIndex + 1;
            material.SetFloat("_BeGray", bGray ? 1.0f : 0.0f);
        }
    }
}
