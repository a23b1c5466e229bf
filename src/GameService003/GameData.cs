/*
 * A static table of ten rows with three values each. Each row doubles across its columns, e.g. 14,
 * 28, 56, and the first column falls from 14 to 1.
 */
using UnityEngine;

namespace GameService003
{
    public class GameData
    {
        public static int[][] m_BaseRate = new int[][] { 
        new int[] { 14, 28, 56 },
        new int[] { 12, 24, 48 },
        new int[] { 10, 20, 40 },
        new int[] { 8, 16, 32 },
        new int[] { 6, 12, 24 },
        new int[] { 5, 10, 20 },
        new int[] { 4, 8, 16 },
        new int[] { 3, 6, 12 },
        new int[] { 2, 4, 8 },
        new int[] { 1, 2, 4 }
       };
    }
}
