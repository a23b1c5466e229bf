/*
 * Static tables for a 4x4 grid whose cells are numbered 0–15 row by row. The tables hold ten lines
 * as cell index sets, a list of five values, and two on-screen endpoints per line. The line sets
 * and the endpoint pairs are not in the same order, so an index into one does not pick the same
 * line in the other.
 */
using UnityEngine;

namespace GameService007
{
    public class GameRule
    {
        public static readonly float g_Rate = 1.0f;

        /// <summary>
        /// Each entry lists four cell indices. Entries 0–3 are rows (for example, {4,5,6,7} is the
        /// second row), 4–7 are columns, 8 is the diagonal from cell 0 to 15, and 9 runs from 12 to
        /// 3.
        /// </summary>
        public static readonly int[][] m_LineRule = new int[10][]
            {  new int[]{0,1,2,3},new int[]{4,5,6,7},new int[]{8,9,10,11},new int[]{12,13,14,15},new int[]{0,4,8,12},
                                                                        new int[]{1,5,9,13},new int[]{2,6,10,14},new int[]{3,7,11,15},new int[]{0,5,10,15},new int[]{12,9,6,3}};

        public static readonly int[] g_fAryWinRule = new int[]{30,20,10,5,2};

        /// <summary>
        /// Each entry holds a start point and an end point. Entries 0–3 are vertical segments at x
        /// -266, -91, 91 and 266, from y 286 to -246. Entries 4–7 are horizontal segments at y 218,
        /// 86, -46 and -178, spanning x -352 to 352, and 8 and 9 are the two diagonals. The order
        /// is columns then rows, the reverse of m_LineRule.
        /// </summary>
        public static readonly Vector3[][] g_VecAryLinePos = new Vector3[][] { 
                                                                                                // -352  352
                                                                            new Vector3[] { new Vector3(-266f,286f,0f),new Vector3(-266f,-246f,0f)},
                                                                            new Vector3[] { new Vector3(-91f,286f,0f),new Vector3(-91f,-246f,0f)},
                                                                            new Vector3[] { new Vector3(91f,286f,0f),new Vector3(91f,-246f,0f)},
                                                                            new Vector3[] { new Vector3(266f,286f,0f),new Vector3(266f,-246f,0f)},
                                                                            new Vector3[] { new Vector3(-352f,218f,0f),new Vector3(352f,218f,0f)},
                                                                            new Vector3[] { new Vector3(-352f,86f,0f),new Vector3(352f,86f,0f)},
                                                                            new Vector3[] { new Vector3(-352f,-46f,0f),new Vector3(352f,-46f,0f)},
                                                                            new Vector3[] { new Vector3(-352f,-178f,0f),new Vector3(352f,-178f,0f)},
                                                                            new Vector3[] { new Vector3(-352f,286f,0f),new Vector3(352f,-246f,0f)},
                                                                            new Vector3[] { new Vector3(352f,286f,0f),new Vector3(-352f,-246f,0f)}};
    }
}
