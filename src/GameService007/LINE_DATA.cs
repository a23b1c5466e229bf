/*
 * Holds one winning line found by LineCheck: the matched board positions, the icon type, the line
 * index, the payout and whether it is a bonus.
 */
using UnityEngine;

namespace GameService007
{
	public class LineData {
		
		private int[] m_iAryUnitData;
		private int m_iIconType;
		/// <summary>
		/// Stays -1 unless set; LineCheck also sets -1 for bonus results, which carry no line.
		/// </summary>
		private int m_iLine = -1;
		private int m_iScore;
		private bool m_bBonus;

		//  中獎ICON的id
		public int[] iAryUnitData
		{
			set { m_iAryUnitData = value; }
			get { return m_iAryUnitData; }
		}
		 
		//  中獎ICON的類型，如100*4就是ID為1的SLOT中獎ICON
		public int iIconType
		{
			set { m_iIconType = value; }
			get { return m_iIconType; }
		}

		public int iLine
		{
			set { m_iLine = value; }
			get { return m_iLine; }
		}

		public int iScore
		{
			set { m_iScore = value; }
			get { return m_iScore; }
		}
		public bool bBonus
		{
			set { m_bBonus = value; }
			get { return m_bBonus; }
		}
	}
}
