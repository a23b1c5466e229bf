/*
 * Scores a board along fixed lines and manages the play units shown on it. LineCheck reads each
 * line's cells through GameRule.m_LineRule and finds runs of one icon type, with wilds (6) as
 * fillers. It reports each run of four or more cells as a LineData with its cell indices and
 * bet-scaled score, plus a flag for any scored cell holding a raw value above 7. CBarManager
 * builds 7 play units per bar (index bar × 7 + row) and hands them to its CBarUnits. It writes
 * spin results into both the bar targets and the play units, and swaps play units with the bars'
 * own slot units when a spin starts and stops. SetBarPos must run first, since it creates the
 * units that the other methods use.
 */
using System;
using System.Collections.Generic;
using Public;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameService018
{
    public class LineCheck
    {
        public delegate void CheckEndCallBack(List<LineData> _AryLineData, bool _bBonus);

        private int m_iBetMoney;
        private int[] m_iAryIconData;
        private int[] m_LineIconData;
        private bool m_bBonus = false;

        private List<LineData> m_AryLineData = new List<LineData>();
        /// <summary>
        /// Each rule lists board indices for one line; CheckIcon reads positions 0 to 6, so each
        /// rule needs at least 7 entries.
        /// </summary>
        private int[][] m_LineRule = GameRule.m_LineRule;//消除規則

        private static int MAX_UNIT;
        private static int WILD_TYPE;
        private static int WIN_COUNT;

        private CheckEndCallBack m_CheckCallBack;

        public LineCheck()
        {
        }

        public void CheckData(int[] _iAryIconData, int _iBetMoney, CheckEndCallBack _EndCallBack)
        {
            // The first non-null callback passed is kept; a different one given later is ignored.
            if (m_CheckCallBack == null)
            {
                m_CheckCallBack = _EndCallBack;
            }
            m_bBonus = false;
            m_iBetMoney = _iBetMoney;
            m_iAryIconData = _iAryIconData;
            // The same list instance goes to the callback on every call and is cleared at the
            // start of the next, so receivers must copy it to keep results.
            m_AryLineData.Clear();

            for (int i = 0; i < m_LineRule.Length; i++)
            {
                CheckNextLine(i);
            }
            
            if (m_CheckCallBack != null)
            {
                m_CheckCallBack(m_AryLineData,m_bBonus);
            }
        }

        private void CheckNextLine(int _iLine)
        {
            if (_iLine < m_LineRule.Length)
            {
                int iConut = m_LineRule[_iLine].Length;
                m_LineIconData = new int[iConut];

                for (int i = 0; i < iConut; i++)
                {
                    m_LineIconData[i] = m_iAryIconData[m_LineRule[_iLine][i]];
                    // Values above 7 are lowered by 8, so 14 counts as a wild (6) and 9 as icon 1;
                    // m_iAryIconData keeps the raw values, which setData checks for the bonus
                    // flag.
                    if (m_LineIconData[i] > 7)
                    {
                        m_LineIconData[i] -= 8;//Wild變Bonus
                    }
                }

                CheckIcon(_iLine);
            }
        }

        private void CheckIcon(int _iLine)
        {
            // iCount counts cells matched after the run's first cell, so it is the run length
            // minus one; iWildCount counts the wilds at the run's current tail.
            int iFirstType = m_LineIconData[0];
            int iCount = 0;
            int iWildCount = 0;
            List<int> listData = new List<int>();//Line判斷的Icon
            listData.Add(m_LineRule[_iLine][0]);

            // Trace [2,2,6,2,5,5,5]: cells 1 to 3 match, wild included, giving iCount 3; at cell
            // 4, 4 − 0 is not below 4, so the loop breaks and a four-cell run of type 2 is scored.
            for (int i = 1; i < 7; i++)
            {
                if (m_LineIconData[i] == 6)//Wild進來
                {
                    iCount++;
                    iWildCount++;
                    listData.Add(m_LineRule[_iLine][i]);
                }
                else if (m_LineIconData[i] == iFirstType)
                {
                    iCount++;
                    iWildCount = 0;
                    listData.Add(m_LineRule[_iLine][i]);
                }
                else if (6 == iFirstType)//prev is Wild
                {
                    iFirstType = m_LineIconData[i];
                    iCount++;
                    iWildCount = 0;
                    listData.Add(m_LineRule[_iLine][i]);
                }
                else if ((i - iWildCount) < 3 + 1)//prev not win before 
                {
                    if (iCount >= 3 && iFirstType != 6 && iFirstType != -1)
                    {
                        setData(listData, _iLine, iFirstType, iCount);
                    }
                    // Removes the run's non-wild part, including its first cell, and keeps the
                    // trailing wilds for the new run.
                    listData.RemoveRange(0, iCount - iWildCount + 1);
                    iFirstType = m_LineIconData[i];
                    listData.Add(m_LineRule[_iLine][i]);
                    iCount = iWildCount;
                    iWildCount = 0;
                }
                else//break
                {
                    break;
                }
            }
            // Scores the run still open when the loop ends or breaks; all-wild runs (type 6) and
            // type -1 are not scored.
            if (iCount >= 3 && iFirstType != 6 && iFirstType != -1)
            {
                setData(listData, _iLine, iFirstType, iCount);
            }
        }

        private void setData(List<int> listData, int _iLine, int _iIconType, int _iCount)
        {
            int[] iAryUnitData = new int[listData.Count];
            int i = 0;
            while (i < listData.Count)
            {
                iAryUnitData[i] = listData[i];
                // The bonus flag is set when any cell in a scored run held a raw value above 7.
                if (m_iAryIconData[iAryUnitData[i]] > 7)
                {
                    m_bBonus = true;
                }
                i++;
            }
            LineData LineData = new LineData();            
            LineData.iAryUnitData = iAryUnitData;
            LineData.iLine = _iLine;
            LineData.iScore = getScore(_iIconType, _iCount);
            m_AryLineData.Add(LineData);
        }

        private int getScore(int _iIconType, int _iCount)
        {
            float fScore = 0;
            // The row is iCount − 3, so a four-cell run (iCount 3) reads row 0; the product is
            // truncated toward zero, e.g. 1.5 × 3 = 4.5 becomes 4.
            fScore = GameRule.g_fAryWinRule[_iCount - 3][_iIconType] * m_iBetMoney;
            return (int)fScore;
        }
    }

    /// <summary>
    /// Result of one scored run: its line index, the board indices of its cells, and its score.
    /// </summary>
    public class LineData
    {
        /// <summary>
        /// -1 marks a LineData not yet assigned to a line.
        /// </summary>
        private int m_iLine = -1;
        private int[] m_iAryUnitData;
        private int m_iScore;
        private bool m_bBonus;

        public LineData()
        {
        }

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

	public class CBarManager : Public.CBarManager
	{
        [SerializeField]
        private GameObject m_pPlayUnit;
        [SerializeField]//bar
        private CBarUnit[] m_AryBarUnit = new CBarUnit[7];
        /// <summary>
        /// Flat list of play units, indexed bar × 7 + row.
        /// </summary>
        private PlayUnit[] m_AryPlayUnit = new PlayUnit[49];

        private int[] m_iAryResult;

        private List<Public.CSlotUnit> m_SlotUnit = new List<Public.CSlotUnit>();

        /// <summary>
        /// Horizontal step between bars in SetBarPos.
        /// </summary>
        private Vector2 m_vMorePos = new Vector2(108f, 0f);

        private static int MAX_UNIT;
        private static int BAR_COUNT;
        private static int BAR_UNIT;

        public PlayUnit[] AryPlayUnit
        {
            get { return m_AryPlayUnit; }
        }

        public CBarUnit[] AryBarUnit
        {
            get { return m_AryBarUnit; }
        }

        /// <summary>
        /// Shows the play units again and hides the bars' own slot units, reversing StartRun.
        /// </summary>
        public void OnStop()
        {
            setPlayUnitActive(true);
        }

        //初始化自動做
        public void SetBarPos()
        {
            // Bar i lands at x = −324 + 108 × i, so bar 6 is at x = 324, all at y = 209.
            Vector2 vStartPos = new Vector2(-324f, 209f);
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].transform.localPosition = vStartPos;
                vStartPos += m_vMorePos;
            }
            // Init must follow positioning, since new play units copy each slot's world position.
            Init();
        }

        #region -- Set Deal Result --
        public void StartRun()
        {
            setPlayUnitActive(false);
            BarStartRun();
        }
        
        /// <summary>
        /// The result is read bar by bar, one entry per target cell; the array is kept by
        /// reference, so ResetPlayUnit later writes into the caller's array.
        /// </summary>
        public void SetResult(int[] _iAryResult)
        {
            int index = 0;
            m_iAryResult = _iAryResult;
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < m_listLineTarget[i].Length; j++)
                {
                    m_listLineTarget[i][j] = m_iAryResult[index];
                    m_AryPlayUnit[index].setIcon(m_iAryResult[index]);
                    index++;
                }
                m_listBarUnit[i].setTarget(m_listLineTarget[i]);
            }
        }

        public void ResetAssign(int[] _iAryTarget)
        {
            int index = 0;
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                // Targets are filled from the last cell back, so within each bar the first entry
                // goes to the bar's last target.
                for (int j = m_listLineTarget[i].Length - 1; j >= 0; j--)
                {
                    m_listLineTarget[i][j] = _iAryTarget[index];
                    index++;
                }
                m_listBarUnit[i].ResetAssign(m_listLineTarget[i]);
            }
        }

        public int[] getResult()
        {
            if (m_iAryResult != null)
            {
                return m_iAryResult;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Rebuilds the flat list from the units each bar now holds, copies their icon indices into
        /// m_iAryResult, then reassigns the bar targets from it; SetResult must have run first, or
        /// m_iAryResult is null.
        /// </summary>
        public void ResetPlayUnit()
        {
            int index = 0;
            PlayUnit tmpUnit = null;
            m_AryPlayUnit = new PlayUnit[49];
            for (int i = 0; i < m_AryBarUnit.Length; i++)
            {
                for (int j = 0; j < m_AryBarUnit[i].getAryPlayUnit.Length; j++)
                {
                    index = (i * 7) + j;
                    tmpUnit = m_AryBarUnit[i].getAryPlayUnit[j];
                    m_AryPlayUnit[index] = tmpUnit;
                    m_iAryResult[index] = tmpUnit.iIconIndex;
                }
            }
            ResetAssign(m_iAryResult);
        }

        private void Init()
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                //set slot unit
                for (int index = 0; index < 7; index++)
                {
                    // Collects seven slot units per bar in bar order, matching the bar × 7 + row
                    // layout.
                    m_SlotUnit.Add(m_listBarUnit[i].getSlotUnit(index));
                }
            }
            AddUnit();
        }

        private void AddUnit()
        {
            for (int i = 0; i < m_SlotUnit.Count; i++)
            {
                // Each copy takes the slot's parent, scale and position, and stays hidden until
                // setPlayUnitActive(true).
                var newUnit = Instantiate(m_pPlayUnit);
                Transform tSlot = m_SlotUnit[i].transform;
                newUnit.transform.SetParent(tSlot.parent);
                newUnit.transform.localScale = tSlot.localScale;
                newUnit.transform.position = tSlot.position;
                m_AryPlayUnit[i] = newUnit.GetComponent<PlayUnit>();
                m_AryPlayUnit[i].setEffect(newUnit.transform);
                newUnit.SetActive(false);
            }
            AddUnitToBar();
        }

        private void AddUnitToBar()
        {
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    m_AryBarUnit[i].setPlayUnit(j, m_AryPlayUnit[i * 7 + j]);
                }
            }
        }

        private void setPlayUnitActive(bool bEnable)
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                // Bar slot units are shown exactly when play units are hidden; setEnable(true)
                // also re-enables units disabled by an explosion.
                m_listBarUnit[i].SetUnitEnable(!bEnable);
            }
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].gameObject.SetActive(bEnable);
                m_AryPlayUnit[i].setEnable(true);
            }
        }
	}
}
