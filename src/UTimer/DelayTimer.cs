/*
 * Runs one delayed callback at a time on the GameObject it is attached to, optionally passing one
 * argument to the callback. A busy flag turns away new requests until the wait finishes or is
 * cancelled.
 */
using UnityEngine;
using System.Collections;

namespace UTimer
{
    public class DelayTimer : MonoBehaviour
    {
        //-- delay time timer
        public delegate void TimerCallBack();
        public delegate void TimerCallBack<T>(T _arg);
        private IEnumerator m_ieWaitTime = null;
        /// <summary>
        /// Cleared when a wait starts and set again just before the callback runs.
        /// </summary>
        private bool m_bIsTimerFree = true;
        public bool bTimerActive
        {
            get 
            {
                return !m_bIsTimerFree;
            }	
        }

        public static DelayTimer AddTimerComponent(GameObject _gameObject)
        {
            return _gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;
        }

        public bool DelayTimeToDo<T>(float _fDelayTime, TimerCallBack<T> _Callback, T _arg)
        {
            // A request made while a wait is pending returns false and leaves the running wait
            // untouched.
            if(!m_bIsTimerFree)
            {
                return false;
            }
            m_bIsTimerFree = false;
            // The enumerator is kept so that CancelDelay can stop this exact coroutine.
            m_ieWaitTime = WaitTime<T>(_fDelayTime, _Callback, _arg);
            Coroutine Cor = StartCoroutine(m_ieWaitTime);

            return true;
        }
        public bool DelayTimeToDo(float _fDelayTime, TimerCallBack _Callback)
        {
            if (!m_bIsTimerFree)
            {
                return false;
            }
            m_bIsTimerFree = false;
            m_ieWaitTime = WaitTime(_fDelayTime, _Callback);
            Coroutine Cor = StartCoroutine(m_ieWaitTime);
            return true;
        }


        /// <summary>
        /// Stops the pending wait without invoking its callback and marks the timer free again.
        /// </summary>
        public void CancelDelay()
        {
            if (null != m_ieWaitTime)
            {
                StopCoroutine(m_ieWaitTime);
                m_bIsTimerFree = true;
            }
        }

        IEnumerator WaitTime<T>(float _fDelayTime, TimerCallBack<T> _Callback, T _arg)
        {
            yield return new WaitForSeconds(_fDelayTime);
            // The flag is reset before the callback, so the callback itself can start the next
            // delay.
            m_bIsTimerFree = true;
            if (null != _Callback)
            {
                _Callback(_arg);
            }
            else
            {
                // With a null callback the wait ends in OnTimeUp, which has an empty body.
                OnTimeUp();
            }
        }
        IEnumerator WaitTime(float _fDelayTime, TimerCallBack _Callback)
        {
            yield return new WaitForSeconds(_fDelayTime);
            m_bIsTimerFree = true;
            if (null != _Callback)
            {
                _Callback();
            }
            else
            {
                OnTimeUp();
            }
        }
        private void OnTimeUp()
        {

        }
    }
}
