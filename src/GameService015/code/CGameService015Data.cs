/*
 * Models a rows-by-columns grid of icon cells and the cascade after linked cells are removed. The
 * constructor builds every cell and its four-way neighbour lists. tryEliminateLinkedUnit then
 * drops the survivors, tops up each column from a FIFO filler queue and records per-cell fall
 * counts. getUnitsFallHight must be called after it, because it turns those records into per-cell
 * fall distances. Row 0 is the top, since fillers are written into the lowest row indices.
 */
using System.Collections.Generic;
using UnityEngine;
using BravoVia;

namespace GameService015
{
    public class CGameService015Data
    {
        private List<int> m_iListSushiFiller = new List<int>();
        /// <summary>
        /// Per cell, the number of linked cells at or below it in its column, as written by
        /// tryEliminateLinkedUnit.
        /// </summary>
        private int[][] m_iAryFallCountRecord;
        public CGameService015UnitData[][] m_arySushiUnitData;
        private int m_iSushiRowNum = 0;
        private int m_iSushiColNum = 0;
        public CGameService015Data(int _iRowNum, int _iColNum)
        {
            m_iSushiRowNum = _iRowNum;
            m_iSushiColNum = _iColNum;

            m_iAryFallCountRecord = new int[m_iSushiRowNum][];
            m_arySushiUnitData = new CGameService015UnitData[m_iSushiRowNum][];

            for (int iRow = 0; iRow < m_iSushiRowNum; iRow++)
            {
                m_iAryFallCountRecord[iRow] = new int[m_iSushiColNum];
                m_arySushiUnitData[iRow] = new CGameService015UnitData[m_iSushiColNum];

                for (int iColum = 0; iColum < m_iSushiColNum; iColum++)
                {
                    m_arySushiUnitData[iRow][iColum] = new CGameService015UnitData();
                    m_arySushiUnitData[iRow][iColum].m_iPositionX = iColum;
                    m_arySushiUnitData[iRow][iColum].m_iPositionY = iRow;
                    m_arySushiUnitData[iRow][iColum].m_bIsChecked = false;
                    m_arySushiUnitData[iRow][iColum].m_bIsLinked = false;
                }
            }

            for (int iRow = 0; iRow < m_iSushiRowNum; iRow++)
            {
                for (int iColum = 0; iColum < m_iSushiColNum; iColum++)
                {
                    //右
                    if ((iColum + 1) < m_arySushiUnitData[iRow].Length)
                    {
                        m_arySushiUnitData[iRow][iColum].m_listNeighbor.Add(m_arySushiUnitData[iRow][iColum + 1]);
                    }
                    //下
                    if ((iRow + 1) < m_arySushiUnitData.Length)
                    {
                        m_arySushiUnitData[iRow][iColum].m_listNeighbor.Add(m_arySushiUnitData[iRow + 1][iColum]);

                    }
                    //左
                    if ((iColum - 1) >= 0)
                    {
                        m_arySushiUnitData[iRow][iColum].m_listNeighbor.Add(m_arySushiUnitData[iRow][iColum - 1]);
                    }
                    //上
                    if ((iRow - 1) >= 0)
                    {
                        m_arySushiUnitData[iRow][iColum].m_listNeighbor.Add(m_arySushiUnitData[iRow - 1][iColum]);

                    }
                }
            }
        }

        public int iRowLength
        {
            get
            {
                return m_iSushiRowNum;
            }
        }

        public int iColumLength
        {
            get
            {
                return m_iSushiColNum;
            }
        }

        /// <summary>
        /// Clears only the flags; icon indices stay as they are.
        /// </summary>
        public void resetCheckData()
        {
            for (int iRow = 0; iRow < m_iSushiRowNum; iRow++)
            {
                for (int iColum = 0; iColum < m_iSushiColNum; iColum++)
                {
                    m_arySushiUnitData[iRow][iColum].m_bIsChecked = false;
                    m_arySushiUnitData[iRow][iColum].m_bIsLinked = false;
                    m_arySushiUnitData[iRow][iColum].m_bIsBonus = false;
                }
            }
        }

        /// <summary>
        /// Fills the grid in row-major order, with index = row * columns + column; a null array or
        /// a wrong length logs an error and leaves the grid unchanged.
        /// </summary>
        public void setSushiData(int[] _iArySushiData)
        {
            if (_iArySushiData != null)
            {
                if (_iArySushiData.Length == (m_iSushiRowNum * m_iSushiColNum))
                {
                    int iUnit = 0;
                    for (int iRow = 0; iRow < m_iSushiRowNum; iRow++)
                    {
                        for (int iColum = 0; iColum < m_iSushiColNum; iColum++)
                        {
                            m_arySushiUnitData[iRow][iColum].m_iIconIndex = _iArySushiData[iUnit];
                            iUnit++;
                        }
                    }
                }
                else
                {
                    CGameServiceUtility.WriteMessage(this, CGameServiceUtility.MessageType.Error, "_iArySushiData Array.Lengh != iRowNum*iColumNum ! ");
                }
            }
            else
            {
                CGameServiceUtility.WriteMessage(this, CGameServiceUtility.MessageType.Error, "_iArySushiData is Null Array ! ");
            }
        }

