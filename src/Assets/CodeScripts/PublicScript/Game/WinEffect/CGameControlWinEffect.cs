/*
 * Shows a single win amount with a fade in, a hold and a fade out, then calls the caller's
 * callback. An amount of zero or less skips the display and calls back at once. A new call kills a
 * running sequence, and onEnd hides the object and calls back once.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Public
{
    /// <summary>
    /// 一般得分的特效：顯示這次得到的分數，淡入、停留、淡出(共 _fDuration 秒)後通知呼叫端；沒有得分時直接通知
    /// </summary>
    public class CGameControlWinEffect : MonoBehaviour, IWinEffect
    {
        [SerializeField]
        private CanvasGroup m_canvasGroup;
        [SerializeField]
        private UITools.UICharGenerator m_chargeneratorMoney;
        [SerializeField]
        private AudioClip m_audioclipWin;

        private UnityAction m_unityaction;
        private Sequence m_sequence;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void showEarnMoney(int _iMoney, UnityAction _unityaction, float _fDuration = 2f)
        {
            // Nothing is shown for zero or negative amounts, but the callback still runs, so
            // callers always continue.
            if (_iMoney <= 0)
            {
                if (_unityaction != null)
                    _unityaction();
                return;
            }

            // A running sequence is killed, so a new amount restarts the effect and the earlier
            // callback is replaced.
            if (m_sequence != null)
                m_sequence.Kill();

            m_unityaction = _unityaction;
            m_chargeneratorMoney.ShowWork(_iMoney.ToString("N0"));
            m_canvasGroup.alpha = 0f;
            gameObject.SetActive(true);
            SoundPlayer.PlaySound(m_audioclipWin, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);

            // Each fade takes 15% of the duration: for the default 2 s, 0.3 s fade in, 1.4 s hold,
            // 0.3 s fade out.
            float fFade = _fDuration * 0.15f;
            m_sequence = DOTween.Sequence();
            m_sequence.Append(m_canvasGroup.DOFade(1f, fFade)).AppendInterval(_fDuration - fFade * 2f)
                .Append(m_canvasGroup.DOFade(0f, fFade)).AppendCallback(onEnd);
        }

        private void onEnd()
        {
            m_sequence = null;
            gameObject.SetActive(false);

            UnityAction unityaction = m_unityaction;
            m_unityaction = null;
            if (unityaction != null)
                unityaction();
        }

        void OnDestroy()
        {
            if (m_sequence != null)
                m_sequence.Kill();
        }
    }
}
