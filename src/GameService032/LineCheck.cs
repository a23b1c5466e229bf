/*
 * Scores one board and reports the result synchronously through a callback. CheckData stores bet,
 * board and callback, runs CheckResult when the board has cells, and always ends in CheckOver,
 * which passes null when there is no board or no win. CheckResult builds fresh containers, tests
 * the whole-board rule in CheckAll, walks every line rule through CheckLine and CheckIcon, and
 * totals the scores. Initial must run first, since it loads the line table.
 */
using UnityEngine;
using System;
namespace GameService032
{
    public class LineCheck
    {
        public delegate void ActionCallBack(GameData.AllWinData _AllWinData);
        ActionCallBack m_CallBack;
        int m_iBetMoney;
        //贏錢容器
        GameData.AllWinData m_AllWinData;
        //盤面資料
        GameData.ResultData m_ResultData;
        //獎線獎項
        private GameData.WinData m_WinData;

        /// <summary>
        /// Each entry lists five board cell indices, one per position along a line.
        /// </summary>
        int[][] m_LineRule;
        int[] m_Icondata;

        public LineCheck() { }
        public void Initial()
        {
            m_LineRule = GameRule.Instance.m_LineRule;
        }
        //actionCallBack 於中獎結果傳到外部
        public void CheckData(int _iBetMoney, GameData.ResultData _ResultData, ActionCallBack _CallBack)
        {
            m_iBetMoney = _iBetMoney;
            m_CallBack = _CallBack;
            m_ResultData = _ResultData;
            if (IsDataExist())
                CheckResult();
            CheckOver();
        }

