/*
 * Plays the win presentation for one result, stepping through m_AllWinData.m_listWinData one entry
 * at a time: it animates the winning units, then any bonus units, and swaps in the next grid of
 * icons and rates. PlayUnit completion callbacks, counted in iCallBackCount, drive each step
 * forward. Two outside hand-offs pause the chain: m_BonusCallBack waits for BonusBack, and
 * m_AddScore waits for OnAddScoreEnd. m_iDataCount is the current step, and icon and rate data are
 * read at m_iDataCount + 1. When every step is done, m_AniCallBack fires.
 */
using static GameService009.GameData;
using System;
using UnityEngine;

namespace GameService009
{
    public class VAniMgr
    {
        private AllWinData m_AllWinData;

        public VAniMgr.AniCallBack m_AniCallBack;

        public VAniMgr.AniCallBack m_BonusCallBack;

        public VAniMgr.AddScoreCallBack m_AddScore;

        private ResultData m_ResulitData;

        private WinData m_NowWinData;

        private PlayUnit[] m_AryPlayUnit;

        private int m_iDataCount;

        /// <summary>
        /// One flag per play unit, rebuilt by setWinUnit on each step; its length of 19 fixes how
        /// many entries of m_AryPlayUnit DoWinAni reaches.
        /// </summary>
        private bool[] m_bUnitWin = new bool[19];

        private SoundMgr m_SoundMgr;

        /// <summary>
        /// Number of win animations DoWinAni started; AniBack waits for this many completions.
        /// </summary>
        private int iCallBack;

        /// <summary>
        /// Completion counter shared by AniBack, BonusAniBack and BonusExplosionBack; each resets
        /// it to 0 when its batch completes, so the next batch counts from zero.
        /// </summary>
        private int iCallBackCount;

        public VAniMgr()
        {
        }

        public void Initial(PlayUnit[] _AryPlayUnit, SoundMgr _SoundMgr)
        {
            this.m_AryPlayUnit = _AryPlayUnit;
            this.m_SoundMgr = _SoundMgr;
        }

        /// <summary>
        /// m_listWinData needs at least one entry because step 0 is read at once. m_BonusCallBack
        /// and m_AddScore are not set here and must be assigned before a bonus or scoring step
        /// runs.
        /// </summary>
        public void PlayAni(AllWinData _AllWinData, VAniMgr.AniCallBack _CallBck)
        {
            this.m_AllWinData = _AllWinData;
            this.m_ResulitData = this.m_AllWinData.m_ResultData;
            this.m_AniCallBack = _CallBck;
            this.DoAni(0);
        }

        public void BonusBack()
        {
            this.DoBonusExplosion();
        }

        /// <summary>
        /// A step takes the win path if it is not a bonus or if it also has line wins; in that
        /// second case AniBack moves on to the bonus afterwards. Only a bonus step with no line
        /// wins goes straight to DoBonusAni.
        /// </summary>
        private void DoAni(int _iDataCount)
        {
            this.m_NowWinData = this.m_AllWinData.m_listWinData[_iDataCount];
            this.m_iDataCount = _iDataCount;
            if (!this.m_NowWinData.m_bBonus)
            {
                this.m_SoundMgr.PlaySound(2, false, 1f);
                this.DoWinAni();
                return;
            }
            if (this.m_NowWinData.m_listSingleWinData.Count > 0)
            {
                this.m_SoundMgr.PlaySound(2, false, 1f);
                this.DoWinAni();
                return;
            }
            this.m_SoundMgr.PlaySound(2, false, 1f);
            this.DoBonusAni();
        }

        /// <summary>
        /// Start times stagger by 0.05 s per winning unit: the first unit animates at 1.25 s and
        /// changes icon at 1.75 s, the second at 1.30 s and 1.80 s. The chain continues only from
        /// AniBack, so a step needs at least one flagged unit to move on.
        /// </summary>
        private void DoWinAni()
        {
            this.setWinUnit();
            this.iCallBack = 0;
            int num = 1;
            for (int i = 0; i < this.m_bUnitWin.Length; i++)
            {
                if (this.m_bUnitWin[i])
                {
                    this.m_AryPlayUnit[i].DoWinAni((float)num * 0.05f + 1.2f, 0.8f, new PlayUnit.EndCallBack(this.AniBack));
                    this.m_AryPlayUnit[i].ChangeIcon((float)num * 0.05f + 1.7f, this.m_ResulitData.m_listAryiIconData[this.m_iDataCount + 1][i], new PlayUnit.EndCallBack(delegate
                    {
                        this.m_SoundMgr.PlaySound(1, false, 1f);
                    }));
                    this.iCallBack++;
                    num++;
                }
            }
            VRateAni.GetInstance.WinRate();
        }

