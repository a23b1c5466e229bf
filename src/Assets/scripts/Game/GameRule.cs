/*
 * Holds fixed rule data behind one shared object: a table of 40 index lines, a 4-by-7 table of
 * float values, 40 lists of 2D positions and four static integers. Callers reach the two
 * per-object tables through the lazily created Instance, while the position table and the integers
 * are static and read straight off the type. OnDestroy drops the shared object, so the next
 * Instance read builds a fresh one with newly allocated tables; the static members are untouched
 * by that reset. Nothing here computes anything, so every value a caller sees comes from the
 * initializers or from writes made after construction.
 */
using UnityEngine;

namespace GameService023
{
    /// <summary>
    /// Not derived from MonoBehaviour, so Unity never calls its OnDestroy by itself; the object's
    /// lifetime is set only by Instance and by explicit calls to OnDestroy.
    /// </summary>
    public class GameRule
    {
        /// <summary>
        /// These four integers have no initializer, so each reads 0 until something assigns it.
        /// OnDestroy does not clear them because they belong to the type, not to the shared object.
        /// </summary>
        public static int ICON_TYPE;
        public static int MAX_UNIT;

        public static int BAR_UNIT;

        public static int BAR_INSIDE_UNIT;

        /// <summary>
        /// Each of the 40 rows lists five indices, and in every row the entry at position k lies
        /// between 4k and 4k+3. For example, row 4, {0,4,9,13,17}, is 4k plus offsets 0,0,1,1,1.
        /// The indices therefore cover 0 to 19 in five blocks of four, and each row picks one index
        /// per block. readonly fixes only the field reference: the inner arrays can still be
        /// written through Instance, and such writes are seen by every caller until OnDestroy
        /// discards the object.
        /// </summary>
        public readonly int[][] m_LineRule = new int[][]
            {
            new int[]{1,5,9,13,17},     //0
            new int[]{2,6,10,14,18},    //1
            new int[]{0,4,8,12,16},     //2
            new int[]{3,7,11,15,19},    //3
            new int[]{0,4,9,13,17},     //4
            new int[]{1,5,8,12,16},     //5
            new int[]{0,4,8,13,17},     //6
            new int[]{1,5,9,12,16},     //7
            new int[]{1,5,10,14,18},    //8
            new int[]{2,6,9,13,17},     //9
            new int[]{1,5,9,14,18},     //10
            new int[]{2,6,10,13,17},    //11
            new int[]{2,6,11,15,19},    //12
            new int[]{3,7,10,14,18},    //13
            new int[]{2,6,10,15,19},    //14
            new int[]{3,7,11,14,18},    //15
            new int[]{0,4,9,14,18},     //16
            new int[]{2,6,9,12,16},     //17
            new int[]{1,5,10,15,19},    //18
            new int[]{3,7,10,13,17},    //19
            new int[]{0,5,10,14,18},    //20
            new int[]{2,5,8,12,16},     //21
            new int[]{0,4,8,13,18},     //22
            new int[]{2,6,10,13,16},    //23
            new int[]{1,6,11,15,19},    //24
            new int[]{3,6,9,13,17},     //25
            new int[]{1,5,9,14,19},     //26
            new int[]{3,7,11,14,17},    //27
            new int[]{0,5,9,13,16},     //28
            new int[]{1,4,8,12,17},     //29
            new int[]{1,6,10,14,17},    //30
            new int[]{2,5,9,13,18},     //31
            new int[]{2,7,11,15,18},    //32
            new int[]{3,6,10,14,19},    //33
            new int[]{0,5,8,13,16},     //34
            new int[]{1,4,9,12,17},     //35
            new int[]{1,6,9,14,17},     //36
            new int[]{2,5,10,13,18},    //37
            new int[]{2,7,10,15,18},    //38
            new int[]{3,6,11,14,19},    //39
            };

