/*
 * Blinks a set of UI images with a DOTween sequence. PlayLightAni makes each image transparent and
 * joins a delayed fade-in-and-back tween for each image, so all of them run together. The sequence
 * then loops forever: it either restarts each cycle or, in ping-pong mode, adds a pause and plays
 * forward then backward. OnDestroy kills the sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Game004
{
    public class LightAni : MonoBehaviour
    {
        [SerializeField]
        private Image[] m_arrLight = null;
        [SerializeField]
        private float m_fFadeTime = 0.5f;
        [SerializeField]
        private float m_fLightDelay = 1f;
        private Sequence m_seqLightAni;

        // 離開時停止動畫
        private void OnDestroy()
        {
            if (m_seqLightAni != null)
            {
                m_seqLightAni.Kill();
            }
        }

        /// <summary>
        /// 播放動畫
        /// </summary>
        /// <param name="_bPingPong"> </param>
        public void PlayLightAni(bool _bPingPong = false)
        {
            m_seqLightAni = DOTween.Sequence();
            for (int i = 0; i < m_arrLight.Length; ++i)
            {
                m_arrLight[i].color = new Color(1, 1, 1, 0);

                m_seqLightAni.Join(
                    m_arrLight[i].DOFade(1f, m_fFadeTime).SetEase(Ease.OutExpo).SetLoops(2, LoopType.Yoyo)
                    .SetDelay(m_fLightDelay));
            }

            if (!_bPingPong)
            {
                // A loop count of -1 repeats without end.
                m_seqLightAni.SetLoops(-1);
            }
            else
            {
                m_seqLightAni.AppendInterval(m_fLightDelay);
                m_seqLightAni.SetLoops(-1, LoopType.Yoyo);
            }
        }
    }
}
