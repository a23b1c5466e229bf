/*
 * Drives one symbol cell of a reel: the icon it shows, how it moves and which timed effect plays
 * on it. The icon is shown through an Image sprite, a RawImage UV window, an IconEffect, or a coin
 * whose shader property picks the face, depending on which references are set. Movement either
 * bounces the cell down by rows of 132 units or runs an Update-driven fall that wraps until the
 * target icon lands. Effects go through PlayAni and UpdateTick, and every entry point overwrites
 * the single stored callback. Init must run first, because it adds the timer, bounce and
 * sprite-animation components.
 */
namespace GameService007
{
    using Bounce;
    using Public;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UTimer_Test;

    public class PlayUnit : CSlotUnit
    {
        // Fields
        [SerializeField]
        private ESTATE m_eState;
        /// <summary>
        /// Seconds since the current fall started; the fall speeds up as this grows.
        /// </summary>
        private float m_fTimer;
        /// <summary>
        /// Row the cell lands on after a fall; its target y is -132 times this value.
        /// </summary>
        private int m_iUnitNum;
        /// <summary>
        /// Laps counted during a fall, and only while m_bGetData is set.
        /// </summary>
        private int m_iFallCount;
        /// <summary>
        /// Icon shown when a fall lands, set by SetTarget.
        /// </summary>
        private int m_iTargetIcon;
        private UTimer_Test.DelayTimer m_timerFake;
        /// <summary>
        /// State applied by setState once the StartFallDown delay has passed.
        /// </summary>
        private ESTATE m_eReadyState;
        private Bounce.doBounce m_Bounce;
        /// <summary>
        /// Set when a fall lands, and cleared in Update once the cell sits exactly on its row.
        /// </summary>
        private bool m_bPlaySound;
        [SerializeField]
        private Image m_img;
        private Image m_ImgEffect;
        private Image m_ImgIconEffect;
        private RawImage m_RImgIconEffect;
        [SerializeField]
        private IconEffect m_IconEffect;
        [SerializeField]
        private Animator m_Animator;
        [SerializeField]
        private SpriteGroup m_SpriteGroup;
        private SpriteAnim m_SpriteAni;
        [SerializeField]
        private Vector2[] m_UVRect;
        [SerializeField]
        private Vector2 m_UVRectWH = new Vector2(0f, 0f);
        private int m_iIconindex;
        [SerializeField]
        private bool m_bExplosion;
        [SerializeField]
        private bool m_bFallDown;
        /// <summary>
        /// Restitution passed to the landing bounce of a fall.
        /// </summary>
        private float m_fCoefficient_Of_Restitution = 0.35f;
        private static float UNIT_HEIGHT;
        /// <summary>
        /// Shader value for coin icons 0 to 4; for example, icon 2 sets _ImageSelect to 5.
        /// </summary>
        private float[] m_fCoinNum = new float[] { 3f, 4f, 5f, 0f, 1f };
        [SerializeField]
        private Animation[] m_CoinAni;
        [SerializeField]
        private Animation[] m_CoinJumpAni;
        /// <summary>
        /// Fall acceleration: each frame the cell moves 1 + 90 × elapsed-seconds units.
        /// </summary>
        private float m_fSpeed = 90f;
        private Renderer _renderer;
        private MaterialPropertyBlock _propBlock;
        [SerializeField]
        private bool m_bCameraOrthoProjection;
        /// <summary>
        /// Must be true for fall laps to count; while it is false, a fall keeps wrapping.
        /// </summary>
        public bool m_bGetData;
        private bool bDoAni;
        /// <summary>
        /// Duration passed to the landing bounce of a fall.
        /// </summary>
        private float m_fBounceTime = 1.5f;

        private int m_iShader;
        /// <summary>
        /// Seconds the current effect has run; zero means the effect has not been switched on yet.
        /// </summary>
        private float m_fAniTimer;
        private bool m_bAni;
        private float m_fTime;
        private AniPlay m_AniPlay;

        // Events
        private event EndCallBack m_CallBack;

