/*
 * Keeps its Animator off until play is called. Each play replaces the stored callback and flag,
 * then restarts the named state from time 0 on layer 0.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Lobby
{
    /// <summary>
    /// 播放指定動畫，動畫事件 onAniEnd 時回呼；_bDisableAtEnd 時回呼前關掉 Animator，否則保持播放(之後的事件會再回呼)
    /// </summary>
    public class CAniWithCallback : MonoBehaviour
    {
        [SerializeField]
        private Animator m_callbackAnimator;

        private UnityAction m_uaEndCallback;
        private bool m_bDisableAtEnd;

        void Awake()
        {
            // Disabled in Awake so nothing plays before play enables it.
            m_callbackAnimator.enabled = false;
        }

        public void play(string _strAniName, UnityAction _uaEndCallback, bool _bDisableAtEnd)
        {
            m_uaEndCallback = _uaEndCallback;
            m_bDisableAtEnd = _bDisableAtEnd;

            m_callbackAnimator.enabled = true;
            m_callbackAnimator.Play(_strAniName, 0, 0f);
        }

        public void setAnimatorEnable(bool _bEnable)
        {
            m_callbackAnimator.enabled = _bEnable;
        }

        /// <summary>
        /// The callback is not cleared after firing, so later calls reach it again until play
        /// stores another. Before any play it is null and nothing is called.
        /// </summary>
        public void onAniEnd()
        {
            if (m_bDisableAtEnd)
                m_callbackAnimator.enabled = false;

            if (m_uaEndCallback != null)
                m_uaEndCallback();
        }
    }
}
