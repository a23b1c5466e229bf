/*
 * One reel cell: it shows an icon sprite, slides down with DOTween moves, and plays timed win,
 * bonus and explosion animations. Init must run first, because it caches the Image components and
 * finds the scene's shared SpriteAnim and SpriteGroup by type. DoWinAni, PlayBonus and PlayExpAni
 * only store a duration and a handler through PlayAni. UpdateTick, driven from outside, calls that
 * handler with true on the first tick and with false when the time runs out, and then invokes the
 * stored callback. During an animation, the animator's parent object is moved under the SpriteAnim
 * transform and moved back when the animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameService011
{
    public class PlayUnit : MonoBehaviour
    {
        private Image m_img = null;
        private Image m_ImgEffect = null;
        private SpriteGroup m_SpriteGroup = null;
        private Public.SpriteAnim m_SpriteAni = null;
        private int m_iIconIndex;

        [SerializeField]
        private Animator m_Animator = null;
        [SerializeField]
        private Image m_imgAniIcon = null;
        [SerializeField]
        private Image m_imgShiny = null;
        [SerializeField]
        private Image m_imgShadow = null;
        [SerializeField]
        private Image m_imgBlack = null;
        [SerializeField]
        private GameObject m_objBonus = null;
        [SerializeField]
        private Transform m_flyBat = null;
        [SerializeField]
        private Transform m_flyBatPar = null;
        /// <summary>
        /// The setter only accepts -1, which clears the index; any other value is ignored, and real
        /// indices come in through setIcon.
        /// </summary>
        public int iIconIndex
        {
            get { return m_iIconIndex; }
            set
            {
                if (value == -1)
                    m_iIconIndex = value;
            }
        }

        /// <summary>
        /// Base time step in seconds for the drop tweens; move durations and delays are multiples
        /// of it.
        /// </summary>
        private float m_fx = 0.1f;
        private static float UNIT_HEIGHT;
        private bool m_bExplosion = false;
        /// <summary>
        /// An exact value of 0 means the current animation has not started; UpdateTick relies on
        /// this to call the start handler once.
        /// </summary>
        private float m_fAniTimer = 0.0f;
        private bool m_bAni = false;
        private float m_fTime = 0.0f;
        private bool m_bFallDown = false;

        /// <summary>
        /// Set true by DoWinAni and PlayBonus and false by PlayExpAni; finishing an animation
        /// leaves it unchanged.
        /// </summary>
        private bool bDoAni = false;
        public bool m_bDoAni => bDoAni;
        public bool bExplosion
        {
            get { return m_bExplosion; }
            set { m_bExplosion = value; }
        }
        public bool bFallDown
        {
            get { return m_bFallDown; }
            set { m_bFallDown = value; }
        }



        public delegate void EndCallBack();
        /// <summary>
        /// Assigned with "=", so each new animation replaces the previous listener; it is invoked
        /// once when that animation ends.
        /// </summary>
        event EndCallBack m_CallBack;

        public delegate void AniPlay(bool _bEnble);
        private AniPlay m_AniPlay;

        public void Init()
        {
            Transform tfParent = transform;
            if (null == m_img)
            {
                m_img = tfParent.GetComponent<Image>();
            }
            if (null == m_ImgEffect)
            {
                // A child named "Effect" with an Image must exist, otherwise Find returns null and
                // GetComponent throws.
                m_ImgEffect = tfParent.Find("Effect").GetComponent<Image>();
            }
            if (null == m_SpriteAni)
            {
                m_SpriteAni = FindObjectOfType(typeof(Public.SpriteAnim)) as Public.SpriteAnim;
            }
            if (null == m_SpriteGroup)
            {
                m_SpriteGroup = FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;
            }
            if (m_Animator != null)
            {
                if (null == m_imgShadow)
                {
                    // When an Animator is assigned and no shadow image is set, the black overlay
                    // is looked up by its full scene path.
                    m_imgBlack = GameObject.Find("GameService11/GameService11Main/Canvas/Bg/Win_Black").GetComponent<Image>();
                }
            }
            m_ImgEffect.enabled = false;
        }

        public void setIcon(int _iIndex)
        {
            m_iIconIndex = _iIndex;
            // The index must be valid for getSprite, or the array access throws. The stored index
            // later selects the win clip in PlayWinAni.
            m_img.sprite = m_SpriteGroup.getSprite[_iIndex];
        }

        public void setEnable(bool bEnable)
        {
            m_img.enabled = bEnable;
        }

        public void setPosUp()
        {
            transform.localPosition = new Vector3(0f, 166f, 0f);
        }

        public void setDown(int _iDownCount)
        {
            // A relative move of 166 units down per count over one m_fx step; for a count of 2,
            // the cell moves 332 units down in 0.1 s.
            Tweener tween = transform.DOLocalMoveY(-166f * _iDownCount, m_fx, false)
                .SetRelative()
                .SetEase(Ease.Linear);
        }

        /// <summary>
        /// No SetRelative here, so the target is the absolute local y -166 × down count. The
        /// duration is m_fx × (down + 1), and the delay is m_fx × (2 - down - (3 - explo)). For
        /// example, explo 3 and down 1 give target -166, a duration of 0.2 s and a delay of 0.1 s,
        /// so cells that fall farther start earlier.
        /// </summary>
        public void setPos(int _iExploCount, int _iDownCount, TweenCallback _CallBack)
        {
            Tweener tween = transform.DOLocalMoveY(-166f * _iDownCount, m_fx * _iDownCount + m_fx, false)
                .SetDelay(m_fx * 2.0f - ((_iDownCount + (3 - _iExploCount)) * m_fx))
                .SetEase(Ease.Linear).OnComplete(_CallBack);
        }

        public void DoWinAni(float _fTime, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            // The duration depends on the Animator variant: with a shadow it is stretched by 1.3
            // (1.0 becomes 1.3); without a shadow it is fixed at 1.2; with no Animator it is used
            // as given.
            if (null != m_Animator)
            {
                if (null != m_imgShadow)
                {
                    _fTime *= 1.3f;
                }
                else
                    _fTime = 1.2f;
            }
            PlayAni(_fTime, this.PlayWinAni);

            if (null != m_imgBlack)
            {
                if( m_imgBlack.enabled == false)
                    m_imgBlack.enabled = true;
            }
            bDoAni = true;
        }

        public void PlayBonus(float _fTime, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            // With a bonus object the animation runs 0.1 s longer through PlayBonusAni; otherwise
            // the bonus looks like a normal win.
            if (null != m_objBonus)
            {
                _fTime += 0.1f;
                PlayAni(_fTime, this.PlayBonusAni);
            }
            else
                PlayAni(_fTime, this.PlayWinAni);

            if (null != m_imgBlack)
            {
                if (m_imgBlack.enabled == false)
                    m_imgBlack.enabled = true;
            }
            bDoAni = true;
        }

        public void PlayExpAni(float _fTime, EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            // With a shadow the time is stretched by 1.2; an Animator without a shadow gets a
            // fixed 1.7 s.
            if (null != m_Animator)
            {
                if (null != m_imgShadow)
                    _fTime *= 1.2f;
                else
                    _fTime = 1.7f;
            }
            bDoAni = false;
            PlayAni(_fTime, this.PlayExpAni);
        }

        public void setExpAni()
        {

        }

        private void PlayBonusAni(bool _bEnable)
        {
            if (_bEnable)
            {
                if(null != m_objBonus)
                {
                    m_img.enabled = true;
                    m_objBonus.SetActive(true);
                    // The bonus object is moved under the SpriteAnim transform while it plays and
                    // put back under this cell when the animation ends.
                    m_objBonus.transform.SetParent(m_SpriteAni.transform);
                }
                else
                {
                    m_ImgEffect.enabled = _bEnable;
                    if (m_SpriteGroup.getInitEffect.Length == 0)
                        m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprEffect, 1.5f, true);
                    else
                        m_SpriteAni.PlayWithInit(m_ImgEffect, m_SpriteGroup.getInitEffect, m_SpriteGroup.getSprEffect, 1.0f);
                }
            }
            else
            {
                if (null != m_objBonus)
                {
                    m_objBonus.transform.SetParent(transform);
                    m_objBonus.SetActive(false);
                }

                if (null != m_imgBlack)
                {
                    if (m_imgBlack.enabled)
                        m_imgBlack.enabled = false;
                }
                m_SpriteAni.Stop(m_ImgEffect, true);
            }
        }

        private void PlayWinAni(bool _bEnable)
        {
            if (_bEnable)
            {
                m_ImgEffect.enabled = _bEnable;
                // An empty opening-frame array makes the effect loop its frames directly;
                // otherwise the opening frames play first.
                if (m_SpriteGroup.getInitEffect.Length == 0)
                    m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprEffect, 1f, true);
                else
                    m_SpriteAni.PlayWithInit(m_ImgEffect, m_SpriteGroup.getInitEffect, m_SpriteGroup.getSprEffect, 1.0f);

                // With an Animator, the frame effect is hidden again and the icon is copied to the
                // animated image. For the variant without a shadow, icon 6 also gets effect frames
                // on the animated icon, icons 0 to 2 play the "Win" state, and higher icons play
                // "Win_2".
                if (null != m_Animator)
                {
                    m_ImgEffect.enabled = !_bEnable;
                    m_img.enabled = false;
                    m_imgAniIcon.sprite = m_img.sprite;
                    if (null != m_imgShiny)
                    {
                        m_imgShiny.sprite = m_img.sprite;
                    }
                    m_Animator.transform.parent.SetParent(m_SpriteAni.transform);
                    m_Animator.gameObject.SetActive(_bEnable);
                    if (null != m_imgShadow)
                    {
                        m_imgShadow.sprite = m_img.sprite;
                    }
                    else
                    {
                        if (m_iIconIndex == 6)
                        {
                            m_SpriteAni.Play(m_imgAniIcon, m_SpriteGroup.getSprEffect, 5f, false);
                        }

                        if (m_iIconIndex <= 2)
                            m_Animator.Play("Win");
                        else
                            m_Animator.Play("Win_2");
                    }
                }
            }
            else
            {
                if (null != m_Animator)
                {
                    // Only the shadow variant is moved back under this cell and deactivated here;
                    // the base icon is shown again in both Animator variants.
                    if (null != m_imgShadow)
                    {
                        m_Animator.transform.parent.SetParent(transform);
                        m_Animator.gameObject.SetActive(_bEnable);
                    }
                    m_img.enabled = true;
                    m_SpriteAni.Stop(m_imgAniIcon, true);
                    if (null != m_imgBlack)
                    {
                        if (m_imgBlack.enabled)
                        {
                            m_imgBlack.enabled = false;
                        }
                    }
                }
                m_SpriteAni.Stop(m_ImgEffect, true);
            }
        }

        private void PlayExpAni(bool _bEnable)
        {
            if (_bEnable)
            {
                // The base icon stays hidden after the explosion ends, because the end branch does
                // not re-enable it; setEnable(true) shows it again.
                m_img.enabled = false;
                if (null != m_Animator)
                {
                    // An Animator without a shadow plays its "Icon" state instead of the explosion
                    // frames and returns before the frame effect starts.
                    if (null == m_imgShadow)
                    {
                        m_img.enabled = false;
                        m_imgAniIcon.sprite = m_img.sprite;
                        if (null != m_imgShiny)
                        {
                            m_imgShiny.sprite = m_img.sprite;
                        }
                        m_Animator.transform.parent.SetParent(m_SpriteAni.transform);
                        m_Animator.gameObject.SetActive(true);
                        m_Animator.Play("Icon");

                        return;
                    }
                }
                m_ImgEffect.enabled = _bEnable;
                m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprExplosion, 1f, true);
            }
            else
            {
                if (null != m_Animator)
                {
                    if (null == m_imgShadow)
                    {
                        m_Animator.transform.parent.SetParent(transform);
                        if (null != m_flyBat)
                            m_flyBat.SetParent(m_flyBatPar);
                        m_Animator.gameObject.SetActive(false);
                    }
                }

                m_SpriteAni.Stop(m_ImgEffect, true);
            }
        }

        /// <summary>
        /// Must be called once per frame. For example, with m_fTime 1.2 and about 0.016 s per
        /// frame, the start handler runs on the first tick, and the end handler and callback run on
        /// the tick where the sum reaches 1.2, roughly 75 ticks later. A duration of 0 or less
        /// starts and ends on the same tick.
        /// </summary>
        public void UpdateTick()
        {
            if (true == m_bAni)
            {
                if (0.0f == m_fAniTimer)
                    m_AniPlay.Invoke(true);

                m_fAniTimer += Time.deltaTime;

                if (m_fAniTimer >= m_fTime)
                {
                    //播結束
                    m_AniPlay.Invoke(false);
                    m_fAniTimer = 0.0f;
                    m_bAni = false;
                    if (m_CallBack != null)
                    {
                        m_CallBack();
                    }
                }
            }
        }

        /// <summary>
        /// The timer is not reset here, so calling this while an animation is still running keeps
        /// the old elapsed time against the new duration and skips the new start call.
        /// </summary>
        private void PlayAni(float _fTime, AniPlay _AniPlay)
        {
            m_fTime = _fTime;
            m_AniPlay = _AniPlay;
            m_bAni = true;
        }
    }
}
