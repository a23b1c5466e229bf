/*
 * Computes win results locally from parsed plates. For the normal round and each free-game round,
 * every plate is scanned on all nine lines and for free symbols. This collects kept cells per
 * plate plus the line wins of the round's last plate. The totals go into an AllWinData handed to
 * the callback synchronously. Initial must run first so the line table is loaded.
 */
using System.Collections.Generic;

namespace GameService012
{
    public class LineCheck
    {
        public delegate void ActionCallBack(GameData.AllWinData _AllWinData);
        private ActionCallBack m_CallBack;
        private int m_iBetMoney = 0;
        private GameData.AllWinData m_AllWinData = null;
        private GameData.ResultData m_ResultData = null;
        private int[][] m_LineRule = null;

        static int WIN_COUNT = 3;
        static int WILD_TYPE = (int)CValue.eWinSymbol.wild;
        static int WILD_MARK = 153;     //重轉盤面上換成wild的格子
        static int FREE_TYPE = 9;       //免費遊戲圖示：不連線，出現就留住

        public void Initial()
        {
            m_LineRule = GameRule.Instance.m_LineRule;
        }

        public void CheckData(int _iBetMoney, GameData.ResultData _ResultData, ActionCallBack _CallBack)
        {
            m_iBetMoney = _iBetMoney;
            m_CallBack = _CallBack;
            m_ResultData = _ResultData;

            m_AllWinData = new GameData.AllWinData();
            m_AllWinData.m_ResultData = m_ResultData;
            // The grand total is the normal round's score plus each free round's score.
            m_AllWinData.m_WinData = CheckPlates(m_ResultData.m_iListAryIconData);
            m_AllWinData.AllWinScore = m_AllWinData.m_WinData.WinScore;

            // One WinData per free-game round, in packet order.
            m_AllWinData.m_AryFreeWinData = new GameData.WinData[m_ResultData.m_listAryiFreeIconData.Count];
            for (int i = 0; i < m_AllWinData.m_AryFreeWinData.Length; i++)
            {
                m_AllWinData.m_AryFreeWinData[i] = CheckPlates(m_ResultData.m_listAryiFreeIconData[i]);
                m_AllWinData.AllWinScore += m_AllWinData.m_AryFreeWinData[i].WinScore;
            }
            CheckOver();
        }

        /// <summary>
        /// 一輪的每一盤：中獎線的格子與免費圖示留住，得分為最後一盤的中獎線
        /// </summary>
        private GameData.WinData CheckPlates(List<int[]> _listPlate)
        {
            GameData.WinData WinData = new GameData.WinData();
            for (int i = 0; i < _listPlate.Count; i++)
            {
                GameData.SingleWinData SingleWinData = new GameData.SingleWinData();
                // Score and line list are reset for every plate, so after the loop they describe
                // only the last plate, while kept cells are stored per plate.
                WinData.WinScore = 0;
                WinData.m_list_iLine.Clear();
                for (int j = 0; j < m_LineRule.Length; j++)
                {
                    CheckLine(_listPlate[i], j, WinData, SingleWinData);
                }
                // Free symbols are kept wherever they appear, whether or not they lie on a line.
                for (int j = 0; j < _listPlate[i].Length; j++)
                {
                    if (_listPlate[i][j] == FREE_TYPE)
                        AddWinUnit(SingleWinData, j);
                }
                WinData.m_listSingleWinData.Add(SingleWinData);
            }
            return WinData;
        }

        //由左往右連線，wild可代替0-8
        private void CheckLine(int[] _iAryIcon, int _iLine, GameData.WinData _WinData, GameData.SingleWinData _SingleWinData)
        {
            // Raw 153 cells read as wild through getIcon.
            int iIconType = getIcon(_iAryIcon[m_LineRule[_iLine][0]]);
            int iCount = 1;
            for (int i = 1; i < 5; i++)
            {
                int iIcon = getIcon(_iAryIcon[m_LineRule[_iLine][i]]);
                // A free symbol at any position ends the run, and one in the first cell means the
                // line never pays.
                if (iIconType == FREE_TYPE || iIcon == FREE_TYPE)
                    break;
                // Wild matches any type, and a leading wild takes the first non-wild type after
                // it. Example: wild, wild, 3, 3, 5 gives type 3, count 4. An all-wild line stays
                // type 0 and pays as symbol 0.
                if (iIcon == iIconType || iIcon == WILD_TYPE)
                {
                    iCount++;
                }
                else if (iIconType == WILD_TYPE)
                {
                    iIconType = iIcon;
                    iCount++;
                }
                else
                {
                    break;
                }
            }

            // Counts 3 to 5 pay. The first count cells along the line are kept.
            if (iIconType != FREE_TYPE && iCount >= WIN_COUNT)
            {
                _WinData.WinScore += getScore(iIconType, iCount);
                _WinData.m_list_iLine.Add(_iLine);
                for (int i = 0; i < iCount; i++)
                    AddWinUnit(_SingleWinData, m_LineRule[_iLine][i]);
            }
        }

        private int getIcon(int _iIcon)
        {
            return _iIcon == WILD_MARK ? WILD_TYPE : _iIcon;
        }

        private void AddWinUnit(GameData.SingleWinData _SingleWinData, int _iUnit)
        {
            if (!_SingleWinData.m_listAryiWinUnit.Contains(_iUnit))
                _SingleWinData.m_listAryiWinUnit.Add(_iUnit);
        }

        private int getScore(int _iIconType, int _iCount)
        {
            // Example: 4 of symbol 2 at bet 100 reads row 1, column 2, giving 1.2 × 100 = 120. The
            // cast drops fractions, so 0.1 × 15 pays 1.
            float fRate = GameRule.Instance.m_fAryWinRule[_iCount - WIN_COUNT][_iIconType] * m_iBetMoney;
            return (int)fRate;
        }

        //第一盤沒有中獎格子：沒有動畫可播
        private void CheckOver()
        {
            // Only the first normal plate decides; free rounds are not looked at. With no normal
            // plates the result is also null.
            if (m_AllWinData.m_WinData.m_listSingleWinData.Count <= 0 ||
                m_AllWinData.m_WinData.m_listSingleWinData[0].m_listAryiWinUnit.Count <= 0)
            {
                m_AllWinData = null;
            }
            m_CallBack(m_AllWinData);
        }
    }
}
