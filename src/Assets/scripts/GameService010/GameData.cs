/*
 * Static lookup tables for this game: twenty five-value position rows, a twenty-entry ordering of
 * line numbers, rows of rising payout values, and the bonus and treasure amounts. All are public
 * static fields that callers read directly, and nothing here changes them.
 */
using UnityEngine;

namespace GameService010
{
    public class GameData
    {
        /// <summary>
        /// Twenty rows of five values each, with every value between 0 and 14. The rows group by
        /// their first value: rows 0 to 5 start at 0, rows 6 to 13 at 5, and rows 14 to 19 at 10.
        /// </summary>
        public static int[][] m_arrWinLineData = new int[][]
        {
            new int[]
            {
                0,
                1,
                2,
                3,
                4
            },
            new int[]
            {
                0,
                6,
                12,
                8,
                4
            },
            new int[]
            {
                0,
                1,
                7,
                13,
                14
            },
            new int[]
            {
                0,
                6,
                7,
                8,
                4
            },
            new int[]
            {
                0,
                6,
                2,
                8,
                4
            },
            new int[]
            {
                0,
                1,
                12,
                3,
                4
            },
            new int[]
            {
                5,
                6,
                7,
                8,
                9
            },
            new int[]
            {
                5,
                1,
                2,
                3,
                9
            },
            new int[]
            {
                5,
                11,
                12,
                13,
                9
            },
            new int[]
            {
                5,
                1,
                7,
                13,
                9
            },
            new int[]
            {
                5,
                11,
                7,
                3,
                9
            },
            new int[]
            {
                5,
                6,
                2,
                8,
                9
            },
            new int[]
            {
                5,
                6,
                12,
                8,
                9
            },
            new int[]
            {
                5,
                1,
                12,
                3,
                9
            },
            new int[]
            {
                10,
                11,
                12,
                13,
                14
            },
            new int[]
            {
                10,
                6,
                2,
                8,
                14
            },
            new int[]
            {
                10,
                11,
                7,
                3,
                4
            },
            new int[]
            {
                10,
                6,
                7,
                8,
                14
            },
            new int[]
            {
                10,
                6,
                12,
                8,
                14
            },
            new int[]
            {
                10,
                11,
                2,
                13,
                14
            }
        };

        /// <summary>
        /// Twenty entries holding each number from 1 to 20 exactly once, the same count as the rows
        /// of m_arrWinLineData.
        /// </summary>
        public static int[] m_arrLineInfo = new int[]
        {
            2,
            4,
            8,
            12,
            14,
            18,
            1,
            6,
            7,
            10,
            11,
            16,
            17,
            20,
            3,
            5,
            9,
            13,
            15,
            19
        };

        /// <summary>
        /// Nine rows: the first six hold three rising values and the last three hold four, so code
        /// reading a row must check its length rather than assume three. In each of the first six
        /// rows the second and third values are three and ten times the first, e.g. 20, 60, 200.
        /// </summary>
        public static int[][] m_arrIconOdds = new int[][]
        {
            new int[]
            {
                10,
                30,
                100
            },
            new int[]
            {
                20,
                60,
                200
            },
            new int[]
            {
                30,
                90,
                300
            },
            new int[]
            {
                40,
                120,
                400
            },
            new int[]
            {
                60,
                180,
                600
            },
            new int[]
            {
                80,
                240,
                800
            },
            new int[]
            {
                12,
                100,
                300,
                1000
            },
            new int[]
            {
                16,
                120,
                360,
                1200
            },
            new int[]
            {
                20,
                150,
                450,
                1500
            }
        };

        /// <summary>
        /// These are the same three values that enterFreeGame in ChangeBackground maps to count
        /// sprites.
        /// </summary>
        public static int[] m_arrBonusAmount = new int[]
        {
            10,
            15,
            20
        };

        public static int[] m_arrTreasureAmount = new int[]
        {
            20,
            300,
            900,
            2000
        };
    }
}
