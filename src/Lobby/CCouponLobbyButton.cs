/*
 * Shows the lobby coupon button and, while waiting for the next coupon, a countdown timer.
 * Everything it shows is driven by the shared CCouponMgr state. Awake stores the live instance in
 * a static so that CCouponMgr can reach it through RefeshUI, which rebuilds visibility from the
 * current status. Each frame, Update checks about once per second whether the countdown has ended
 * and asks for the next timer, then redraws the timer text.
 */
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
    public class CCouponLobbyButton : MonoBehaviour
    {
        [SerializeField]Button m_btnCoupon;

        [SerializeField]Image m_imgTimer;
        
        [SerializeField]UIModifiedCharGenerator m_charTimer;

        [SerializeField]
        private Image m_imgShinyEffect;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; RefeshUI does nothing while it is null.
        /// </summary>
        private static CCouponLobbyButton m_couponButton = null;
        /// <summary>
        /// Seconds accumulated from Time.deltaTime. It is reset to zero rather than reduced by one,
        /// so any fraction past 1.0 is dropped.
        /// </summary>
        private float m_fTimedata = 0.0f;
        private uint m_iCountdownSec = 0;
        void Awake()
        {
            m_couponButton = this;
            m_btnCoupon.onClick.AddListener(onClickButton);
            reset();
            // Applies the status CCouponMgr already holds, so a button created after a coupon
            // packet arrived still shows the right elements.
            refeshUI();
        }

        private void reset()
        {
            m_imgShinyEffect.gameObject.SetActive(false);
            m_btnCoupon.gameObject.SetActive(false);
            m_imgTimer.gameObject.SetActive(false);
        }

        void Update()
        {
            checkCountdownEndAndSendNextPackage();

            // In this status the text is redrawn every frame, independent of the once-per-second
            // check above.
            if (CCouponMgr._instance.m_eStatus == CCouponMgr.E_STATUS.WAIT_NEXT_COUPON)
            {
                m_iCountdownSec = CCouponMgr._instance.m_countdown._iCountdownSec;
                m_charTimer.ShowWords(sec2strHMS(m_iCountdownSec));
            }
        }

		void OnDestroy()
		{
            m_couponButton = null;
		}
		private void onClickButton()
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
			CCouponView.openCoupon();
		}

        private void checkCountdownEndAndSendNextPackage()
        {
            if (isWaitNextCouponStatus())
            {
                m_fTimedata += Time.deltaTime;
                // Runs the check at most once per second; at 60 fps that is after about 60 frames.
                if (m_fTimedata >= 1.0f)
                {
                    m_fTimedata = 0;
                    if (CCouponMgr._instance.m_countdown.isCountdownEnd)
                    {
                        // sendAskCouponNextTimerSec214_22 also returns early unless a coupon
                        // packet has arrived since its last send, so repeated ticks after the
                        // countdown ends send one request per reply.
                        if (CCouponMgr._instance.m_countdown.isChangeTime)
                            CCouponMgr.sendAskCouponNextTimerSec214_22();
                    }
                }
            }
        } 

        private bool isWaitNextCouponStatus()
        {
            if (CCouponMgr._instance.m_eStatus == CCouponMgr.E_STATUS.WAIT_NEXT_COUPON //等下一張
                || CCouponMgr._instance.m_eStatus == CCouponMgr.E_STATUS.COUPON_NOUSED
                )
                return true;

            return false;
        }

        /// <summary>
        /// TimeSpan formatting gives hh:mm:ss with a day prefix past 24 hours: 3725 gives
        /// "01:02:05" and 90000 gives "1.01:00:00".
        /// </summary>
        private string sec2strHMS(uint _iSec)
        {
            return System.TimeSpan.FromSeconds(_iSec).ToString();
        }

        private void refeshUI()
        {
            reset();
            switch (CCouponMgr._instance.m_eStatus)
            {
                case CCouponMgr.E_STATUS.NOTHING:
                    break;
                case CCouponMgr.E_STATUS.STANDBY_REV_COUPON:
                    // The button stays hidden while the lobby's m_bEnterGame flag is set. NOTHING
                    // and COUPON_NOUSED leave every element hidden after reset.
                    m_btnCoupon.gameObject.SetActive(!Lobby.m_lobby.m_bEnterGame);
                    m_imgShinyEffect.gameObject.SetActive(!Lobby.m_lobby.m_bEnterGame);
                    break;
                case CCouponMgr.E_STATUS.COUPON_NOUSED:
                    break;
                case CCouponMgr.E_STATUS.WAIT_NEXT_COUPON:
                    m_btnCoupon.gameObject.SetActive(!Lobby.m_lobby.m_bEnterGame);
                    // The timer image is shown even when m_bEnterGame hides the button.
                    m_imgTimer.gameObject.SetActive(true);
                    break;
            }
        }

        public static void RefeshUI()
        {
            if(null != m_couponButton)
            {
                m_couponButton.refeshUI();
            }
        }
    }
}
