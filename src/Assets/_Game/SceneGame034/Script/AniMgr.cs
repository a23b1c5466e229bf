/*
 * Starts animations on the PlayUnit overlays for the lines a spin won, and reports back once all
 * of them finish. Each started animation raises m_iAniCount and each completion callback raises
 * m_iAniBackCount; when the two match, the stored m_AniCallBack fires. setPlayUnit must run before
 * any play call. The callback is set separately, so it must be in place before a batch starts. The
 * line list is held by reference, so when the bonus path removes its first entry, the caller's
 * list changes too.
 */
using UnityEngine;

using System.Collections.Generic;
namespace GameService006
{
    public class AniMgr
    {
        CBarUnit[] m_AryBarUnit;
        PlayUnit[] m_AryPLayUnit;
        List<LineData> m_AryLineData = new List<LineData>();

        /// <summary>
        /// Counts the animations started in the current batch; CallReset zeroes it and its partner
        /// before each batch.
        /// </summary>
        int m_iAniCount;

        int m_iAniBackCount;

        float m_fPlayAniTime = 2f;

        bool m_bBonus;

        static int BAR_COUNT = GameRule.BAR_COUNT;
        static int BAR_UNIT = GameRule.BAR_UNIT;
        static int ICON_TYPE = GameRule.ICON_TYPE;

        public delegate void AniEndCallBack();

        AniEndCallBack m_AniCallBack;

        public AniMgr() { }

        public void setPlayUnit(PlayUnit[] _AryPlayUnit)
        {
            m_AryPLayUnit = _AryPlayUnit;
        }

        /// <summary>
        /// Only the first non-null array is kept; later calls leave the stored one unchanged.
        /// </summary>
        public void setBarUnit(CBarUnit[] _AryBarUnit)
        {
            if (m_AryBarUnit == null)
            {
                m_AryBarUnit = _AryBarUnit;
            }
        }

        /// <summary>
        /// The bonus flag chooses between a bonus-and-dim pass over the first line and a plain pass
        /// over all lines.
        /// </summary>
        public void PlayWinAni(List<LineData> _AryLineData, bool _bBonus)
        {
            m_AryLineData = _AryLineData;
            m_bBonus = _bBonus;

            if (m_bBonus)
            {
                Debug.Log("AAA");
                PlayBonus();
            }
            else
            {
                PlayAni();
            }
        }

        public void PlayScatterAni(List<LineData> _AryLineData)
        {
            m_AryLineData = _AryLineData;
            PLayScatterAni();
        }

        /// <summary>
        /// Replays every line with a new callback; BonusOverCheck below does the same.
        /// </summary>
        public void ScatterOverCheck(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;
            PlayAni();
        }

        public void BonusOverCheck(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;
            PlayAni();
        }


        public void setCallBack(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;
        }

        public void AniReset()
        {
        }

        /// <summary>
        /// Example: if the first line holds units 0, 6 and 12, those three play bonus animations
        /// and m_iAniCount becomes 3. The other twelve units play the black animation with a null
        /// callback and are not counted. Needs at least one entry in the line list.
        /// </summary>
        void PlayBonus()
        {
            CallReset();

            int iIndex = 0;

            List<int> _iAryTarget = new List<int>();

            for (int i = 0; i < m_AryLineData[0].iAryUnitData.Length; i++)
            {
                iIndex = m_AryLineData[0].iAryUnitData[i];
                _iAryTarget.Add(iIndex);
                m_AryPLayUnit[iIndex].PlayBonus(m_fPlayAniTime, BonusAniRunOver);
                m_iAniCount++;
            }

            for (int j = 0; j < m_AryPLayUnit.Length; j++)
            {
                bool _b = false;
                for (int k = 0; k < _iAryTarget.Count; k++)
                {
                    if (j == _iAryTarget[k])
                    {
                        _b = true;
                    }
                }

                if (!_b)
                {
                    m_AryPLayUnit[j].PlayBlack(m_fPlayAniTime, null);
                }
            }
        }

        void PLayScatterAni()
        {
            CallReset();

            int iIndex = 0;

            for (int i = 0; i < m_AryLineData[0].iAryUnitData.Length; i++)
            {
                iIndex = m_AryLineData[0].iAryUnitData[i];
                m_AryPLayUnit[iIndex].PlayAni(m_fPlayAniTime, ScatterAniRunOver);
                m_iAniCount++;
            }
        }

        void PlayAni()
        {
            CallReset();

            int iIndex = 0;
            // A unit that sits on two winning lines is started and counted twice, so two five-unit
            // lines sharing one unit give m_iAniCount 10. With an empty list nothing starts, so
            // the callback never fires.
            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                for (int j = 0; j < m_AryLineData[i].iAryUnitData.Length; j++)
                {
                    iIndex = m_AryLineData[i].iAryUnitData[j];
                    m_AryPLayUnit[iIndex].bWin = true;
                    m_AryPLayUnit[iIndex].PlayAni(m_fPlayAniTime, PlayAniRunOver);
                    m_iAniCount++;
                }
            }
        }

        /// <summary>
        /// Without this, counts from an earlier batch would carry over, and the equality check in
        /// the completion handlers would fire at the wrong time or not at all.
        /// </summary>
        void CallReset()
        {
            m_iAniCount = 0;
            m_iAniBackCount = 0;
        }

        void BonusAniRunOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                // Drops the first line from the shared list before the callback, so the caller's
                // scoring sees only the remaining lines.
                m_AryLineData.RemoveAt(0);
                if (m_AniCallBack != null)
                {
                    m_AniCallBack();
                }
            }
        }

        void ScatterAniRunOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                if (m_AniCallBack != null)
                {
                    m_AniCallBack();
                }
            }
        }

        void PlayAniRunOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                if (m_AniCallBack != null)
                {
                    m_AniCallBack();
                }
            }
        }

    }
}
