/*
 * Drives one board cell. It shows an icon chosen from the scene's SpriteGroup, plays timed effect
 * animations and grows a newly supplied icon from zero size. The owner must call UpdateTick every
 * frame, because neither the animation timer nor the growth runs without it. All Play methods and
 * Supply share the single m_CallBack slot, so starting one replaces the pending callback of
 * another.
 */
using Public;
using UTimer_Test;
using UnityEngine;
using UnityEngine.UI;

namespace GameService018
{
    public class PlayUnit : MonoBehaviour
    {
        public delegate void AniPlay(bool _bEnble);
        public delegate void EndCallBack();

        private Image m_img;
        private Image m_ImgEffect;
        private Image m_ImgFrame;
        [SerializeField]
        private Image m_ImgWave;
        [SerializeField]//即時背景
        private Transform m_tBg;

        private SpriteGroup m_SpriteGroup;
        private Public.SpriteAnim m_SpriteAni;
        private DelayTimer m_timerfake;
        private ParticleSystem m_parExp;
        [SerializeField]
        private GameObject m_pExp;

        /// <summary>
        /// Mirrors the sprite index last applied by setIcon, including a randomly chosen one.
        /// </summary>
        private int m_iIconIndex;
        private bool m_bWin;
        private bool m_bExplosion;

        public bool m_bDoAni { get { return bDoAni; } }
        private bool bDoAni;
        /// <summary>
        /// Holds one callback at a time. Each Play method and Supply overwrite it, and it runs when
        /// the current animation or growth ends.
        /// </summary>
        private event EndCallBack m_CallBack;

        //Ani
        private float m_fAniTimer = 0f;
        private bool m_bAni = false;
        private float m_fTime = 0f;
        private AniPlay m_AniPlay;

        //Supply
        private bool m_bSupplyBall = false;
        private Vector2 m_Vec2UnitSize = new Vector2(0f,0f);
        private Vector2 fRate = new Vector2(0f, 0f);

        public int iIconIndex { get { return m_iIconIndex; } }

        public bool bExplosion
        {
            get { return m_bExplosion; }
            set { m_bExplosion = value; }
        }

        public bool bWin
        {
            get { return m_bWin; }
            set { m_bWin = value; }
        }

        /// <summary>
        /// Looks up the child images named "Effect" and "Frame", the first SpriteAnim and
        /// SpriteGroup in the scene, and the "Snow(Clone)" object used as the wave parent. It
        /// spawns the explosion particles as a stopped child, adds a DelayTimer and records the
        /// icon's starting size as the growth target for SupplyBall.
        /// </summary>
        private void Awake()
        {
            Transform tPlayUnit = this.transform;
            if (null == m_img)
            {
                m_img = tPlayUnit.GetComponent<Image>();
            }
            if (null == m_ImgEffect)
            {
                m_ImgEffect = tPlayUnit.Find("Effect").GetComponent<Image>();
            }
            if (null == m_ImgFrame)
            {
                m_ImgFrame = tPlayUnit.Find("Frame").GetComponent<Image>();
            }
            if (null == m_SpriteAni)
            {
                m_SpriteAni = FindObjectOfType(typeof(Public.SpriteAnim)) as Public.SpriteAnim;
            }
            if (null == m_SpriteGroup)
            {
                m_SpriteGroup = FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;
            }
            if (null != m_pExp && null == m_parExp)
            {
                m_parExp = Instantiate(m_pExp,transform).GetComponent<ParticleSystem>();
                m_parExp.Stop();
            }
            if (null == m_timerfake)
            {
                m_timerfake = gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;
            }
            m_ImgEffect.enabled = false;
            m_ImgFrame.enabled = false;
            if (null != m_img)
            {
                m_Vec2UnitSize = m_img.rectTransform.sizeDelta;
            }
            if (null == m_tBg)
            {
                m_tBg = GameObject.Find("Snow(Clone)").GetComponent<Transform>();
            }
        }

        /// <summary>
        /// Reparents the wave image under the background transform and copies the given transform's
        /// scale and world position onto it.
        /// </summary>
        public void setEffect(Transform t)
        {
            if (null != m_ImgWave)
            {
                Transform tWave = m_ImgWave.transform;
                tWave.SetParent(m_tBg);
                tWave.localScale = t.localScale;
                tWave.position = t.position;
            }
        }

        public void UpdateTick()
        {
            if (m_bAni)
            {
                
                // A zero timer marks the first tick after PlayAni, so the start half of the
                // animation delegate runs once before time accumulates.
                if (m_fAniTimer == 0f)
                {
                    m_AniPlay(true);
                }
                m_fAniTimer += Time.deltaTime;
                // After the duration passes, the stop half runs, the flags reset and the stored
                // callback fires.
                if (m_fAniTimer >= m_fTime)
                {                    
                    m_AniPlay(false);
                    m_fAniTimer = 0f;
                    m_bAni = false;
                    bDoAni = false;
                    if (m_CallBack != null)
                    {
                        m_CallBack();
                    }
                }
            }
            if (m_bSupplyBall)//補icon動畫
            {
                SupplyBall();
            }
        }

        //共通性動畫
        private void PlayAni(float _fTime, AniPlay _AniPlay)
        {
            m_fTime = _fTime;
            m_AniPlay = _AniPlay;
            m_fAniTimer = 0f;
            m_bAni = true;
        }

