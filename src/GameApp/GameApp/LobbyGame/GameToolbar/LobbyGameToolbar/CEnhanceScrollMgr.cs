/*
 * Keeps scroll entries in a list and lays them out in a single row, recomputing positions and the
 * content width after every add or remove.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lobby.EnhanceScroll
{
    /// <summary>
    /// 工具列的入口捲動列：把各功能入口(轉輪、樂透、免費旋轉...)的 prefab 依序排進捲動內容，移除時重新排列
    /// </summary>
    public class CEnhanceScrollMgr : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_rtfContent;
        [SerializeField]
        private float m_fItemWidth = 150f;

        private List<GameObject> m_listItem = new List<GameObject>();

        public GameObject AddPrefabToScroll(GameObject _prefab)
        {
            GameObject goItem = Instantiate(_prefab, m_rtfContent, false);
            m_listItem.Add(goItem);
            arrangeItems();
            return goItem;
        }

        public void removeScrollItem(GameObject _removeItem)
        {
            // Only items that this manager created are destroyed; unknown objects are ignored.
            if (m_listItem.Remove(_removeItem))
            {
                Destroy(_removeItem);
                arrangeItems();
            }
        }

        private void arrangeItems()
        {
            for (int i = 0; i < m_listItem.Count; i++)
            {
                RectTransform rtfItem = m_listItem[i].GetComponent<RectTransform>();
                if (rtfItem != null)
                    rtfItem.anchoredPosition = new Vector2(i * m_fItemWidth, 0);
            }

            m_rtfContent.sizeDelta = new Vector2(m_listItem.Count * m_fItemWidth, m_rtfContent.sizeDelta.y);
        }
    }
}
