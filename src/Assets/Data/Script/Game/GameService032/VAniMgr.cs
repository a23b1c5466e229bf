/*
 * Plays the win presentation for one spin result. PlayAni marks the winning cells in a 15-entry
 * flag array. It then starts each winning PlayUnit's animation, shows the winning lines and counts
 * how many unit callbacks to wait for. When the last one reports back, m_AddScore receives the win
 * score. The caller must then call OnAddScoreEnd, which raises m_BonusCallBack for a bonus or
 * m_AniCallBack otherwise. For a bonus, BonusBack later finishes with m_AniCallBack.
 */
using UnityEngine;

namespace GameService032
{
	public class VAniMgr
	{
		public delegate void AniCallBack();
		public delegate void AddScoreCallBack(int _iScore);
		public VAniMgr.AniCallBack m_AniCallBack;
		public VAniMgr.AniCallBack m_BonusCallBack;
		public VAniMgr.AniCallBack m_ChooseRateCallBack;
		public VAniMgr.AddScoreCallBack m_AddScore;
		private GameData.AllWinData m_AllWinData;
		private GameData.WinData m_NowWinData;
		private PlayUnit[] m_AryPlayUnit;
		private LineAni m_LineAni;
		/// <summary>
		/// Indexed like the play unit array, so winning cell indices must be 0 to 14.
		/// </summary>
		private bool[] m_bUnitWin = new bool[15];
		private SoundMgr m_SoundMgr;
		private float m_fPlayAniTime = 1.5f;
		private int m_iCallBack;
		private int m_iCallBackCount;
		public void Initial(PlayUnit[] _AryPlayUnit, LineAni _LineAni)
		{
			this.m_AryPlayUnit = _AryPlayUnit;
			this.m_LineAni = _LineAni;
		}
		public void SetSoundMgr(SoundMgr _SoundMgr)
		{
			this.m_SoundMgr = _SoundMgr;
		}
		public void PlayAni(GameData.AllWinData _AllWinData, VAniMgr.AniCallBack _CallBck)
		{
			this.m_AllWinData = _AllWinData;
			this.m_NowWinData = this.m_AllWinData.m_WinData;
			this.m_AniCallBack = _CallBck;
			this.setWinUnit();
			this.DoWinAni();
		}
		public void BonusBack()
		{
			this.m_AniCallBack();
		}
		private void DoWinAni()
		{
			// m_iCallBack becomes the number of winning cells. A cell listed in several wins is
			// counted once.
			this.m_iCallBack = 0;
			this.m_SoundMgr.PlaySound(4, 1f);
			for (int i = 0; i < this.m_bUnitWin.Length; i++)
			{
				if (this.m_bUnitWin[i])
				{
					this.m_AryPlayUnit[i].DoWinAni(this.m_fPlayAniTime, new PlayUnit.EndCallBack(this.AniBack));
					this.m_iCallBack++;
				}
			}
			for (int j = 0; j < this.m_NowWinData.m_list_iLine.Count; j++)
			{
				this.m_LineAni.showLine(this.m_NowWinData.m_list_iLine[j]);
			}
		}
		/// <summary>
		/// With, for example, three winning cells, the score is added on the third callback and the
		/// counter returns to 0. If no cell was flagged, this is never called, so m_AddScore is not
		/// raised.
		/// </summary>
		private void AniBack()
		{
			this.m_iCallBackCount++;
			if (this.m_iCallBackCount == this.m_iCallBack)
			{
				this.m_iCallBackCount = 0;
				this.m_AddScore(this.m_NowWinData.iWinScore);
			}
		}
		public void OnAddScoreEnd()
		{
			if (this.m_NowWinData.m_bBonus)
			{
				this.m_BonusCallBack();
			}
			else
			{
				this.m_AniCallBack();
			}
		}
		/// <summary>
		/// Clears every flag, then sets one for each unit index listed in any single win.
		/// </summary>
		private void setWinUnit()
		{
			for (int i = 0; i < this.m_bUnitWin.Length; i++)
			{
				this.m_bUnitWin[i] = false;
			}
			for (int j = 0; j < this.m_NowWinData.m_listSingleWinData.Count; j++)
			{
				for (int k = 0; k < this.m_NowWinData.m_listSingleWinData[j].m_listAryiWinUnit.Count; k++)
				{
					this.m_bUnitWin[this.m_NowWinData.m_listSingleWinData[j].m_listAryiWinUnit[k]] = true;
				}
			}
		}
	}
}