        // Methods
        private void Awake()
        {
            // Only coin cells, which have an Animator, need the renderer under Coin_000/icon000
            // and the _ImageSelect id that setIcon uses.
            if (null != this.m_Animator)
            {
                this._propBlock = new MaterialPropertyBlock();
                this._renderer = this.transform.Find("Coin_000/icon000").GetComponent<Renderer>();
                this._renderer.GetPropertyBlock(this._propBlock);
                this.m_iShader = Shader.PropertyToID("_ImageSelect");
            }
        }

        /// <summary>
        /// With an Animator the duration is fixed at 1.1 s and _fTime is ignored. In the free game,
        /// a free-unit cell without an Animator plays nothing, so the stored callback is not fired
        /// by this call.
        /// </summary>
        public void DoAni(float _fTime, EndCallBack _CallBack, bool bFree = false, bool bFreeUnit = false)
        {
            this.m_CallBack = _CallBack;
            if (bFree)
            {
                if (null != m_Animator)
                {
                    this.bDoAni = true;
                    this.PlayAni(1.1f, new AniPlay(this.PlayWinAni));
                }
                else if (!bFreeUnit)
                {
                    this.bDoAni = true;
                    this.PlayAni(1.1f, new AniPlay(this.PlayWinAni));
                }
            }
            else
            {
                this.bDoAni = true;
                if (null != m_Animator)
                {
                    this.PlayAni(1.1f, new AniPlay(this.PlayWinAni));
                }
                else
                {
                    this.PlayAni(_fTime, new AniPlay(this.PlayWinAni));
                }
            }
        }

        private void DoBack()
        {
            if (this.m_CallBack != null)
            {
                this.m_CallBack();
            }
        }

        /// <summary>
        /// Called every frame in FALLDOWN, and moves the cell faster the longer it falls: after 0.5
        /// s, a frame moves 46 units. Below y -600 the cell wraps to y 132 with a random icon 0 to
        /// 4. Once more than one lap has counted, it takes the target icon, goes idle and bounces
        /// to row m_iUnitNum, and DoBack then fires the callback.
        /// </summary>
        private void FallDown()
        {
            this.m_fTimer += Time.deltaTime;
            this.transform.localPosition -= new Vector3(0f, 1f + (this.m_fSpeed * this.m_fTimer), 0f);
            if (this.transform.localPosition.y <= -600f)
            {
                this.m_fTimer = 0f;
                if (this.m_bGetData)
                {
                    this.m_iFallCount++;
                }
                this.setPosUp();
                // On the landing lap this random icon is replaced straight away by the target
                // icon.
                this.setIcon(UnityEngine.Random.Range(0, 5), false);
                if (this.m_iFallCount > 1)
                {
                    this.setIcon(this.m_iTargetIcon, false);
                    this.m_eState = ESTATE.IDLE;
                    this.m_Bounce.DoBounce(this.transform, ((float)-this.m_iUnitNum) * 132f, this.m_fCoefficient_Of_Restitution, new Bounce.doBounce.BounceCallBack(this.DoBack), false, this.m_fBounceTime);
                    this.m_bPlaySound = true;
                }
            }
        }

        /// <summary>
        /// Fills the references not set in the inspector from the children Effect and IconEffect,
        /// and from the first SpriteGroup found in the scene. Each call adds another DelayTimer and
        /// doBounce component, and the Effect child has to exist, because its image is disabled
        /// here.
        /// </summary>
        public void Init()
        {
            Transform transform = base.transform;
            if (null == this.m_img)
            {
                this.m_img = transform.GetComponent<Image>();
            }
            if (null == this.m_ImgEffect)
            {
                this.m_ImgEffect = transform.Find("Effect").GetComponent<Image>();
            }
            if (null == this.m_ImgIconEffect)
            {
                this.m_ImgIconEffect = transform.Find("IconEffect").GetComponent<Image>();
            }
            if (null == this.m_RImgIconEffect)
            {
                this.m_RImgIconEffect = transform.Find("IconEffect").GetComponent<RawImage>();
            }
            if (null == this.m_SpriteAni)
            {
                this.m_SpriteAni = base.gameObject.AddComponent(typeof(SpriteAnim)) as SpriteAnim;
            }
            if (null == this.m_SpriteGroup)
            {
                this.m_SpriteGroup = UnityEngine.Object.FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;
            }
            this.m_timerFake = base.gameObject.AddComponent(typeof(UTimer_Test.DelayTimer)) as UTimer_Test.DelayTimer;
            this.m_ImgEffect.enabled = false;
            this.m_Bounce = base.gameObject.AddComponent(typeof(Bounce.doBounce)) as Bounce.doBounce;
        }

