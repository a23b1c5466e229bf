/*
 * Runs one column's clear-and-refill cycle: units flagged as exploded play a timed explosion, then
 * receive new icons, and one stored callback reports the end of each phase. ExploUnit and
 * SupplyIcon both replace that callback. It runs at once when there is nothing to do, otherwise
 * from ExplosionOver or SupplyOver when the count of finished animations equals the count started.
 * Delays go through the DelayTimer component added in Awake, so Awake must run before ExploUnit.
 */
using System;
using Public;
using UTimer_Test;
using UnityEngine;
using UnityEngine.UI;

namespace GameService018
{
    public class CBarUnit : Public.CBarUnit
    {
        public delegate void EndCallBack();

        [SerializeField]
        private PlayUnit[] m_AryPlayUnit = new PlayUnit[7];

        private DelayTimer m_timerFake;
        private int m_iExploCount;
        private int m_iAniCount;//動畫總數
        private int m_iAniBackCount;//動畫完成次數
        private float m_fDelayExpAniTime = 0.05f;
        private float m_fPlayExpAniTime = 0.3f;

        private EndCallBack m_CallBack;

        void Awake()
        {
            m_funOnStop += OnStop;
            m_timerFake = gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;
        }

        #region -- Test --
        private void OnStop()
        {
        }
        #endregion

        public PlayUnit[] getAryPlayUnit { get { return m_AryPlayUnit; } }

        public void setPlayUnit(int index, PlayUnit _PlayUnit)
        {
            m_AryPlayUnit[index] = _PlayUnit;
        }

        /// <summary>
        /// Recounts the flags on every call instead of caching, so it reflects flags other code has
        /// changed since the last count.
        /// </summary>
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

        //爆獎勵，所有爆的內容
        public void ExploUnit(int _iIndex, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            if (getExplosion() > 0)
            {                   
                // Staggers columns by their index: the delay is _iIndex × 0.05 s, so column 3
                // starts at 0.15 s.
                m_timerFake.DelayTimeToDo(_iIndex * m_fDelayExpAniTime, () => ExploSion());
            }
            else
            {
                OnComplete();
            }
        }

        //補新Icon
        public void SupplyIcon(int[] _iAryReData, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            if (_iAryReData != null && _iAryReData.Length > 0)
            {
                int index = 0;
                // Counters are cleared here, then each exploded unit adds one to the total before
                // its supply starts.
                CallReset();
                for (int i = 0; i < m_AryPlayUnit.Length; i++)
                {
                    if (m_AryPlayUnit[i].bExplosion)
                    {
                        m_iAniCount++;
                        // Entries are consumed in order, one per exploded unit from index 0
                        // upward, so _iAryReData needs at least as many entries as exploded units;
                        // extra entries are ignored.
                        m_AryPlayUnit[i].Supply(_iAryReData[index], SupplyOver);
                        index++;
                    }
                }
            }
            else
            {
                OnComplete();
            }
        }

        private void ExploSion()
        {
            // Walks from the last unit to the first; each exploded unit adds one to the expected
            // count before its zero-delay ToExp is queued.
            for (int i = m_AryPlayUnit.Length - 1; i >= 0; i--)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    m_iAniCount++;
                    // Copies i so each closure keeps its own index; a for-loop variable is shared
                    // across iterations, so capturing it would give every callback the final
                    // value.
                    int iExpUnit = i;
                    m_timerFake.DelayTimeToDo(0f, () => ToExp(iExpUnit));
                }
            }
        }

        private void ExplosionOver()
        {
            m_iAniBackCount++;
            // The callback fires only once every started animation has reported back.
            if (m_iAniCount == m_iAniBackCount)
            {
                OnComplete();
            }
        }

        private void SupplyOver()//補發icon結束
        {
            m_iAniBackCount++;
            if (m_iAniCount == m_iAniBackCount)
            {
                // Explosion and win flags are cleared before the callback, so getExplosion returns
                // 0 until new flags are set.
                Reset();
                OnComplete();
            }
        }

        private void OnComplete()
        {
            // Holds only the latest caller's callback, because each ExploUnit or SupplyIcon call
            // overwrites it.
            if (m_CallBack != null)
            {
                m_CallBack();
            }
        }

        private void CallReset()
        {
            m_iAniCount = 0;
            m_iAniBackCount = 0;
        }

        private void Reset()
        {
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].bExplosion = false;
                m_AryPlayUnit[i].bWin = false;
            }
        }

        //單個爆炸
        private void ToExp(int _iExpUnit)
        {
            // The unit is disabled before its 0.3 s animation, whose completion calls
            // ExplosionOver.
            m_AryPlayUnit[_iExpUnit].setEnable(false);
            m_AryPlayUnit[_iExpUnit].PlayExpAni(m_fPlayExpAniTime, ExplosionOver);
        }

        //強化機率
        protected override int getRandomPic()
        {
            int iIndex = 0;
            int iRan = 0;
            // Range(0, 20) returns 0 to 19, so about 1 pick in 20 comes from icons 6 to 11 and the
            // rest from 0 to 5.
            iRan = UnityEngine.Random.Range(0, 20);
            if (iRan == 0)
            {
                iIndex = UnityEngine.Random.Range(6, 12);
            }
            else
            {                
                iIndex = UnityEngine.Random.Range(0, 6);
            }
            return iIndex;
        }
    }
}
