/*
 * Holds fixed board layouts and turns the selected one into SGridData cells. createMap decodes
 * each number of one row through CRichGridData, and callers read the cells through a copied array
 * or through bounds-checked getters.
 */
using UnityEngine;

namespace BonusGame05
{
	public struct SGridData
	{
		public SGridData(bool _bIsExit, bool _bIsMultiply, int _iOdds)
		{
			bIsExit = _bIsExit;
			bIsMultiply = _bIsMultiply;
			iOdds = _iOdds;
		}

		public bool bIsExit;
		public bool bIsMultiply;
		public int iOdds;
	}

	public class CRichMapData
	{
		/// <summary>
		/// Cell 0 decodes to no exit, no multiply and odds 0.
		/// </summary>
		private static int START = 0;

		/// <summary>
		/// Each row is one map, chosen by map index; C# has no octal literals, so leading zeros as
		/// in 002 are plain decimal.
		/// </summary>
		public readonly int[][] m_iAryMapData = new int[][]
		{
			new int[]{START,104,002,003,104,002,003,115,104,003,002,104,002,003,104,014,105,003,105,004,105,003,119,006,105,106,005,106,005,106},	
			new int[]{START,103,002,103,002,104,003,115,104,002,104,003,104,003,104,013,105,003,105,004,105,003,119,005,104,105,004,105,004,105},
			new int[]{START,102,002,002,104,002,104,015,102,003,002,003,103,003,103,119,003,104,002,103,104,004,117,104,005,004,105,105,105,004},
			new int[]{START,103,002,002,104,002,105,015,002,103,002,104,002,003,105,116,004,104,003,104,003,104,119,104,005,004,105,004,105,004},
			new int[]{START,002,103,002,102,003,104,015,104,003,102,004,103,004,105,016,104,004,103,002,004,003,119,104,006,004,004,106,005,004},
			new int[]{START,004,002,003,104,002,103,013,104,013,104,013,104,013,104,013,105,014,105,014,105,014,019,007,119,107,019,107,019,107}
		};

		private SGridData[] m_AryRichGridData;
		private int m_iNowMap;

		public void createMap(int _iMapIndex)
		{
			// An out-of-range index leaves the previous grid, or none, unchanged.
			if (0 <= _iMapIndex && m_iAryMapData.Length > _iMapIndex)
			{
				m_iNowMap = _iMapIndex;
				m_AryRichGridData = new SGridData[m_iAryMapData[m_iNowMap].Length];
				for (int index = 0; index < m_iAryMapData[m_iNowMap].Length; index++)
				{
					m_AryRichGridData[index] = new CRichGridData(m_iAryMapData[m_iNowMap][index]).toSGridData();
				}
			}
		}

		public int getGridLength()
		{
			int iGridLength = 0;
			if (m_AryRichGridData != null)
			{
				iGridLength = m_AryRichGridData.Length;
			}
			return iGridLength;
		}

		public SGridData[] getGridData()
		{
			// Returns a copy; since SGridData is a struct, changes to the result do not reach the
			// map.
			return m_AryRichGridData.Clone() as SGridData[];
		}

		public int getGridDataOdds(int _iDataIndex)
		{
			int iGridOdds = 0;
			// Out-of-range indexes return the default 0 or false instead of throwing; the same
			// check guards the other two getters.
			if (0 <= _iDataIndex && getGridLength() > _iDataIndex)
			{
				iGridOdds = m_AryRichGridData[_iDataIndex].iOdds;
			}
			return iGridOdds;
		}

		public bool getGridDataIsExit(int _iDataIndex)
		{
			bool bIsExit = false;
			if (0 <= _iDataIndex && getGridLength() > _iDataIndex)
			{
				bIsExit = m_AryRichGridData[_iDataIndex].bIsExit;
			}
			return bIsExit;
		}

		public bool getGridDataIsMultiply(int _iDataIndex)
		{
			bool bIsMultiply = false;
			if (0 <= _iDataIndex && getGridLength() > _iDataIndex)
			{
				bIsMultiply = m_AryRichGridData[_iDataIndex].bIsMultiply;
			}
			return bIsMultiply;
		}
	}
}
