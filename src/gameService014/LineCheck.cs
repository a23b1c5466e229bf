/*
 * Scores a finished reel grid for a slot game, reporting each winning cell group together with its
 * payout. Cells are given as one icon array per column. m_DataMap turns a (column, row) pair into
 * the slot number that PlayMachine uses to highlight a cell. CheckData first counts scatter icons
 * anywhere on the grid. It then follows paths from each first-column cell through matching or wild
 * icons toward the last column, scoring each path by length. Both passes append to the same two
 * lists, one entry per win, and hand those lists to a single callback. A score of -1 marks a bonus
 * line instead of a payout.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameService014
{
    public class LineCheck
    {
        /// <summary>
        /// Shared across all instances. Its column count sets how deep paths go, and each column's
        /// length bounds the rows that can be visited there.
        /// </summary>
        private static int[][] m_DataMap = GameData.g_iAryDataMap;
        private int m_iBetMoney;

        private int m_iScore = 0;
        private int m_iScatterCount = 0;
        private static int SCATTER_TYPE = 9;
        private static int BONUS_TYPE = 10;
        private static int WILD_TYPE = 0;

        /// <summary>
        /// Bonus paths are accepted only when their last recorded slot falls between these two
        /// column-5 values. Reading them requires column 5 to exist with at least seven rows.
        /// </summary>
        private int MIN_LASTONE = m_DataMap[5][0];
        private int MAX_LASTONE = m_DataMap[5][6];
        public delegate void CheckEndCallBack(List<int[]> listDataResult, List<int> listScore);

        private List<int[]> m_listLineResult = new List<int[]>();
        private List<int> m_listDataResult = new List<int>();

        private List<int> m_listScatter = new List<int>();
        private List<int> m_listScore = new List<int>();
        private CheckEndCallBack m_CheckCallBack = null;

        /// <summary>
        /// Only the first non-null callback is kept; later calls that pass a different callback
        /// still report to the first one. The result lists are this instance's own and are cleared
        /// on the next call, so a receiver that stores them sees them change.
        /// </summary>
        public void CheckData(int _iBetMoney, List<int[]> IconData, CheckEndCallBack _CallBack)
        {
            if (null == m_CheckCallBack)
                m_CheckCallBack = _CallBack;

            m_iBetMoney = _iBetMoney;

            m_listLineResult.Clear();
            m_listScore.Clear();

            CheckScatter(IconData);

            CheckLine(IconData);
        }

        /// <summary>
        /// Counts every scatter icon regardless of position. At least three pay g_arrfScatter[count
        /// - 3] times the bet; for example, four scatters read g_arrfScatter[1]. All their slots
        /// are then added as one result entry. Fewer than three adds nothing.
        /// </summary>
        void CheckScatter(List<int[]> IconData)
        {
            m_listScatter.Clear();
            m_iScatterCount = 0;
            m_iScore = 0;

            for (int iColumn = 0; iColumn < IconData.Count; iColumn++)
            {
                for (int iRow = 0; iRow < IconData[iColumn].Length; iRow++)
                {
                    if (SCATTER_TYPE == IconData[iColumn][iRow])
                    {
                        m_listScatter.Add(m_DataMap[iColumn][iRow]);
                        m_iScatterCount++;
                    }
                }
            }

            if (3 <= m_iScatterCount)
            {
                getScore(SCATTER_TYPE, m_iScatterCount);

                int[] iAry = new int[m_listScatter.Count];
                for (int i = 0; i < m_listScatter.Count; i++)
                {
                    iAry[i] = m_listScatter[i];
                }
                m_listLineResult.Add(iAry);

                m_listScore.Add(m_iScore);
            }
        }

        /// <summary>
        /// Each first-column row that is neither scatter nor wild starts a fresh search.
        /// m_listDataResult gathers slot numbers across all branches of that start, and m_iScore
        /// gathers the payouts of every path that scores.
        /// </summary>
        void CheckLine(List<int[]> IconData)
        {
            for (int iFirstRow = 0; iFirstRow < m_DataMap[0].Length; iFirstRow++)
            {
                int[] iAry = null;
                m_listDataResult.Clear();
                m_iScore = 0;

                if (SCATTER_TYPE == IconData[0][iFirstRow]) continue;

                if (WILD_TYPE == IconData[0][iFirstRow]) continue;

                CheckNextLine(IconData, IconData[0][iFirstRow], 0, iFirstRow, m_listDataResult);

                if (0 < m_listDataResult.Count)
                {
                    iAry = new int[m_listDataResult.Count];
                    for (int i = 0; i < m_listDataResult.Count; i++)
                    {
                        iAry[i] = m_listDataResult[i];
                    }
                }

                // For ordinary icons, the start's slots are kept only if the last recorded slot
                // number is at least 5. For bonus icons, the last slot must lie in the column-5
                // range, and the score becomes -1 so PlayMachine treats the entry as a bonus.
                if (null != iAry)
                {
                    int iOneScore = iAry[iAry.Length - 1];
                    if (BONUS_TYPE != IconData[0][iFirstRow])
                    {
                        if (iOneScore >= 5) m_listLineResult.Add(iAry);
                    }
                    else
                    {
                        if (iOneScore <= MAX_LASTONE && iOneScore >= MIN_LASTONE)
                        {
                            m_listLineResult.Add(iAry);
                            m_iScore = -1; // bonus 
                        }
                    }
                }

                // Scores are added whenever they are nonzero, independently of whether the slot
                // array above was added. PlayMachine discards the whole result when the two list
                // counts differ.
                if (0 != m_iScore)
                {
                    m_listScore.Add(m_iScore);
                }
            }
            OnCheckOver(m_listLineResult, m_listScore);
        }

        /// <summary>
        /// Returns true when this cell matches the icon or is wild. Ordinary icons record every
        /// matched cell immediately. Bonus icons record a path only when it ends with at least six
        /// cells, and then they record the whole path. Each level copies the path so that sibling
        /// branches do not share cells.
        /// </summary>
        bool CheckNextLine(List<int[]> IconData, int iconType, int iColumn, int iRow, List<int> listSlotLoc)
        {
            if (0 > iRow || iRow >= m_DataMap[iColumn].Length) return false;

            if (iconType == IconData[iColumn][iRow] || WILD_TYPE == IconData[iColumn][iRow])
            {
                if (BONUS_TYPE != iconType)
                        m_listDataResult.Add(m_DataMap[iColumn][iRow]);
                List<int> copySlotLoc = new List<int>(listSlotLoc);
                copySlotLoc.Add(m_DataMap[iColumn][iRow]);

                //Check at last column
                if (iColumn == m_DataMap.Length - 1)
                {
                    // On the final column the path scores by its length, or, for a bonus, is
                    // recorded if it is long enough.
                    if (BONUS_TYPE != iconType)
                        getScore(iconType, copySlotLoc.Count);
                    else if (copySlotLoc.Count >= 6)
                    {
                        for (int i = 0; i < copySlotLoc.Count; i++)
                        {
                            m_listDataResult.Add(copySlotLoc[i]);
                        }
                    }
                    return true;
                }

                //check not yet last column
                if (iColumn < 2)
                {
                    //first and second columns dec next row checking in this condition
                    for (int i = 0; i < m_DataMap[iColumn + 1].Length; i++)
                    {
                        // From the first two columns a path may continue to any row of the next
                        // column, so each first-column cell can fan out to every combination.
                        CheckNextLine(IconData, iconType, iColumn + 1, i, copySlotLoc);
                    }
                }
                else //iColumn >= 2
                {
                    // From column 2 onward a path can continue only to the same row or the next
                    // row down. The non-short-circuit & makes both calls run, so both branches are
                    // explored. The path scores here only when neither continues.
                    if (!CheckNextLine(IconData, iconType, iColumn + 1, iRow, copySlotLoc) &
                        !CheckNextLine(IconData, iconType, iColumn + 1, iRow + 1, copySlotLoc))
                    {
                        if (BONUS_TYPE != iconType)
                            getScore(iconType, copySlotLoc.Count);
                        else if (copySlotLoc.Count >= 6)
                        {
                            for (int i = 0; i < copySlotLoc.Count; i++)
                            {
                                m_listDataResult.Add(copySlotLoc[i]);
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ordinary icons use g_arrfWinRule[count - 4][icon - 1], so a path of four cells reads the
        /// first row of the table and icon 1 reads its first column. The product with the bet is
        /// truncated to an int; for example 0.5 × 500 gives 250, and the result is added to
        /// m_iScore.
        /// </summary>
        void getScore(int iconType, int iconCount)
        {
            float fScore = 0;
			if (iconType == SCATTER_TYPE) {
                fScore = GameData.g_arrfScatter[iconCount-3] * m_iBetMoney;
			} else {
                fScore = GameData.g_arrfWinRule[iconCount-4][iconType-1] *m_iBetMoney;
			}
            m_iScore += (int)(fScore);
        }

		void OnCheckOver(List<int[]> listDataResult, List<int> listScore)
		{
			if (m_CheckCallBack != null) m_CheckCallBack(listDataResult, listScore);
		}

    }
}
