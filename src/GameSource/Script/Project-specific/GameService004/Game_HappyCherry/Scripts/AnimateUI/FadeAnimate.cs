/*
 * Fades an Image's alpha between 0 and 1 as an Animate subclass. PlayFadeIn or PlayFadeOut clears
 * both end flags, pins the starting alpha, sets the sign of m_fFadeSpeed and starts the animation.
 * Each DoPerFrame call then steps alpha by that speed; on reaching 0 or 1 it clamps the alpha,
 * sets the matching flag and pauses. DoOnAniPause notifies the IFadeAnimateCallBack first and the
 * inherited end callback second, when each is set. SetAlpha jumps straight to a value without
 * stepping.
 */
using UnityEngine;
using UnityEngine.UI;
using UIAnimate;

namespace GameService004
{
    [RequireComponent(typeof(Image))]
    public class FadeAnimate : Animate
    {
        [SerializeField]
        protected Image m_imgFade;

        private IFadeAnimateCallBack m_FadeCallBack;
        /// <summary>
        /// Both flags are cleared when a fade starts and are set only at an end value, either by
        /// DoPerFrame or by SetAlpha at exactly 0 or 1.
        /// </summary>
        private bool m_bIsFadeIn = false, m_bIsFadeOut = false;
        [Range(0, 1)]
        [SerializeField]
        private float m_fFadeSpeed=0.1f;

        public float FadeSpeed
        {
            get
            {
                return m_fFadeSpeed;
            }
            set
            {
                m_fFadeSpeed = value;
            }
        }


        public bool IsFadeIn
        {
            get
            {
                return m_bIsFadeIn;
            }
        }

        public bool IsFadeOut
        {
            get
            {
                return m_bIsFadeOut;
            }
        }

        void Awake()
        {
            if (null == m_imgFade)
            {
                m_imgFade = GetComponent<Image>();
            }
        }

        public void SetFadeCallBack(IFadeAnimateCallBack __FadeCallBack)
        {
            m_FadeCallBack = __FadeCallBack;
        }

        //渐入
        public void PlayFadeIn()
        {
            m_bIsFadeIn = false;
            m_bIsFadeOut = false;

            Color tempColor = m_imgFade.color;
            tempColor.a = 0;
            m_imgFade.color = tempColor;
            if (0 > m_fFadeSpeed)
            {
                m_fFadeSpeed = -m_fFadeSpeed;
            }
            Play();
        }

        //渐出
        public void PlayFadeOut()
        {
            m_bIsFadeIn = false;
            m_bIsFadeOut = false;

            Color tempColor = m_imgFade.color;
            tempColor.a = 1;
            m_imgFade.color = tempColor;


            if (0 < m_fFadeSpeed)
            {
                m_fFadeSpeed = -m_fFadeSpeed;
            }
            Play();
        }


        public void SetAlpha(float _fAlpha)
        {

            if (_fAlpha == 0)
            {
                m_bIsFadeOut = true;
            }
            if (_fAlpha == 1)
            {
                m_bIsFadeIn = true;
            }
            // Stops coroutines on this behaviour before writing alpha; an alpha strictly between 0
            // and 1 sets neither flag.
            StopAllCoroutines();
            Color tempColor = m_imgFade.color;
            tempColor.a = _fAlpha;
            m_imgFade.color = tempColor;
        }

        protected override void DoPerFrame()
        {
            if (1 >= m_imgFade.color.a && 0 <= m_imgFade.color.a)
            {
                Color tempColor = m_imgFade.color;
                tempColor.a += m_fFadeSpeed;
                m_imgFade.color = tempColor;
            }

            // The step can overshoot, so alpha is clamped back to the end value before the flag is
            // set and Pause is called.
            if (0 >= m_imgFade.color.a)
            {
                Color tempColor = m_imgFade.color;
                tempColor.a = 0.0f;
                m_imgFade.color = tempColor;
                m_bIsFadeOut = true;
                Pause();
            }

            if (1 <= m_imgFade.color.a)
            {
                Color tempColor = m_imgFade.color;
                tempColor.a = 1;
                m_imgFade.color = tempColor;
                m_bIsFadeIn = true;
                Pause();
            }
        }

        protected override void DoOnAniPause()
        {
            if (null != m_FadeCallBack)
            {
                m_FadeCallBack.OnFadeEnd(this);
            }

            if (null != m_AniEndCallBack)
            {
                AniCallBack();
            }
        }

        public interface IFadeAnimateCallBack
        {
            void OnFadeEnd(FadeAnimate _FadeAni);
        }
    }
}
