/*
 * Drives one slot icon: it shows a sprite picked from the scene's SpriteGroup and runs timed win,
 * bonus or dimming effects on it. Each public Play method stores an end callback and passes a
 * start/stop delegate to the private PlayAni, which arms a timer. Update then calls that delegate
 * with true on the first ticking frame and with false once the set time has passed, and then fires
 * the callback. m_eGameNo picks which effect variant each delegate uses.
 */
using UnityEngine;
using UnityEngine.UI;
using Public;
using DG.Tweening;

namespace GameService006
{
    public class PlayUnit : MonoBehaviour
    {
        /// <summary>
        /// Chooses the effect variant: the default and 39 variants animate the effect Image through
        /// SpriteAnim, while 84 hides that Image and plays m_AniEffect_84 instead.
        /// </summary>
        private enum E_GAMENO
        {
            GAME_DEFAULT = 0,
            GAME_39 = 1,
            GAME_84 = 2
        }
        [SerializeField]
        private E_GAMENO m_eGameNo;

        private Image m_img;

        private Image m_ImgEffect;
        [SerializeField]
        private Animator m_AniEffect_84;

        private SpriteGroup m_SpriteGroup;

        private SpriteAnim m_SpriteAni;

        private UTimer_Test.DelayTimer m_timerfake;
        [SerializeField]
        private Transform m_tBg;

        /// <summary>
        /// Only changes when setIcon gets an index inside the sprite array, so it always matches
        /// the sprite last shown.
        /// </summary>
        private int m_iIconIndex;

        public int iIconIndex
        {
            get { return m_iIconIndex; }
        }

        public delegate void EndCallBack();
        /// <summary>
        /// Assigned with = rather than +=, so each Play call replaces the previous end callback
        /// instead of adding to it.
        /// </summary>
        private event EndCallBack m_CallBack;

        private bool m_bWin;

        public bool bWin
        {
            get { return m_bWin; }
            set { m_bWin = value; }
        }

        /// <summary>
        /// Each lookup runs only if the field is still null, so values set before Awake are kept.
        /// </summary>
        private void Awake()
        {
            Transform A = transform;

            if (null == m_img)
            {
                m_img = A.GetComponent<Image>();
            }

            if (null == m_ImgEffect)
            {
                // Needs a child named "Effect" carrying an Image.
                m_ImgEffect = A.Find("Effect").GetComponent<Image>();
            }

            if (null == m_SpriteAni)
            {
                // Scene-wide lookups, so every PlayUnit shares the same SpriteAnim and
                // SpriteGroup.
                m_SpriteAni = (SpriteAnim)FindObjectOfType(typeof(SpriteAnim));
            }

            if (null == m_SpriteGroup)
            {
                m_SpriteGroup = (SpriteGroup)FindObjectOfType(typeof(SpriteGroup));
            }

            if (null == m_timerfake)
            {
                m_timerfake = (UTimer_Test.DelayTimer)gameObject.AddComponent(typeof(UTimer_Test.DelayTimer));
            }

            if (null == m_tBg)
            {
                m_tBg = GameObject.Find("Front_Bg").GetComponent<Transform>();
            }

            // The effect stays hidden until a win or bonus delegate turns it on.
            if (null != m_ImgEffect)
            {
                m_ImgEffect.enabled = false;
            }
        }

        public void setIcon(int _iIndex)
        {
            // Negative or too-large indices are ignored and leave the current sprite and index
            // unchanged.
            if (_iIndex >= 0)
            {
                if (_iIndex < m_SpriteGroup.getSprite.Length)
                {
                    m_iIconIndex = _iIndex;
                    m_img.sprite = m_SpriteGroup.getSprite[_iIndex];
                }
            }
        }

        /// <summary>
        /// Moves the effect Image under the background transform and copies the scale of t, so the
        /// effect no longer follows this icon's own parent.
        /// </summary>
        public void setEffect(Transform t)
        {
            if (null != m_ImgEffect)
            {
                Transform trans = m_ImgEffect.transform;
                trans.SetParent(m_tBg);
                trans.localScale = t.localScale;
            }


        }

        public void setEnable(bool bEnable)
        {
            m_img.enabled = bEnable;
        }

        #region play move funciotn


        /// <summary>
        /// Plays the win effect for _fTime seconds, then calls _CallBack.
        /// </summary>
        public void PlayAni(float _fTime, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;

            PlayAni(_fTime, PlayWinAni);


        }

        public void PlayBonus(float _fTime, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            PlayAni(_fTime, PlayBonusAni);
        }

        public void PlayBlack(float _fTime, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            PlayAni(_fTime, PlayBlackAni);
        }

