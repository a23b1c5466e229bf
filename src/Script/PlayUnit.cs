/*
 * Shows one symbol icon over a reel slot and plays a timed win animation on it. DoWinAni stores a
 * duration and a callback. Each later UpdateTick call starts the Animator's Win state, adds frame
 * time and, once the duration is reached, returns to Idle, resizes the icon and invokes the
 * callback. The class has no Update method, so the timer advances only when another object calls
 * UpdateTick. setIcon picks a sprite by index from a shared SpriteGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService017
{
    public class PlayUnit : MonoBehaviour
    {
        public delegate void AniPlay(bool _bEnble);
        public delegate void EndCallBack();

        [SerializeField]
        private SpriteGroup m_SpriteGroup = null;

        [SerializeField]
        private Image m_imgIcon = null;

        [SerializeField]
        private Animator m_Ani = null;

        /// <summary>
        /// Each DoWinAni call replaces this callback rather than adding to it, and it is kept after
        /// firing.
        /// </summary>
        private event EndCallBack m_CallBack;

        private float m_fAniTimer = 0;
        private bool m_bAni = false;
        private float m_fTime = 0;
        private AniPlay m_AniPlay;

        public void SetUnitEnable(bool _bEnable)
        {
            this.m_imgIcon.enabled = _bEnable;
        }

        /// <summary>
        /// A zero timer marks the first tick of a run, which switches the animation on; e.g. with
        /// _fTime 1 at 60 frames per second it ends after about 60 ticks.
        /// </summary>
        public void UpdateTick()
        {
            if (this.m_bAni)
            {
                if (this.m_fAniTimer == 0)
                {
                    this.m_AniPlay(true);
                }
                this.m_fAniTimer += Time.deltaTime;

                if (this.m_fAniTimer >= this.m_fTime)
                {
                    this.m_AniPlay(false);
                    this.m_bAni = false;
                    // Zeroing the timer lets the next DoWinAni start with the on call again.
                    this.m_fAniTimer = 0;

                    if (this.m_CallBack != null) this.m_CallBack();
                    
                }
            }            
        }

        private void PlayAni(float _fTime, AniPlay _AniPlay)
        {
            this.m_fTime = _fTime;
            this.m_AniPlay = _AniPlay;
            this.m_bAni = true;
        }

        //=============================================================

        private void Awake()
        {
            // Falls back to any SpriteGroup in the scene and to this object's Animator when none
            // is assigned in the inspector.
            if(null == this.m_SpriteGroup)
            {
                this.m_SpriteGroup = FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;
            }
            if(null == this.m_Ani)
            {
                this.m_Ani = GetComponent<Animator>();
            }
        }
        public void setIcon(int _iIndex)
        {
            // 153 maps to sprite 7; an index outside the sprite array leaves the current sprite in
            // place.
            if (_iIndex == 153)
            {
                _iIndex = 7;
            }

            if (_iIndex < this.m_SpriteGroup.getSprite.Length && _iIndex >= 0)
            {
                this.m_imgIcon.sprite = this.m_SpriteGroup.getSprite[_iIndex];
            }
        }

        public void DoWinAni(float _fTime, EndCallBack _CallBack)
        {
            this.m_CallBack = _CallBack;
            PlayAni(_fTime, new AniPlay(PlayWinAni));
        }

        private void PlayWinAni(bool _bEnable)
        {
            if (_bEnable)
            {
                this.m_Ani.Play("Win");
            }
            else
            {
                this.m_Ani.Play("Idle");
                // After the win animation ends, the icon is resized to its sprite's native size.
                this.m_imgIcon.SetNativeSize();
            }
        }
    }
}
