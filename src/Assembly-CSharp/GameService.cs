/*
 * Runs the cascade step for one reel column after a win: it counts exploded units, drops every
 * unit above an explosion by the number of exploded units beneath it, and then brings the exploded
 * units back at the top with new icons from the result data. setDown starts the step after a
 * column-dependent delay, CheckUnit walks the column from bottom to top, and RecurrenceUnit
 * re-seats the exploded units. RecurOver waits for all of their bounces and then reorders the
 * array to match the new visual rows. The counters and each unit's bExplosion and bFallDown flags
 * are shared by these calls, and Reset clears them just before the end callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using GameRule_Setting;
using Public;

namespace GameService007
{
    public class PlayBarUnit : CBarUnit
    {
        /// <summary>
        /// Number of exploded units, recounted from scratch on each getExplosion call.
        /// </summary>
        private int m_iExploCount;
        /// <summary>
        /// Drop distance in rows used by CheckUnit; when a unit is reached during the upward walk,
        /// it equals the number of exploded units passed so far.
        /// </summary>
        private int m_iDownCount;
        /// <summary>
        /// Bounces of re-seated exploded units that have finished; RecurOver compares it with
        /// getExplosion.
        /// </summary>
        private int m_iFallCount;
        /// <summary>
        /// Replacement icons for the exploded units, used in top-to-bottom order of those units.
        /// </summary>
        private int[] m_iAryReData;
        public delegate void EndCallBack();
        private event EndCallBack m_CallBack;
        private UTimer_Test.DelayTimer m_timerfake;

        private void Awake()
        {
            m_timerfake = gameObject.AddComponent<UTimer_Test.DelayTimer>();
        }

        /// <summary>
        /// Copies the slot unit at index into the play array; every other method here works only on
        /// m_AryPlayUnit.
        /// </summary>
        public void setPlayUnit(int index)
        {
            m_AryPlayUnit[index] = m_listSlotUnit[index];
        }

        public void setDown(int index, int[] _iAryReData, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;

            // A null or empty array keeps the icons from the previous call, and RecurrenceUnit
            // reuses them.
            if (_iAryReData != null)
            {
                if (_iAryReData.Length > 0)
                {
                    m_iAryReData = _iAryReData;
                }
            }

            var iExpCount = getExplosion();
            
            // Columns with a lower index wait longer: the delay is (5 - index - 1) * 0.05 s scaled
            // by g_Rate, so at a rate of 1 index 0 waits 0.2 s and index 4 starts at once. The
            // walk always begins at the bottom unit.
            m_timerfake.DelayTimeToDo((5-index-1) * 0.05f * GameRule.g_Rate, delegate
            {
                CheckUnit(m_AryPlayUnit.Length-1);
            });
        }

        public int getExplosion()
        {
            m_iExploCount = 0;
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    m_iExploCount++;
                }
            }
            return m_iExploCount;
        }

        /// <summary>
        /// Recurses from _iIndex up to 1; if the unit at _iIndex is exploded or already dropped,
        /// the unit above it is dropped unless it exploded too. Example with A B C D where B and D
        /// exploded: D drops C by 1 row, then B raises the count so that A drops 2 rows.
        /// </summary>
        private void CheckUnit(int _iIndex)
        {
            PlayUnit upUnit = null;
            if (m_bFreeGame)
            {
                if (_iIndex > 0)
                {
                    upUnit = m_AryPlayUnit[_iIndex - 1];

                    if (m_AryPlayUnit[_iIndex].bExplosion || m_AryPlayUnit[_iIndex].bFallDown)
                    {
                        m_iDownCount++;
                        if (!upUnit.bExplosion)
                        {
                            // In the free game the top unit at index 0 is never dropped and keeps
                            // its row.
                            if (_iIndex-1 > 0)
                            {
                                upUnit.setDown(m_iDownCount);
                                // For a unit that moves, this decrement cancels the increment
                                // above, so the count grows only with exploded units.
                                m_iDownCount--;
                                upUnit.bFallDown = true;
                            }
                        }
                    }
                    CheckUnit(_iIndex - 1);
                }
                else
                {
                    // Reached once the walk arrives at index 0, which ends the drop phase.
                    RecurrenceUnit();
                }
            }
            else
            {
                if (_iIndex > 0)
                {
                    upUnit = m_AryPlayUnit[_iIndex - 1];

                    if (m_AryPlayUnit[_iIndex].bExplosion || m_AryPlayUnit[_iIndex].bFallDown)
                    {
                        m_iDownCount++;
                        if (!upUnit.bExplosion)
                        {
                            upUnit.setDown(m_iDownCount);
                            m_iDownCount--;
                            upUnit.bFallDown = true;
                        }
                    }
                    CheckUnit(_iIndex - 1);
                }
                else
                {
                    RecurrenceUnit();
                }
            }

        }

        /// <summary>
        /// Sends each exploded unit, from top to bottom, to the next free top row with the next
        /// icon from m_iAryReData. For example, with units 1 and 3 exploded, unit 1 goes to row 0
        /// with m_iAryReData[0] and unit 3 goes to row 1 with m_iAryReData[1]. In the free game the
        /// rows start at 1, because row 0 stays put.
        /// </summary>
        private void RecurrenceUnit()
        {
            int index = 0;
            if (m_bFreeGame)
            {
                for (int i = 0; i < m_AryPlayUnit.Length; i++)
                {
                    if (m_AryPlayUnit[i].bExplosion)
                    {
                        m_AryPlayUnit[i].setPos(index + 1, RecurOver);
                        m_AryPlayUnit[i].setIcon(m_iAryReData[index]);
                        m_AryPlayUnit[i].UnitImageEnable(true);
                        index++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_AryPlayUnit.Length; i++)
                {
                    if (m_AryPlayUnit[i].bExplosion)
                    {
                        m_AryPlayUnit[i].setPos(index, RecurOver);
                        m_AryPlayUnit[i].setIcon(m_iAryReData[index]);
                        m_AryPlayUnit[i].UnitImageEnable(true);
                        index++;
                    }
                }
            }
            // With no explosions, no bounce will ever call RecurOver, so the step completes here.
            if (index ==0)
            {
                OnComplete();
            }
        }

        /// <summary>
        /// Runs once per finished re-seat bounce. Only the last call, when the count reaches the
        /// number of exploded units, rebuilds the array in visual order: exploded units (now on
        /// top), then dropped units, then untouched ones.
        /// </summary>
        private void RecurOver()
        {
            m_iFallCount++;
            int iConut = 0;
            // Has four slots, so the reorder expects a column of four units.
            PlayUnit[] m_AryTemp = new PlayUnit[4];
            if (m_iFallCount == getExplosion())
            {
                if (m_bFreeGame)
                {
                    // In the free game the units at 0 and 3 keep their slots, and only the middle
                    // units are reordered, starting from slot 1.
                    iConut = 1;
                    m_AryTemp[0] = m_AryPlayUnit[0];
                    m_AryTemp[3] = m_AryPlayUnit[3];
                    for (int i = 1; i < m_AryPlayUnit.Length - 1; i++)
                    {
                        if (m_AryPlayUnit[i].bExplosion)
                        {
                            m_AryTemp[iConut] = m_AryPlayUnit[i];
                            iConut++;
                        }
                    }

                    for (int i = 1; i < m_AryPlayUnit.Length - 1; i++)
                    {
                        if (m_AryPlayUnit[i].bFallDown)
                        {
                            m_AryTemp[iConut] = m_AryPlayUnit[i];
                            iConut++;
                        }
                    }

                    for (int i = 1; i < m_AryPlayUnit.Length - 1; i++)
                    {
                        if (!m_AryPlayUnit[i].bExplosion && !m_AryPlayUnit[i].bFallDown)
                        {
                            m_AryTemp[iConut] = m_AryPlayUnit[i];
                            iConut++;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_AryPlayUnit.Length; i++)
                    {
                        if (m_AryPlayUnit[i].bExplosion)
                        {
                            m_AryTemp[iConut] = m_AryPlayUnit[i];
                            iConut++;
                        }
                    }

                    for (int i = 0; i < m_AryPlayUnit.Length; i++)
                    {
                        if (m_AryPlayUnit[i].bFallDown)
                        {
                            m_AryTemp[iConut] = m_AryPlayUnit[i];
                            iConut++;
                        }
                    }

                    for (int i = 0; i < m_AryPlayUnit.Length; i++)
                    {
                        if (!m_AryPlayUnit[i].bFallDown && !m_AryPlayUnit[i].bExplosion)
                        {
                            m_AryTemp[iConut] = m_AryPlayUnit[i];
                            iConut++;
                        }
                    }
                }
                // Example for a normal game with A B C D where B and D exploded: the new order is
                // B, D, A, C.
                m_AryPlayUnit = m_AryTemp;
                OnComplete();
            }
        }

        private void OnComplete()
        {
            // Reset runs before the callback, so a follow-up setDown made from inside the callback
            // starts with cleared counters and flags.
            Reset();
            if (m_CallBack!=null)
            {
                m_CallBack();
            }
        }

        private void Reset()
        {
            m_iExploCount = 0;
            m_iDownCount = 0;
            m_iFallCount = 0;
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].bExplosion = false;
                m_AryPlayUnit[i].bFallDown = false;
            }
        }
    }
}
