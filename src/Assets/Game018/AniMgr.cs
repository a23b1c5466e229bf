/*
 * Drives the win animations on a 7 by 7 grid of 49 play units and the refill of its seven bars. A
 * win starts with PlayWinAni, which highlights every unit on the given lines. When all of them
 * report back, a bonus win ends with the stored callback, while a normal win goes on to explode
 * those units and play a small explosion on their neighbours, then calls back. SupplyIcon then
 * fills each bar with new icon values, taken from random numbers offline or from the game data's
 * extra list. Each stage zeroes a pair of counters, counts the animations it starts, and fires the
 * callback once that many have finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace GameService018
{
    public class AniMgr : MonoBehaviour
    {
        public delegate void AniEndCallBack();
        GameData m_GameData;
        List<LineData> m_AryLineData = new List<LineData>();
        CBarUnit[] m_AryBarUnit;
        PlayUnit[] m_AryPlayUnit;
        /// <summary>
        /// New icon values, one array for each of the seven bars, rebuilt by AddReData.
        /// </summary>
        int[][] m_iAryReData = new int[7][];
        static int BAR_COUNT = 0;
        static int BAR_UNIT = 0;
        static int ICON_TYPE = 0;
        /// <summary>
        /// Read position in the game data's extra list; it keeps growing across SupplyIcon calls
        /// until AniReset sets it back to zero.
        /// </summary>
        int m_iExtraCount = 0;
        float m_fPlayAniTime = 1.0f;
        float m_fPlayExpAniTime = 1.5f;
        float m_fPlaySmaillExpAniTime = 0.5f;
        /// <summary>
        /// Number of animations started by the current stage; m_iAniBackCount counts those that
        /// have finished, and a stage is done when the two match.
        /// </summary>
        int m_iAniCount = 0;
        int m_iAniBackCount = 0;
        /// <summary>
        /// One flag per grid cell, indexed row by row with seven cells per row, so unit indices in
        /// line data must lie in 0 to 48.
        /// </summary>
        bool[] m_bWinUnit = new bool[49];
        bool m_bBonus = false;
        AniEndCallBack m_AniCallBack = null;

        [SerializeField]
        SoundMgr m_SoundMgr = null;

        // Update is called once per frame
        void Update()
        {
            // Play units advance their animations here, once per frame.
            if (m_AryPlayUnit != null)
            {
                for (int i = 0; i < m_AryPlayUnit.Length; i++)
                {
                    if (m_AryPlayUnit[i] != null)
                    {
                        m_AryPlayUnit[i].UpdateTick();
                    }
                }
            }
        }

        public void setPlayUnit(PlayUnit[] _AryPlayUnit)
        {
            m_AryPlayUnit = _AryPlayUnit;
        }

        public void setBarUnit(CBarUnit[] _AryBarUnit)
        {
            // Only the first array given is kept; later calls leave it unchanged.
            if (m_AryBarUnit == null)
            {
                m_AryBarUnit = _AryBarUnit;
            }
        }

        public void PlayWinAni(List<LineData> _AryLineData, bool _bBonus)
        {
            if (m_GameData == null)
            {
                m_GameData = GameData.Instance;
            }
            m_AryLineData = _AryLineData;
            m_bBonus = _bBonus;
            // Both branches start the same highlight; the flag only changes what PlayAniRunOver
            // does afterwards.
            if (m_bBonus)
            {
                PlayAni();
            }
            else
            {
                PlayAni();
            }
        }

        public void BonusOverCheck(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;
            PlayExpAni();
        }

        public void SupplyIcon()
        {
            // Icon data must be built before the bars start, since each bar is handed its array at
            // once.
            AddReData();
            CallReset();
            for (int i = 0; i < m_AryBarUnit.Length; i++)
            {
                // OnSupplyOver waits for exactly seven completions, matching the seven bars.
                m_AryBarUnit[i].SupplyIcon(m_iAryReData[i], OnSupplyOver);
                m_iAniCount++;
            }
        }

        public void setCallBack(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;
        }

        public void AniReset()
        {
            m_iExtraCount = 0;
        }

        /// <summary>
        /// Animates only the units of the first line that are not already animating; once they all
        /// finish, BonusAniRunOver drops that line so the next call works on the next one.
        /// </summary>
        void PlayBonus()
        {
            CallReset();
            int _iUnit = 0;
            for (int i = 0; i < m_AryLineData[0].iAryUnitData.Length; i++)
            {
                _iUnit = m_AryLineData[0].iAryUnitData[i];
                if (!m_AryPlayUnit[_iUnit].m_bDoAni)
                {
                    m_iAniCount++;
                    m_AryPlayUnit[_iUnit].PlayBonus(m_fPlayAniTime, BonusAniRunOver);
                }
            }
        }

        void PlayAni()
        {
            CallReset();
            // Marking cells first means a unit shared by two lines is started once and counted
            // once.
            SetWinUnit();
            for (int i = 0; i < m_bWinUnit.Length; i++)
            {
                if (m_bWinUnit[i])
                {
                    m_iAniCount++;
                    m_AryPlayUnit[i].PlayAni(m_fPlayAniTime, PlayAniRunOver);
                }
            }
        }

        void SetWinUnit()
        {
            //set false
            for (int i = 0; i < m_bWinUnit.Length; i++)
            {
                m_bWinUnit[i] = false;
            }

            //for each unit
            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                for (int j = 0; j < m_AryLineData[i].iAryUnitData.Length; j++)
                {
                    m_bWinUnit[m_AryLineData[i].iAryUnitData[j]] = true;
                }
            }
        }

        void PlayExpAni()
        {
            CallReset();
            int _iUnit = 0;
            m_SoundMgr.PlaySound(EnumDefine.SE.Bomb, false, 1.0f);
            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                for (int j = 0; j < m_AryLineData[i].iAryUnitData.Length; j++)
                {
                    _iUnit = m_AryLineData[i].iAryUnitData[j];
                    // Units already animating are skipped and not counted, so the callback waits
                    // only for explosions started here.
                    if (!m_AryPlayUnit[_iUnit].m_bDoAni)
                    {
                        m_iAniCount++;
                        DoExpAni(_iUnit);
                    }
                }
            }
        }

        void CallReset()
        {
            m_iAniCount = 0;
            m_iAniBackCount = 0;
        }

        void AddReData()
        {
            for (int i = 0; i < 7; i++)
            {
                // Each bar's array is sized by how many of its icons exploded; a bar with none
                // gets an empty array and reads no data.
                m_iAryReData[i] = new int[m_AryBarUnit[i].getExplosion()];
            }
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < m_iAryReData[i].Length; j++)
                {
                    if (m_iAryReData[i].Length >= 0)
                    {
                        if (GameService018.GameNetworkMgr._bOffline)
                        {
                            // The integer overload of Range excludes its upper bound, so offline
                            // icons are types 0 to 6.
                            m_iAryReData[i][j] = UnityEngine.Random.Range(0, 7);

                        }
                        else
                        {
                            m_iAryReData[i][j] = m_GameData.getExtraData(m_iExtraCount);
                        }
                        // The index advances for online and offline values alike, so the extra
                        // data is read in order, bar by bar.
                        m_iExtraCount++;
                    }
                }
            }
        }

        void BonusAniRunOver()
        {
            m_iAniBackCount++;
            // If a stage started no animations, no completion ever arrives and this never fires;
            // the same holds for the other completion handlers.
            if (m_iAniBackCount == m_iAniCount)
            {
                m_AryLineData.RemoveAt(0);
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
                if (m_bBonus)
                {
                    if (m_AniCallBack != null)
                    {
                        m_AniCallBack();
                    }
                }
                else
                {
                    // A normal win goes on to the explosion stage, which resets the counters and
                    // reuses the same lines and callback.
                    PlayExpAni();
                }
            }
        }

        void ExplosionRunOver()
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

        void OnSupplyOver()
        {
            m_iAniBackCount++;
            if (m_iAniBackCount == 7)
            {
                if (m_AniCallBack != null)
                {
                    m_AniCallBack();
                }
            }
        }

        void DoExpAni(int _iUnit)
        {
            m_AryPlayUnit[_iUnit].PlayExpAni(m_fPlayExpAniTime, ExplosionRunOver);
            setExPloUnit(_iUnit);
        }

        /// <summary>
        /// Plays a small explosion on each of the four grid neighbours of a cell that is not itself
        /// exploding; for cell 13, in the last column, that is 6 above, 20 below and 12 to the
        /// left, with no right neighbour.
        /// </summary>
        void setExPloUnit(int _iUnit)
        {
            if (_iUnit - 7 >= 0)
            {
                if (!m_AryPlayUnit[_iUnit - 7].bExplosion)
                {
                    // Small explosions pass no callback and are not counted, so the stage does not
                    // wait for them.
                    m_AryPlayUnit[_iUnit - 7].PlaySmallExpAni(m_fPlaySmaillExpAniTime, null);
                }
            }
            if (_iUnit + 7 < 49)
            {
                if (!m_AryPlayUnit[_iUnit + 7].bExplosion)
                {
                    m_AryPlayUnit[_iUnit + 7].PlaySmallExpAni(m_fPlaySmaillExpAniTime, null);
                }
            }
            // Skips the left neighbour in column 0, where unit minus 1 would be the last cell of
            // the row above.
            if (_iUnit % 7 != 0)
            {
                if (_iUnit - 1 >= 0)
                {
                    if (!m_AryPlayUnit[_iUnit - 1].bExplosion)
                    {
                        m_AryPlayUnit[_iUnit - 1].PlaySmallExpAni(m_fPlaySmaillExpAniTime, null);
                    }
                }
            }
            // True for every cell outside column 6; for units below 6 the C# remainder is negative
            // and so non-zero.
            if ((_iUnit - 6) % 7 != 0)
            {
                if (_iUnit + 1 < 49)
                {
                    if (!m_AryPlayUnit[_iUnit + 1].bExplosion)
                    {
                        m_AryPlayUnit[_iUnit + 1].PlaySmallExpAni(m_fPlaySmaillExpAniTime, null);
                    }
                }
            }
        }
    }
}
