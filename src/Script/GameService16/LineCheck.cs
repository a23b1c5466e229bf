/*
 * Scores one line on the 6×6 doll plate by finding runs of three or more cells of the same color.
 * CheckLine takes a rule row and keeps its non-negative cell indices in order, then scans their
 * colors. Each finished run of three or more gets a score and a new Line component, and both are
 * added to the plate. The cells of such runs are marked for splashing.
 */
using System.Collections.Generic;
using UnityEngine;
using GameService016;

// 檢查連線
namespace GameService016
{
	/// <summary> 檢查連線 </summary>
	public class LineCheck : MonoBehaviour
    {
		/// <summary> 經過 </summary>
        private int m_iPass;
		/// <summary> 元件顏色 </summary>
        private int m_iCurrentColor;
		/// <summary> 魔偶娃娃顏色 </summary>
        private int m_iDollColor;
		/// <summary> 起始位置 </summary>
        private int m_iStartPos;
		/// <summary> 連線位置 </summary>
        private int m_iLinePos;
		/// <summary> 得分 </summary>
        private int m_iWinScore;
		/// <summary> 最大線 </summary>
        private static int MAX_CHECKUNIT;
        /// <summary> 不同元件 </summary>
        private static int NOT_UNIT;
        /// <summary> 最低拆牌 </summary>
        private static int MIN_SPLASH;

        /// <summary> 各線的位置 </summary>
        private int[] iPos = new int[6];
        /// <summary> 魔偶娃娃玩偶位置 </summary>
        private List<int> m_aryDollPos = new List<int>();

        /// <summary> 每條魔偶娃娃線的投注金額 </summary>
        private int m_iBet = 200;

        /// <summary> 魔偶娃娃投注線數 </summary>
        private int m_iLineBet = 10;
        
        /// <summary> 設定投注額 </summary>
        /// <param name="_iBetMoney"> 投注額 </param>
        public void setBetMoney(int _iBetMoney)
        {
            m_iBet = _iBetMoney;
        }

        /// <summary>檢查連線</summary>
        /// <param name="arrCheckLine">線</param>
        /// <param name="m_DollPlate">娃娃板</param>
        public void CheckLine(int[] arrCheckLine, DollPlate m_DollPlate)
		{
            int[] tempThirtyFiveColor = m_DollPlate.GetUnitColor;
            m_aryDollPos.Clear();
            // Element 0 is the line number and elements 1–6 are cell indices; -1 padding on short
            // diagonals is dropped below.
            m_iLinePos = arrCheckLine[0];
            for (int index = 0; index < 6; index++)
            {
                iPos[index] = arrCheckLine[index + 1];
                if (iPos[index] > -1)
                    m_aryDollPos.Add(iPos[index]);
            }
			
			m_iPass				= 0;
			m_iCurrentColor		= 0;
			// Requires the line to have at least one valid cell.
			m_iStartPos			= m_aryDollPos[0];
			
            for (int index = 0; index < m_aryDollPos.Count; index++)
            {
                m_iDollColor = tempThirtyFiveColor[m_aryDollPos[index]];
                // Color 0 never extends a run, so cells of color 0 never score.
                if (m_iCurrentColor == m_iDollColor && m_iCurrentColor > 0)
                {
					m_iPass++;
                }
                else
                {
					if (m_iPass >= 3)
					{
						// The integer math runs left to right: a run of 3 in color 2 at bet 200
						// over 10 lines gives 3*2*200/10 = 120.
						m_iWinScore = m_iPass * m_iCurrentColor * m_iBet / m_iLineBet;
						Line cLine = gameObject.AddComponent<Line>();
						cLine.initLine(m_iLinePos, m_iStartPos, m_iPass, m_iCurrentColor, m_iWinScore);
						m_DollPlate.AddScore(m_iWinScore);
						m_DollPlate.AddLine(cLine);
					}

                    // The current cell starts a new run of length 1.
                    m_iPass = 1;
                    m_iCurrentColor = m_iDollColor;
                    m_iStartPos = m_aryDollPos[index];
                }
				if (m_iPass >=3)
				{
					// While a run holds three or more cells, the current cell and the run cells
					// before it are marked; earlier cells are marked again on each step.
					for (int index1 = 0; index1 < m_iPass; index1++)
					{
                        int i= m_aryDollPos[index - index1];
						m_DollPlate.setSplashUnit(i);
					}
				}
			}
			// A run that reaches the end of the line is scored here, since no color change closes
			// it inside the loop.
			if (m_iPass >=3)
			{
				m_iWinScore = m_iPass * m_iCurrentColor * m_iBet / m_iLineBet;
				Line cLine = gameObject.AddComponent<Line>();
				cLine.initLine(m_iLinePos, m_iStartPos, m_iPass, m_iCurrentColor, m_iWinScore);
				m_DollPlate.AddScore(m_iWinScore);
				m_DollPlate.AddLine(cLine);
			}
        }
    }

}
