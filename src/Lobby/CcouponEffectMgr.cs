/*
 * Plays the coupon-received animation and then turns on discount display for the gold view's
 * visible items. showCouponEffectAck, reached through the static instance set in Awake, moves to
 * WAIT_START only when the coupon status is COUPON_NOUSED. setStep then shows a transparent
 * loading layer and sets a countdown of 1. stepTick runs every Update; when that countdown ends it
 * starts the DOTween sequence and moves to SHOW_COUPON, so the sequence starts only once.
 * Completing the sequence cancels the loading layer.
 */
using DG.Tweening;
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
    public class CcouponEffectMgr : MonoBehaviour
    {
        public enum E_STEP
        {
            IDLE,
            WAIT_START,
            SHOW_COUPON,
            SHOW_FIRE_EFFECT,
            END
        }

        [SerializeField]
        private Image m_imgCoupon;
        [SerializeField]
        private UIModifiedCharGenerator m_charGenerator;

        [SerializeField]
        private GameObject m_gameObjectFireEffect;
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [SerializeField]
        private Buy.CGoldView m_goldView;

        /// <summary>
        /// Null while no instance is alive, in which case showCouponEffectAck does nothing.
        /// </summary>
        private static CcouponEffectMgr m_couponEffectMgr = null;
        private E_STEP m_eStep;
        private DG.Tweening.Sequence m_seqTween;
        private CCountdownSec m_countdownSec = new CCountdownSec();

        void Awake()
        {
            m_couponEffectMgr = this;
            reset();
        }

        void Update()
        {
            stepTick();
        }

        private void OnDestroy()
        {
            // Killing the sequence stops its remaining callbacks from running after this object is
            // destroyed.
            if (m_seqTween != null)
            {
                m_seqTween.Kill();
                m_seqTween = null;
            }
            m_couponEffectMgr = null;
        }

        private void reset()
        {
            m_imgCoupon.gameObject.SetActive(false);
            m_gameObjectFireEffect.gameObject.SetActive(false);
        }


        public static void showCouponEffectAck()
        {
            if (null != m_couponEffectMgr)
            {
                if (CCouponMgr._instance.m_eStatus == CCouponMgr.E_STATUS.COUPON_NOUSED)
                {
                    m_couponEffectMgr.setStep(E_STEP.WAIT_START);
                }
            }
        }

        private void showCouponEffect()
        {
            m_imgCoupon.gameObject.SetActive(true);
            // Starts at zero scale so the coupon grows in. The text is the real discount with a
            // percent sign; for example, byte 20 gives "20%".
            m_imgCoupon.transform.localScale = new Vector3(0, 0);
            m_charGenerator.ShowWords(CCouponMgr._instance.getRealDiscount + "%");

            m_seqTween = DG.Tweening.DOTween.Sequence();
            m_seqTween.Append(m_imgCoupon.transform.DOScale(Vector3.one, 0.5f));
            // Joined with the scale tween: two incremental -180 degree loops of 0.25 s make one
            // full turn during the 0.5 s grow.
            m_seqTween.Join(m_imgCoupon.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, -180), 0.25f, DG.Tweening.RotateMode.Fast).SetLoops(2, DG.Tweening.LoopType.Incremental).SetEase(DG.Tweening.Ease.Linear));
            // Timeline: grow and spin from 0 to 0.5 s, hold until 1.5 s, fade the canvas group out
            // by 2.0 s, run the fire callback, then complete at 3.5 s.
            m_seqTween.AppendInterval(1);
            m_seqTween.Append(m_canvasGroup.DOFade(0, 0.5f));
            m_seqTween.AppendCallback(showFireEffectAndTextEffect);
            m_seqTween.AppendInterval(1.5f);
            m_seqTween.OnComplete(onEndCouponEffect);
        }

        private void showFireEffectAndTextEffect()
        {
            reset();
            m_gameObjectFireEffect.gameObject.SetActive(true);
            // Only items whose GameObject is active start showing the discount.
            for (int i = 0; i < m_goldView.m_listGoldItem.Count; i++)
            {
                if (m_goldView.m_listGoldItem[i].gameObject.activeSelf)
                    m_goldView.m_listGoldItem[i].setStartShowDiscount();
            }
        }

        private void onEndCouponEffect()
        {
            UILoading.Cancel();
        }

        public void setStep(E_STEP _step)
        {
            m_eStep = _step;
            switch (m_eStep)
            {
                case E_STEP.WAIT_START:
                    UILoading.ShowTransparent(0);
                    // stepTick waits for this countdown to end before starting the animation.
                    m_countdownSec._iCountdownSec = 1;
                    break;
                case E_STEP.SHOW_COUPON:
                    break;
                case E_STEP.SHOW_FIRE_EFFECT:
                    break;
            }
        }

        private void stepTick()
        {
            // Only WAIT_START has per-frame work; the other steps do nothing here.
            switch (m_eStep)
            {
                case E_STEP.WAIT_START:
                    if (m_countdownSec.isCountdownEnd)
                    {
                        showCouponEffect();
                        setStep(E_STEP.SHOW_COUPON);
                    }
                    break;
            }
        }

    }
}
