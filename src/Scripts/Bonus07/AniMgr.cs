/*
 * Plays the arrow and level animations for this stage and lets both be paused. PlayArrow_Up and
 * PlayLevelUp share the arrow index, so each call of either one advances to the next clip in
 * m_AryArrowAni. PlayLevelUp also hides the next level mask in order. Pausing sets both animators'
 * speed to 0, and resuming sets it back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Public;

namespace Bonus07
{
    /// <summary>
    /// 第七關動畫用腳本
    /// </summary>
    public class AniMgr : MonoBehaviour, IBonusPause
    {
        [SerializeField]
        private Animator m_ArrowAni;

        [SerializeField]
        private Animator m_LevelAni;

        [SerializeField]
        private AnimationClip[] m_AryArrowAni;

        [SerializeField]
        private Image[] m_LevelMask;

        /// <summary>
        /// 現在進行的動畫編號
        /// </summary>
        private int m_iArrowAni;
        /// <summary>
        /// 現在要關閉遮罩的編號
        /// </summary>
        private int iMaskIndex;

        public void PlayArrow_Up()
        {
            // Once the index reaches the clip count, further calls do nothing.
            if (m_iArrowAni >= 0 && m_iArrowAni < m_AryArrowAni.Length)
            {
                m_ArrowAni.Play(m_AryArrowAni[m_iArrowAni].name);
                m_iArrowAni++;
            }
        }

        public void PlayLevelUp(bool _bEnable)
        {
            // Only the arrow index is range-checked in PlayArrow_Up, so callers must keep both
            // m_iArrowAni and iMaskIndex inside their arrays when passing true.
            if (_bEnable)
            {
                m_LevelAni.Play("LevelUp");
                m_ArrowAni.Play(m_AryArrowAni[m_iArrowAni].name);
                m_LevelMask[iMaskIndex].enabled = false;
                iMaskIndex++;
                m_iArrowAni++;
            }
            else
            {
                m_LevelAni.Play("Normal");
            }
        }

        public void pauseAnimation()
        {
            m_ArrowAni.speed = 0;
            m_LevelAni.speed = 0;
        }

        public void unPauseAnimation()
        {
            m_ArrowAni.speed = 1f;
            m_LevelAni.speed = 1f;
        }
    }
}
