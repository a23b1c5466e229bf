/*
 * Singleton holding the slot rule tables for a game with 5 reels and 3 rows. It stores the cell
 * path of each of nine lines, the pay table by link count and icon, the whole-board pay entries,
 * and the on-screen points for drawing each line in both directions. Instance creates the object
 * lazily, and OnDestroy drops it so the next access builds a new one.
 */
using UnityEngine;

namespace GameService032
{
    public class GameRule
    {
        //線規則(格子編號依軸：第一軸 0-2 上中下，第二軸 3-5，...，第五軸 12-14)
        public readonly int[][] m_LineRule = new int[][]
        {
            new int[]{1,4,7,10,13},       //0
            new int[]{0,3,6,9,12},        //1
            new int[]{2,5,8,11,14},       //2
            new int[]{0,4,8,10,12},       //3
            new int[]{2,4,6,10,14},       //4
            new int[]{0,3,7,11,14},       //5
            new int[]{2,5,7,9,12},        //6
            new int[]{1,3,7,11,13},       //7
            new int[]{1,5,7,9,13},        //8
        };

        //賠率：[連線數 3、4、5][圖示 0-8] x 押注 / 9
        public readonly float[][] m_fAryWinRule = new float[][]
        {
            new float[]{10f,8f,6f,4f,4f,4f,2f,2f,2f},
            new float[]{40f,25f,20f,10f,10f,10f,5f,5f,5f},
            new float[]{200f,100f,75f,40f,40f,40f,20f,20f,20f},
        };

        //全盤賠率：[1] 全為圖示 3-5 且三種皆有，[2] 全為圖示 6-8 且三種皆有 x 押注 / 9
        public readonly float[] m_fAryWinAllRule = new float[] { 0f, 50f, 25f };

        //線的位置(格子中心：軸 x -340 起每軸 170，上排 y 173.5)，0-8 由左往右，9-17 同線由右往左
        public static readonly Vector3[][] m_61_VecAryLinePos = new Vector3[][]
        {
            new Vector3[]{ new Vector3(-340,0,0), new Vector3(-170,0,0), new Vector3(0,0,0), new Vector3(170,0,0), new Vector3(340,0,0) },//0
            new Vector3[]{ new Vector3(-340,173.5f,0), new Vector3(-170,173.5f,0), new Vector3(0,173.5f,0), new Vector3(170,173.5f,0), new Vector3(340,173.5f,0) },//1
            new Vector3[]{ new Vector3(-340,-173.5f,0), new Vector3(-170,-173.5f,0), new Vector3(0,-173.5f,0), new Vector3(170,-173.5f,0), new Vector3(340,-173.5f,0) },//2
            new Vector3[]{ new Vector3(-340,173.5f,0), new Vector3(-170,0,0), new Vector3(0,-173.5f,0), new Vector3(170,0,0), new Vector3(340,173.5f,0) },//3
            new Vector3[]{ new Vector3(-340,-173.5f,0), new Vector3(-170,0,0), new Vector3(0,173.5f,0), new Vector3(170,0,0), new Vector3(340,-173.5f,0) },//4
            new Vector3[]{ new Vector3(-340,173.5f,0), new Vector3(-170,173.5f,0), new Vector3(0,0,0), new Vector3(170,-173.5f,0), new Vector3(340,-173.5f,0) },//5
            new Vector3[]{ new Vector3(-340,-173.5f,0), new Vector3(-170,-173.5f,0), new Vector3(0,0,0), new Vector3(170,173.5f,0), new Vector3(340,173.5f,0) },//6
            new Vector3[]{ new Vector3(-340,0,0), new Vector3(-170,173.5f,0), new Vector3(0,0,0), new Vector3(170,-173.5f,0), new Vector3(340,0,0) },//7
            new Vector3[]{ new Vector3(-340,0,0), new Vector3(-170,-173.5f,0), new Vector3(0,0,0), new Vector3(170,173.5f,0), new Vector3(340,0,0) },//8
            new Vector3[]{ new Vector3(340,0,0), new Vector3(170,0,0), new Vector3(0,0,0), new Vector3(-170,0,0), new Vector3(-340,0,0) },//9
            new Vector3[]{ new Vector3(340,173.5f,0), new Vector3(170,173.5f,0), new Vector3(0,173.5f,0), new Vector3(-170,173.5f,0), new Vector3(-340,173.5f,0) },//10
            new Vector3[]{ new Vector3(340,-173.5f,0), new Vector3(170,-173.5f,0), new Vector3(0,-173.5f,0), new Vector3(-170,-173.5f,0), new Vector3(-340,-173.5f,0) },//11
            new Vector3[]{ new Vector3(340,173.5f,0), new Vector3(170,0,0), new Vector3(0,-173.5f,0), new Vector3(-170,0,0), new Vector3(-340,173.5f,0) },//12
            new Vector3[]{ new Vector3(340,-173.5f,0), new Vector3(170,0,0), new Vector3(0,173.5f,0), new Vector3(-170,0,0), new Vector3(-340,-173.5f,0) },//13
            new Vector3[]{ new Vector3(340,-173.5f,0), new Vector3(170,-173.5f,0), new Vector3(0,0,0), new Vector3(-170,173.5f,0), new Vector3(-340,173.5f,0) },//14
            new Vector3[]{ new Vector3(340,173.5f,0), new Vector3(170,173.5f,0), new Vector3(0,0,0), new Vector3(-170,-173.5f,0), new Vector3(-340,-173.5f,0) },//15
            new Vector3[]{ new Vector3(340,0,0), new Vector3(170,-173.5f,0), new Vector3(0,0,0), new Vector3(-170,173.5f,0), new Vector3(-340,0,0) },//16
            new Vector3[]{ new Vector3(340,0,0), new Vector3(170,173.5f,0), new Vector3(0,0,0), new Vector3(-170,-173.5f,0), new Vector3(-340,0,0) },//17
        };

        //三種外觀的滾輪位置相同(CBarMachine.SetBarPos)
        public static readonly Vector3[][] m_62_VecAryLinePos = m_61_VecAryLinePos;
        /// <summary>
        /// m_62 and m_63 hold the same array reference as m_61, not copies; readonly fixes the
        /// field but not the elements, so changing an element changes all three.
        /// </summary>
        public static readonly Vector3[][] m_63_VecAryLinePos = m_61_VecAryLinePos;

        /// <summary>
        /// The private constructor leaves Instance as the only way to get an object.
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

        public void OnDestroy()
        {
            // Clearing the static reference lets the next Instance access build a fresh object,
            // while references already handed out keep the old one.
            instance = null;
        }
    }
}