        //中獎示意
        public void CheckAll()
        {
            // Whole-board rule: icons 3 to 5 form one group and 6 to 8 another. It pays only when
            // every cell is in one group and all three of its icons appear; a board of only 3s and
            // 4s, or one mixing both groups, pays nothing.
            GameData.SingleWinData WinData = new GameData.SingleWinData();
            int AWin = 0;
            int BWin = 0;
            // Ends as 1 or 2 for the group of the last matching cell, which on a paying board is
            // the only group present.
            int CWin = 1;
            int[] AryA = new int[3];
            int[] AryB = new int[3];

            int di = 0;
            for (int i = 0; i < m_ResultData.m_iAryiIconData.Length; i++)
            {
                di = m_ResultData.m_iAryiIconData[i];
                if (di == 3 || di == 4 || di == 5)
                {
                    AWin++;
                    AryA[di - 3] = 1;
                    CWin = 1;
                    WinData.m_listAryiWinUnit.Add(i);
                    continue;
                }
                if (di == 6 || di == 7 || di == 8)
                {
                    BWin++;
                    AryB[di - 6] = 1;
                    CWin = 2;
                    WinData.m_listAryiWinUnit.Add(i);
                }
            }
            int iCount = 0;
            if (AWin == m_ResultData.m_iAryiIconData.Length || BWin == m_ResultData.m_iAryiIconData.Length)
            {
                for (int i = 0; i < AryA.Length; i++)
                {
                    if (AryA[i] == 1)
                        iCount++;
                }
                for (int i = 0; i < AryB.Length; i++)
                {
                    if (AryB[i] == 1)
                        iCount++;
                }
                if (iCount == 3)
                {
                    // This score goes straight into the total rather than into the entry added
                    // below.
                    m_WinData.iWinScore += getScoreAll(CWin);
                    m_WinData.m_listSingleWinData.Add(WinData);
                }
            }
        }
        //判斷中獎格子
        public void CheckResult()
        {
            m_AllWinData = new GameData.AllWinData();
            m_AllWinData.m_ResultData = this.m_ResultData;
            m_WinData = new GameData.WinData();
            CheckAll();
            for (int i = 0; i < m_LineRule.Length; i++)
                CheckLine(i);
            // Line scores are added on top of any whole-board score already in iWinScore.
            for (int i = 0; i < m_WinData.m_listSingleWinData.Count; i++)
            {
                m_WinData.iWinScore += m_WinData.m_listSingleWinData[i].m_iWinScore;
            }
            m_AllWinData.AllWinScore = m_WinData.iWinScore; ;
            m_AllWinData.m_WinData = m_WinData;
        }
        //判斷LINE
        public void CheckLine(int _iLine)
        {
            if (_iLine >= m_LineRule.Length)
            {
                return;
            }
            // m_LineRule entries must be valid cell indices into the board.
            m_Icondata = new int[5] { 0, 0, 0, 0, 0 };
            for (int i = 0; i < 5; i++)
            {
                m_Icondata[i] = m_ResultData.m_iAryiIconData[m_LineRule[_iLine][i]];
            }
            CheckIcon(_iLine, m_Icondata);
        }
        //對影圖片確認
        public void CheckIcon(int _iLine, int[] _iAryIcon)
        {
            //宣告一圖示結果
            GameData.SingleWinData IconWinData = new GameData.SingleWinData();
            // Icon 0 is wild and joins any run. A count is the number of positions after the first
            // that join, so a count of 2 means three matching cells.
            int LeftConnectCount = 0;
            int RightConnectCount = 0;
            int iAllBlank = 0;
            int iSameCount = 0;

            // Example [0,5,5,0,2]: the leading 0 takes on 5 at position 1, positions 1 to 3 join,
            // 2 breaks, giving count 3, four cells, scored as icon 5.
            int LeftCheckIconType = _iAryIcon[0];
            //判斷左列連線
            for (int i = 1; i < 5; i++)
            {
                if (_iAryIcon[i] == 0)
                {
                    LeftConnectCount++;
                    continue;
                }
                else if (_iAryIcon[i] == LeftCheckIconType)
                {
                    LeftConnectCount++;
                    continue;
                }
                else if (LeftCheckIconType == 0)
                {
                    LeftCheckIconType = _iAryIcon[i];
                    LeftConnectCount++;
                    continue;
                }
                break;
            }
            // Bonus is set when the line starts with three or more 0s, an all-0 line included;
            // otherwise the blank counter is reset for the right-hand scan.
            for (int i = 0; i < 5; i++)
            {
                if (_iAryIcon[i] == 0)
                {
                    iAllBlank++;
                    if (iAllBlank == 5)
                    {
                        m_WinData.m_bBonus = true;
                    }
                    continue;
                }
                else
                {
                    if (iAllBlank >= 3)
                    {
                        m_WinData.m_bBonus = true;
                    }
                    else
                    {
                        iAllBlank = 0;
                    }
                    break;
                }
            }
            // Mirror of the left run, read from position 4 toward position 0.
            int RightCheckIconType = _iAryIcon[4];
            //判斷右列連線
            for (int i = 3; i >= 0; i--)
            {
                if (_iAryIcon[i] == 0)
                {
                    RightConnectCount++;
                    continue;
                }
                else if (_iAryIcon[i] == RightCheckIconType)
                {
                    RightConnectCount++;
                    continue;
                }
                else if (RightCheckIconType == 0)
                {
                    RightCheckIconType = _iAryIcon[i];
                    RightConnectCount++;
                    continue;
                }
                break;
            }
            if (iSameCount < 5)
            {
                // Same bonus test for three or more trailing 0s.
                for (int i = 4; i >= 0; i--)
                {
                    if (_iAryIcon[i] == 0)
                    {
                        iAllBlank++;
                        continue;
                    }
                    else
                    {
                        if (iAllBlank >= 3)
                        {
                            m_WinData.m_bBonus = true;
                        }
                        else
                        {
                            iAllBlank = 0;
                        }
                        break;
                    }
                }
            }
            //左列首中獎
            if (LeftConnectCount >= 2)
            {
                for (int i = 0; i <= LeftConnectCount; i++)
                    IconWinData.m_listAryiWinUnit.Add(m_LineRule[_iLine][i]);
                IconWinData.m_iWinScore += getScore(LeftCheckIconType, LeftConnectCount);
                IconWinData.m_iLine = _iLine;
                IconWinData.m_bLeft = true;
            }
            //右列首中獎
            if (RightConnectCount >= 2 && LeftConnectCount < 4)
            {
                for (int i = 0; i <= RightConnectCount; i++)
                    IconWinData.m_listAryiWinUnit.Add(m_LineRule[_iLine][4 - i]);
                IconWinData.m_iWinScore += getScore(RightCheckIconType, RightConnectCount);
                IconWinData.m_iLine = _iLine;
                IconWinData.m_bRight = true;
            }
            if (IconWinData.m_listAryiWinUnit.Count > 0)
            {
                m_WinData.m_listSingleWinData.Add(IconWinData);
                if (IconWinData.m_bLeft)
                {
                    m_WinData.m_list_iLine.Add(_iLine);
                }
                if (IconWinData.m_bRight)
                {
                    // Right-side wins are stored as the line index plus 9, left-side ones as the
                    // plain index.
                    m_WinData.m_list_iLine.Add(_iLine + 9);
                }

            }
        }
        //贏分計算
        int getScore(int _iIconType, int _iCount)
        {
            // Row is count minus 2, so counts 2 to 4 use rows 0 to 2; a multiplier of 5 with bet
            // 90 gives 5 * 90 / 9 = 50, truncated toward zero.
            float temp = GameRule.Instance.m_fAryWinRule[_iCount - 2][_iIconType] * m_iBetMoney / 9.0f;
            return (int)temp;
        }
        int getScoreAll(int _iType)
        {
            float temp = GameRule.Instance.m_fAryWinAllRule[_iType] * m_iBetMoney / 9.0f;
            return (int)temp;
        }
        void CheckOver()
        {
            // Otherwise the full result built by CheckResult is passed on.
            if (!IsDataExist() || m_AllWinData.m_WinData.m_listSingleWinData.Count <= 0)
            {
                m_AllWinData = null;
            }
            m_CallBack(m_AllWinData);
        }

        bool IsDataExist()
        {
            // False for a missing board or one with no cells.
            return m_ResultData != null ? m_ResultData.m_iAryiIconData.Length > 0 : false;
        }
    }
}
