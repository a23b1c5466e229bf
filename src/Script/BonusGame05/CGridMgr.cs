/*
 * Turns a set of placeholder grid markers into stored positions, then drives the number labels and
 * the reward marker along a board path. initGrid must run first: it records the positions, builds
 * a fixed pool of number labels and creates the target marker. setGridInfo supplies the per-grid
 * data that later calls read by index. showNextRoundOdds moves labels from the free list to the
 * showed list; showNextGrid makes the front showed label the current one and returns the old one
 * to the free list; showGridReward closes the current label beside the target marker. All three
 * show methods overwrite one shared end callback and fire it once a counter of pending animations
 * reaches zero, so only one of them should be running at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace BonusGame05
{
    /// <summary>
    /// 格子邏輯處理
    /// </summary>
	public class CGridMgr : MonoBehaviour
    {

        /// <summary>
        /// 格子最多顯示數
        /// </summary>
        private int m_iMaxGridNumCount = 6;

        /// <summary>
        /// 格子座標
        /// </summary>
        [SerializeField]
        private RectTransform[] m_rtfGrid;

        /// <summary>
        /// 目標格子
        /// </summary>
        [SerializeField]
        private GameObject m_prefabTargetGrid;

        /// <summary>
        /// 格子數字
        /// </summary>
        [SerializeField]
        private GameObject m_prefabTargetGridNum;

        /// <summary>
        /// 目標格子
        /// </summary>
        private CTargetGrid m_TargetGrid;

        /// <summary>
        /// 縮放過的格子數字
        /// </summary>
        private CGridNum m_scaledGridNum;

        /// <summary>
        /// 未使用的格子數字
        /// </summary>
        private List<CGridNum> m_listFreeGridNum = new List<CGridNum>();

        /// <summary>
        /// 顯示中的格子數字
        /// </summary>
        private List<CGridNum> m_listShowedGridNum = new List<CGridNum>();

        /// <summary>
        /// 目前顯示數量
        /// </summary>
        private int m_iShowingGridCount;

        /// <summary>
        /// 目前顯示哪一個 index 的格子數字
        /// </summary>
        private int m_iNextGridNumIndex = 1;

        /// <summary>
        /// 所有顯示的位置
        /// </summary>
        private Vector2[] m_v2AryGrid;

        /// <summary>
        /// 總共數量
        /// </summary>
        private int m_iGridNum;

        /// <summary>
        /// 目前是在哪一個 index 格子
        /// </summary>
        private int m_iNowGridIndex;

        /// <summary>
        /// 目前還有幾個動畫
        /// </summary>
        private int m_iGridAniCount;

        /// <summary>
        /// 每格之間的呈現間隔
        /// </summary>
        [SerializeField]
        private float m_fShowGridNumInterval = 0.05f;

        /// <summary>
        /// 格子的資料
        /// </summary>
        private SGridData[] m_sAryGridData;

        /// <summary>
        /// 顯示結束 callback
        /// </summary>
        private UnityAction m_uaEndCallback;

        /// <summary>
        /// 音效
        /// </summary>
        [SerializeField]
        private BonusSoundMgr m_SoundMgr;

        /// <summary>
        /// 初始化格子
        /// </summary>
        public void initGrid()
        {
            // 定位資料讀取
            m_iGridNum = m_rtfGrid.Length;
            // Positions are copied out before the placeholder objects are destroyed. An index into
            // this array is therefore the placeholder's index in the inspector array, and grid
            // data indexes must stay within it.
            m_v2AryGrid = new Vector2[m_iGridNum];
            for (int i = 0; i < m_iGridNum; i++)
            {
                m_v2AryGrid[i] = m_rtfGrid[i].anchoredPosition;
                Destroy(m_rtfGrid[i].gameObject);
            }

            // 格子數字
            GameObject goNum = null;
            // Builds the reusable label pool once; later calls take labels from this list and
            // return them to it instead of instantiating new ones. The list starts empty here, so
            // index i is the label just added.
            for (int i = 0; i < m_iMaxGridNumCount; i++)
            {
                goNum = Instantiate(m_prefabTargetGridNum, transform, false);
                m_listFreeGridNum.Add(goNum.GetComponent(typeof(CGridNum)) as CGridNum);
                m_listFreeGridNum[i].init(m_SoundMgr);
            }

            // 目標格子
            GameObject go = Instantiate(m_prefabTargetGrid, transform, false);
            m_TargetGrid = go.GetComponent(typeof(CTargetGrid)) as CTargetGrid;
            m_TargetGrid.initGrid();

            // Index 0 is the starting grid; showNextGrid advances the index before anything uses
            // it.
            m_iNowGridIndex = 0;
        }

        /// <summary>
        /// 設定格子的資料
        /// </summary>
        /// <param name="_sAryGridData"></param>
        public void setGridInfo(SGridData[] _sAryGridData)
        {
            // The array is kept by reference and read later by index: entry k pairs with grid
            // position k. Entry 0 never gets a label because label numbering starts at 1.
            m_sAryGridData = _sAryGridData;
        }

        /// <summary>
        /// 取得格子的位置
        /// </summary>
        /// <returns></returns>
        public Vector2[] getGridPositions()
        {
            // Returns a copy so callers cannot shift the stored positions; before initGrid has run
            // it returns null.
            Vector2[] v2Positions = null;

            if (m_v2AryGrid != null)
            {
                v2Positions = m_v2AryGrid.Clone() as Vector2[];
            }

            return v2Positions;
        }

        /// <summary>
        /// 顯示下一批格子的倍率
        /// </summary>
        /// <param name="_uaEndCallback"></param>
        public void showNextRoundOdds(UnityAction _uaEndCallback)
        {
            m_uaEndCallback = _uaEndCallback;
            int iShowNum = 0;
            // Labels start at index 1 and continue where the previous batch ended. Example: with
            // 10 data entries, next index 1 and 6 free labels, 9 are needed, so grids 1 to 6 are
            // shown and the next index becomes 7; the following call needs 3.
            int iNeedShowNum = m_sAryGridData.Length - m_iNextGridNumIndex;

            if (iNeedShowNum >= m_listFreeGridNum.Count)
            {
                // The batch is capped by the number of free labels, and m_iShowingGridCount
                // becomes the countdown that onShowRoundOddsEnd uses.
                m_iShowingGridCount = m_listFreeGridNum.Count;
                iShowNum = m_listFreeGridNum.Count;
            }
            else
            {
                m_iShowingGridCount = iNeedShowNum;
                iShowNum = iNeedShowNum;
            }

            // When nothing is left to show, because the need is zero or negative, the end callback
            // fires at once instead of waiting for any label.
            if (iShowNum > 0)
            {
                for (int i = 0; i < iShowNum; i++)
                {
                    // Always takes the front free label; the RemoveAt(0) below shifts the list so
                    // the next iteration sees a new front.
                    m_listFreeGridNum[0].setGridInfo(m_sAryGridData[m_iNextGridNumIndex].bIsMultiply ? EStarType.MULT : EStarType.PLUS,
                        m_sAryGridData[m_iNextGridNumIndex].iOdds);
                    // Each label's appearance is delayed by its place in the batch, i times the
                    // interval, so with 0.05 the sixth label starts 0.25 seconds after the first.
                    m_listFreeGridNum[0].showGridNum(m_v2AryGrid[m_iNextGridNumIndex], i * m_fShowGridNumInterval,
                        onShowRoundOddsEnd);
                    m_iNextGridNumIndex++;
                    m_listShowedGridNum.Add(m_listFreeGridNum[0]);
                    m_listFreeGridNum.RemoveAt(0);
                }
            }
            else
            {
                doEndCallback();
            }
        }

        /// <summary>
        /// 顯示下一批格子的倍率結束
        /// </summary>
        private void onShowRoundOddsEnd()
        {
            // Each label reports once, so the callback fires only after the last label in the
            // batch finishes.
            m_iShowingGridCount--;

            if (m_iShowingGridCount == 0)
            {
                doEndCallback();
            }
        }

        /// <summary>
        /// 顯示下一格
        /// </summary>
        /// <param name="_bIsTarget"></param>
        /// <param name="_uaEndCallback"></param>
        public void showNextGrid(bool _bIsTarget, UnityAction _uaEndCallback)
        {
            m_uaEndCallback = _uaEndCallback;
            // The index is advanced before anything else, so a following showGridReward reads the
            // data and position of the grid just moved onto.
            m_iNowGridIndex++;

            // There are four cases, chosen by whether a label is currently enlarged and whether
            // this step lands on the target. The pending count is set to the number of animations
            // started, so the callback waits for all of them.
            if (m_scaledGridNum != null)
            {
                if (!_bIsTarget)
                {
                    // 關閉目前顯示的
                    m_iGridAniCount = 2;
                    // Not landing on the target: the current label shrinks away and the next label
                    // grows, so two completions are awaited.
                    m_scaledGridNum.closeGridNum(onGridNumAniEnd);

                    // show 下一個格子
                    if(m_listShowedGridNum.Count>0)
                        m_listShowedGridNum[0].scaleGridNum(onGridNumAniEnd);
                    if(m_scaledGridNum!=null)
                        m_listFreeGridNum.Add(m_scaledGridNum);
                    // The label just closed goes back to the free pool, and the front showed label
                    // becomes the current one.
                    m_scaledGridNum = m_listShowedGridNum[0];
                    m_listShowedGridNum.RemoveAt(0);
                }
                else
                {
                    // Landing on the target: only the old label closes. The front showed label
                    // becomes current without being enlarged, so showGridReward closes it from its
                    // smaller size.
                    m_iGridAniCount = 1;
                    m_scaledGridNum.closeGridNum(onGridNumAniEnd);

                    // 收起下一格
                    if(m_scaledGridNum!=null)
                        m_listFreeGridNum.Add(m_scaledGridNum);
                    m_scaledGridNum = m_listShowedGridNum[0];
                    m_listShowedGridNum.RemoveAt(0);
                }
            }
            else if(!_bIsTarget)
            {
                // First step, with no label enlarged yet: only the grow animation of the next
                // label is awaited.
                m_iGridAniCount = 1;

                // show 下一個格子
                if(m_listShowedGridNum.Count>0)
                    m_listShowedGridNum[0].scaleGridNum(onGridNumAniEnd);
                if(m_scaledGridNum!=null)
                    m_listFreeGridNum.Add(m_scaledGridNum);
                m_scaledGridNum = m_listShowedGridNum[0];
                m_listShowedGridNum.RemoveAt(0);
            }
            else
            {
                // No animation starts in this case, so onGridNumAniEnd is called directly and the
                // end callback runs before this method returns.
                m_iGridAniCount = 1;

                // 收起下一格
                if(m_scaledGridNum!=null)
                    m_listFreeGridNum.Add(m_scaledGridNum);
                m_scaledGridNum = m_listShowedGridNum[0];
                m_listShowedGridNum.RemoveAt(0);
                onGridNumAniEnd();
            }
        }

        /// <summary>
        /// 當格子動畫結束時
        /// </summary>
        private void onGridNumAniEnd()
        {
            // Shared countdown for showNextGrid; the callback fires only when it reaches exactly
            // zero.
            m_iGridAniCount--;

            if (m_iGridAniCount == 0)
            {
                doEndCallback();
            }
        }

        /// <summary>
        /// 顯示目標格的獎金
        /// </summary>
        /// <param name="_uaEndCallback"></param>
        public void showGridReward(UnityAction _uaEndCallback)
        {
            m_uaEndCallback = _uaEndCallback;
            // Two completions are awaited: the target marker's reward display and the closing of
            // the current label.
            m_iGridAniCount = 2;

            // Both the data and the position use m_iNowGridIndex, so showNextGrid must first have
            // advanced it to the landed grid. m_scaledGridNum is dereferenced below, so a label
            // must be current.
            m_TargetGrid.setGridInfo(m_iNowGridIndex, m_sAryGridData[m_iNowGridIndex].bIsMultiply ?
                EStarType.MULT : EStarType.PLUS, m_sAryGridData[m_iNowGridIndex].iOdds);
            m_TargetGrid.setGridPosition(m_v2AryGrid[m_iNowGridIndex]);
            m_TargetGrid.showReward(onGridRewardEnd);

            m_scaledGridNum.closeGridNum(onGridRewardEnd);
        }

        /// <summary>
        /// 當格子實況動畫結束
        /// </summary>
        private void onGridRewardEnd()
        {
            // Once both animations finish, the closed label returns to the free pool and the
            // current label is cleared, so the next showNextGrid takes the no-label path.
            m_iGridAniCount--;

            if (m_iGridAniCount == 0)
            {
                if(m_scaledGridNum!=null)
                    m_listFreeGridNum.Add(m_scaledGridNum);
                m_scaledGridNum = null;
                doEndCallback();
            }
        }

        /// <summary>
        /// 取得目標格的世界座標
        /// </summary>
        /// <returns></returns>
        public Vector3 getNowGridWorldPosition()
        {
            // Reports the target marker's position, which showGridReward moved to the current
            // grid.
            return m_TargetGrid.transform.position;
        }

        /// <summary>
        /// do endcallback
        /// </summary>
        private void doEndCallback()
        {
            // Shared by all show methods; a null callback is skipped.
            if (m_uaEndCallback != null)
                m_uaEndCallback();
        }
    }

}
