/*
 * Builds the table of 26 scoring lines over a 6×6 grid whose cells are numbered row * 6 + column.
 * Each entry starts with the line number and is followed by up to six cell indices, padded with
 * -1. The table is filled in Start, so m_LineRule is null until then.
 */
using UnityEngine;
using GameService016;

// 連線規則
public class LineCheckRule : MonoBehaviour
{
    /// <summary> 26條線規則 </summary>
    public int[][] m_LineRule;

    public LineCheckRule()
    {

    }

    private void Start()
    {
        SetRule();
    }

    /// <summary>線規則捨定 </summary>
    private void SetRule()
    {
        m_LineRule = new int[26][];

        m_LineRule[0] = new int[] { 0, 0, 1, 2, 3, 4, 5 };
        m_LineRule[1] = new int[] { 1, 6, 7, 8, 9, 10, 11 };
        m_LineRule[2] = new int[] { 2, 12, 13, 14, 15, 16, 17 };
        m_LineRule[3] = new int[] { 3, 18, 19, 20, 21, 22, 23 };
        m_LineRule[4] = new int[] { 4, 24, 25, 26, 27, 28, 29 };
        m_LineRule[5] = new int[] { 5, 30, 31, 32, 33, 34, 35 };

        m_LineRule[6] = new int[] { 6, 0, 6, 12, 18, 24, 30 };
        m_LineRule[7] = new int[] { 7, 1, 7, 13, 19, 25, 31 };
        m_LineRule[8] = new int[] { 8, 2, 8, 14, 20, 26, 32 };
        m_LineRule[9] = new int[] { 9, 3, 9, 15, 21, 27, 33 };
        m_LineRule[10] = new int[] { 10, 4, 10, 16, 22, 28, 34 };
		m_LineRule[11] = new int[] { 11, 5, 11, 17, 23, 29, 35 };

        m_LineRule[12] = new int[] { 12, 2, 7, 12, -1, -1, -1 };
        m_LineRule[13] = new int[] { 13, 3, 8, 13, 18, -1, -1 };
        m_LineRule[14] = new int[] { 14, 4, 9, 14, 19, 24, -1 };
        m_LineRule[15] = new int[] { 15, 5, 10, 15, 20, 25, 30 };
        m_LineRule[16] = new int[] { 16, 11, 16, 21, 26, 31, -1 };
        m_LineRule[17] = new int[] { 17, 17, 22, 27, 32, -1, -1 };
		m_LineRule[18] = new int[] { 18, 23, 28, 33, -1, -1, -1 };
		m_LineRule[19] = new int[] { 19, 18, 25, 32, -1, -1, -1 };
		m_LineRule[20] = new int[] { 20, 12, 19, 26, 33, -1, -1 };
		m_LineRule[21] = new int[] { 21, 6, 13, 20, 27, 34, -1 };
		m_LineRule[22] = new int[] { 22, 0, 7, 14, 21, 28, 35 };
		m_LineRule[23] = new int[] { 23, 1, 8, 15, 22, 29, -1 };
		m_LineRule[24] = new int[] { 24, 2, 9, 16, 23, -1, -1 };
		m_LineRule[25] = new int[] { 25, 3, 10, 17, -1, -1, -1 };
    }
}
