/*
 * Scores a reel result of fifteen symbol ids against the paylines in GameData.m_LineRule. It
 * reports the winning lines and a bonus flag through a callback. CheckData clears the old list and
 * adds one bonus entry if three or more bonus symbols appear anywhere. It then tests each payline
 * from its first cell and invokes the callback before returning.
 */
using System.Collections.Generic;
using UnityEngine;
using Public;

namespace GameService011
{
	public class LineCheck {

		public delegate void CheckEndCallBack( List< LineData > _AryLineData,bool _bBonus );

		private	int		m_iBonusCount = 0;
		private	int		m_iBetMoney;

		List< LineData > m_AryLineData = new List< LineData >();

		private	int[]	m_iAryIconData;
		private	int[]	m_LineIconData;

		// Bonus Rule
		private	bool	m_bBonus = false;
		// Bonus
		private	static	int	BONUS_TYPE = 7;
		// Wild
		private	static	int	WILD_TYPE = 6;

		private static int MAX_UNIT = 15;
		private static int WIN_COUNT = 3;
		private static int BONUS_COUNT = 3;

		private int[][] m_LineRule = GameData.m_LineRule;

		private	event CheckEndCallBack	m_CheckCallBack = null;
        
		public void CheckData( int[] _iAryIconData, int _iBetMoney, CheckEndCallBack _EndCallBack )
		{
			// Only the first callback is stored; later calls keep reporting to it.
			if( m_CheckCallBack == null )
			{
				m_CheckCallBack = _EndCallBack;
			}
			m_bBonus = false;
			m_iBetMoney = _iBetMoney;
			m_iAryIconData = _iAryIconData;
			m_AryLineData.Clear();
			CheckBonus();
			for( int i = 0; i < m_LineRule.Length; i++ )
			{
				CheckNextLine( i );
			}
			if( m_CheckCallBack != null )
			{
				m_CheckCallBack( m_AryLineData, m_bBonus );
			}
		}

		// 確認是否有Bonus
		private	void	CheckBonus()
		{
			List< int >	aryBonus = new List< int >();
			m_iBonusCount = 0;
			for( int i = 0; i < m_iAryIconData.Length; i++ )
			{
				// Symbol 7 counts wherever it lands. With bonus symbols at cells 2, 8 and 14, the
				// count reaches 3 and one entry listing those cells is added.
				if( m_iAryIconData[ i ] == 7 )
				{
					m_iBonusCount++;
					aryBonus.Add( i );
				}
			}

			if( m_iBonusCount >= 3 )
			{
				m_bBonus = true;

				int[] iAryBonus = new int[ aryBonus.Count ];
				for( int i = 0; i < aryBonus.Count;i++ )
				{
					iAryBonus[ i ] = aryBonus[ i ];
				}
				setBonusData( iAryBonus );
			}
		}

		// 確認連線
		private	void	CheckNextLine( int _iLine )
		{
			if( _iLine < m_LineRule.Length )
			{
				int iUnit = m_LineRule[ _iLine ].Length;
				m_LineIconData = new int[ iUnit ];
				for( int i = 0; i < iUnit; i++ )
				{
					m_LineIconData[ i ] = m_iAryIconData[ m_LineRule[_iLine][ i ] ];
				}
				CheckIcon( _iLine );
			}
		}

		// 確認該線中可連動的對象
		private	void	CheckIcon( int _iLine )
		{
			int iIconType = m_LineIconData[ 0 ];
			int iCount = 0;
			List< int > aryData = new List< int >();
			aryData.Add( m_LineRule[ _iLine ][ 0 ] );
			// A line that starts on a bonus symbol never pays. A later cell matches if it is a
			// wild or equals the line's symbol. If the line starts with a wild, the first
			// non-bonus symbol becomes the line's symbol. The first miss ends the run, and cells 1
			// to 4 are read, so each rule needs five cells.
			if( iIconType != 7 )
			{
				for( int i = 1; i < 5; i++ )
				{
					if( m_LineIconData[ i ] == 6 )
					{
						iCount++;
						aryData.Add( m_LineRule[ _iLine ][ i ] );
					}
					else if( m_LineIconData[ i ] == iIconType )
					{
						iCount++;
						aryData.Add( m_LineRule[ _iLine ][ i ] );
					}
					else if( iIconType == 6 && m_LineIconData[ i ] != 7 )
					{
						//若把wild當成前行則把wild轉換成該symbol
						iIconType = m_LineIconData[ i ];
						iCount++;
						aryData.Add( m_LineRule[ _iLine ][ i ] );
					}
					else
					{
						break;
					}
				}
			}
			// iCount counts matches after the first cell, so 2 means three in a row, and an
			// all-wild run pays nothing. For example, wild, 3, 3, 5 gives symbol 3 with a count of
			// 2.
			if( iCount >= 2 && iIconType != 6 && iIconType != -1 )
			{
				setData( aryData, _iLine, iIconType, iCount );
			}
		}

		private	void	setData( List< int > listData, int _iLine,int _iIconType,int _iCount )
		{
			int[] aryData = new int[ listData.Count ];
			for( int i = 0; i < listData.Count; i++ )
			{
				aryData[ i ] = listData[ i ];
			}
			//element
			LineData Data = new LineData();
			Data.iAryUnitData = aryData;
			Data.iLine = _iLine;
			Data.iScore = getScore( _iIconType, _iCount );
			m_AryLineData.Add( Data );
		}

		private	void	setBonusData( int[] _iAryUnitData )
		{
			//element
			LineData Data = new LineData();
			Data.iAryUnitData = _iAryUnitData;
			Data.bBonus = true;
			m_AryLineData.Add( Data );
		}

		private	int		getScore( int _iIconType,int _iCount )
		{
			float iScore = 0;
			// Row iCount-2 picks three, four or five of a kind, and the column picks the symbol.
			// The factor is multiplied by the bet and truncated to an int.
			iScore = GameData.m_fAryWinRule[_iCount-2][_iIconType]*m_iBetMoney;
			return (int)iScore;
		}
	}

	public class LineData
	{
		private int[]	m_iAryUnitData;
		private int		m_iScore;
		private	bool	m_bBonus;
		/// <summary>
		/// Defaults to -1, which marks bonus entries, since they never set it.
		/// </summary>
		private	int		m_iLine = -1;

		public int[]	iAryUnitData
		{
			get { return m_iAryUnitData; }
			set { m_iAryUnitData = value; }
		}

		public int	iLine
		{
			get { return m_iLine; }
			set { m_iLine = value; }
		}

		public int	iScore
		{
			get { return m_iScore; }
			set { m_iScore = value; }
		}

		public	bool bBonus
		{
			get { return m_bBonus; }
			set { m_bBonus = value; }
		}
	}
}
