/*
 * Evaluates slot result plates for payline wins, free symbols and bonus symbols, then reports the
 * outcome through a callback. CheckData stores the bet, result and callback, runs CheckResult only
 * when icon data exists, and CheckOver then invokes the callback, passing null when there is no
 * data or no recorded plate. CheckResult builds one SingleWinData per plate, scanning for bonus
 * symbols on the first plate only, and reads each line rule's five positions into CheckIcon, which
 * adds scores to both the plate and the overall total.
 */
namespace GameService023
{
	public class LineCheck
	{	
		public delegate void ActionCallBack(GameData.AllWinData _AllWinData);
		private ActionCallBack m_CallBack;
		private int m_iBetMoney = 0;
		private GameData.AllWinData m_AllWinData = null;		
		private GameData.ResultData m_ResultData = null;
		private GameData.WinData m_NowWinData = null;
		private GameData.SingleWinData m_NowSingleWinData = null;
		private int[][] m_LineRule = null;
		private int[] m_Icondata;
		/// <summary>
		/// Rewritten by CheckIcon for every line: 1 for icon types 0, 1 and 2, otherwise 2.
		/// </summary>
		private int  WIN_COUNT = 2;
		static int WILD_TYPE = 0;
		static int FREE_TYPE = 8;
		static int BONUS_TYPE = 7;
		static int MAX_UNIT = 20;
		static int FREE_COUNT = 4;
		private int m_iPlateCount = 0;
		public LineCheck() {}
		
		public void Initial()
		{
		    m_LineRule = GameRule.Instance.m_LineRule;
		}
		
		public void CheckData(int _iBetMoney,GameData.ResultData _ResultData,ActionCallBack _CallBack)
		{
			m_iBetMoney = _iBetMoney;
			m_CallBack = _CallBack;
			m_ResultData = _ResultData;	
			Reset();
			if(IsDataExist())
			{
				CheckResult();
			}
			CheckOver();
		}
		
		public void CheckResult()
		{
			m_AllWinData = new GameData.AllWinData();
			m_AllWinData.m_ResultData = m_ResultData;
			m_NowWinData = m_AllWinData.m_WinData;
			for(int i=0;i<m_ResultData.m_iListAryIconData.Count;++i)
			{
				m_iPlateCount = i;
				m_NowSingleWinData = new GameData.SingleWinData();
				if(i==0)	CheckBonus();
				CheckFree();
				for(int j=0;j<m_LineRule.Length;++j)
				{
					CheckLine(j);
				}	
				// With several plates, every plate is recorded even without a win; a single plate
				// is kept only if it won a line or triggered the bonus.
				if(m_ResultData.m_iListAryIconData.Count>1)
				{
					m_NowWinData.m_listSingleWinData.Add(m_NowSingleWinData);
				}
				else if(m_NowSingleWinData.m_listAryiWinUnit.Count>0 || m_NowSingleWinData.m_bBonus)
				{
					m_NowWinData.m_listSingleWinData.Add(m_NowSingleWinData);
				}
			}
		}
		
		
		private void CheckLine(int _iLine,bool _bFinal = false)
		{
			if(_iLine>=m_LineRule.Length) return;
			m_Icondata = new int[5];
			for(int i=0;i<5;++i)
			{
				m_Icondata[i] = m_ResultData.m_iListAryIconData[m_iPlateCount][m_LineRule[_iLine][i]];
			}
			CheckIcon(_iLine,m_Icondata);
		}
	
		private void CheckBonus()
		{
			// Scans the first MAX_UNIT positions, so each plate needs at least 20 entries; four or
			// more bonus symbols set m_bBonus.
			for(int i=0;i<MAX_UNIT;++i)
			{
				if(m_ResultData.m_iListAryIconData[0][i] != BONUS_TYPE) continue;
				m_NowSingleWinData.m_listAryiBonusUnit.Add(i);
			}		
			if(m_NowSingleWinData.m_listAryiBonusUnit.Count >= FREE_COUNT)
			{
			    m_NowSingleWinData.m_bBonus = true;
			}
		}
		
		private void CheckFree()
		{
			for(int i=0;i<MAX_UNIT;++i)
			{
				if(m_ResultData.m_iListAryIconData[m_iPlateCount][i] != FREE_TYPE) continue;
				m_NowSingleWinData.m_listAryiFreeUnit.Add(i);
			}		
		}
			
		private void CheckIcon(int _iLine,int[] _iAryIcon)
		{
			int iIconType = _iAryIcon[0];
			// Counts matches after the first reel, so a win covers iCount + 1 symbols; for 3,3,0,5
			// the run stops at 5 with iCount 2.
			int iCount = 0;
			for(int i=1;i<5;++i)
			{
				// A leading free symbol, a leading bonus, or a free or bonus symbol anywhere in
				// the run ends the match.
				if(iIconType == FREE_TYPE) break;
				if(iIconType != BONUS_TYPE && _iAryIcon[i] != FREE_TYPE && _iAryIcon[i] != BONUS_TYPE)
				{
					if(_iAryIcon[i] == iIconType || _iAryIcon[i] == WILD_TYPE)
					{
						iCount++;
					}
					else if(iIconType == WILD_TYPE)
					{
						iCount++; iIconType = _iAryIcon[i];
					}
					else
					{
						break;
					}
				}
				else break;
			}
			if(iIconType == 0 || iIconType == 1 || iIconType == 2)
			{
				WIN_COUNT =	1;
			}
			else
			{
				WIN_COUNT =	2;
			}
			if(iCount >= WIN_COUNT)
			{
				m_AllWinData.AllWinScore += getScore(iIconType,iCount);
				m_NowSingleWinData.WinScore += getScore(iIconType,iCount);
				// Uses <= so the first reel's position is included.
				for(int i=0;i<=iCount;++i)
				{
					m_NowSingleWinData.m_listAryiWinUnit.Add(m_LineRule[_iLine][i]);
				}
				m_NowSingleWinData.m_list_iLine.Add(_iLine);
			}
		}
		
		private void Reset()
		{
			m_iPlateCount = 0;
		}
		
		private int getScore(int _iIconType,int _iCount)
		{
			float fRate = 0;
			// Row iCount - 1 of the win table holds the rate for iCount + 1 matching symbols; the
			// rate times the bet is truncated to int.
			fRate = GameRule.Instance.m_fAryWinRule[_iCount-1][_iIconType] * m_iBetMoney;
			return (int)(fRate);
		}
		
		private void CheckOver()
		{
			if(!IsDataExist() || m_AllWinData.m_WinData.m_listSingleWinData.Count <= 0)
			{
				m_AllWinData=null;
			}
				
			m_CallBack(m_AllWinData);
		}
		
		private bool IsDataExist()
		{	
			return (m_ResultData!=null && m_ResultData.m_iListAryIconData!=null &&
						m_ResultData.m_iListAryIconData.Count>0 && m_ResultData.m_iListAryIconData[0].Length>0);
		}
	
	}

}
