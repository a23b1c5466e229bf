/*
 * Shows a won amount as formatted text on a canvas group, drives its alpha with a DOTween sequence
 * while a sound clip plays, then hides the object and runs the caller's completion action. A call
 * with zero or negative money skips the display and runs the action at once. While a display is
 * running, m_bRunMoney makes further calls return without showing anything or ever invoking their
 * action. TweenCallback clears the running state when the sequence ends, and OnDestroy kills any
 * sequence still alive.
 */
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;
using UITools;
using UnityEngine;
using Public;

namespace GameService003
{
    public class SpeedUpWinEffect : MonoBehaviour, IWinEffect
    {
        [SerializeField]
        private CanvasGroup m_cCanvasGroup;
        [SerializeField]
        private UITools.UICharGenerator m_uichargenerator;
        private bool m_bRunMoney;
        private UnityAction m_unityaction;

        [SerializeField]
        private AudioClip m_audioclip;

        #region ISlotMachineWinEffect
        public void showEarnMoney(int _iMoney, UnityAction _unityaction, float _fDuration = 2f)
        {
            if (_iMoney > 0)
            {
                // A call made during a display is dropped together with its action.
                if (!m_bRunMoney)
                {
                    m_unityaction = _unityaction;
                    m_bRunMoney = true;

                    // "N0" gives group separators and no decimals, e.g. 1234567 becomes
                    // "1,234,567" in a culture that groups with commas.
                    m_uichargenerator.ShowWork(_iMoney.ToString("N0"));
                    m_cCanvasGroup.alpha = 1f;

                    gameObject.SetActive(true);

                    m_sequence= DOTween.Sequence();
                    // The steps are 0.3 s to alpha 1, a 0.9 s hold, then 0.3 s to alpha 0, so a
                    // display lasts 1.5 s before TweenCallback runs.
                    m_sequence.Append(DOTween.To(DOGetter, DOSetter, 1f, 0.3f)).AppendInterval(0.9f)
                        .Append(DOTween.To(DOGetter, DOSetter, 0f, 0.3f).OnComplete(TweenCallback));
                    PlayMusic(m_audioclip);
                }
            }
            else
            {
                // With nothing to show, the caller's flow continues immediately.
                _unityaction();
            }
        }

        DOGetter<float> DOGetter
        {
            // The delegate is created on first use and reused by every later tween.
            get
            {
                if (m_DOGetter == null)
                    m_DOGetter = new DOGetter<float>(Getter);
                return m_DOGetter;
            }
        }

        DOSetter<float> DOSetter
        {
            get
            {
                if (m_DOSetter == null)
                    m_DOSetter = new DOSetter<float>(Setter);
                return m_DOSetter;
            }
        }
        #endregion

        private float Getter()
        {
            return m_cCanvasGroup.alpha;
        }

        private void Setter(float _fValue)
        {
            m_cCanvasGroup.alpha = _fValue;
        }

        void TweenCallback()
        {
            // Hiding the object comes first, so an animation started from the callback can show it
            // again.
            gameObject.SetActive(false);

            m_bRunMoney = false;
            if (m_unityaction != null)
            {
                //reset 要先做，因為callback裡面可能會有別動畫的啟動
                UnityAction unityaction = m_unityaction;
                m_unityaction = null;
                unityaction();
            }
        }

        private void PlayMusic(AudioClip audio)
        {
            AudioPlayer audioPlayer = SoundPlayer.PlaySound(audio, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);
        }

        void OnDestroy()
        {
            if (m_unityaction != null)
                m_unityaction = null;

            // Killing the sequence stops its OnComplete from calling TweenCallback after this
            // object has been destroyed.
            if(m_sequence!=null)
            {
                m_sequence.Kill();
                m_sequence = null;
            }
        }

        private DOGetter<float> m_DOGetter;
        private DOSetter<float> m_DOSetter;
        private Sequence m_sequence;
    }
}
