/*
 * Static tables. g_iAryDataMap splits flat cell indices 0–26 into six lines of 2 to 7 cells, the
 * same layout CBarManager builds. g_arrfWinRule has four rows of eight values, and g_arrfScatter
 * has eight values. EICON_TYPE numbers eleven icons from 0 to 10.
 */
namespace GameService014
{
    /// <summary>
    /// Everything here is static and never instantiated; readers index the arrays directly.
    /// </summary>
    public class GameData
    {
        //라인
        public static int[][] g_iAryDataMap = new int[][]
        {
            new int[]{0,1}, //line
            new int[]{2,3,4},
            new int[]{5,6,7,8},
            new int[]{9,10,11,12,13},
            new int[]{14,15,16,17,18,19},
            new int[]{20,21,22,23,24,25,26}
        };

        // 당첨금
        public static float[][] g_arrfWinRule = new float[][]
        {
            new float[] {2.4f, 1.6f, 1.0f, 0.6f, 0.5f, 0.4f, 0.3f, 0.2f},
            new float[] {6.0f, 4.0f, 2.5f, 1.5f, 1.2f, 1.0f, 0.8f, 0.5f},
            new float[] {15.0f, 10.0f, 6.0f, 4.0f, 3.0f, 2.5f, 2.0f, 1.2f},
            new float[] {36.0f, 25.0f, 15.0f, 10.0f, 8.0f, 6.0f, 5.0f, 3.0f}
        };

        //	SCATTER
        public static float[] g_arrfScatter = new float[8] {0.8f, 1.6f, 3f, 6f, 10f, 20f, 40f, 100f};

        //===========전광판 아이콘 스프라이트 순서============
        public enum EICON_TYPE
        {
            WILD = 0,
            FISHER_MAN = 1,
            WOMAN = 2,
            LANTERN = 3,
            PAPERFAN = 4,
            HAT = 5,
            K = 6,
            Q = 7,
            J = 8,
            SCATTER = 9,
            BONUS = 10
        }
        //====================================
    }
}
