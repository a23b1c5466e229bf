/*
 * One selectable coupon in the pick game. A click is accepted until the page reaches CLICK_COUPON;
 * it sends the bonus request and records this item as the choice. CCouponView.clickCoupon later
 * calls waitRevCouponReady, which advances the page and reveals this item. The picked item is
 * pinned at y = 0 while the others keep bobbing. showCouponContent chooses the real or the other
 * discount depending on whether this item was picked.
 */
namespace Lobby
{
    using UITools;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class CCouponItem : MonoBehaviour
    {
        [SerializeField]
        public CCouponGamePage m_gamePage;
        /// <summary>
        /// Local position template; only y changes, and setPosY sets it every frame.
        /// </summary>
        public Vector3 m_tempPos;
        [SerializeField]
        private Button m_btnCoupon;
        [SerializeField]
        private UIModifiedCharGenerator m_charGenerator;
        [SerializeField]
        private GameObject m_effect;
        [SerializeField]
        private GameObject m_gameObjectShineLight;
        /// <summary>
        /// Non-null only when this item is the pick; reset clears it.
        /// </summary>
        private GameObject m_gameobjSelectBtn;
        public int m_iCouponIndex;

        private void Awake()
        {
            this.m_btnCoupon.onClick.AddListener(new UnityAction(this.onClickCoupon));
        }

        public void refreshUI()
        {
            this.m_btnCoupon.gameObject.SetActive(true);
            this.m_btnCoupon.interactable = true;
            this.m_charGenerator.gameObject.SetActive(false);
            this.setShineEffect(true);
        }

        public void reset()
        {
            this.m_gameobjSelectBtn = null;
            this.m_btnCoupon.interactable = true;
            this.m_btnCoupon.gameObject.SetActive(false);
            this.m_charGenerator.gameObject.SetActive(false);
            this.m_effect.gameObject.SetActive(false);
            this.setShineEffect(false);
        }

        public void setPosY(float fPosY)
        {
            this.m_tempPos.y = fPosY;
            if (null != this.m_gameobjSelectBtn)
            {
                // The picked item ignores the bob offset and stays at y = 0.
                this.m_tempPos.y = 0f;
            }
            base.transform.localPosition = this.m_tempPos;
        }

        private void onClickCoupon()
        {
            if (!this.m_gamePage.m_bClickCoupon)
            {
                // Sends the request and marks this item as picked; the reveal waits for
                // waitRevCouponReady.
                CCouponMgr.sendRevCouponBonus214_20();
                this.m_gamePage.m_selectCouponItem = this;
                this.m_gameobjSelectBtn = this.m_btnCoupon.gameObject;
            }
        }

        private void setPercent(int iPercent)
        {
            this.m_charGenerator.gameObject.SetActive(true);
            // For example, 30 is shown as "30%".
            this.m_charGenerator.ShowWords(iPercent.ToString() + "%");
        }

        public void setShineEffect(bool bShow)
        {
            this.m_gameObjectShineLight.SetActive(bShow);
        }

        public void showCouponContent()
        {
            this.m_btnCoupon.interactable = false;
            if (null == this.m_gameobjSelectBtn)
            {
                // Unpicked coupons show the manager's other discount; the picked one shows the
                // real discount.
                this.setPercent(CCouponMgr._instance.getOtherDiscount);
            }
            else
            {
                this.setPercent(CCouponMgr._instance.getRealDiscount);
            }
        }

        public void waitRevCouponReady()
        {
            // The order matters: setStep(CLICK_COUPON) turns every shine off and locks clicks
            // before this item reveals itself and switches its effect on.
            UILoading.Cancel();
            this.m_gamePage.setStep(CCouponGamePage.E_STEP.CLICK_COUPON);
            this.showCouponContent();
            this.m_effect.gameObject.SetActive(true);
        }
    }
}
