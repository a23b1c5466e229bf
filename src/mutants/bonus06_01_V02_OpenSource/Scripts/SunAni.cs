/*
 * Plays one sun's animation and reports when it ends. showSunfall stores the callback, activates
 * the object, enables the animator and restarts "MoveUp" from its beginning. doSunaniCallback
 * disables the animator and then runs the stored callback, if there is one. Pausing sets the
 * animator speed to 0, and resuming sets it back to 1.
 */
using UnityEngine;
using UnityEngine.Events;
using Public;

namespace BonusGame06
{
    public class SunAni : MonoBehaviour,IBonusPause
    {
        /// <summary>
        /// 太陽的動畫元件
        /// </summary>
        [SerializeField]
        private Animator m_aniSun;

        /// <summary>
        /// 太陽動畫結束時callback
        /// </summary>
        private UnityAction m_uaAniCallback;

        /// <summary>
        /// 顯示太陽從天上掉了下來
        /// </summary>
        /// <param name="_uaAniCallback"></param>
        public void showSunfall(UnityAction _uaAniCallback)
        {
            // Each call replaces the previous callback.
            m_uaAniCallback = _uaAniCallback;
            gameObject.SetActive(true);
            m_aniSun.enabled = true;
            // Layer 0 at normalized time 0, so the animation restarts even if it is already
            // playing.
            m_aniSun.Play("MoveUp", 0, 0f);

        }

        /// <summary>
        /// 動畫放完停止動畫
        /// </summary>
        private void doSunaniCallback()
        {
            m_aniSun.enabled = false;
            if (m_uaAniCallback != null)
            {
                m_uaAniCallback();
            }
        }

        public void pauseAnimation()
        {
            m_aniSun.speed = 0;
        }

        public void unPauseAnimation()
        {
            m_aniSun.speed = 1f;
        }
    }
}
