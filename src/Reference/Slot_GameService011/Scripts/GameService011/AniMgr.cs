/*
 * Sequences the win presentation for a 5-column, 3-row grid of PlayUnits: line animations, then
 * explosions, then refilling each column by dropping units, ending in one callback. Each stage
 * starts per-unit animations and counts them in m_iAniCount. The matching RunOver callback moves
 * on only when m_iAniBackCount catches up, and CallReset zeroes both counts at each stage start.
 * The chain is PlayWinAni (or BonusOverCheck after a bonus), then PlayAni, PlayAniRunOver,
 * PlayExpAni, ExplosionRunOver, MoveUnitUp, UnitFallDown, FallDownOver and finally m_AniCallBack.
 * setPlayUnit and setBarUnit must supply the unit arrays first.
 */
using Public;
using System.Collections.Generic;
using UnityEngine;
using GameService011;

namespace GameService011
{
    public class AniMgr
    {
        public delegate void AniEndCallBack();
        CBarUnit[] m_AryBarUnit;
        PlayUnit[] m_AryPlayUnit;

        List<LineData> m_AryLineData = new List<LineData>();

        int m_iExtraCount;
        int m_iAniCount;//재생횟수
        int m_iAniBackCount;//재생횟수

        /// <summary>
        /// Per-column refill icons, rebuilt by AddReData with one entry per exploded unit in that
        /// column.
        /// </summary>
        int[][] m_iAryReData = new int[5][]; // 리필 된 배열 (열,행)

        // 애니메이션 재생 정도
        float m_fPlayAniTime = 1.2f;
        // 이펙트 재생 정도
        float m_fPlayExpAniTime = 0.3f;

        bool m_bBonus;

        // 5 X 15
        static int BAR_COUNT = 5;
        static int BAR_UNIT = 15;
        static int ICON_TYPE;

        /// <summary>
        /// Refill icons consumed in order through m_iExtraCount, which keeps counting across
        /// cascades until AniReset.
        /// </summary>
        int[] m_iAryExtraData;
        private event AniEndCallBack m_AniCallBack;

        public void setPlayUnit(PlayUnit[] _AryPlayUnit)
        {
            m_AryPlayUnit = _AryPlayUnit;
        }

        public void setBarUnit(CBarUnit[] _AryBarUnit)
        {
            if (m_AryBarUnit == null)
                m_AryBarUnit = _AryBarUnit;
        }
        #region ==================== Win Animation =========================================

        public void PlayWinAni(List<LineData> _AryLineData, bool _bBonus, int[] _iAryExtraData, AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;
            m_iAryExtraData = _iAryExtraData;
            m_AryLineData = _AryLineData;
            m_bBonus = _bBonus;

            if (m_bBonus)
                PlayBonus();
            else
                PlayAni();

        }

        /// <summary>
        /// Called after a bonus: if win lines remain they animate; otherwise the cells the bonus
        /// flagged explode directly.
        /// </summary>
        public void BonusOverCheck(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;

            if (m_AryLineData.Count > 0)
                PlayAni();
            else
                PlayExpAni();
        }

        public void AniReset()
        {
            m_iExtraCount = 0;
        }

        void PlayBonus()
        {
            CallReset();
            int iIndex = 0;
            SoundMgr.GetInstance.PlaySound(8);

            // Only the first line takes part in a bonus.
            for (int i = 0; i < m_AryLineData[0].iAryUnitData.Length; i++)
            {
                iIndex = m_AryLineData[0].iAryUnitData[i];
                if (m_AryPlayUnit[iIndex].m_bDoAni)
                    continue;
                m_iAniCount++;
                m_AryPlayUnit[iIndex].PlayBonus(m_fPlayAniTime, BonusAniRunOver);
            }
        }

        //애니메이션 재생
        void PlayAni()
        {
            CallReset();
            int iIndex = 0;

            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                for (int j = 0; j < m_AryLineData[i].iAryUnitData.Length; j++)
                {
                    iIndex = m_AryLineData[i].iAryUnitData[j];
                    // Units flagged m_bDoAni are skipped without being counted, so m_iAniCount
                    // equals the number of callbacks this stage asked for.
                    if (m_AryPlayUnit[iIndex].m_bDoAni)
                        continue;
                    m_iAniCount++;
                    m_AryPlayUnit[iIndex].DoWinAni(m_fPlayAniTime, PlayAniRunOver);
                }
            }
        }

