/*
 * Plays a spark animation on demand and freezes it through the animator speed while the bonus is
 * paused.
 */
using UnityEngine;

namespace BonusGame05
{
    /// <summary>
    /// 固定位置的閃光星
    /// </summary>
    public class CSpark : MonoBehaviour,Public.IBonusPause
    {

        /// <summary>
        /// 閃光星的 animator
        /// </summary>
        [SerializeField]
        private Animator m_aniSparkFX;

        private void Start()
        {
            // The animator stays off until showSpark, so it does not play on its own when the
            // scene starts.
            m_aniSparkFX.enabled = false;
        }

        /// <summary>
        /// 顯示閃光星
        /// </summary>
        public void showSpark()
        {
            m_aniSparkFX.enabled = true;
            // Restarts the state from time 0 on layer 0 on every call, even if a spark is still
            // running.
            m_aniSparkFX.Play("SparkFX", 0, 0f);
        }

        /// <summary>
        /// 顯示閃光星結束
        /// </summary>
        public void onShowSparkEnd()
        {
            m_aniSparkFX.enabled = false;
        }

        public void pauseAnimation()
        {
            m_aniSparkFX.speed = 0f;
        }

        public void unPauseAnimation()
        {
            m_aniSparkFX.speed = 1f;
        }
    }

}
