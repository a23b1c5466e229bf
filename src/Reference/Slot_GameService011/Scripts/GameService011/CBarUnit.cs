/*
 * Extends a reel with three PlayUnits and runs the refill cascade for its column after explosions.
 * setDown stores the refill icons and, after a delay staggered by column, starts CheckUnit.
 * CheckUnit walks from the last cell toward index 0, telling surviving units how far to fall.
 * RecurrenceUnit then repositions and re-icons the exploded units, and RecurOver reorders the
 * array once all of them have landed. OnComplete clears the per-cascade flags and counters before
 * calling the stored callback.
 */
using Public;
using UnityEngine;
using UnityEngine.UI;

namespace GameService011
{
    public class CBarUnit : Public.CBarUnit
    {
        public delegate void EndCallBack();


        /// <summary>
        /// Filled by CBarManager; RecurOver replaces it with a reordered array after each cascade.
        /// </summary>
        PlayUnit[] m_AryPlayUnit = new PlayUnit[3];
        public PlayUnit[] getAryPlayUnit
        {
            get { return m_AryPlayUnit; }
        }
        int m_iExploCount;
        int m_iDownCount;
        int m_iFallCount;

        int[] m_iAryReData;
        UTimer_Test.DelayTimer m_timerfake;
        private event EndCallBack m_CallBack;

        private void Awake()
        {
            m_funOnStop += new VoidDelegate(OnStop);
            m_timerfake = base.gameObject.AddComponent<UTimer_Test.DelayTimer>();
        }

        private void OnStop()
        {
            SoundMgr.GetInstance.PlaySound(4);
        }
        #region ____ Interface ____

        #region _____ Set Method ______
        public void setPlayUnit(int index, PlayUnit _PlayUnit)
        {
            m_AryPlayUnit[index] = _PlayUnit;
        }

        public void setDown(int index, int[] _iAryReData, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            // Null or empty refill data leaves the previous array in place. The array is read only
            // for exploded units, so a column without explosions never touches it.
            if (_iAryReData != null)
            {
                if (_iAryReData.Length > 0)
                    m_iAryReData = _iAryReData;
            }
            // Called for its side effect: it refreshes m_iExploCount, which RecurrenceUnit passes
            // to setPos.
            int iExploCount = getExplosion();

            // Column 0 starts at once and each following column 0.05 s later, so column 4 waits
            // 0.2 s.
            m_timerfake.DelayTimeToDo(index * 0.05f, () => CheckUnit(m_AryPlayUnit.Length - 1));
        }
        #endregion

        #region _____ Get Method ______

        public int getExplosion()
        {
            m_iExploCount = 0;

            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                    m_iExploCount++;
            }

            return m_iExploCount;
        }
        #endregion
        #endregion

        void CheckUnit(int _iIndex)
        {
            PlayUnit vUnit = null;
            if (_iIndex > 0)
            {
                vUnit = m_AryPlayUnit[_iIndex - 1];
                // m_iDownCount counts the empty or falling cells below the unit above. With an
                // explosion at index 2 only, each survivor gets setDown(1); with explosions at 1
                // and 2, unit 0 gets setDown(2).
                if (m_AryPlayUnit[_iIndex].bExplosion || m_AryPlayUnit[_iIndex].bFallDown)
                {
                    m_iDownCount++;
                    if (!vUnit.bExplosion)
                    {
                        vUnit.setDown(m_iDownCount);
                        // The next step counts this unit again through bFallDown. Decrementing
                        // here keeps m_iDownCount equal to the gaps instead of double counting.
                        m_iDownCount--;
                        vUnit.bFallDown = true;
                    }
                }
                CheckUnit(_iIndex - 1);
            }
            else
            {
                RecurrenceUnit();
            }
        }

        // 재생성
        void RecurrenceUnit()
        {
            int iNum = 0;
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    // Each exploded unit takes the next refill icon in array order; iNum tells
                    // setPos which of the m_iExploCount new units it is.
                    m_AryPlayUnit[i].setPos(m_iExploCount, iNum, RecurOver);
                    m_AryPlayUnit[i].setIcon(m_iAryReData[iNum]);
                    m_AryPlayUnit[i].setEnable(true);
                    iNum++;
                }
            }

            // With no exploded unit, no RecurOver will ever arrive, so the column completes at
            // once.
            if (iNum == 0)
            {
                OnComplete();
            }
        }

        void RecurOver()
        {
            m_iFallCount++;
            int iCount = 0;
            PlayUnit[] vTempUnit = new PlayUnit[3];
            // Once every repositioned unit reports back, the array is rebuilt as exploded units,
            // then fallen ones, then untouched ones, each group in its old order. For example, [A,
            // B, C] with C exploded and A, B fallen becomes [C, A, B]. CheckUnit flags only
            // non-exploded units as fallen, so each unit is placed exactly once.
            if (m_iFallCount == getExplosion())
            {
                for (int i = 0; i < m_AryPlayUnit.Length; i++)
                {
                    if (m_AryPlayUnit[i].bExplosion)
                    {
                        vTempUnit[iCount] = m_AryPlayUnit[i];
                        iCount++;
                    }
                }

                for (int i = 0; i < m_AryPlayUnit.Length; i++)
                {
                    if (m_AryPlayUnit[i].bFallDown)
                    {
                        vTempUnit[iCount] = m_AryPlayUnit[i];
                        iCount++;
                    }
                }

                for (int i = 0; i < m_AryPlayUnit.Length; i++)
                {
                    if (!m_AryPlayUnit[i].bFallDown)
                    {
                        if (!m_AryPlayUnit[i].bExplosion)
                        {
                            vTempUnit[iCount] = m_AryPlayUnit[i];
                            iCount++;
                        }
                    }
                }

                m_AryPlayUnit = vTempUnit;
                OnComplete();
            }
        }

        #region _____ Control Method _____

        void OnComplete()
        {
            // Flags are cleared before the callback so the next stage starts from a clean column.
            Reset();
            if (m_CallBack != null)
                m_CallBack();
        }

        void Reset()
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
        #endregion
    }
}
