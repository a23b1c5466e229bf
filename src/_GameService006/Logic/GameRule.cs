/*
 * Scores a 15-cell symbol grid against the paylines in GameRule.m_LineRule, producing a list of
 * winning results and a bonus flag. CheckData resets per-spin state, adds a scatter result if
 * there are enough scatter symbols anywhere, then checks every payline in order, and reports the
 * results through a callback. A payline wins when its first symbol repeats in at least the next
 * two positions; the bonus symbol sets the flag with no score. Payouts come from
 * GameRule.g_fAryWinRule, indexed by match count and symbol type, and are scaled by the bet
 * divided by 9. LineData carries the cell indices, line number and score of each win.
 */
using System.Collections.Generic;
using Public;
using UnityEngine;


namespace GameService006
{
    public class LineCheck
    {

        /// <summary>
        /// Number of cells holding the scatter symbol in the current grid.
        /// </summary>
        int m_iScatterCount;
        int m_iBetMoney;
        int[] m_iAryIconData;
        /// <summary>
        /// Symbols along the payline being checked, replaced for each line.
        /// </summary>
        int[] m_LineIconData;

        List<LineData> m_AryLineData = new List<LineData>();

        static int BONUS_TYPE = 9;
        static int MAX_UNIT = 15;
        static int WIN_COUNT = 3;
        static int SCATTER_COUNT = 3;
        static int SCATTER_TYPE = 8;
        int[][] m_LineRule = GameRule.m_LineRule;
        bool m_bBonus = false;

        private event CheckEndCallBack m_CheckCallBack;

        /// <summary>
        /// The callback is kept only on the first call; callbacks passed to later calls are
        /// ignored. The result list is cleared and refilled on each call, and the same list
        /// instance is handed to the callback each time.
        /// </summary>
        public void CheckData(int[] _iAryIconData, int _iBetMoney, CheckEndCallBack _EndCallBack)
        {
            if (m_CheckCallBack == null)
            {
                m_CheckCallBack = _EndCallBack;
            }
            m_bBonus = false;
            m_iBetMoney = _iBetMoney;
            m_iAryIconData = _iAryIconData;
            m_AryLineData.Clear();


            CheckScatter();
            for (int i = 0; i < m_LineRule.Length; i++)
            {
                CheckNextLine(i);
            }
            if (m_CheckCallBack != null)
            {
                m_CheckCallBack(m_AryLineData, m_bBonus);
            }
        }

        /// <summary>
        /// Counts scatter symbols over the whole grid, regardless of paylines, and records their
        /// cell indices. Three or more add one result with no line number, so its iLine stays -1.
        /// </summary>
        void CheckScatter()
        {
            List<int> listData = new List<int>();

            m_iScatterCount = 0;
            for (int i = 0; i < m_iAryIconData.Length; i++)
            {
                if (m_iAryIconData[i] == SCATTER_TYPE)
                {
                    m_iScatterCount += 1;
                    listData.Add(i);
                }
            }
            if (m_iScatterCount >= SCATTER_COUNT)
            {
                int[] aryData = new int[listData.Count];
                for (int j = 0; j < listData.Count; j++)
                {
                    aryData[j] = listData[j];
                }
                setScatterData(aryData);
            }
        }

        /// <summary>
        /// Copies the line's symbols by mapping each position to a grid cell index from m_LineRule.
        /// </summary>
        void CheckNextLine(int _iLine)
        {
            if (_iLine < m_LineRule.Length)
            {
                int _iLineLen = m_LineRule[_iLine].Length;
                m_LineIconData = new int[_iLineLen];

                for (int i = 0; i < _iLineLen; i++)
                {
                    m_LineIconData[i] = m_iAryIconData[m_LineRule[_iLine][i]];
                }
                CheckIcon(_iLine);
            }
        }

        /// <summary>
        /// Compares positions 1 to 4 with position 0 and stops at the first mismatch, so each rule
        /// line needs at least 5 entries. The count excludes the first symbol: for 7,7,7,2,7 it is
        /// 2, which meets WIN_COUNT - 1 and records cells for the first three positions. A line
        /// starting with the scatter symbol never counts up, so it cannot win here.
        /// </summary>
        void CheckIcon(int _iLine)
        {


            int _iIconType = m_LineIconData[0];
            int _iWildCount = 0;
            List<int> listData = new List<int>();
            listData.Add(m_LineRule[_iLine][0]);

            for (int i = 1; i < 5; i++)
            {
                if (m_LineIconData[i] == _iIconType)
                {
                    if (_iIconType != SCATTER_TYPE)
                    {
                        _iWildCount += 1;
                        listData.Add(m_LineRule[_iLine][i]);
                    }
                }
                else
                {
                    break;
                }
            }
            if (_iWildCount >= (WIN_COUNT - 1))
            {
                setData(listData, _iLine, _iIconType, _iWildCount);
            }
        }

        /// <summary>
        /// The bonus symbol sets m_bBonus and records a zero-score result; every other symbol is
        /// priced by getScore.
        /// </summary>
        void setData(List<int> listData, int _iLine, int _iIconType, int _iCount)
        {
            int[] aryData = new int[listData.Count];
            for (int i = 0; i < listData.Count; i++)
            {
                aryData[i] = listData[i];
            }
            LineData newData = new LineData();
            newData.iAryUnitData = aryData;
            newData.iLine = _iLine;
            if (_iIconType == BONUS_TYPE)
            {
                m_bBonus = true;
                newData.iScore = 0;
            }
            else
            {
                newData.iScore = getScore(_iIconType, _iCount);
            }
            m_AryLineData.Add(newData);
        }

        void setScatterData(int[] _iAryUnitData)
        {
            LineData newData = new LineData();
            newData.iAryUnitData = _iAryUnitData;
            // Passes the scatter count minus one, so it uses the same indexing as line wins: 3
            // scatters gives 2, which reads row 0 of the win table.
            newData.iScore = getScore(SCATTER_TYPE, _iAryUnitData.Length - 1);
            m_AryLineData.Add(newData);
        }

        /// <summary>
        /// Row is _iCount - 2, so a count of 2 (three in a row) reads row 0. The bet is divided by
        /// 9 with integer division before multiplying: a bet of 90 scales the table value by 10,
        /// and a bet below 9 gives 0. The product is truncated to an int.
        /// </summary>
        int getScore(int _iIconType, int _iCount)
        {
            float _fWinScroe = 0;
            _fWinScroe = GameRule.g_fAryWinRule[_iCount - 2][_iIconType] * (m_iBetMoney / 9);
            return (int)_fWinScroe;
        }


        public delegate void CheckEndCallBack(List<LineData> _AryLineData, bool _bBonus);
    }

    public class LineData
    {
        int[] m_iAryUnitData;
        int m_iScore;
        int m_iLine = -1;
        bool m_bBonus;



        public int[] iAryUnitData
        {
            get { return m_iAryUnitData; }
            set { m_iAryUnitData = value; }
        }

        public int iLine
        {
            get { return m_iLine; }
            set { m_iLine = value; }
        }

        public int iScore
        {
            get { return m_iScore; }
            set { m_iScore = value; }
        }

        public bool bBonus
        {
            get { return m_bBonus; }
            set { m_bBonus = value; }
        }
    }
}
