/*
 * Runs callbacks after a delay, counted by adding Time.deltaTime each frame in this component's
 * Update. Each request becomes a private entry in a list; Update first removes finished entries,
 * then advances the rest unless all timers are paused. An entry fires its callback once, on the
 * first tick after its elapsed time reaches the delay, and is removed on the next frame. Pausing
 * freezes the elapsed time of every entry, and CancelDelay drops every pending entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;

namespace UTimer_Test
{
    public class DelayTimer : MonoBehaviour
    {
        private sealed class TimeDelay
        {
            float m_fTimer;
            float m_fDelayTime;


            bool m_bDestroy;

            UnityAction m_Callback;

            public TimeDelay(float _fDelayTime, UnityAction _Callback)
            {
                this.m_fDelayTime = _fDelayTime;
                this.m_Callback = _Callback;
            }

            public bool bDestroy
            {
                get { return m_bDestroy; }
            }
            /// <summary>
            /// A delay of zero or less fires on the first tick. Otherwise the tick that reaches the
            /// delay only adds time, and the callback runs on the following tick.
            /// </summary>
            public void UpdateTick()
            {
                if (m_fTimer < m_fDelayTime)
                {
                    m_fTimer += Time.deltaTime;
                }
                else
                {
                    m_bDestroy = true;

                    if (m_Callback != null)
                    {
                        m_Callback.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Holds only the most recently created entry; the list is what Update runs.
        /// </summary>
        TimeDelay m_TimeDelay;
        bool m_bAllPause;
        List<TimeDelay> m_listTimeDelay = new List<TimeDelay>();

        /// <summary>
        /// Removal happens before ticking and also while paused, so a fired entry never ticks
        /// again. The tick loop reads Count on each pass, so an entry added by a callback is ticked
        /// in the same frame.
        /// </summary>
        void Update()
        {
            if (m_listTimeDelay.Count > 0)
            {
                for (int i = m_listTimeDelay.Count - 1; i >= 0; i--)
                {
                    if (m_listTimeDelay[i].bDestroy)
                    {
                        m_listTimeDelay.RemoveAt(i);
                    }
                }

                if (!m_bAllPause)
                {
                    for (int i = 0; i < m_listTimeDelay.Count; i++)
                    {
                        m_listTimeDelay[i].UpdateTick();
                    }
                }
            }
        }

        public void DelayTimeToDo(float _fDelayTime, UnityAction _Callback)
        {
            m_TimeDelay = new TimeDelay(_fDelayTime, _Callback);
            m_listTimeDelay.Add(m_TimeDelay);
        }

        public void CancelAllPause()
        {
            m_bAllPause = false;
        }

        public void AllPause()
        {
            m_bAllPause = true;
        }

        public void CancelDelay()
        {
            m_listTimeDelay.Clear();
        }
    }
}
