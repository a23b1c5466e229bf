/*
 * Holds fixed lookup data as static read-only tables and computes nothing. m_LineRule maps each of
 * 15 line numbers to five cell indices, and m_fAryWinRule is a three-by-six grid of float values.
 * m_11_VecAryLinePos, m_33_VecAryLinePos, m_52_VecAryLinePos and m_76_VecAryLinePos each give a
 * list of Vector3 points for the same 15 line numbers. Callers index the arrays directly, so the
 * line number is the key shared by m_LineRule and every point table. The readonly modifier only
 * fixes the array references, so code that writes into an element changes it for every other
 * reader for the rest of the run.
 */
using UnityEngine;

namespace GameService011
{
/// <summary>
/// Derives from MonoBehaviour but declares only static members, so an instance adds no per-object
/// state, and the tables can be read through the class name without any instance existing.
/// </summary>
public class GameData : MonoBehaviour
{
	#region 單元格
	/// <summary>
	/// Equals the count of distinct cell indices, 0 to 14, that m_LineRule refers to. Cells are
	/// numbered column by column in groups of three: entry k of every row lies between 3k and 3k+2,
	/// so index = 3 * column + offset, with offset 0, 1 or 2. For example, row 3, {0, 4, 8, 10,
	/// 12}, has offsets 0, 1, 2, 1, 0. The rows are typed out by hand, so nothing here keeps them
	/// within 0 to MAX_UNIT - 1.
	/// </summary>
	public static readonly int MAX_UNIT = 15;

	// Unit by line
	public static readonly int[][] m_LineRule =
	{
		new int[] { 1, 4, 7, 10, 13 },
		new int[] { 0, 3, 6, 9, 12 },
		new int[] { 2, 5, 8, 11, 14 },
		new int[] { 0, 4, 8, 10, 12 },
		new int[] { 2, 4, 6, 10, 14 },
		new int[] { 0, 4, 6, 10, 12 },
		new int[] { 2, 4, 8, 10, 14 },
		new int[] { 0, 3, 7, 11, 14 },
		new int[] { 2, 5, 7, 9, 12 },
		new int[] { 0, 3, 8, 9, 12 },
		new int[] { 2, 5, 6, 11, 14 },
		new int[] { 1, 3, 7, 9, 13 },
		new int[] { 1, 5, 7, 11, 13 },
		new int[] { 1, 3, 6, 9, 13 },
		new int[] { 1, 5, 8, 11, 13 }
	};
	#endregion

	#region 獎勵規則
#region 一列 65 19 5 1(第三 第四 第五 C幣)
	/// <summary>
	/// Three rows of six values, each row falling by equal steps. Row 0 goes from 0.6 down to 0.1
	/// in steps of 0.1. Row 1 is row 0 times 4 and row 2 is row 0 times 20, which also makes row 2
	/// five times row 1. For example, [1][2] = 0.4 * 4 = 1.6 and [2][2] = 0.4 * 20 = 8.0. These are
	/// float literals, and 0.1f is not exactly one tenth, so products and sums built from them can
	/// carry small rounding errors.
	/// </summary>
	public static readonly float[][] m_fAryWinRule =
	{
		new float[] { 0.6f, 0.5f, 0.4f, 0.3f, 0.2f, 0.1f },
		new float[] { 2.4f, 2.0f, 1.6f, 1.2f, 0.8f, 0.4f },
		new float[] { 12.0f, 10.0f, 8.0f, 6.0f, 4.0f, 2.0f }
	};
#endregion
	#endregion

