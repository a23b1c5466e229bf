/*
 * Drives the on-screen animations of one grid tile: placement, icon effect, zoom-and-explode,
 * falling out and falling in with a bounce, and a bonus effect. The owner must call UnitUpdate
 * every frame, because the Y-move tween and the delay timer only advance there; the zoom uses
 * DOTween, which runs by itself. Every show method stores its end callback in one shared field, so
 * only the most recently supplied callback fires, even when an earlier animation is the one that
 * finishes. Curves and the sound manager must be set before the animations that use them start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using BravoVia;
namespace GameService015
{
    public class CGameService015Unit : MonoBehaviour
    {
        public delegate void IconFXCallback(CGameService015Unit _callbackUnit);
        public delegate void UnitAniEndCallback();
        [SerializeField]
        private RectTransform m_rtfSushiUnit;
        [SerializeField]
        private Image m_imgSushiUnit;
        private AnimationCurve m_aniCvZoomCurve;
        private AnimationCurve m_aniCvFallOutCurve;
        private AnimationCurve m_aniCvFallInCurve;
        private AnimationCurve m_aniCvBounceCurve;
        [SerializeField]
        private SequenceSpriteAni m_iconFXAni;
        [SerializeField]
        private SequenceSpriteAni m_explosionAni;
        private SoundMgr m_soundMgr;

        [SerializeField]
        private float m_fIconFXTime = 1.0f;
        [SerializeField]
        private float m_fZoomTime = 0.5f;
        [SerializeField]
        private float m_fZoomMagnification = 1.3f;
        [SerializeField]
        private float m_fFallOutDestance = 500f;
        [SerializeField]
        private float m_fFalloutTime = 1f;
        [SerializeField]
        private float m_fFallInBounceHight = 50f;
        [SerializeField]
        private float m_fFallInBounceTime = 0.2f;
        [SerializeField]
        private float m_fBonusRewardTime = 1.5f;
        /// <summary>
        /// Custom Y-move tween reused by fall-out, fall-in and bounce; each new setup replaces the
        /// previous motion.
        /// </summary>
        private CLocalMoveY m_actwMoveY = new CLocalMoveY();

        /// <summary>
        /// Kept only so OnDestroy can stop a zoom that is still running.
        /// </summary>
        private Tween m_playingTween;

        /// <summary>
        /// Delay timer for the icon effect and the explosion start; like m_actwMoveY it only
        /// advances in UnitUpdate.
        /// </summary>
        private AcTween.CVirtualTween m_AcTimer = new AcTween.CVirtualTween();

        private UnitAniEndCallback m_aniEndCallBack;
        private IconFXCallback m_iconFXCallback;

        /// <summary>
        /// Home position of the tile, the base for fall-out, fall-in and bounce targets.
        /// </summary>
        private Vector2 m_v2UnitPotion = new Vector2();
        // Use this for initialization
        void Start()
        {

        }

        void OnDestroy()
        {
            if (m_playingTween != null)
            {
                // Kill(false) stops the tween without completing it, so its OnComplete
                // (showExplosionAni) does not run on a destroyed object.
                m_playingTween.Kill(false);
            }
        }

        public void UnitUpdate()
        {
            // Without this per-frame call, delays and fall motions freeze and their callbacks
            // never fire.
            m_actwMoveY.UpdateTween();
            m_AcTimer.UpdateTween();
        }

        public void setUnitPosition(Vector2 _v2Position)
        {
            m_v2UnitPotion = _v2Position;
            m_rtfSushiUnit.localPosition = new Vector3(m_v2UnitPotion.x, m_v2UnitPotion.y, 0);
        }

        public void setUnitScale(Vector3 _v3Scale)
        {
            m_rtfSushiUnit.localScale = _v3Scale;
        }

        public void setIcon(Sprite _sprIcon)
        {
            m_imgSushiUnit.sprite = _sprIcon;
        }

        public void setExplosionParent(Transform _tfParent)
        {
            m_explosionAni.transform.SetParent(_tfParent);
        }

        public void setFxParent(Transform _tfParent)
        {
            m_iconFXAni.transform.SetParent(_tfParent);
        }

        /// <summary>
        /// These curves are read when a tween starts, so they must be set first; the zoom,
        /// fall-out, fall-in and bounce each use their own curve.
        /// </summary>
        public void setAnimation(AnimationCurve _aniCvZoomCurve, AnimationCurve _aniCvFallOutCurve, AnimationCurve _aniCvFallInCurve, AnimationCurve _aniCvBounceCurve)
        {
            m_aniCvZoomCurve = _aniCvZoomCurve;
            m_aniCvFallOutCurve = _aniCvFallOutCurve;
            m_aniCvFallInCurve = _aniCvFallInCurve;
            m_aniCvBounceCurve = _aniCvBounceCurve;
        }

        public void setSoundMgr(SoundMgr _soundMgr)
        {
            m_soundMgr = _soundMgr;
        }

        public void showIconFX(IconFXCallback _iconFXCallback)
        {
            m_iconFXCallback = _iconFXCallback;
            // The handler fires zoom-time before the effect ends: with the defaults 1.0 and 0.5 it
            // runs at 0.5 s while the effect still plays.
            m_AcTimer.delayToCallback(m_fIconFXTime - m_fZoomTime, onIconFXAniEnd);
            m_iconFXAni.playSequenceSpriteAni(null,m_fIconFXTime);
        }

        private void onIconFXAniEnd()
        {
            if (m_iconFXCallback != null)
            {
                m_iconFXCallback(this);
            }
        }

        public void showExplosion(float _fExplosionDelaty, UnitAniEndCallback _aniEndCallBack)
        {

            m_aniEndCallBack = _aniEndCallBack;

            m_AcTimer.delayToCallback(_fExplosionDelaty, showZoomAni);
        }

        private void showZoomAni()
        {
            // Scales the image uniformly to m_fZoomMagnification (default 1.3) over m_fZoomTime,
            // then explodes.
            m_playingTween = m_imgSushiUnit.rectTransform.DOScale(m_fZoomMagnification, m_fZoomTime).SetEase(m_aniCvZoomCurve).OnComplete(showExplosionAni);
        }

        private void showExplosionAni()
        {
            m_imgSushiUnit.enabled = false;
            // Scale is reset while the image is hidden, so a later showFall starts at normal size.
            m_imgSushiUnit.rectTransform.localScale = new Vector3(1, 1, 1);
            // Needs setSoundMgr to have been called first, or m_soundMgr is null here.
            m_soundMgr.playSound(SoundMgr.ESound.BOOM);
            m_explosionAni.playSequenceSpriteAni(doCallback, -1f);
        }

        public void showFallOut(float _fDelayTime, UnitAniEndCallback _aniEndCallBack)
        {
            m_aniEndCallBack = _aniEndCallBack;
            // Target is home Y minus the distance; with home y 0 and the default 500, the tile
            // drops to -500 over 1 s, then hides.
            m_actwMoveY.setLocalMoveYTween(m_rtfSushiUnit , m_v2UnitPotion.y - m_fFallOutDestance, m_fFalloutTime)
                .setDelay(_fDelayTime)
                .setAnimationCurve(m_aniCvFallOutCurve)
                .setAniEndCallBack(() =>
                {
                    m_imgSushiUnit.enabled = false;
                    doCallback();
                })
                .playTween();
        }

        public void showFall(float _fDelayTime, float _fFallHeight, float _fFallTime, UnitAniEndCallback _aniEndCallBack)
        {
            m_aniEndCallBack = _aniEndCallBack;
            // Starts above home by the fall height; for example, home y 0 and height 300 start at
            // 300 and tween down to 0.
            m_rtfSushiUnit.anchoredPosition = m_v2UnitPotion + new Vector2(0, _fFallHeight);
            m_imgSushiUnit.enabled = true;
            // A tile faded to zero alpha would fall unseen, so its colour is restored to opaque
            // white.
            if (m_imgSushiUnit.color.a <= 0)
            {
                m_imgSushiUnit.color = Color.white;
            }
            // With a height of zero or less nothing moves and the callback runs at once, inside
            // this call.
            if (_fFallHeight > 0)
            {
                m_actwMoveY.setLocalMoveYTween(m_rtfSushiUnit, m_v2UnitPotion.y, _fFallTime)
                    .setDelay(_fDelayTime)
                    .setAniEndCallBack(doBounce)
                    .setAnimationCurve(m_aniCvFallInCurve)
                    .playTween();
            }
            else
            {
                doCallback();
            }
        }
        private void doBounce()
        {
            // Moves to home Y plus m_fFallInBounceHight (default 50) over 0.2 s; the bounce curve
            // shapes the motion.
            m_actwMoveY.setLocalMoveYTween(m_rtfSushiUnit, m_v2UnitPotion.y + m_fFallInBounceHight, m_fFallInBounceTime)
                         .setAnimationCurve(m_aniCvBounceCurve)
                         .setAniEndCallBack(doCallback)
                         .playTween();
        }

        public void showBonusReward(UnitAniEndCallback _aniEndCallBack)
        {
            m_aniEndCallBack = _aniEndCallBack;
            m_iconFXAni.playSequenceSpriteAni(doCallback, m_fBonusRewardTime);
        }

        private void doCallback()
        {
            if (m_aniEndCallBack != null)
            {
                m_aniEndCallBack();
            }
        }

    }
}
