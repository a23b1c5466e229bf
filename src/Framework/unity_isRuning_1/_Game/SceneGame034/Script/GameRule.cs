/*
 * Holds this game's static layout values, its payline table and its win table. CBarManager and
 * AniMgr copy BAR_COUNT, BAR_UNIT and MAX_UNIT into their own static fields when those classes
 * initialize, so later changes here do not reach them.
 */
using UnityEngine;

namespace GameService006
{
    public class GameRule 
    {
        /// <summary>
        /// BarTouchGround also counts reel landings against this value to pick its sounds.
        /// </summary>
        public static int BAR_COUNT = 15;

        public static int BAR_UNIT = 1;

        public static int ICON_TYPE = 5;

        /// <summary>
        /// CBarManager sizes its reel and overlay arrays at a literal 15, so this must not exceed
        /// that.
        /// </summary>
        public static  int MAX_UNIT = 15;


        //紅利
        public static int BONUS_TYPE = 0;
        // 魔法
        public static int SCATTER_TYPE = 1;

        //中獎數(紅利)
        public static int WIN_COUNT = 3;
        //中獎數(Scatter)
        public static int SCATTER_COUNT = 1;

        //單線押住最低消費
        public static int MIN_BET = 1;

        //線規則
        public readonly static int[][] m_LineRule = new int[9][] { new int[5]{5,6,7,8,9} ,
                                                                   new int[5]{0,1,2,3,4} ,
                                                                   new int[5]{10,11,12,13,14} ,
                                                                   new int[5]{0,6,12,8,4} ,
                                                                   new int[5]{10,6,2,8,14} ,
                                                                   new int[5]{0,1,7,13,14} , 
                                                                   new int[5]{10,11,7,3,4} ,
                                                                   new int[5]{5,1,7,13,9} ,
                                                                   new int[5]{5,11,7,3,9}};

        /// <summary>
        /// Three rows of nine values; nine is also the row count of m_LineRule. readonly stops the
        /// arrays being reassigned but not their contents being changed.
        /// </summary>
        public readonly static float[][] g_fAryWinRule = new float[3][]{new float[]{ 100f,85f,70f,50f,40f,30f,20f,10f,10f},
                                                                         new float[]{300f,250f,200f,150f,120f,90f,60f,30f,30f},
                                                                         new float[]{1000f,800f,600f,500f,400f,300f,200f,100f,100f}};
    }
}