	#region 線
#region 線坐標
	/// <summary>
	/// Row n holds the points for line n of m_LineRule. Each row has 2, 4, 5, 6 or 7 points with z
	/// always 0, and x increases from -451 at the start to 452 at the end. Inner x values come only
	/// from -353, -177, -1, 175 and 351. The y values follow that row's offsets: offset 0 sits high
	/// and offset 2 sits low. Row 1, all offset 0, lies at y 235, and row 2, all offset 2, lies at
	/// y -191.6. Row 3, offsets 0, 1, 2, 1, 0, starts and ends at y 218 and drops to y -139 at x
	/// -1.
	/// </summary>
	public static readonly Vector3[][] m_11_VecAryLinePos =
	{
		new Vector3[] { new Vector3(-451.0f, 26.4f, 0.0f), new Vector3(452.0f, 26.4f, 0.0f) },//0

		new Vector3[] { new Vector3(-451.0f, 235.0f, 0.0f), new Vector3(452.0f , 235.0f, 0.0f) }, //1

		new Vector3[] { new Vector3(-451.0f, -191.6f, 0.0f), new Vector3(452.0f, -191.6f,0.0f) },//2

		new Vector3[] { new Vector3(-451.0f,  218.0f, 0.0f),new Vector3(-353.0f,  218.0f, 0.0f), new Vector3(   -1.0f, -139,0.0f), new Vector3( 351.0f, 218.0f, 0.0f), new Vector3( 452.0f, 218.0f, 0.0f) },//3

		new Vector3[] { new Vector3(-451.0f, -176.0f, 0.0f),new Vector3(-353.0f, -176.0f, 0.0f), new Vector3(   -1.0f, 166,0.0f), new Vector3( 351.0f, -176.0f, 0.0f), new Vector3( 452.0f, -176.0f, 0.0f) },//4

		new Vector3[] { new Vector3(-451.0f, 143.0f,0.0f), new Vector3(-353.0f, 143.0f,0.0f), new Vector3(  -177.0f, 26.4f,0.0f), new Vector3(   -1.0f, 143.0f,0.0f), new Vector3(175.0f, 26.4f,0.0f), new Vector3( 351.0f, 143.0f,0.0f), new Vector3( 452.0f, 143.0f,0.0f) },//5

		new Vector3[] { new Vector3(-451.0f, -98.0f,0.0f), new Vector3(-353.0f, -98.0f,0.0f), new Vector3(  -177.0f, 26.4f,0.0f), new Vector3(   -1.0f, -98.0f,0.0f), new Vector3(175.0f, 26.4f,0.0f), new Vector3( 351.0f, -98.0f,0.0f), new Vector3( 452.0f, -98.0f,0.0f) },//6

		new Vector3[] { new Vector3(-451.0f, 186.0f,0.0f), new Vector3(-177.0f, 186.0f,0.0f), new Vector3(  175.0f, -144.0f,0.0f), new Vector3(452.0f, -144.0f, 0.0f) },//7

		new Vector3[] { new Vector3(-451.0f, -144.0f,0.0f), new Vector3(-177.0f, -144.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3(452.0f, 186.0f, 0.0f) },//8

		new Vector3[] { new Vector3(-451.0f, 157.0f,0.0f), new Vector3(-177.0f, 157.0f,0.0f), new Vector3(     -1.0f, -139.0f,0.0f), new Vector3(  175.0f, 157.0f,0.0f), new Vector3(452.0f, 157.0f, 0.0f) },//9

		new Vector3[] { new Vector3(-451.0f, -113.0f, 0.0f), new Vector3(-177.0f, -113.0f, 0.0f), new Vector3(     -1.0f, 166.0f,0.0f), new Vector3(  175.0f, -113.0f,0.0f), new Vector3(452.0f, -113.0f, 0.0f) },//10

		new Vector3[] { new Vector3(-451.0f, 52.6f,0.0f), new Vector3(-353.0f,  52.6f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(   -1.0f,  52.6f,0.0f), new Vector3(175.0f, 186.0f,0.0f), new Vector3( 351.0f,  52.6f,0.0f), new Vector3( 452.0f,  52.6f,0.0f) },//11

		new Vector3[] { new Vector3(-451.0f,-9.0f,0.0f), new Vector3(-353.0f, -9.0f,0.0f), new Vector3(  -177.0f, -139.0f,0.0f), new Vector3(   -1.0f, -9.0f,0.0f), new Vector3(175.0f, -139.0f,0.0f), new Vector3( 351.0f, -9.0f,0.0f), new Vector3( 452.0f, -9.0f,0.0f) },//12

		new Vector3[] { new Vector3(-451.0f,  75.5f,0.0f), new Vector3(-353.0f,  75.5f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3( 351.0f,  75.5f,0.0f), new Vector3( 452.0f,  75.5f, 0.0f) },//13

		new Vector3[] { new Vector3(-451.0f, -29.0f,0.0f), new Vector3(-353.0f, -29.0f,0.0f), new Vector3(  -177.0f, -139.0f,0.0f), new Vector3(  175.0f, -139.0f,0.0f), new Vector3( 351.0f,  -29.0f,0.0f), new Vector3( 452.0f, -29.0f, 0.0f) }//14
	};

	/// <summary>
	/// Has the same 15 rows and the same point count per row as m_11_VecAryLinePos, with slightly
	/// different y values; for example, row 0 sits at y 19.5 instead of 26.4. Rows 1, 2, 5, 6, 7,
	/// 8, 11 and 12 are listed from x 456 down to x -442. The other seven rows run from x -451 up
	/// to 448. Reading the points in array order therefore goes right to left for those eight rows.
	/// Row 8 shows this: it starts high at y 160 on the right and ends low at y -144 on the left,
	/// matching its offsets 2, 2, 1, 0, 0 read from the left.
	/// </summary>
	public static readonly Vector3[][] m_33_VecAryLinePos =
	{
		new Vector3[] { new Vector3(-451.0f, 19.5f, 0.0f), new Vector3(448.0f, 19.5f, 0.0f) },//0

		new Vector3[] { new Vector3(456.0f, 214.0f, 0.0f), new Vector3(-442.0f , 214.0f, 0.0f) }, //1

		new Vector3[] { new Vector3(456.0f, -200.0f, 0.0f), new Vector3(-442.0f, -200.0f,0.0f) },//2

		new Vector3[] { new Vector3(-451.0f,  214.5f, 0.0f),new Vector3(-353.0f,  214.5f, 0.0f), new Vector3(   -1.0f, -139,0.0f), new Vector3( 351.0f, 214.5f, 0.0f), new Vector3( 448.0f, 214.5f, 0.0f) },//3

		new Vector3[] { new Vector3(-451.0f, -175.0f, 0.0f),new Vector3(-353.0f, -175.0f, 0.0f), new Vector3(   -1.0f, 166,0.0f), new Vector3( 351.0f, -175.0f, 0.0f), new Vector3( 448.0f, -175.0f, 0.0f) },//4

		new Vector3[] { new Vector3(456.0f, 105.0f,0.0f), new Vector3(351.0f, 105.0f,0.0f), new Vector3(  175.0f, 26.4f,0.0f), new Vector3(   -1.0f, 143.0f,0.0f), new Vector3(-177.0f, 26.4f,0.0f), new Vector3( -353.0f, 105.0f,0.0f), new Vector3( -442.0f, 105.0f,0.0f) },//5

		new Vector3[] { new Vector3(456.0f, -91.0f,0.0f), new Vector3(351.0f, -91.0f,0.0f), new Vector3(  175.0f, 26.4f,0.0f), new Vector3(   -1.0f, -98.0f,0.0f), new Vector3(-177.0f, 26.4f,0.0f), new Vector3( -353.0f, -91.0f,0.0f), new Vector3( -442.0f, -91.0f,0.0f) },//6

		new Vector3[] { new Vector3(456.0f, -144.0f,0.0f), new Vector3(175.0f, -144.0f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(-442.0f, 186.0f, 0.0f) },//7

		new Vector3[] { new Vector3(456.0f, 160.0f,0.0f), new Vector3(175.0f, 160.0f,0.0f), new Vector3(  -177.0f, -144.0f,0.0f), new Vector3(-442.0f, -144.0f,0.0f) },//8

		new Vector3[] { new Vector3(-451.0f, 157.0f,0.0f), new Vector3(-177.0f, 157.0f,0.0f), new Vector3(     -1.0f, -139.0f,0.0f), new Vector3(  175.0f, 157.0f,0.0f), new Vector3(448.0f, 157.0f, 0.0f) },//9

		new Vector3[] { new Vector3(-451.0f, -116.5f ,0.0f), new Vector3(-177.0f, -116.5f,0.0f), new Vector3(     -1.0f, 166.0f,0.0f), new Vector3(  175.0f, -116.5f,0.0f), new Vector3(448.0f, -116.5f, 0.0f) },//10

		new Vector3[] { new Vector3(456.0f, 31.0f,0.0f), new Vector3(351.0f, 31.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3(   -1.0f, 31.0f,0.0f), new Vector3(-177.0f, 186.0f,0.0f), new Vector3(-353.0f,  31.0f,0.0f), new Vector3(-442.0f,  31.0f,0.0f) },//11

		new Vector3[] { new Vector3(456.0f, -25.0f,0.0f), new Vector3(351.0f, -25.0f,0.0f), new Vector3(  175.0f, -139.0f,0.0f), new Vector3(   -1.0f, -25.0f,0.0f), new Vector3(-177.0f, -139.0f,0.0f), new Vector3( -353.0f, -25.0f,0.0f), new Vector3( -442.0f, -25.0f,0.0f) },//12

		new Vector3[] { new Vector3(-451.0f,  75.5f,0.0f), new Vector3(-353.0f,  75.5f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3( 351.0f,  75.5f,0.0f), new Vector3( 448.0f,  75.5f, 0.0f) },//13

		new Vector3[] { new Vector3(-451.0f, -36.0f,0.0f), new Vector3(-353.0f, -36.0f,0.0f), new Vector3(  -177.0f, -139.0f,0.0f), new Vector3(  175.0f, -139.0f,0.0f), new Vector3( 351.0f,  -36.0f,0.0f), new Vector3( 448.0f, -36.0f, 0.0f) }//14
	};

	/// <summary>
	/// Matches m_11_VecAryLinePos point for point in x, with some y values moved. Row 3 starts at y
	/// 231 but ends at 218, and row 4 starts at -165 but ends at -176, so those two rows are not
	/// level at both ends as they are in m_11_VecAryLinePos. Rows 6 and 10 both run at y -90
	/// outside their inner points, and row 7 ends at y -133 rather than -144.
	/// </summary>
	public static readonly Vector3[][] m_52_VecAryLinePos =
	{
		new Vector3[] { new Vector3(-451.0f, 36.0f, 0.0f), new Vector3(452.0f, 36.0f, 0.0f) },//0

		new Vector3[] { new Vector3(-451.0f, 233.0f, 0.0f), new Vector3(452.0f , 233.0f, 0.0f) }, //1

		new Vector3[] { new Vector3(-451.0f, -191.6f, 0.0f), new Vector3(452.0f, -191.6f,0.0f) },//2

		new Vector3[] { new Vector3(-451.0f,  231.0f, 0.0f),new Vector3(-353.0f,  231.0f, 0.0f), new Vector3(   -1.0f, -139,0.0f), new Vector3( 351.0f, 218.0f, 0.0f), new Vector3( 452.0f, 218.0f, 0.0f) },//3

		new Vector3[] { new Vector3(-451.0f, -165.0f, 0.0f),new Vector3(-353.0f, -165.0f, 0.0f), new Vector3(   -1.0f, 166,0.0f), new Vector3( 351.0f, -176.0f, 0.0f), new Vector3( 452.0f, -176.0f, 0.0f) },//4

		new Vector3[] { new Vector3(-451.0f, 143.0f,0.0f), new Vector3(-353.0f, 143.0f,0.0f), new Vector3(  -177.0f, 26.4f,0.0f), new Vector3(   -1.0f, 143.0f,0.0f), new Vector3(175.0f, 26.4f,0.0f), new Vector3( 351.0f, 143.0f,0.0f), new Vector3( 452.0f, 143.0f,0.0f) },//5

		new Vector3[] { new Vector3(-451.0f, -90.0f,0.0f), new Vector3(-353.0f, -90.0f,0.0f), new Vector3(  -177.0f, 26.4f,0.0f), new Vector3(   -1.0f, -90.0f,0.0f), new Vector3(175.0f, 26.4f,0.0f), new Vector3( 351.0f, -90.0f,0.0f), new Vector3( 452.0f, -90.0f,0.0f) },//6

		new Vector3[] { new Vector3(-451.0f, 186.0f,0.0f), new Vector3(-177.0f, 186.0f,0.0f), new Vector3(  175.0f, -133.0f,0.0f), new Vector3(452.0f, -133.0f, 0.0f) },//7

		new Vector3[] { new Vector3(-451.0f, -144.0f,0.0f), new Vector3(-177.0f, -144.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3(452.0f, 186.0f, 0.0f) },//8

		new Vector3[] { new Vector3(-451.0f, 157.0f,0.0f), new Vector3(-177.0f, 157.0f,0.0f), new Vector3(     -1.0f, -139.0f,0.0f), new Vector3(  175.0f, 157.0f,0.0f), new Vector3(452.0f, 157.0f, 0.0f) },//9

		new Vector3[] { new Vector3(-451.0f, -90.0f ,0.0f), new Vector3(-177.0f, -90.0f,0.0f), new Vector3(     -1.0f, 166.0f,0.0f), new Vector3(  175.0f, -90.0f,0.0f), new Vector3(452.0f, -90.0f, 0.0f) },//10

		new Vector3[] { new Vector3(-451.0f, 70.0f,0.0f), new Vector3(-353.0f,  70.0f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(   -1.0f,  70.0f,0.0f), new Vector3(175.0f, 186.0f,0.0f), new Vector3( 351.0f,  70.0f,0.0f), new Vector3( 452.0f,  70.0f,0.0f) },//11

		new Vector3[] { new Vector3(-451.0f,-9.0f,0.0f), new Vector3(-353.0f, -9.0f,0.0f), new Vector3(  -177.0f, -139.0f,0.0f), new Vector3(   -1.0f, -9.0f,0.0f), new Vector3(175.0f, -139.0f,0.0f), new Vector3( 351.0f, -9.0f,0.0f), new Vector3( 452.0f, -9.0f,0.0f) },//12

		new Vector3[] { new Vector3(-451.0f, 90.0f,0.0f), new Vector3(-353.0f,  90.0f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3( 351.0f,  90.0f,0.0f), new Vector3( 452.0f, 90.0f, 0.0f) },//13

		new Vector3[] { new Vector3(-451.0f, -20.0f,0.0f), new Vector3(-353.0f, -20.0f,0.0f), new Vector3(  -177.0f, -139.0f,0.0f), new Vector3(  175.0f, -139.0f,0.0f), new Vector3( 351.0f,  -20.0f,0.0f), new Vector3( 452.0f, -20.0f, 0.0f) }//14
	};

	/// <summary>
	/// Close to m_11_VecAryLinePos, but the first x of each row ranges from -451 to -445 and the
	/// last x from 443 to 452, so rows do not share exact end points. Row 1 has four points instead
	/// of two: it starts and ends at y 245 and runs level at y 180 between x -370 and 370. Row 3
	/// ends at y 252 on both sides while its inner points stay at 218, and row 4 runs at y -191
	/// instead of -176.
	/// </summary>
	public static readonly Vector3[][] m_76_VecAryLinePos =
	{
		new Vector3[] { new Vector3(-451.0f, 26.4f, 0.0f), new Vector3(452.0f, 26.4f, 0.0f) },//0

		new Vector3[] { new Vector3(-451.0f, 245.0f, 0.0f), new Vector3(-370.0f, 180.0f, 0.0f), new Vector3(370.0f, 180.0f, 0.0f),new Vector3(452.0f , 245.0f, 0.0f) }, //1

		new Vector3[] { new Vector3(-446.0f, -192.0f, 0.0f), new Vector3(449.0f , -192.0f, 0.0f) }, //2

		new Vector3[] { new Vector3(-445.0f,  252.0f, 0.0f),new Vector3(-353.0f,  218.0f, 0.0f), new Vector3(   -1.0f, -139,0.0f), new Vector3( 351.0f, 218.0f, 0.0f), new Vector3(445.0f,  252.0f ,0.0f) },//3

		new Vector3[] { new Vector3(-451.0f, -191.0f, 0.0f),new Vector3(-353.0f, -191.0f, 0.0f), new Vector3(   -1.0f, 166,0.0f), new Vector3( 351.0f, -191.0f, 0.0f), new Vector3( 452.0f, -191.0f, 0.0f) },//4

		new Vector3[] { new Vector3(-446.0f, 143.0f,0.0f), new Vector3(-353.0f, 143.0f,0.0f), new Vector3(  -177.0f, 26.4f,0.0f), new Vector3(   -1.0f, 143.0f,0.0f), new Vector3(175.0f, 26.4f,0.0f), new Vector3( 351.0f, 143.0f,0.0f), new Vector3( 452.0f, 143.0f,0.0f) },//5

		new Vector3[] { new Vector3(-451.0f, -98.0f,0.0f), new Vector3(-353.0f, -98.0f,0.0f), new Vector3(  -177.0f, 26.4f,0.0f), new Vector3(   -1.0f, -98.0f,0.0f), new Vector3(175.0f, 26.4f,0.0f), new Vector3( 351.0f, -98.0f,0.0f), new Vector3( 452.0f, -98.0f,0.0f) },//6

		new Vector3[] { new Vector3(-448.0f, 186.0f,0.0f), new Vector3(-177.0f, 186.0f,0.0f), new Vector3(  175.0f, -144.0f,0.0f), new Vector3(444.0f, -144.0f, 0.0f) },//7

		new Vector3[] { new Vector3(-451.0f, -144.0f,0.0f), new Vector3(-177.0f, -144.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3(447.0f, 186.0f, 0.0f) },//8

		new Vector3[] { new Vector3(-445.0f, 157.0f,0.0f), new Vector3(-177.0f, 157.0f,0.0f), new Vector3(     -1.0f, -139.0f,0.0f), new Vector3(  175.0f, 157.0f,0.0f), new Vector3(452.0f, 157.0f, 0.0f) },//9

		new Vector3[] { new Vector3(-451.0f, -113.0f, 0.0f), new Vector3(-177.0f, -113.0f, 0.0f), new Vector3(     -1.0f, 166.0f,0.0f), new Vector3(  175.0f, -113.0f,0.0f), new Vector3(452.0f, -113.0f, 0.0f) },//10

		new Vector3[] { new Vector3(-451.0f, 52.6f,0.0f), new Vector3(-353.0f,  52.6f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(   -1.0f,  52.6f,0.0f), new Vector3(175.0f, 186.0f,0.0f), new Vector3( 351.0f,  52.6f,0.0f), new Vector3( 452.0f,  52.6f,0.0f) },//11

		new Vector3[] { new Vector3(-445.0f,-9.0f,0.0f), new Vector3(-353.0f, -9.0f,0.0f), new Vector3(  -177.0f, -139.0f,0.0f), new Vector3(   -1.0f, -9.0f,0.0f), new Vector3(175.0f, -139.0f,0.0f), new Vector3( 351.0f, -9.0f,0.0f), new Vector3( 444.0f, -9.0f,0.0f) },//12

		new Vector3[] { new Vector3(-446.0f,  75.5f,0.0f), new Vector3(-353.0f,  75.5f,0.0f), new Vector3(  -177.0f, 186.0f,0.0f), new Vector3(  175.0f, 186.0f,0.0f), new Vector3( 351.0f,  75.5f,0.0f), new Vector3( 452.0f,  75.5f, 0.0f) },//13

		new Vector3[] { new Vector3(-445.0f, -29.0f,0.0f), new Vector3(-353.0f, -29.0f,0.0f), new Vector3(  -177.0f, -139.0f,0.0f), new Vector3(  175.0f, -139.0f,0.0f), new Vector3( 351.0f,  -29.0f,0.0f), new Vector3( 443.0f, -29.0f, 0.0f)}//14
	};
	#endregion
	#endregion
}
}