        /// <summary>
        /// Replaces the whole filler queue; a null array logs an error and keeps the old queue.
        /// </summary>
        public void setSushiFiller(int[] _iArySushiFiller)
        {
            if (_iArySushiFiller != null)
            {
                m_iListSushiFiller.Clear();
                int iCount = _iArySushiFiller.Length;
                for (int iUnit = 0; iUnit < iCount; iUnit++)
                {
                    m_iListSushiFiller.Add(_iArySushiFiller[iUnit]);
                }
            }
            else
            {
                CGameServiceUtility.WriteMessage(this, CGameServiceUtility.MessageType.Error, "_iArySushiFiller is Null Array ! ");
            }
        }

        /// <summary>
        /// Scans each column bottom-up and swaps each surviving icon down by the number of linked
        /// cells below it. Example: a column A,B,C,D (top to bottom) with B and D linked becomes
        /// D,B,A,C with records 2,2,1,1, and the top two cells then take fillers. Only the icon and
        /// the linked flag move; the linked flags end in the top rows until resetCheckData clears
        /// them.
        /// </summary>
        public bool tryEliminateLinkedUnit()
        {
            bool bIsSushiFull = true;

            int iFallCount = 0;
            int iFillerCount = 0;

            for (int iColum = 0; iColum < m_iSushiColNum; iColum++)
            {
                //从最下面一列掉下来算
                iFallCount = 0;
                for (int iRow = m_iSushiRowNum - 1; iRow >= 0; iRow--)
                {
                    //如果这格是被连起来的
                    if (m_arySushiUnitData[iRow][iColum].m_bIsLinked)
                    {
                        //记录落下格数
                        iFallCount++;
                    }
                    else if (iFallCount > 0)
                    {
                        swap(ref m_arySushiUnitData[iRow][iColum].m_iIconIndex, ref m_arySushiUnitData[iRow + iFallCount][iColum].m_iIconIndex);
                        swap(ref m_arySushiUnitData[iRow][iColum].m_bIsLinked, ref m_arySushiUnitData[iRow + iFallCount][iColum].m_bIsLinked);
                    }

                    m_iAryFallCountRecord[iRow][iColum] = iFallCount;
                }

                iFillerCount = 0;
                // Fillers are taken from the queue front, column by column from left to right;
                // when the queue runs dry, the cell keeps the eliminated icon and the result
                // becomes false.
                for (; iFallCount > iFillerCount; iFillerCount++)
                {
                    if (m_iListSushiFiller.Count > 0)
                    {
                        m_arySushiUnitData[iFillerCount][iColum].m_iIconIndex = m_iListSushiFiller[0];
                        m_iListSushiFiller.RemoveAt(0);
                    }
                    //如果Filler List已無遞補的壽司
                    else
                    {
                        bIsSushiFull = false;
                    }
                }
            }
            return bIsSushiFull;
        }

        private void swap<T>(ref T _A, ref T _B)
        {
            T iTemp = _A;
            _A = _B;
            _B = iTemp;
        }

        /// <summary>
        /// Walks each column top-down and, for each cell in the final layout, returns how many rows
        /// its icon fell, in row-major order. From records 2,2,1,1 it returns 2,2,2,1: both fillers
        /// and A fell 2 rows and C fell 1.
        /// </summary>
        public int[] getUnitsFallHight()
        {
            int[] iFallHightList = new int[m_iSushiRowNum * m_iSushiColNum];
            int iFallCount = 0;
            int iStaySameFallCount = 0;
            for (int iColum = 0; iColum < m_iSushiColNum; iColum++)
            {
                iStaySameFallCount = 0;
                for (int iRow = 0; iRow < m_iSushiRowNum; iRow++)
                {
                    if (iStaySameFallCount == 0)
                    {
                        iFallCount = m_iAryFallCountRecord[iRow][iColum];
                        iStaySameFallCount = iFallCount - 1;
                    }
                    iFallHightList[iRow * m_iSushiColNum + iColum] = iFallCount;

                    //如果落下格數有改變，下落的格數減1
                    if (iFallCount != m_iAryFallCountRecord[iRow][iColum])
                    {
                        iStaySameFallCount--;
                        if (iStaySameFallCount <= 0)
                        {
                            iFallCount = m_iAryFallCountRecord[iRow][iColum];
                            iStaySameFallCount = iFallCount - 1;
                        }
                    }
                }
            }
            return iFallHightList;
        }
    }
}