        public void PlayBonus(float _fTime, EndCallBack _CallBack)
        {
            this.m_CallBack = _CallBack;
            this.bDoAni = true;
            // A cell with an IconEffect shows the win effect instead of the bonus effect.
            if (null != this.m_IconEffect)
            {
                this.PlayAni(_fTime, new AniPlay(this.PlayWinAni));
            }
            else
            {
                this.PlayAni(_fTime, new AniPlay(this.PlayBonusAni));
            }
        }

        private void PlayBonusAni(bool _bEnable)
        {
            if (null != this.m_RImgIconEffect)
            {
                this.m_RImgIconEffect.gameObject.SetActive(_bEnable);
            }
            if (null != this.m_ImgIconEffect)
            {
                this.m_ImgIconEffect.gameObject.SetActive(_bEnable);
            }
            if (null != this.m_Animator)
            {
                if (_bEnable)
                {
                    this.m_ImgIconEffect.enabled = _bEnable;
                    this.m_SpriteAni.Play(this.m_ImgIconEffect, this.m_SpriteGroup.getSprEffect, 1.5f, true);
                }
                else
                {
                    this.m_SpriteAni.Stop(this.m_ImgIconEffect, true);
                }
            }
        }

        /// <summary>
        /// Unlike the other entry points, this leaves bDoAni unchanged.
        /// </summary>
        public void PlayExpAni(float _fTime, EndCallBack _CallBack)
        {
            this.m_CallBack = _CallBack;
            this.PlayAni(_fTime, new AniPlay(this.PlayExpAni));
        }

        private void PlayExpAni(bool _bEnable)
        {
            if (_bEnable)
            {
                this.m_ImgEffect.enabled = _bEnable;
                this.m_SpriteAni.PlayOnce(this.m_ImgEffect, this.m_SpriteGroup.getSprExplosion, 1f, true, null);
            }
            else
            {
                this.m_ImgEffect.enabled = _bEnable;
                this.m_SpriteAni.Stop(this.m_ImgEffect, true);
            }
        }

        public void PlayFreeze(float _fTime, EndCallBack _CallBack)
        {
            this.m_CallBack = _CallBack;
            this.bDoAni = true;
            // With an IconEffect or an Animator the duration becomes 0, so UpdateTick switches the
            // freeze effect on and off in the same frame and fires the callback at once.
            if ((null != this.m_IconEffect) || (null != this.m_Animator))
            {
                _fTime = 0f;
            }
            this.PlayAni(_fTime, new AniPlay(this.PlayFreezeAni));
        }

        private void PlayFreezeAni(bool _bEnable)
        {
            if (_bEnable)
            {
                this.m_ImgEffect.enabled = _bEnable;
                this.m_SpriteAni.Play(this.m_ImgEffect, this.m_SpriteGroup.getSprFreeze, 1.5f, true);
            }
            else
            {
                this.m_SpriteAni.Stop(this.m_ImgEffect, true);
            }
        }

        public void PlayFreeUnitEffect(bool bPlay)
        {
            this.PlayWinAni(bPlay);
        }

        /// <summary>
        /// Picks one display path, checked in this order: the IconEffect, then the Animator's
        /// Coin_Jump and Idle states, then the icon-effect objects.
        /// </summary>
        private void PlayWinAni(bool _bEnable)
        {
            if (null != this.m_IconEffect)
            {
                this.m_IconEffect.SetEnable(_bEnable);
            }
            else if (null != this.m_Animator)
            {
                if (_bEnable)
                {
                    this.m_Animator.Play("Coin_Jump");
                }
                else
                {
                    this.m_Animator.Play("Idle");
                }
            }
            else
            {
                if (null != this.m_RImgIconEffect)
                {
                    this.m_RImgIconEffect.gameObject.SetActive(_bEnable);
                }
                if (null != this.m_ImgIconEffect)
                {
                    this.m_ImgIconEffect.gameObject.SetActive(_bEnable);
                }
            }
        }

