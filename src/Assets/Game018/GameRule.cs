/*
 * Holds static tables for a grid of 49 cells laid out seven by seven: the index lists of each row
 * and column, and four rows of six multipliers. The four integer settings are public, writable and
 * start at zero.
 */
using UnityEngine;

namespace GameService018
{
    public class GameRule : MonoBehaviour
    {
        public static int BAR_COUNT = 0;
        public static int BAR_UNIT = 0;
        public static int ICON_TYPE = 0;
        public static int MAX_UNIT = 0;

        /// <summary>
        /// Fourteen index lists of seven cells each, where a cell is numbered row * 7 + column. The
        /// first seven lists are the rows, so row 2 is 14 to 20. The last seven lists are the
        /// columns, so column 3 is 3, 10, 17 up to 45.
        /// </summary>
        public static readonly int[][] m_LineRule = 
        {
            new int[]{0,1,2,3,4,5,6},
            new int[]{7,8,9,10,11,12,13},
            new int[]{14,15,16,17,18,19,20},
            new int[]{21,22,23,24,25,26,27},
            new int[]{28,29,30,31,32,33,34},
            new int[]{35,36,37,38,39,40,41},
            new int[]{42,43,44,45,46,47,48},

            new int[]{0,7,14,21,28,35,42},
            new int[]{1,8,15,22,29,36,43},
            new int[]{2,9,16,23,30,37,44},
            new int[]{3,10,17,24,31,38,45},
            new int[]{4,11,18,25,32,39,46},
            new int[]{5,12,19,26,33,40,47},
            new int[]{6,13,20,27,34,41,48},
        };

        /// <summary>
        /// Each of the four rows holds six increasing float multipliers, one row per labelled
        /// entry.
        /// </summary>
        public static readonly float[][] g_fAryWinRule = 
        {
            new float[]{0.1f,0.15f,0.2f,0.25f,1.0f,1.5f },//樹0
            new float[]{1f,1.5f,2f,2.5f,5f,7.5f},//莓1
            new float[]{6f,9f,12f,15f,30f,45f},//配2
            new float[]{18f,27f,36f,45f,90f,135f},//百3
        };
    }
}
