/*
 * Overlay for one reel cell that shows an icon-piece sprite from the shared SpriteGroup and plays
 * timed win and free animations. DoWinAni or DoFreeAni arms a timer through PlayAni. The caller
 * must then call UpdateTick every frame, which starts the animation on the first tick, stops it
 * once the set time has passed and runs the callback. Init finds the shared SpriteAnim and
 * SpriteGroup, the Effect child and the Bg object, and must precede setEffect and setIcon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService023
{
    public class PlayUnit : Public.CSlotUnit
    {
        [SerializeField]
        private Image m_imgIcon;
        [SerializeField]
        private Image m_ImgEffect;
        /// <summary>
        /// Speed argument passed to every SpriteAnim playback started here.
        /// </summary>
        [SerializeField]
        private float m_fSlowSpeed = 1f;
        private Public.SpriteAnim m_SpriteAni;
        private SpriteGroup m_SpriteGroup;
        public Transform m_tEffect;
        private Transform m_tBg;
        private event PlayUnit.EndCallBack m_CallBack;
        /// <summary>
        /// Seconds since the current animation started; 0 means it has not started yet.
        /// </summary>
        private float m_fAniTimer;
        private bool m_bAni;
        private float m_fTime;
        private PlayUnit.AniPlay m_AniPlay;
        private int m_iLoopTIme;
        /// <summary>
        /// Icon sprite saved while the free animation takes over the icon image, restored when it
        /// ends.
        /// </summary>
        private Sprite m_sprFree;

        public void SetUnitEnable(bool _bEnable)
        {
            m_imgIcon.enabled = _bEnable;
        }

        public void UpdateTick()
        {
            if (m_bAni)
            {
                // A timer at zero marks the first tick after PlayAni, so the start step runs once.
                if (m_fAniTimer == 0f)
                {
                    m_AniPlay(true);
                }
                m_fAniTimer += Time.deltaTime;
                // If m_fTime does not exceed the first frame's deltaTime, start and stop happen on
                // the same tick.
                if (m_fAniTimer >= m_fTime)
                {
                    m_AniPlay(false);
                    m_bAni = false;
                    // Reset before the callback, so the callback can start a new animation that
                    // begins on the next tick.
                    m_fAniTimer = 0f;
                    if (m_CallBack != null)
                        m_CallBack();
                }
            }
        }

        private void PlayAni(float _fTime, PlayUnit.AniPlay _AniPlay)
        {
            m_fTime = _fTime;
            m_AniPlay = _AniPlay;
            m_bAni = true;
        }

        public void Init()
        {
            if (null == m_SpriteAni)
            {
                m_SpriteAni = (FindObjectOfType(typeof(Public.SpriteAnim)) as Public.SpriteAnim);
            }
            if (null == m_SpriteGroup)
            {
                m_SpriteGroup = (FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup);
            }
            if (null == m_tEffect)
            {
                // The prefab needs a child named Effect, and the scene needs a GameObject named
                // Bg.
                m_tEffect = transform.Find("Effect").transform;
            }
            if (null == m_tBg)
            {
                m_tBg = GameObject.Find("Bg").GetComponent<Transform>();
            }
            if (null != m_ImgEffect)
            {
                m_ImgEffect.enabled = false;
            }
        }

        /// <summary>
        /// Reparents the effect under the shared Bg object and copies t's scale and world position,
        /// so it stays over this cell outside the cell's own hierarchy.
        /// </summary>
        public void setEffect(Transform t)
        {
            m_tEffect.SetParent(m_tBg);
            m_tEffect.localScale = t.localScale;
            m_tEffect.position = t.position;
        }

        /// <summary>
        /// Stores the piece index in the base's m_iIconIndex and picks the sprite for icon, size
        /// and piece index.
        /// </summary>
        public void setIcon(int _iIcon, int _iSize, int _iIndex)
        {
            m_iIconIndex = _iIndex;
            m_imgIcon.sprite = m_SpriteGroup.getSprIcon(_iIcon, _iSize, _iIndex);
        }

        public void DoWinAni(float _fTime, int _LoopTime, PlayUnit.EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_iLoopTIme = _LoopTime;
            PlayAni(_fTime, new PlayUnit.AniPlay(PlayWinAni));
        }

        public void DoFreeAni(float _fTime, int _LoopTime, PlayUnit.EndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_iLoopTIme = _LoopTime;
            PlayAni(_fTime, new PlayUnit.AniPlay(PlayFreeAni));
        }

        /// <summary>
        /// True shows the effect image and plays the frame-effect sprites on it; false stops it.
        /// Without an effect image nothing happens.
        /// </summary>
        private void PlayWinAni(bool _bEnable)
        {
            if (_bEnable)
            {
                if (null != m_ImgEffect)
                {
                    m_ImgEffect.enabled = _bEnable;
                    m_SpriteAni.PlayWithLoopTime(m_ImgEffect, getSprEffectGroup(), m_iLoopTIme, m_fSlowSpeed, true, null);
                }
            }
            else
            {
                if (null != m_ImgEffect)
                {
                    m_SpriteAni.Stop(m_ImgEffect, true);
                }
            }
        }

        /// <summary>
        /// Plays the free animation on the icon image itself, sizing it natively once at the start;
        /// on stop the saved icon sprite returns at its native size.
        /// </summary>
        private void PlayFreeAni(bool _bEnable)
        {
            if (_bEnable)
            {
                if (null != m_imgIcon)
                {
                    m_sprFree = m_imgIcon.sprite;
                    m_imgIcon.enabled = _bEnable;
                    m_SpriteAni.PlayWithLoopTime(m_imgIcon, m_SpriteGroup.getSprFreeAni, m_iLoopTIme, m_fSlowSpeed, false, null);
                    m_imgIcon.SetNativeSize();
                }
            }
            else
            {
                if (null != m_imgIcon)
                {
                    m_SpriteAni.Stop(m_imgIcon, false);
                }
                m_imgIcon.sprite = m_sprFree;
                m_imgIcon.SetNativeSize();
            }
        }

        private Sprite[] getSprEffectGroup()
        {
            Sprite[] array = null;
            array = m_SpriteGroup.getSprFrameEffect;
            return array;
        }

        public delegate void AniPlay(bool _bEnble);
        public delegate void EndCallBack();
    }
}
