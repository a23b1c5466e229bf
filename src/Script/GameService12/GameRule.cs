/*
 * Singleton holding the slot's fixed tables. These are nine paylines as cell indices on a 5×3
 * grid, payout multipliers by match length and symbol, and the screen position of each cell on
 * every line. All three share the line numbering, so one index picks both a line's cells and its
 * drawing points. OnDestroy clears the instance so the next access builds a new one.
 */
using UnityEngine;

namespace GameService012
{
    public class GameRule
    {
        //線規則(格子編號：上排 0-4，中排 5-9，下排 10-14)
        public readonly int[][] m_LineRule = new int[][]
        {
            new int[]{5,6,7,8,9},         //0
            new int[]{0,1,2,3,4},         //1
            new int[]{10,11,12,13,14},    //2
            new int[]{0,6,12,8,4},        //3
            new int[]{10,6,2,8,14},       //4
            new int[]{0,1,7,13,14},       //5
            new int[]{10,11,7,3,4},       //6
            new int[]{5,1,7,13,9},        //7
            new int[]{5,11,7,3,9},        //8
        };

        //賠率：[連線數 3、4、5][圖示 0-8] x 押注
        public readonly float[][] m_fAryWinRule = new float[][]
        {
            new float[]{1.0f,0.5f,0.4f,0.3f,0.25f,0.2f,0.15f,0.1f,0.1f},
            new float[]{2.5f,1.5f,1.2f,1.0f,0.8f,0.6f,0.5f,0.3f,0.3f},
            new float[]{10.0f,5.0f,4.0f,3.0f,2.5f,2.0f,1.5f,1.0f,1.0f},
        };

        //線的位置(格子中心)
        public static readonly Vector3[][] m_VecAryLinePos = new Vector3[][]
        {
            new Vector3[]{ new Vector3(-300,0,0), new Vector3(-150,0,0), new Vector3(0,0,0), new Vector3(150,0,0), new Vector3(300,0,0) },//0
            new Vector3[]{ new Vector3(-300,130,0), new Vector3(-150,130,0), new Vector3(0,130,0), new Vector3(150,130,0), new Vector3(300,130,0) },//1
            new Vector3[]{ new Vector3(-300,-130,0), new Vector3(-150,-130,0), new Vector3(0,-130,0), new Vector3(150,-130,0), new Vector3(300,-130,0) },//2
            new Vector3[]{ new Vector3(-300,130,0), new Vector3(-150,0,0), new Vector3(0,-130,0), new Vector3(150,0,0), new Vector3(300,130,0) },//3
            new Vector3[]{ new Vector3(-300,-130,0), new Vector3(-150,0,0), new Vector3(0,130,0), new Vector3(150,0,0), new Vector3(300,-130,0) },//4
            new Vector3[]{ new Vector3(-300,130,0), new Vector3(-150,130,0), new Vector3(0,0,0), new Vector3(150,-130,0), new Vector3(300,-130,0) },//5
            new Vector3[]{ new Vector3(-300,-130,0), new Vector3(-150,-130,0), new Vector3(0,0,0), new Vector3(150,130,0), new Vector3(300,130,0) },//6
            new Vector3[]{ new Vector3(-300,0,0), new Vector3(-150,130,0), new Vector3(0,0,0), new Vector3(150,-130,0), new Vector3(300,0,0) },//7
            new Vector3[]{ new Vector3(-300,0,0), new Vector3(-150,-130,0), new Vector3(0,0,0), new Vector3(150,130,0), new Vector3(300,0,0) },//8
        };

        /// <summary>
        /// The only instance comes from Instance, created on first access.
        /// </summary>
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
        /// A plain method, not a Unity callback, since GameRule is not a MonoBehaviour; the reset
        /// happens only when it is called.
        /// </summary>
        public void OnDestroy()
        {
            instance = null;
        }
    }
}