        /// <summary>
        /// Four rows of seven values. Within each row the values never rise from left to right, and
        /// down each column they rise from row to row, as in the first column 0.4, 0.8, 2.0, 6.0.
        /// The first row ends in four zeros, so those four columns give 0 for that row. As an
        /// instance field, this table is rebuilt from these literals whenever Instance creates a
        /// new object.
        /// </summary>
        public readonly float[][] m_fAryWinRule = new float[][]
            {
                new float[]{0.4f,0.3f,0.2f,0.0f,0.0f,0.0f,0.0f},
                new float[]{0.8f,0.7f,0.6f,0.5f,0.4f,0.3f,0.1f},
                new float[]{2.0f,1.6f,1.5f,1.0f,0.8f,0.5f,0.3f},
                new float[]{6.0f,5.0f,4.0f,3.0f,2.0f,1.5f,0.8f},
            };

        /// <summary>
        /// Private, so Instance is the only way to create a GameRule; after OnDestroy the next
        /// Instance read calls this again.
        /// </summary>
        private GameRule() { }
        /// <summary>
        /// Backing store for Instance. It is null before the first read and again after OnDestroy,
        /// and that null is what makes the getter build a new object.
        /// </summary>
        private static GameRule instance = null;

        /// <summary>
        /// Static, so this table exists once per type and survives OnDestroy. It has 40 rows, the
        /// same count as m_LineRule, and every point has z 0. Rows 0–3 have 3 points, rows 4–11
        /// have 5, rows 12–19 have 6 and rows 20–39 have 7. Between the first and last point, x
        /// comes from -308, -154, 0, 154 and 308 (154 apart), and y comes from 194, 80, -34 and
        /// -148 (114 apart). The first and last points use other x values: rows 0–19 end at x 385,
        /// and rows 20–39 end at 409 or 441. readonly does not stop writes into the inner arrays.
        /// </summary>
        public static readonly Vector3[][] m_VecAryLinePos = new Vector3[][]
        {
            new Vector3[]
            {
                new Vector3(-438,35,0),
                new Vector3(-308,80,0),
                new Vector3(385,80,0),
            },//0
            new Vector3[]
            {
                new Vector3(-404,2.3f,0),
                new Vector3(-308,-34,0),
                new Vector3(385,-34,0),
            },//1
            new Vector3[]
            {
                new Vector3(-438,167,0),
                new Vector3(-308,194,0),
                new Vector3(385,194,0),
            },//2
            new Vector3[]
            {
                new Vector3(-438,-225,0),
                new Vector3(-308,-148,0),
                new Vector3(385,-148,0),
            },//3
            new Vector3[]
            {
                new Vector3(-404,262,0),
                new Vector3(-308,194,0),
                new Vector3(-154,194,0),
                new Vector3(0,80,0),
                new Vector3(385,80,0),
            },//4
            new Vector3[]
            {
                new Vector3(-404,224,0),
                new Vector3(-308,80,0),
                new Vector3(-154,80,0),
                new Vector3(0,194,0),
                new Vector3(385,194,0),
            },//5
            new Vector3[]
            {
                new Vector3(-438,205,0),
                new Vector3(-308,194,0),
                new Vector3(0,194,0),
                new Vector3(154,80,0),
                new Vector3(385,80,0),
            },//6
            new Vector3[]
            {
                new Vector3(-404,129,0),
                new Vector3(-308,80,0),
                new Vector3(0,80,0),
                new Vector3(154,194,0),
                new Vector3(385,194,0),
            },//7
            new Vector3[]
            {
                new Vector3(-438,73,0),
                new Vector3(-308,80,0),
                new Vector3(-154,80,0),
                new Vector3(0,-34,0),
                new Vector3(385,-34,0),
            },//8
            new Vector3[]
            {
                new Vector3(-404,-38,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,-34,0),
                new Vector3(0,80,0),
                new Vector3(385,80,0),
            },//9
            new Vector3[]
            {
                new Vector3(-404,92.5f,0),
                new Vector3(-308,80,0),
                new Vector3(0,80,0),
                new Vector3(154,-34,0),
                new Vector3(385,-34,0),
            },//10
            new Vector3[]
            {
                new Vector3(-438,-22,0),
                new Vector3(-308,-34,0),
                new Vector3(0,-34,0),
                new Vector3(154,80,0),
                new Vector3(385,80,0),
            },//11
            new Vector3[]
            {
                new Vector3(-438,-57,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,-34,0),
                new Vector3(0,-148,0),
                new Vector3(154,-148,0),
                new Vector3(385,-148,0),
            },//12
            new Vector3[]
            {
                new Vector3(-438,-187,0),
                new Vector3(-308,-148,0),
                new Vector3(-154,-148,0),
                new Vector3(0,-34,0),
                new Vector3(154,-34,0),
                new Vector3(385,-34,0),
            },//13
            new Vector3[]
            {
                new Vector3(-404,-75,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,-34,0),
                new Vector3(0,-34,0),
                new Vector3(154,-148,0),
                new Vector3(385,-148,0),
            },//14
            new Vector3[]
            {
                new Vector3(-404,-130.5f,0),
                new Vector3(-308,-148,0),
                new Vector3(-154,-148,0),
                new Vector3(0,-148,0),
                new Vector3(154,-34,0),
                new Vector3(385,-34,0),
            },//15
            new Vector3[]
            {
                new Vector3(-438,110,0),
                new Vector3(-308,194,0),
                new Vector3(-154,194,0),
                new Vector3(0,80,0),
                new Vector3(154,-34,0),
                new Vector3(385,-34,0),
            },//16
            new Vector3[]
            {
                new Vector3(-438,-94,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,-34,0),
                new Vector3(0,80,0),
                new Vector3(154,194,0),
                new Vector3(385,194,0),
            },//17
            new Vector3[]
            {
                new Vector3(-404,54.5f,0),
                new Vector3(-308,80,0),
                new Vector3(-154,80,0),
                new Vector3(0,-34,0),
                new Vector3(154,-148,0),
                new Vector3(385,-148,0),
            },//18
            new Vector3[]
            {
                new Vector3(-404,-168,0),
                new Vector3(-308,-148,0),
                new Vector3(-154,-148,0),
                new Vector3(0,-34,0),
                new Vector3(154,80,0),
                new Vector3(385,80,0),
            },//19
            new Vector3[]
            {
                new Vector3(-385,194,0),
                new Vector3(-308,194,0),
                new Vector3(-154,80,0),
                new Vector3(0,-34,0),
                new Vector3(154,-34,0),
                new Vector3(308,-34,0),
                new Vector3(409,-1.2f,0),
            },//20
            new Vector3[]
            {
                new Vector3(-385,-34,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,80,0),
                new Vector3(0,194,0),
                new Vector3(154,194,0),
                new Vector3(308,194,0),
                new Vector3(409,262f,0),
            },//21
            new Vector3[]
            {
                new Vector3(-385,194,0),
                new Vector3(-308,194,0),
                new Vector3(-154,194,0),
                new Vector3(0,194,0),
                new Vector3(154,80,0),
                new Vector3(308,-34,0),
                new Vector3(441,-20f,0),
            },//22
            new Vector3[]
            {
                new Vector3(-385,-34,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,-34,0),
                new Vector3(0,-34,0),
                new Vector3(154,80,0),
                new Vector3(308,194,0),
                new Vector3(409,224f,0),
            },//23
            new Vector3[]
            {
                new Vector3(-385,80,0),
                new Vector3(-308,80,0),
                new Vector3(-154,-34,0),
                new Vector3(0,-148,0),
                new Vector3(154,-148,0),
                new Vector3(308,-148,0),
                new Vector3(441,-185f,0),
            },//24
            new Vector3[]
            {
                new Vector3(-385,-148,0),
                new Vector3(-308,-148,0),
                new Vector3(-154,-34,0),
                new Vector3(0,80,0),
                new Vector3(154,80,0),
                new Vector3(308,80,0),
                new Vector3(441,110f,0),
            },//25
            new Vector3[]
            {
                new Vector3(-385,80,0),
                new Vector3(-308,80,0),
                new Vector3(-154,80,0),
                new Vector3(0,80,0),
                new Vector3(154,-34,0),
                new Vector3(308,-148,0),
                new Vector3(441,-222,0),
            },//26
            new Vector3[]
            {
                new Vector3(-385,-148,0),
                new Vector3(-308,-148,0),
                new Vector3(-154,-148,0),
                new Vector3(0,-148,0),
                new Vector3(154,-34,0),
                new Vector3(308,80,0),
                new Vector3(409,129f,0),
            },//27
            new Vector3[]
            {
                new Vector3(-385,194,0),
                new Vector3(-308,194,0),
                new Vector3(-154,80,0),
                new Vector3(0,80,0),
                new Vector3(154,80,0),
                new Vector3(308,194,0),
                new Vector3(441,205,0),
            },//28
            new Vector3[]
            {
                new Vector3(-385,80,0),
                new Vector3(-308,80,0),
                new Vector3(-154,194,0),
                new Vector3(0,194,0),
                new Vector3(154,194,0),
                new Vector3(308,80,0),
                new Vector3(409,93,0),
            },//29
            new Vector3[]
            {
                new Vector3(-385,80,0),
                new Vector3(-308,80,0),
                new Vector3(-154,-34,0),
                new Vector3(0,-34,0),
                new Vector3(154,-34,0),
                new Vector3(308,80,0),
                new Vector3(441,74,0),
            },//30
            new Vector3[]
            {
                new Vector3(-385,-34,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,80,0),
                new Vector3(0,80,0),
                new Vector3(154,80,0),
                new Vector3(308,-34,0),
                new Vector3(409,-36,0),
            },//31
            new Vector3[]
            {
                new Vector3(-385,-34,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,-148,0),
                new Vector3(0,-148,0),
                new Vector3(154,-148,0),
                new Vector3(308,-34,0),
                new Vector3(441,-55.7f,0),
            },//32
            new Vector3[]
            {
                new Vector3(-385,-148,0),
                new Vector3(-308,-148,0),
                new Vector3(-154,-34,0),
                new Vector3(0,-34,0),
                new Vector3(154,-34,0),
                new Vector3(308,-148,0),
                new Vector3(409,-130,0),
            },//33
            new Vector3[]
            {
                new Vector3(-385,194,0),
                new Vector3(-308,194,0),
                new Vector3(-154,80,0),
                new Vector3(0,194,0),
                new Vector3(154,80,0),
                new Vector3(308,194,0),
                new Vector3(441,167,0),
            },//34
            new Vector3[]
            {
                new Vector3(-385,80,0),
                new Vector3(-308,80,0),
                new Vector3(-154,194,0),
                new Vector3(0,80,0),
                new Vector3(154,194,0),
                new Vector3(308,80,0),
                new Vector3(441,36,0),
            },//35
            new Vector3[]
            {
                new Vector3(-385,80,0),
                new Vector3(-308,80,0),
                new Vector3(-154,-34,0),
                new Vector3(0,80,0),
                new Vector3(154,-34,0),
                new Vector3(308,80,0),
                new Vector3(409,55,0),
            },//36
            new Vector3[]
            {
                new Vector3(-385,-34,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,80,0),
                new Vector3(0,-34,0),
                new Vector3(154,80,0),
                new Vector3(308,-34,0),
                new Vector3(409,-74.4f,0),
            },//37
            new Vector3[]
            {
                new Vector3(-385,-34,0),
                new Vector3(-308,-34,0),
                new Vector3(-154,-148,0),
                new Vector3(0,-34,0),
                new Vector3(154,-148,0),
                new Vector3(308,-34,0),
                new Vector3(441,-99.4f,0),
            },//38
            new Vector3[]
            {
                new Vector3(-385,-148,0),
                new Vector3(-308,-148,0),
                new Vector3(-154,-34,0),
                new Vector3(0,-148,0),
                new Vector3(154,-34,0),
                new Vector3(308,-148,0),
                new Vector3(409,-166,0),
            },//39
        };

        /// <summary>
        /// Creates the shared GameRule on the first read and returns that same object on every
        /// later read until OnDestroy clears it. A reference taken before a reset keeps pointing at
        /// the old object and its arrays.
        /// </summary>
        public static GameRule Instance
        {
            get
            {
                if (instance == null)
                {
                    // Runs the instance field initializers again, so writes made into the previous
                    // object's m_LineRule or m_fAryWinRule are not carried over.
                    instance = new GameRule();
                }
                return instance;
            }
        }
        /// <summary>
        /// RESET
        /// </summary>
        public void OnDestroy()
        {
            // Clearing the reference is the whole reset. The static ints and m_VecAryLinePos keep
            // their current contents, and callers still holding the old object can go on using it.
            // Only the next Instance read sees a new object.
            if (instance != null)
            {
                instance = null;
            }
        }
    }
}
