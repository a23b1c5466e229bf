/*
 * Coupon page shown while the next coupon is pending: it shows the countdown from CCouponMgr and
 * offers a buy button. refreshUI and reset switch the page's three elements on and off. Update
 * redraws the countdown about once a second, and only in WAIT_NEXT_COUPON. The buy button either
 * sends the purchase request or, below the point threshold, shows a message that leads to the
 * lobby shop.
 */
namespace Lobby
{
    using UITools;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class CCouponCountdownPage : MonoBehaviour
    {
        [SerializeField]
        private Image m_imgTipNextStep;
        [SerializeField]
        private UIModifiedCharGenerator m_charGenerator;
        [SerializeField]
        private Button m_btnBuy;
        /// <summary>
        /// Seconds accumulated since the last countdown redraw.
        /// </summary>
        private float m_fTimedata;
        public static uint BUY_DIAMOND_NUMBER;

        private void goBuyPage()
        {
            DialogViewSetUp.openLobbyBuy(EPriority.HIGH, null);
        }

        private void onClickBuy()
        {
            // With fewer than 2 game points it shows a message whose OK opens the lobby buy dialog
            // instead of buying.
            if (CGameMgr._instacne._playerMgr._iGamePoint < 2u)
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(30), string.Empty, new UnityAction(this.goBuyPage), null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
            }
            else
            {
                // Disabled before sending, so repeated clicks cannot send a second request.
                this.m_btnBuy.interactable = false;
                CCouponMgr.sendBuyCoupon214_23();
            }
        }

        public void refreshUI()
        {
            this.m_imgTipNextStep.gameObject.SetActive(true);
            this.m_charGenerator.gameObject.SetActive(true);
            this.m_btnBuy.gameObject.SetActive(true);
            // Draws the countdown at once, so the text is correct before Update's first one-second
            // redraw.
            this.m_charGenerator.ShowWords(CCouponMgr._instance.m_countdown.getSecToStrHMS());
        }

        public void reset()
        {
            this.m_imgTipNextStep.gameObject.SetActive(false);
            this.m_charGenerator.gameObject.SetActive(false);
            this.m_btnBuy.gameObject.SetActive(false);
        }

        private void Start()
        {
            this.m_btnBuy.onClick.AddListener(new UnityAction(this.onClickBuy));
        }

        private void Update()
        {
            if (CCouponMgr._instance.m_eStatus == CCouponMgr.E_STATUS.WAIT_NEXT_COUPON)
            {
                this.m_fTimedata += Time.deltaTime;
                if (this.m_fTimedata >= 1f)
                {
                    // Resets to zero instead of subtracting, so any leftover fraction is dropped:
                    // frames reaching 0.6 and then 1.1 redraw once and restart from 0.
                    this.m_fTimedata = 0f;
                    this.m_charGenerator.ShowWords(CCouponMgr._instance.m_countdown.getSecToStrHMS());
                }
            }
        }
    }
}