        /// <summary>
        /// All bonus units start together over 2 s, and BonusAniBack waits for every one.
        /// </summary>
        private void DoBonusAni()
        {
            for (int i = 0; i < this.m_NowWinData.m_listAryiBonusUnit.Count; i++)
            {
                this.m_AryPlayUnit[this.m_NowWinData.m_listAryiBonusUnit[i]].DoBonusAni(0f, 2f, new PlayUnit.EndCallBack(this.BonusAniBack));
            }
        }

        /// <summary>
        /// Reached through BonusBack; units stagger by 0.05 s, and each changes to its next-grid
        /// icon 0.5 s after its explosion starts.
        /// </summary>
        private void DoBonusExplosion()
        {
            int num = 1;
            for (int i = 0; i < this.m_NowWinData.m_listAryiBonusUnit.Count; i++)
            {
                int num2 = this.m_NowWinData.m_listAryiBonusUnit[i];
                this.m_AryPlayUnit[num2].DoBonusExplosion((float)num * 0.05f, 0.8f, new PlayUnit.EndCallBack(this.BonusExplosionBack));
                this.m_AryPlayUnit[num2].ChangeIcon((float)num * 0.05f + 0.5f, this.m_ResulitData.m_listAryiIconData[this.m_iDataCount + 1][num2], new PlayUnit.EndCallBack(delegate
                {
                    this.m_SoundMgr.PlaySound(1, false, 1f);
                }));
                num++;
            }
        }

        /// <summary>
        /// Runs once all iCallBack win animations finish. Rates come from the next grid, one per
        /// line head, and are shown only when another step follows. For a bonus step the index is
        /// not advanced here; BonusExplosionBack does that after the explosion.
        /// </summary>
        private void AniBack()
        {
            this.iCallBackCount++;
            if (this.iCallBackCount == this.iCallBack)
            {
                VRateAni.GetInstance.FateRate();
                int[] lineHead = GameRule.Instance.m_LineHead;
                for (int i = 0; i < lineHead.Length; i++)
                {
                    this.m_AryPlayUnit[lineHead[i]].SetRate(this.m_ResulitData.m_listAryiRateData[this.m_iDataCount + 1][i]);
                }
                if (this.m_iDataCount + 1 < this.m_AllWinData.m_listWinData.Count)
                {
                    VRateAni.GetInstance.ShowRate();
                }
                this.iCallBackCount = 0;
                if (this.m_NowWinData.m_bBonus)
                {
                    this.DoBonusAni();
                    return;
                }
                this.m_iDataCount++;
                // The chain halts here until OnAddScoreEnd is called.
                this.m_AddScore(this.m_NowWinData.iWinScore, this.m_iDataCount);
            }
        }

        private void BonusAniBack()
        {
            this.iCallBackCount++;
            if (this.iCallBackCount == this.m_NowWinData.m_listAryiBonusUnit.Count)
            {
                this.iCallBackCount = 0;
                this.m_BonusCallBack();
            }
        }

        private void BonusExplosionBack()
        {
            this.iCallBackCount++;
            if (this.iCallBackCount == this.m_NowWinData.m_listAryiBonusUnit.Count)
            {
                this.iCallBackCount = 0;
                this.m_iDataCount++;
                // A zero score skips m_AddScore and continues directly.
                if (this.m_NowWinData.iWinScore <= 0)
                {
                    this.OnAddScoreEnd();
                    return;
                }
                this.m_AddScore(this.m_NowWinData.iWinScore, this.m_iDataCount);
            }
        }

        /// <summary>
        /// Example with two steps: after step 0, m_iDataCount is 1, below 2, so DoAni(1) runs;
        /// after step 1 it is 2, so m_AniCallBack ends the sequence.
        /// </summary>
        public void OnAddScoreEnd()
        {
            if (this.m_iDataCount >= this.m_AllWinData.m_listWinData.Count)
            {
                this.m_AniCallBack();
                return;
            }
            this.DoAni(this.m_iDataCount);
        }

        /// <summary>
        /// A unit that lies on several winning lines is just set true again, so it animates once.
        /// </summary>
        private void setWinUnit()
        {
            for (int i = 0; i < this.m_bUnitWin.Length; i++)
            {
                this.m_bUnitWin[i] = false;
            }
            for (int i = 0; i < this.m_NowWinData.m_listSingleWinData.Count; i++)
            {
                for (int num = 0; num < this.m_NowWinData.m_listSingleWinData[i].m_listAryiWinUnit.Count; num++)
                {
                    this.m_bUnitWin[this.m_NowWinData.m_listSingleWinData[i].m_listAryiWinUnit[num]] = true;
                }
            }
        }

        public delegate void AddScoreCallBack(int _iScore, int _iRound);

        public delegate void AniCallBack();
    }
}
