/*
 * Shows one slot cell's icon and, on request, plays a timed flash or win animation, then calls
 * back. DoFlashAni and DoWinAni store the callback and arm a timer through PlayAni, but nothing
 * runs until an outside loop calls UpdateTick each frame. On the first tick UpdateTick calls the
 * chosen routine with true, and once the duration has passed it calls it with false and then fires
 * the callback. Init must run before setIcon or the win animation, because it locates the shared
 * SpriteAnim and SpriteGroup in the scene, the Effect child and the Bg object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService012
{
    public class PlayUnit : Public.CSlotUnit
    {

        public delegate void AniPlay(bool _bEnble);
        public delegate void EndCallBack();

        [SerializeField]
        private Image m_imgIcon;
        [SerializeField]
        private Image m_imgFlash;
        [SerializeField]
        private Image m_ImgEffect;
        [SerializeField]
        private Animator m_Animator;

        private Public.SpriteAnim m_SpriteAni;

        private SpriteGroup m_SpriteGroup;

        public Transform m_tEffect;

        private Transform m_tBg;

        /// <summary>
        /// Only one callback is held, and each DoWinAni or DoFlashAni call replaces the previous
        /// one.
        /// </summary>
        private event EndCallBack m_CallBack;

        [SerializeField]
        private int m_iLoopTIme = 2;
        [SerializeField]
        private float m_fSlowSpeed = 1.5f;

        [SerializeField]
        private bool m_bAniUnit;

        private float m_fAniTimer;
        private bool m_bAni;
        private float m_fTime; //whole anition time
        /// <summary>
        /// This is the start/stop routine for the current run, either PlayWinAni or PlayFlashAni.
        /// </summary>
        private AniPlay m_AniPlay;

        public void SetUnitEnable( bool _bEnable )
        {
            m_imgIcon.enabled = _bEnable;
        }

        public void UpdateTick()
        {
            if ( m_bAni)
            {
                // A timer at exactly 0 marks the first tick of a run. It is reset to 0 when a run
                // finishes, so the next armed run starts its animation again.
                if ( m_fAniTimer == 0f )
                {
                    m_AniPlay( true );
                }
                m_fAniTimer += Time.deltaTime;
                if ( m_fAniTimer >= m_fTime)
                {
                    m_AniPlay( false );
                    // The flag and timer are cleared before the callback is invoked, so a callback
                    // that arms another animation on this unit starts it from a fresh timer.
                    m_bAni = false;
                    m_fAniTimer = 0;
                    if ( m_CallBack != null )
                    {
                        m_CallBack();
                    }

                }
            }
        }

        private void PlayAni( float _fTime , AniPlay _AniPlay )
        {
            m_fTime = _fTime;
            m_AniPlay = _AniPlay;
            m_bAni = true;
        }

        public void Init()
        {
            if( null == m_SpriteAni )
            {
                m_SpriteAni = FindObjectOfType( typeof( Public.SpriteAnim ) ) as Public.SpriteAnim;
            }
        
            if( null == m_SpriteGroup )
            {
                m_SpriteGroup = FindObjectOfType( typeof( SpriteGroup ) ) as SpriteGroup;
            }

            if( null == m_tEffect )
            {
                // This lookup runs only when nothing was assigned in the Inspector, and it expects
                // a direct child named Effect.
                m_tEffect = this.transform.Find( "Effect" ).transform;
            }

            if( null == m_tBg )
            {
                m_tBg = GameObject.Find( "Bg" ).GetComponent< Transform >();
            }

            if( null != m_ImgEffect )
            {
                m_ImgEffect.enabled = false;
            }
        }

        public void setEffect( Transform t )
        {
            // Moves the effect out of this unit and under the shared background, then copies t's
            // scale and world position. The effect therefore draws where t is, whatever this
            // unit's own hierarchy does.
            m_tEffect.SetParent( m_tBg );
            m_tEffect.localScale = t.localScale;
            m_tEffect.position = t.position;
        }

        #region 代理
        public override void setIcon( int _iIndex , bool _bBlur = false)
        {
            // The index is stored even when out of range, but the sprite changes only for 0 <=
            // index < sprite count. For example, with 10 sprites, index 12 keeps the old image,
            // yet PlayWinAni later sees 12 and matches no icon case.
            m_iIconIndex = _iIndex;
            if ( _iIndex < m_SpriteGroup.getSprite.Length)
            {
                if ( _iIndex >= 0 )
                {
                    m_imgIcon.sprite = m_SpriteGroup.getSprite[ _iIndex];
                }
            }
        }

        public void DoWinAni( float _fTime , EndCallBack _CallBack )
        {
            m_CallBack = _CallBack;
            PlayAni( _fTime , PlayWinAni );
        }

        
        //中獎閃爍
        public void DoFlashAni( float _fTime , EndCallBack _CallBack )
        {
            m_CallBack = _CallBack;
            PlayAni( _fTime , PlayFlashAni );
        }

        private void PlayWinAni( bool _bEnable )
        {
            if ( _bEnable)
            {
                // The shared frame effect plays only when an effect Image is assigned, looping
                // m_iLoopTIme times at m_fSlowSpeed.
                if( null != m_ImgEffect )
                {
                    m_ImgEffect.enabled = _bEnable;
                    m_SpriteAni.PlayWithLoopTime( m_ImgEffect , getSprEffectGroup() , m_iLoopTIme , m_fSlowSpeed , true , null );
                }

                // Only icons 0 to 3 and 9 have their own frame sequences; any other index animates
                // nothing on the icon itself.
                if (m_bAniUnit)
                {
                    switch( m_iIconIndex )
                    {
                        case 0:
                            m_SpriteAni.PlayWithLoopTime( m_imgIcon , m_SpriteGroup.getSprIcon_00 , m_iLoopTIme, m_fSlowSpeed , false , null );
                            break;
                        case 1:
                            m_SpriteAni.PlayWithLoopTime( m_imgIcon , m_SpriteGroup.getSprIcon_01 , m_iLoopTIme, m_fSlowSpeed , false , null );
                            break;

                        case 2:
                            m_SpriteAni.PlayWithLoopTime( m_imgIcon , m_SpriteGroup.getSprIcon_02 , m_iLoopTIme, m_fSlowSpeed , false , null );
                            break;

                        case 3:
                            m_SpriteAni.PlayWithLoopTime( m_imgIcon , m_SpriteGroup.getSprIcon_03 , m_iLoopTIme, m_fSlowSpeed , false , null );
                            break;

                        case 9:
                            m_SpriteAni.PlayWithLoopTime( m_imgIcon , m_SpriteGroup.getSprIcon_09 , m_iLoopTIme, m_fSlowSpeed , false , null );
                            break;

                        default:
                            break;
                    }
                }
            }
            else
            {
                // When stopping, only the effect image gets a Stop call here.
                if( null != m_ImgEffect )
                {
                    m_SpriteAni.Stop( m_ImgEffect , true );
                }
            }
        }

        private void PlayFlashAni( bool _bEnable )
        {
            // The Animator and the flash image are switched together, so the Flash state is
            // visible only for the duration armed through PlayAni.
            m_Animator.enabled = _bEnable;
            m_imgFlash.enabled = _bEnable;

            if ( _bEnable )
            {
                m_Animator.Play( "Flash" );
            }
            else
            {
                
            }
        }

        private Sprite[] getSprEffectGroup()
        {
            Sprite[] _Sprite = null;
            _Sprite = m_SpriteGroup.getSprFrameEffect;
            return _Sprite;
        }
        #endregion 代理結束
    }
}