        public void setIcon(int _iIndex)
        {
            // An out-of-range index falls back to a random sprite. With 5 sprites, an index of -1
            // or 5 picks 0 to 4, since the integer form of Random.Range excludes the upper bound.
            if (_iIndex < 0 || _iIndex >= m_SpriteGroup.getSprite.Length)
            {
                m_iIconIndex = Random.Range(0, m_SpriteGroup.getSprite.Length);
                m_img.sprite = m_SpriteGroup.getSprite[m_iIconIndex];
            }
            else
            {
                m_iIconIndex = _iIndex;
                m_img.sprite = m_SpriteGroup.getSprite[_iIndex];
            }
        }

        public void setEnable(bool bEnable)
        {
            m_img.enabled = bEnable;
        }

        public void PlayAni(float _fTime, EndCallBack _CallBack)//中獎
        {
            m_CallBack = _CallBack;
            // PlayWinAni converts to AniPlay, so this calls the private overload.
            PlayAni(_fTime, PlayWinAni);
            bDoAni = true;
        }

        public void PlayBonus(float _fTime, EndCallBack _CallBack)//盤面BONUS出現
        {
            m_CallBack = _CallBack;
            bDoAni = true;
            PlayAni(_fTime, PlayBonusAni);
        }

        //爆獎勵
        public void PlayExpAni(float _fTime, EndCallBack _CallBack)//爆炸
        {
            m_CallBack = _CallBack;
            // The icon is hidden while the explosion effects play in its place.
            setEnable(false);
			bDoAni = true;
            PlayAni(_fTime, PlayExpAni);
            bExplosion = true;
        }

        //非獎勵爆
        public void PlaySmallExpAni(float _fTime, EndCallBack _CallBack)//爆炸
        {
            m_CallBack = _CallBack;
            // Waits 0.15 seconds on the cell's DelayTimer before hiding the icon and starting the
            // explosion.
            m_timerfake.DelayTimeToDo(0.15f, () => DelayToPlayExp(_fTime));
        }

        //聭爆炸
        private void DelayToPlayExp(float _fTime)
        {
            setEnable(false);
            PlayAni(_fTime, PlaySmallExpAni);
            bExplosion = true;
        }

        public void Supply(int iIndex, EndCallBack _CallBack)//補新的symb
        {
            m_CallBack = _CallBack;
            // Collapses the icon to zero size so that SupplyBall can grow it back.
            m_img.rectTransform.sizeDelta = new Vector3(0f, 0f);
            setEnable(true);         
            setIcon(iIndex);
            SetSupplyBalll(0.3f);
        }

        private void PlayBonusAni(bool _bEnable)
        {
            if (_bEnable)
            {
                m_ImgEffect.enabled = _bEnable;
                // Loops the effect sprites on the Effect overlay until the stop half is called.
                m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprEffect, 0.9f, true);
            }
            else
            {
                m_SpriteAni.Stop(m_ImgEffect, true);
            }
        }

        //中獎
        private void PlayWinAni(bool _bEnable)
        {
            if (_bEnable)
            {
                m_ImgFrame.enabled = _bEnable;
                // Uses the same effect sprites as the bonus animation, but on the Frame overlay.
                m_SpriteAni.Play(m_ImgFrame, m_SpriteGroup.getSprEffect, 0.9f, true);
            }
            else
            {
                m_SpriteAni.Stop(m_ImgFrame, true);
            }
        }

        //爆炸
        private void PlayExpAni(bool _bEnable)
        {
            if (_bEnable)
            {
                if (m_ImgWave != null)
                {
                    m_ImgWave.enabled = _bEnable;
                    // The wave sprites play once, while the particle system runs alongside until
                    // the stop half.
                    m_SpriteAni.PlayOnce(m_ImgWave, m_SpriteGroup.getSprWave, 1.5f, true, null);
                }
                if (m_parExp != null)
                {
                    m_parExp.Play();
                }
            }
            else
            {
                if (m_ImgWave != null)
                {
                    m_SpriteAni.Stop(m_ImgWave, true);
                }
                if (m_parExp != null)
                {
                    m_parExp.Stop();
                }
            }
        }

        private void PlaySmallExpAni(bool _bEnable)
        {

            if (_bEnable)
            {
                m_ImgEffect.enabled = _bEnable;
                m_SpriteAni.Play(m_ImgEffect, m_SpriteGroup.getSprExplosion, 1.5f, true);
            }
            else
            {
                m_SpriteAni.Stop(m_ImgEffect, true);
            }
        }

        //補symb動畫
        private void SetSupplyBalll(float _fTime, float _fFPS = 0.033f)
        {
            // The step is applied once per tick, not scaled by deltaTime. A 108 by 72 size with a
            // time of 0.3 gives 360 * 0.033 = 11.88 by 7.92 per tick, so the width passes 108 on
            // the tenth tick.
            fRate = m_Vec2UnitSize / _fTime * _fFPS;
            m_bSupplyBall = true;
        }

        private void SupplyBall()
        {
            // Growth continues while the width is at or under the recorded size. The first tick
            // past it sets a fixed 108 by 72 size, stops the growth and fires the callback.
            if (m_img.rectTransform.sizeDelta.x <= m_Vec2UnitSize.x)
            {
                m_img.rectTransform.sizeDelta += fRate;
            }
            else
            {
                m_img.rectTransform.sizeDelta = new Vector2(108f, 72f);
                m_bSupplyBall = false;
                m_CallBack();
            }
        }
    }
}
