/*
 * Decodes one map cell number by its decimal digits: a hundreds digit of 1 sets bIsExit, a tens
 * digit of 1 sets bIsMultiply, and the units digit is iOdds. For example, 115 gives exit, multiply
 * and odds 5, while 014 (decimal 14) gives multiply and odds 4.
 */
using UnityEngine;

namespace BonusGame05
{
	public class CRichGridData
	{
		private static int EXIT_GAME = 100;
		private static int MULTIPLY  = 10;

		private bool m_bIsExit;
		private bool m_bIsMultiply;
		private int m_iOdds;

		public bool bIsExit { get { return m_bIsExit;} }
		public bool bIsMultiply { get { return m_bIsMultiply;} }
		public int iOdds { get { return m_iOdds;} }

		public CRichGridData(int _iGridData)
		{
			m_bIsExit = (getNumSingleDigitNum(_iGridData, EXIT_GAME) == 1);
			m_bIsMultiply = (getNumSingleDigitNum(_iGridData, MULTIPLY) == 1);
			m_iOdds = (_iGridData % 10);
		}

		private int getNumSingleDigitNum(int _iNumber, int _iDigit)
		{
			return (_iNumber / _iDigit) % 10;
		}

		public SGridData toSGridData()
		{
			return (new SGridData(m_bIsExit, m_bIsMultiply, m_iOdds));
		}
	}
}