        /// <summary>
        /// Drops the cell by _iDownCount rows of 132 units with no callback; PlayBarUnit tracks
        /// completion only for the re-seated exploded units.
        /// </summary>
        public void setDown(int _iDownCount)
        {
            SoundMgr.GetInstance.PlayRollMusic(false);
            this.m_Bounce.DoBounce(this.transform, -132f * _iDownCount, 0.3f, null, true, 1.5f);
        }

        public void setFreeGameUnit(int iDownUnit, EndCallBack _CallBack)
        {
            this.setIcon(0, false);
            // Row numbers of 12 and above lose 12 only once, so 14 becomes row 2 while 25 would
            // still be 13.
            if (iDownUnit >= 12)
            {
                iDownUnit -= 12;
            }
            this.setPos(iDownUnit, _CallBack);
        }

        /// <summary>
        /// Stores the index and updates each display path that is present. The RawImage window is
        /// set only for indices inside m_UVRect. On coin cells, icons 0 to 4 hide the Image and
        /// show the coin with its m_fCoinNum shader value; any other icon shows the Image sprite
        /// and hides the coin.
        /// </summary>
        public override void setIcon(int _iIndex, bool _bBlur = false)
        {
            this.m_iIconindex = _iIndex;
            if (null != this.m_SpriteGroup)
            {
                this.m_img.sprite = this.m_SpriteGroup.getSprite[_iIndex];
            }
            if (null != this.m_IconEffect)
            {
                this.m_IconEffect.SetFX(_iIndex);
            }
            if (((null != this.m_RImgIconEffect) && (_iIndex >= 0)) && (_iIndex < this.m_UVRect.Length))
            {
                this.m_RImgIconEffect.uvRect = new Rect(this.m_UVRect[_iIndex].x, this.m_UVRect[_iIndex].y, this.m_UVRectWH.x, this.m_UVRectWH.y);
            }
            if (null != this.m_Animator)
            {
                if ((_iIndex >= 0) && (_iIndex < 5))
                {
                    if (null != this.m_img)
                    {
                        this.m_img.enabled = false;
                    }
                    this.m_Animator.gameObject.SetActive(true);
                    // iIconIndex was set to _iIndex at the top of this method, so this reads the
                    // new icon.
                    this._propBlock.SetFloat(m_iShader, this.m_fCoinNum[this.iIconIndex]);
                    this._renderer.SetPropertyBlock(this._propBlock);
                }
                else
                {
                    if (null != this.m_img)
                    {
                        this.m_img.enabled = true;
                    }
                    this.m_Animator.gameObject.SetActive(false);
                    if (null != this.m_img)
                    {
                        this.m_img.sprite = this.m_SpriteGroup.getSprite[_iIndex];
                    }
                }
            }
        }

        public void SetTarget(int _iTarget)
        {
            this.m_iTargetIcon = _iTarget;
        }

        /// <summary>
        /// Runs after the StartFallDown delay; entering FALLDOWN restarts the fall timer and the
        /// lap count, so each fall begins slowly and has to count its laps again.
        /// </summary>
        private void setState()
        {
            this.m_eState = this.m_eReadyState;
            switch (this.m_eState)
            {
                case ESTATE.IDLE:
                    return;

                case ESTATE.FALLDOWN:
                    this.m_fTimer = 0f;
                    this.m_iFallCount = 0;
                    return;
            }
        }

        /// <summary>
        /// Bounces the cell to row _iDownCount and reports through DoBack once it settles;
        /// PlayBarUnit counts finished re-seats through this callback.
        /// </summary>
        public void setPos(int _iDownCount, EndCallBack _CallBack)
        {
            this.m_CallBack = _CallBack;
            SoundMgr.GetInstance.PlayRollMusic(false);
            this.m_Bounce.DoBounce(this.transform, -132f * _iDownCount, 0.3f, new Bounce.doBounce.BounceCallBack(this.DoBack), false, 1.5f);
        }

        public void setPosUp()
        {
            // One row above the top row, where a wrapping cell re-enters.
            this.transform.localPosition = new Vector3(0f, 132f, 0f);
        }

