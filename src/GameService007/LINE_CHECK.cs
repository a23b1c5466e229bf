/*
 * Scores a finished board. CheckData scales the bet and reads the icons at each line's positions
 * from GameRule.m_LineRule. CheckIcon tests each line, and setData records the winners. The
 * results and two flags then go to the callback synchronously, and the list passed is the same
 * instance the next CheckData clears.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameService007
{
    public class LineCheck  {
	 

		private int m_iBetMoney;
		private int[] m_iAryIconData;
		private int[] m_LineIconData;

		private bool m_bBonus = false;
		private bool m_bFreeBonus = false;

		List<LineData> m_AryLineData = new List<LineData>(); 
		int[][]	m_LineRule = GameRule.m_LineRule;

		public delegate void CheckEndCallBack(List<LineData> _AryLineData, bool _bBonus,bool _bFreeBonus);

		private static int WILD_TYPE;
		private static int BONUS_TYPE;
		private static int MAX_UNIT;
		private static int WIN_COUNT;

		private event CheckEndCallBack m_CheckCallBack;

		public void CheckData(int[] _iAryIconData, int _iBetMoney, CheckEndCallBack _CallBack)
		{
			m_CheckCallBack = _CallBack;
			m_bBonus = false;
			m_bFreeBonus = false;

			m_iAryIconData = _iAryIconData;
			// Pays on a tenth of the bet, truncated: a bet of 250 gives 25.
			m_iBetMoney = (int)(_iBetMoney * 0.1f);

			
			//  Line數量
			m_AryLineData.Clear();
			for (int i = 0; i < m_LineRule.Length; i++)
			{  
				//  下一條Line
				CheckNextLine(i);
			}

			if (m_CheckCallBack != null )
			{
				m_CheckCallBack(m_AryLineData, m_bBonus, m_bFreeBonus);
			}
		}

		private void CheckNextLine(int _iLine)
		{
			
			//  Line要檢查的索引數量
			if (_iLine < m_LineRule.Length)
			{
				int iLineCount = m_LineRule[_iLine].Length;
				m_LineIconData = new int[iLineCount];

				for (int i = 0; i < iLineCount; i++)
				{
					//  要檢查的Line取得索引
					m_LineIconData[i] = m_iAryIconData[ m_LineRule[_iLine][i] ];
				}

				//  抓到Line再去檢查Icon
				CheckIcon(_iLine);
			}

		}

		private void CheckIcon(int _iLine)
		{ 
			int iIconType = m_LineIconData[0];		//  今天取得的Type
			// Counts only matches after position 0, so it reaches 3 only when positions 1 to 3 all
			// match. For example, icons 0, 2, 2, 0 take type 2 at position 1 and count 3, a full
			// four-icon win.
			int iUnitCount = 0;						//  相同Icon數量
			List<int> listData = new List<int>();   //  Type的索引
 
			listData.Add( m_LineRule[_iLine][0] );
			// Only positions 0 to 3 are checked. Icon 0 joins any run except a type 5 run, and a
			// run that starts with 0 takes the first following non-5 icon as its type.
			for (int i = 1; i < 4; i++)
			{
				if (m_LineIconData[i] == 0)
				{
					if (iIconType != 5)
					{
						iUnitCount++;
						listData.Add( m_LineRule[_iLine][i] );
						continue;
					}
				}

				//  檢查Unit是否類型與m_iIconType一致
				if (m_LineIconData[i] == iIconType)
				{
					iUnitCount++;
					listData.Add( m_LineRule[_iLine][i] );
				}
				else  //  Wile數量要計算
				{
					if (iIconType == 0)
					{ 
						if (m_LineIconData[i] != 5)  //  不是BONUS
						{
							iIconType = m_LineIconData[i]; 
							iUnitCount++;
							listData.Add( m_LineRule[_iLine][i] );
						} 
					} 
					else
					{
						break;
					}
				}

			}

			//  大於設定數量，加入
			if (iUnitCount >= 3)
			{
				//  有設定此Type
				setData(listData, _iLine, iIconType, iUnitCount); 
			}
		}

		private void setData(List<int> listData, int _iLine, int _iIconType, int _iCount)
		{

			int[] iAryUnitData = new int[ listData.Count ];

			for (int i = 0; i < listData.Count; i ++)
			{
				iAryUnitData[i] = listData[i];
			}

			LineData ld = new LineData();
			ld.iAryUnitData = iAryUnitData;
			ld.iLine = _iLine;
			ld.iIconType = _iIconType;

			//  除了Wild和Bonus其他的分數都跟著別人跑的
			if (_iIconType != 5 && _iIconType != -1)
			{
				ld.iScore = getScore(_iIconType);
			}


			// A type 5 run needs all four icons to be 5; it is put first with line -1. A type 0
			// run is only possible when all four icons are 0, and it sets the free-bonus flag.
			if (_iIconType == 5)
			{
				ld.bBonus = true;
				m_bBonus = true;
				ld.iLine = -1;
				m_AryLineData.Insert(0, ld);
			}
			else
			{
				if (_iIconType == 0)
				{
					m_bFreeBonus = true;
				}

				m_AryLineData.Add( ld );
			}
		}
		 
		private int getScore(int _iIconType)
		{
			float fTotalScore = 0f; 
			// Multiplies the table value for the type by the scaled bet and truncates toward zero.
			fTotalScore = GameRule.g_fAryWinRule[ _iIconType ] * m_iBetMoney;
			return (int)fTotalScore;
		}

	} 
}
