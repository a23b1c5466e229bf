/*
 * Holds the fixed line layouts and payout tables for the 3 × 3 board on one lazily created
 * instance.
 */
namespace GameService017
{
    /// <summary>
    /// The 8 lines are 3 rows, 3 columns and 2 diagonals. The treasure table has six entries
    /// labelled for counts 4 to 9, so a count of 6 falls on index 2, which is 5.0 × bet.
    /// </summary>
    public class GameRule
    {
        //線規則(格子編號：上排 0-2，中排 3-5，下排 6-8)
        public readonly int[][] m_LineRule = new int[][]
        {
            new int[]{0,1,2},       //0
            new int[]{3,4,5},       //1
            new int[]{6,7,8},       //2
            new int[]{0,3,6},       //3
            new int[]{1,4,7},       //4
            new int[]{2,5,8},       //5
            new int[]{0,4,8},       //6
            new int[]{6,4,2},       //7
        };

        //賠率：[0]連線、[1]全滿 [圖示 0-6] x 押注
        public readonly float[][] m_fAryWinRule = new float[][]
        {
            new float[]{0.2f,0.3f,0.5f,0.8f,1.0f,1.5f,2.0f},
            new float[]{5.0f,8.0f,10.0f,15.0f,20.0f,30.0f,50.0f},
        };

        //法寶賠率：[法寶數 4-9] x 押注
        public readonly float[] m_fAryWinDharmaRule = new float[] { 1.0f, 2.0f, 5.0f, 10.0f, 20.0f, 50.0f };

        private GameRule() { }
        private static GameRule instance = null;
        public static GameRule Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameRule();
                return instance;
            }
        }

        /// <summary>
        /// Clears the shared instance so the next access builds a new one; as a plain class, this
        /// must be called explicitly.
        /// </summary>
        public void OnDestroy()
        {
            instance = null;
        }
    }
}
