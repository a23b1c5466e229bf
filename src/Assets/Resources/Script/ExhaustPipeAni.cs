/*
 * Makes a pipe RectTransform bob up and down in timed bursts, using the Animate base class. A
 * coroutine waits half the interval, then loops forever: it zeroes the shared shake counter,
 * reactivates the base animation, starts it, and waits another half interval. Each frame, the pipe
 * moves by m_fMoveSpeed. The speed flips when the pipe rises above m_fMoveTop or drops below
 * m_fMoveBotton. Each drop below the bottom counts as one shake, and the animation pauses once the
 * count reaches m_nShakeTimes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UIAnimate;

namespace Game004
{
    public class ExhaustPipeAni : Animate
    {
        [SerializeField]
        private RectTransform m_tfExhaustPipe = null;

        /// <summary>
        /// Bursts start at every half of this value. With 5 seconds they begin at 2.5, 5 and 7.5
        /// seconds, and so on.
        /// </summary>
        [SerializeField]
        private float m_fShakeInterval = 5f;
        [SerializeField]
        private float m_fMoveSpeed;
        [SerializeField]
        private float m_fMoveTop;
        [SerializeField]
        private float m_fMoveBotton = 0f;
        [SerializeField]
        private int m_nShakeTimes = 3;

        /// <summary>
        /// Holds the timer coroutine so that StopPipeAni can stop that same instance.
        /// </summary>
        private IEnumerator m_ieShake;
        /// <summary>
        /// Counts bottom turns in the current burst. Example: with m_nShakeTimes at 3, the burst
        /// pauses the third time the pipe dips below m_fMoveBotton.
        /// </summary>
        private int m_nShakeCount;

        // Use this for initialization
        private void Start()
        {
            StartPipeAni();
        }
        /// <summary>
        /// 開始震動
        /// </summary>
        public void StartPipeAni()
        {
            m_ieShake = StopShake();
            StartCoroutine(m_ieShake);
        }

        /// <summary>
        /// 停止震動
        /// </summary>
        public void StopPipeAni()
        {
            // Only the timer stops; a burst that has already started runs on until its own pause.
            StopCoroutine(m_ieShake);
        }

        // 每幀執行
        protected override void DoPerFrame()
        {
            // 往下
            if (m_tfExhaustPipe.localPosition.y > m_fMoveTop)
            {
                // 改變方向
                m_fMoveSpeed = -m_fMoveSpeed;
            }
            // 往上
            else if (m_tfExhaustPipe.localPosition.y < m_fMoveBotton)
            {
                // 震動次數++
                m_nShakeCount++;

                // 改變方向
                m_fMoveSpeed = -m_fMoveSpeed;
            }

            // 震動次數達到
            if (m_nShakeTimes == m_nShakeCount)
            {
                // 震動暫停
                Pause();
            }

            // 位置偏移
            m_tfExhaustPipe.localPosition += new Vector3(0, m_fMoveSpeed, 0);           
        }

        /// <summary>
        /// 定時震動
        /// </summary>
        /// <returns></returns>
        private IEnumerator StopShake()
        {
            // 一開始等一半的時間
            yield return new WaitForSeconds(m_fShakeInterval * 0.5f);

            // Repeats until StopPipeAni stops the coroutine or the object is destroyed.
            while (true)
            {
                // 初始化
                m_nShakeCount = 0;

                // Reset and mActive belong to the Animate base and are set before each burst,
                // after the previous burst paused itself.
                Reset();

                mActive = true;

                // 震動
                // 動畫協程值存起來
                m_iePlayAni = PlayAnimation();

                // The playback coroutine is kept in the base field m_iePlayAni.
                StartCoroutine(m_iePlayAni);

                // 等待
                yield return new WaitForSeconds(m_fShakeInterval * 0.5f);
            }
        }
    }
}