        /// <summary>
        /// The fall begins after _DelayTime seconds through the timer and later lands on row
        /// _UnitNum.
        /// </summary>
        public void StartFallDown(int _UnitNum, EndCallBack _CallBack, float _DelayTime = 0)
        {
            this.m_iUnitNum = _UnitNum;
            this.m_CallBack = _CallBack;
            this.m_eReadyState = ESTATE.FALLDOWN;
            this.m_timerFake.DelayTimeToDo(_DelayTime, new UnityAction(this.setState));
        }

        /// <summary>
        /// Shows or hides whichever representation matches the current icon: the coin for icons 0
        /// to 4 on coin cells, otherwise the Image.
        /// </summary>
        public void UnitImageEnable(bool b)
        {
            if (null != this.m_Animator)
            {
                if (this.m_iIconindex >= 0 && this.m_iIconindex < 5)
                {
                    this.m_img.enabled = false;
                    this.m_Animator.gameObject.SetActive(b);
                }
                else
                {
                    this.m_Animator.gameObject.SetActive(false);
                    this.m_img.enabled = b;
                }
            }
            else
            {
                this.m_img.enabled = b;
            }
        }

        private void Update()
        {
            // Effects are ticked first, on every frame, whatever the movement state is.
            this.UpdateTick();
            // This is an exact float comparison, so the flag clears only when the cell lands
            // precisely on its row.
            if (this.m_bPlaySound && (this.transform.localPosition.y == (-this.m_iUnitNum * 132f)))
            {
                this.m_bPlaySound = false;
            }
            switch (this.m_eState)
            {
                case ESTATE.IDLE:
                    break;

                case ESTATE.FALLDOWN:
                    this.FallDown();
                    break;

                // Fires the callback once and then returns to idle.
                case ESTATE.FINISH:
                    if (this.m_CallBack != null)
                    {
                        this.m_CallBack();
                    }
                    this.m_eState = ESTATE.IDLE;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The first tick of an armed effect calls it with true. Once the elapsed time reaches
        /// m_fTime, it calls it with false, clears the effect state and bDoAni, and then fires
        /// m_CallBack. For example, a 1.1 s effect at 60 frames per second ends after about 66
        /// frames.
        /// </summary>
        public void UpdateTick()
        {
            if (m_bAni)
            {
                if (m_fAniTimer == 0)
                {
                    m_AniPlay(true);
                }

                m_fAniTimer += Time.deltaTime;
                if (m_fAniTimer >= m_fTime)
                {
                    m_AniPlay(false);
                    m_bAni = false;
                    m_fAniTimer = 0f;
                    bDoAni = false;
                    if (null != m_CallBack)
                    {
                        m_CallBack();
                    }
                }
            }
        }

        /// <summary>
        /// Only arms the effect; nothing is switched on until the next UpdateTick.
        /// </summary>
        private void PlayAni(float _fTime, AniPlay _AniPlay)
        {
            m_fTime = _fTime;
            m_AniPlay = _AniPlay;
            m_bAni = true;
        }
        // Properties
        public bool bCameraOrthoProjection
        {
            get
            {
                return this.m_bCameraOrthoProjection;
            }
        }

        /// <summary>
        /// True from a DoAni, PlayBonus or PlayFreeze call until UpdateTick ends that effect.
        /// </summary>
        public bool m_bDoAni
        {
            get
            {
                return this.bDoAni;
            }
        }

        public int iIconIndex
        {
            get
            {
                return this.m_iIconindex;
            }
            // Only -1 is accepted and any other value is ignored, so actual icons are set through
            // setIcon.
            set
            {
                if (value == -1)
                {
                    this.m_iIconindex = value;
                }
            }
        }

        /// <summary>
        /// PlayBarUnit sets, reads and clears this flag during the cascade.
        /// </summary>
        public bool bExplosion
        {
            get
            {
                return this.m_bExplosion;
            }
            set
            {
                this.m_bExplosion = value;
            }
        }

        public bool bFallDown
        {
            get
            {
                return this.m_bFallDown;
            }
            set
            {
                this.m_bFallDown = value;
            }
        }

        // Nested types
        public delegate void AniPlay(bool _bEnble);

        public enum ESTATE
        {
            IDLE = 0,
            FALLDOWN = 1,
            FINISH = 2,
        }

        public delegate void EndCallBack();
    }
}