        void PlayExpAni()
        {
            CallReset();
            SoundMgr.GetInstance.PlaySound(0);
            // Every exploding unit is prepared with setExpAni before any explosion starts; the
            // second pass starts the explosions and counts them.
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    m_AryPlayUnit[i].setExpAni();
                }
            }

            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    m_AryPlayUnit[i].PlayExpAni(m_fPlayExpAniTime, ExplosionRunOver);
                    m_iAniCount++;
                }
            }
        }
        // 배열을 위로 올림
        void MoveUnitUp()
        {
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    m_AryPlayUnit[i].setPosUp();
                }
            }

            UnitFallDown();
        }

        // 유닛 떨어지기
        void UnitFallDown()
        {
            CallReset();
            AddReData();

            for (int i = 0; i < m_AryBarUnit.Length; i++)
            {
                // Each bar reports back through FallDownOver when its column settles, so
                // completion is measured against BAR_COUNT rather than m_iAniCount.
                m_AryBarUnit[i].setDown(i, m_iAryReData[i], FallDownOver);
            }
        }

        #region -------- 인스턴스 생성 콜백 함수 -------
        void CallReset()
        {
            m_iAniCount = 0;
            m_iAniBackCount = 0;
        }


        void AddReData()
        {
            for (int i = 0; i < BAR_COUNT; i++)
            {
                m_iAryReData[i] = new int[m_AryBarUnit[i].getExplosion()];
            }
            // 일단 아래에다가 넣고 이전 있던 칸 
            for (int i = BAR_UNIT / 5; i > 0; i--)
            {
                // Fills row by row from the highest slot down, across the columns, taking the next
                // extra value each time. With exploded counts 2, 0, 1, 3, 0 the fill order is
                // col3[2], col0[1], col3[1], col0[0], col2[0], col3[0], using extra[0] to
                // extra[5].
                for (int j = 0; j < BAR_COUNT; j++)
                {
                    if (m_iAryReData[j].Length >= i)
                    {
                        // Offline play draws random icons 0 to 7, but m_iExtraCount still
                        // advances.
                        if (GameNetworkMgr._bOffline)
                            m_iAryReData[j][i - 1] = Random.Range(0, 8);
                        else
                            m_iAryReData[j][i - 1] = m_iAryExtraData[m_iExtraCount];

                        m_iExtraCount++;
                    }
                }
            }
        }
        #endregion
        #region -------- 이벤트 후 콜백 리턴 함수 --------
        void BonusAniRunOver()
        {
            m_iAniBackCount++;
            if (m_iAniBackCount == m_iAniCount)
            {
                // Once every bonus animation is back, the first line's units are flagged to
                // explode with icon -1 and the line is removed. BonusOverCheck then sees only the
                // remaining lines.
                m_bBonus = false;
                int iIndex = 0;
                for (int i = 0; i < m_AryLineData[0].iAryUnitData.Length; i++)
                {
                    iIndex = m_AryLineData[0].iAryUnitData[i];
                    m_AryPlayUnit[iIndex].bExplosion = true;
                    m_AryPlayUnit[iIndex].iIconIndex = -1;
                }
                m_AryLineData.RemoveAt(0);
                if (m_AniCallBack != null)
                    m_AniCallBack();
            }
        }


        void PlayAniRunOver()
        {
            m_iAniBackCount++;
            if (m_iAniBackCount == m_iAniCount)
            {
                int iIndex = 0;
                for (int i = 0; i < m_AryLineData.Count; i++)
                {
                    for (int j = 0; j < BAR_COUNT; j++)
                    {
                        // Exploding cells come from GameData.m_LineRule for the line number, one
                        // per column, not from iAryUnitData.
                        iIndex = GameData.m_LineRule[m_AryLineData[i].iLine][j];
                        m_AryPlayUnit[iIndex].bExplosion = true;
                    }

                }
                PlayExpAni();
            }
        }

        void ExplosionRunOver()
        {
            m_iAniBackCount++;
            if (m_iAniBackCount == m_iAniCount)
            {
                MoveUnitUp();
            }
        }

        void FallDownOver()
        {
            m_iAniBackCount++;
            // All five columns must settle before the caller's callback runs.
            if (m_iAniBackCount == BAR_COUNT)
            {
                if (m_AniCallBack != null)
                    m_AniCallBack();
            }
        }
        #endregion
        #endregion

    }

}