        /// <summary>
        /// With true it starts the bonus effect for the current variant; with false it stops that
        /// same variant's effect.
        /// </summary>
        private void PlayBonusAni(bool _bEnable)
        {
            if (_bEnable)
            {
                switch (m_eGameNo)
                {
                    case E_GAMENO.GAME_DEFAULT:
                        m_ImgEffect.enabled = _bEnable;
                        m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprEffect, 1.5f, true);
                        break;
                    case E_GAMENO.GAME_39:
                        m_ImgEffect.enabled = _bEnable;
                        m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprBonusEffect, 1.5f, true);
                        m_ImgEffect.SetNativeSize();
                        break;
                    case E_GAMENO.GAME_84:
                        // The 84 variant hides the sprite effect Image, since its effect comes
                        // from the Animator.
                        m_ImgEffect.enabled = !_bEnable;
                        if (null != m_AniEffect_84)
                        {
                            m_AniEffect_84.Play("IconBox");
                        }
                        break;
                }
            }
            else
            {
                switch (m_eGameNo)
                {
                    case E_GAMENO.GAME_DEFAULT:
                        m_SpriteAni.Stop(m_ImgEffect);
                        break;
                    case E_GAMENO.GAME_39:
                        m_SpriteAni.Stop(m_ImgEffect);
                        break;
                    case E_GAMENO.GAME_84:
                        if (null != m_AniEffect_84)
                        {
                            m_AniEffect_84.CrossFade("Stop", 0.1f);
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Dims the icon to grey while active and restores white afterwards, only for the 39
        /// variant; other variants show no change.
        /// </summary>
        private void PlayBlackAni(bool _bEnable)
        {
            if (_bEnable)
            {
                Debug.Log("i's my life");
                if (m_eGameNo == E_GAMENO.GAME_39)
                    m_img.color = new Color32(110, 110, 110, 255);
            }
            else
            {
                if (m_eGameNo == E_GAMENO.GAME_39)
                    m_img.color = new Color32(255, 255, 255, 255);
            }

        }

        private void PlayWinAni(bool _bEnable)
        {
            if (_bEnable)
            {
                switch(m_eGameNo)
                {
                    case E_GAMENO.GAME_DEFAULT:
                        m_ImgEffect.enabled = _bEnable;
                        m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprEffect, 1.5f, true);
                        break;
                    case E_GAMENO.GAME_39:
                        m_ImgEffect.enabled = _bEnable;
                        m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprEffect, 1.5f, true);
                        m_ImgEffect.SetNativeSize();
                        break;
                    case E_GAMENO.GAME_84:
                        m_ImgEffect.enabled = !_bEnable;
                        if (null != m_AniEffect_84)
                        {
                            m_AniEffect_84.Play("IconBox");
                        }
                        break;
                }
            }
            else
            {
                // Unlike the bonus stop, this picks the stop path by whether m_AniEffect_84 is
                // assigned, not by m_eGameNo.
                if (null != m_AniEffect_84)
                {
                    m_AniEffect_84.CrossFade("Stop", 0.1f);
                }
                else
                {
                    m_SpriteAni.Stop(m_ImgEffect);
                }
            }
        }
        #endregion

        #region timer function
        private void Update()
        {
            UpdateTick();
        }

        public delegate void AniPlay(bool _bEnble);

        /// <summary>
        /// Shared timer state: m_bAni arms the timer, m_fAniTimer counts elapsed seconds, m_fTime
        /// is the length and m_AniPlay the delegate to call.
        /// </summary>
        private float m_fAniTimer;
        private bool m_bAni;
        private float m_fTime;
        private AniPlay m_AniPlay;
        public void UpdateTick()
        {
            if (m_bAni)
            {
                // A zero timer marks the first ticking frame, so the start call happens once per
                // run.
                if (m_fAniTimer == 0.0f)
                {
                    m_AniPlay(true);
                }

                m_fAniTimer += Time.deltaTime;

                // For example, with _fTime 2.0 at 60 frames per second the stop comes after about
                // 120 frames; with _fTime 0 start and stop both happen in the same frame.
                if (m_fAniTimer >= m_fTime)
                {
                    m_AniPlay(false);
                    m_bAni = false;

                    m_fAniTimer = 0.0f;

                    // The timer is reset before the callback runs, so the callback may start a new
                    // animation right away.
                    if (m_CallBack != null)
                    {
                        m_CallBack();
                    }
                }
            }

        }

        /// <summary>
        /// Only arms the timer; nothing visible happens until the next Update.
        /// </summary>
        private void PlayAni(float _fTime, AniPlay _AniPlay)
        {
            m_fTime = _fTime;
            m_AniPlay = _AniPlay;

            m_bAni = true;

        }
        #endregion
    }
}
