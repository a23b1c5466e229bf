/*
 * Reuses a fixed pool of item objects inside scroll content. Init creates the pool once from the
 * prototype and places the items at indices 0 and up. Each Update compares the content position
 * with the distance already recycled and moves whole items from one end of the linked list to the
 * other, reporting each moved item's new index through onUpdateItem. m_iCurrentItemNo and
 * m_fDiffPreFramePosition have to stay in step with the list order, and Init resets both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UITools
{
    /// <summary>
    /// 捲動列表最佳化：掛在 ScrollRect 的 content 上，只以樣板建立固定數量的項目物件(名稱為其初始索引)，
    /// 捲動時把移出畫面的項目搬到另一端重複使用，並以 onUpdateItem(項目索引, 物件) 通知重填內容。
    /// 項目建立後，同物件上實作 IUIScrollSetup 的元件收到 OnPostSetupItems()。
    /// </summary>
    public class UIScrollOptimize : MonoBehaviour
    {
        public enum EDirection
        {
            Vertical,
            Horizontal,
        }

        [System.Serializable]
        public class COnUpdateItem : UnityEvent<int, GameObject> { }

        [SerializeField]
        private RectTransform m_rtfItemPrototype;                     // 項目樣板
        [SerializeField]
        private int m_iInstantiateItemCount = 9;                      // 建立的項目數量
        public EDirection m_eDirection = EDirection.Vertical;         // 捲動方向
        public COnUpdateItem onUpdateItem = new COnUpdateItem();      // 項目搬移後通知(項目索引, 物件)

        [System.NonSerialized]
        public ScrollRect m_scrollRect;
        [System.NonSerialized]
        public LinkedList<RectTransform> m_listItem = new LinkedList<RectTransform>();

        private float m_fDiffPreFramePosition = 0;                    // 項目已搬移的距離
        private int m_iCurrentItemNo = 0;                             // 最前面項目的索引

        /// <summary>
        /// 每個項目的高(直向)或寬(橫向)
        /// </summary>
        public float _fItemSize
        {
            get
            {
                // All items are spaced by the prototype's size along the scroll direction.
                return m_eDirection == EDirection.Vertical ? m_rtfItemPrototype.sizeDelta.y : m_rtfItemPrototype.sizeDelta.x;
            }
        }

        /// <summary>
        /// content 沿捲動方向的位置(往下、往右捲為負)
        /// </summary>
        private float _fAnchoredPosition
        {
            get
            {
                RectTransform rtf = (RectTransform)transform;
                // Vertical is negated so that scrolling forward reads as negative in both
                // directions.
                return m_eDirection == EDirection.Vertical ? -rtf.anchoredPosition.y : rtf.anchoredPosition.x;
            }
        }

        void Start()
        {
            Init();
            // Setup components run only after the pool exists and the items are at their starting
            // positions.
            foreach (IUIScrollSetup setup in GetComponents<IUIScrollSetup>())
                setup.OnPostSetupItems();
        }

        /// <summary>
        /// 第一次時建立項目；項目依序擺回索引 0 起的位置
        /// </summary>
        public void Init()
        {
            // The pool is built once; later calls only rename the items and put them back at their
            // start positions.
            if (0 == m_listItem.Count)
            {
                m_scrollRect = GetComponentInParent<ScrollRect>();
                // The prototype is hidden, while its clones are switched on.
                m_rtfItemPrototype.gameObject.SetActive(false);
                for (int i = 0; i < m_iInstantiateItemCount; i++)
                {
                    RectTransform item = Instantiate(m_rtfItemPrototype);
                    item.SetParent(transform, false);
                    item.gameObject.SetActive(true);
                    m_listItem.AddLast(item);
                }
            }

            // Resets the logical window to index 0, whatever the scroll position is.
            m_fDiffPreFramePosition = 0;
            m_iCurrentItemNo = 0;
            int iIdx = 0;
            foreach (RectTransform item in m_listItem)
            {
                item.name = iIdx.ToString();
                item.anchoredPosition = getItemPosition(iIdx);
                iIdx++;
            }
        }

        void Update()
        {
            if (0 == m_listItem.Count)
                return;

            float fItemSize = _fItemSize;
            // 往下(右)捲：最前面的項目搬到最後
            while (_fAnchoredPosition - m_fDiffPreFramePosition < -fItemSize * 2)
            {
                // Runs once the content is more than two item sizes past the recycled distance.
                // With size 100, position -201 and nothing recycled, the first item becomes index
                // 9, the distance becomes -100 and -101 stops the loop. A large jump recycles
                // several items in one frame.
                m_fDiffPreFramePosition -= fItemSize;
                RectTransform item = m_listItem.First.Value;
                m_listItem.RemoveFirst();
                m_listItem.AddLast(item);
                // Count is the pool size, so the new index is one past the previous last: first
                // index plus pool size.
                int iIdx = m_iCurrentItemNo + m_listItem.Count;
                item.anchoredPosition = getItemPosition(iIdx);
                onUpdateItem.Invoke(iIdx, item.gameObject);
                m_iCurrentItemNo++;
            }
            // 往上(左)捲：最後面的項目搬到最前
            while (_fAnchoredPosition - m_fDiffPreFramePosition > 0)
            {
                // Runs when the content is above the recycled distance. With distance -100 at
                // position -50, the last item becomes index m_iCurrentItemNo - 1. If the position
                // goes above 0, the indices can drop below 0.
                m_fDiffPreFramePosition += fItemSize;
                RectTransform item = m_listItem.Last.Value;
                m_listItem.RemoveLast();
                m_listItem.AddFirst(item);
                m_iCurrentItemNo--;
                item.anchoredPosition = getItemPosition(m_iCurrentItemNo);
                onUpdateItem.Invoke(m_iCurrentItemNo, item.gameObject);
            }
        }

        private Vector2 getItemPosition(int _iIdx)
        {
            // Items sit at index times size, downward or to the right: index 3 with size 100 is
            // (0, -300) or (300, 0).
            return m_eDirection == EDirection.Vertical ? new Vector2(0, -_fItemSize * _iIdx) : new Vector2(_fItemSize * _iIdx, 0);
        }
    }
}
