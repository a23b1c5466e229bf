/*
 * Scores one spin result, where each entry of the result's icon-array list is a separate grid of
 * at least nine cells. CheckData stores the bet, result and callback in fields, then CheckResult
 * builds one WinData per grid. For each grid, the full-grid check runs first and the line check
 * runs only if it fails; the Dharma check (respin tag 0) and the respin check (tag 1) follow. The
 * grid's score is then added to the total, and a free-game pass runs afterwards. Initial must be
 * called before CheckData, because the line check reads m_LineRule.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace GameService017
{
    public class LineCheck
    {
        /// <summary>
        /// Receives the finished totals, or null when there was nothing to score.
        /// </summary>
        public delegate void ActionCallBack(GameData.AllWinData _AllWinData);
        private LineCheck.ActionCallBack m_CallBack;
        private int m_iBetMoney;
        private GameData.AllWinData m_AllWinData;
        private GameData.ResultData m_ResultData;

        /// <summary>
        /// Holds the grid currently being scored and is replaced at the start of each grid.
        /// </summary>
        private GameData.WinData m_WinData;

        /// <summary>
        /// Each row lists the cell indexes of one line.
        /// </summary>
        private int[][] m_LineRule;

        public void Initial()
        {
            m_LineRule = GameRule.Instance.m_LineRule;
        }

        public void CheckData(int _iBetMoney, GameData.ResultData _ResultData, LineCheck.ActionCallBack _CallBack)
        {
            m_iBetMoney = _iBetMoney;
            m_CallBack = _CallBack;
            m_ResultData = _ResultData;
            // Cleared so that a call with no data reports null instead of the previous result.
            m_AllWinData = null;

            if (IsDataExist())
            {
                CheckResult();
            }
            // Runs even when no data exists, so the callback always fires once per call.
            CheckOver();
        }

        /// <summary> 開始比對結果 </summary>
        private void CheckResult()
        {
            m_AllWinData = new GameData.AllWinData();
            m_AllWinData.m_ResultData = m_ResultData;

            for (int i = 0; i < m_ResultData.m_listAryiIconData.Count; i++)
            {
                m_WinData = new GameData.WinData();
                //比全滿、連線
                if (!CheckAll(i))
                {
                    // A full grid skips line scoring, including a full grid of icon 7 or above,
                    // which scores nothing here.
                    CkeckLine(i);
                }

                
                CheckDharma(i);
                ChcckRespin(i);
                m_AllWinData.m_listWinData.Add(m_WinData);
                // The total adds each grid's score, including Dharma pay added after the line or
                // full-grid pay.
                m_AllWinData.AllWinScore += m_WinData.m_iWinScore;
            }
            CheckFreeGame();
        }

        private void CheckFreeGame()
        {
            // Free spin is flagged only when the result holds more than three grids.
            if (m_ResultData.m_listAryiIconData.Count > 3)
            {
                m_AllWinData.m_bFreeSpin = true;
                // Integer division rounds down to a multiple of ten, so a DataCount of 37 gives
                // 30.
                m_AllWinData.m_iFreeGameCount = m_ResultData.DataCount / 10 * 10;
                DebugMgr.Log(m_AllWinData.m_iFreeGameCount);
                for (int index = 0; index < m_ResultData.m_listAryiIconData.Count; index++)
                {
                    for (int i = 0; i < m_ResultData.m_listAryiIconData[index].Length; i++)
                    {
                        if (m_ResultData.m_listAryiIconData[index][i] == 153)
                        {
                            // Relies on m_listWinData having one entry per grid in the same order,
                            // which CheckResult guarantees.
                            m_AllWinData.m_listWinData[index].m_listAryiLockUnit.Add(i);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 判段法寶
        /// </summary>
        private void CheckDharma(int _iData)
        {
            // Only grids with respin tag 0 can pay this way.
            if (m_ResultData.m_listIRespinTag[_iData] == 0)
            {
                List<int> ListData = new List<int>();
                for (int i = 0; i < 9; i++)
                {
                    if (7 <= m_ResultData.m_listAryiIconData[_iData][i])
                    {
                        ListData.Add(i);
                    }
                }
                // With 5 qualifying cells the rate comes from index 1; the rate is cast to int
                // before multiplying, so 2.5 acts as 2.
                if (ListData.Count >= 4)
                {
                    m_WinData.m_list_Dharma = ListData;
                    m_WinData.m_iWinScore += m_iBetMoney * (int)GameRule.Instance.m_fAryWinDharmaRule[ListData.Count - 4];
                }
            }
        }
        /// <summary>
        /// 判段重轉
        /// </summary>
        private void ChcckRespin(int _iData)
        {
            if (m_ResultData.m_listIRespinTag[_iData] == 1)
            {
                List<int> _list_iLock = new List<int>();
                // Only the first nine cells are read.
                for (int i = 0; i < 9; i++)
                {
                    if (7 <= m_ResultData.m_listAryiIconData[_iData][i])
                    {
                        if (9 >= m_ResultData.m_listAryiIconData[_iData][i])
                        {
                            // Cells holding icons 7 through 9 are collected, but they are kept
                            // only if some cell holds 9.
                            _list_iLock.Add(i);
                        }
                    }
                    if (m_ResultData.m_listAryiIconData[_iData][i] == 9)
                    {
                        m_WinData.m_bRespin = true;
                    }
                }
                if (m_WinData.m_bRespin)
                {
                    m_WinData.m_listAryiLockUnit = _list_iLock;
                }
            }
        }
        /// <summary>
        /// 判段全滿
        /// </summary>
        private bool CheckAll(int _iData)
        {
            bool m_bAll = false;
            // Every cell, the first one included, is compared against the first cell.
            int _iStandar = m_ResultData.m_listAryiIconData[_iData][0];
            int _ireps = 0;

            for (int i = 0; i < m_ResultData.m_listAryiIconData[_iData].Length; i++)
            {
                int _iNext = m_ResultData.m_listAryiIconData[_iData][i];
                if (_iStandar == _iNext)
                {
                    _ireps += 1;
                }
            }
            // A nine-cell grid counts as full only when all of its cells match.
            if (9 <= _ireps)
            {
                m_bAll = true;
                // Full grids of icon 7 or above still return true but add no score.
                if (_iStandar < 7)
                {
                    m_WinData.m_iWinScore += getScore(_iStandar, m_bAll);
                    m_WinData.m_bAll = m_bAll;
                }
            }

            return m_bAll;
        }
        /// <summary>
        /// 判段連線
        /// </summary>
        private void CkeckLine(int _iData)
        {
            for (int i = 0; i < m_LineRule.Length; i++)
            {
                int _iStandar = m_ResultData.m_listAryiIconData[_iData][m_LineRule[i][0]];
                int _ireps = 0;
                // Index 0 is compared with itself, so a three-cell line counts 3 when all of its
                // cells match.
                for (int k = 0; k < m_LineRule[i].Length; k++)
                {
                    int _iNext = m_ResultData.m_listAryiIconData[_iData][m_LineRule[i][k]];
                    if (_iStandar == _iNext)
                    {
                        _ireps += 1;
                    }
                }
                if (_ireps == 3)
                {
                    if (_iStandar < 7)
                    {
                        m_WinData.m_iWinScore += getScore(_iStandar, false);
                        m_WinData.m_list_iLine.Add(i);
                    }
                    else if (_iStandar == 8)
                    {
                        m_WinData.m_list_iLine.Add(i);
                    }
                    
                }
            }
        }

        /// <summary>
        /// 得分
        /// </summary>
        private int getScore(int _iIconType, bool m_bAll)
        {
            float _ifRate = 0;
            if (m_bAll)
            {
                // Row 1 of the win table is the full-grid rate, and row 0 is the single-line rate.
                _ifRate = GameRule.Instance.m_fAryWinRule[1][_iIconType] * m_iBetMoney;
            }
            else
            {
                _ifRate = GameRule.Instance.m_fAryWinRule[0][_iIconType] * m_iBetMoney;
            }
            DebugMgr.Log("得分:" + _ifRate);
            // Truncates, so a rate of 1.5 with a bet of 3 gives 4.
            return (int)_ifRate;
        }

        /// <summary>
        /// 返回結束判斷
        /// </summary>
        private void CheckOver()
        {
            // Treats an empty win list the same as no data.
            if (m_AllWinData == null || m_AllWinData.m_listWinData.Count <= 0)
            {
                m_AllWinData = null;
            }
            m_CallBack(m_AllWinData);
        }



        private bool IsDataExist()
        {
            return m_ResultData != null && m_ResultData.m_listAryiIconData.Count > 0;
        }
    }
}
