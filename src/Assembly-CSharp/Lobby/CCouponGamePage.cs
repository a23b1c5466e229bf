/*
 * Pick-a-coupon mini game inside the coupon dialog. Awake gives each CCouponItem its index, a
 * reference back to this page and its start position. While the manager is in STANDBY_REV_COUPON,
 * the items bob up and down. setStep drives the round: CLICK_COUPON locks the dialog and starts a
 * short countdown, and once tick sees it end, END_GAME reveals every coupon and enables Collect.
 * Collect closes the dialog and queues the lobby buy page to open after the close animation.
 */
namespace Lobby
{
    using UITools;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class CCouponGamePage : MonoBehaviour
    {
        [SerializeField]
        private CCouponItem[] m_aryCouponItem;
        [SerializeField]
        private CGenerallyDialogView m_dialogView;
        [SerializeField]
        private Image m_imgTipPickOne;
        [SerializeField]
        public Button m_btnCollect;
        /// <summary>
        /// The item the player picked. The item sets it, and CCouponView.clickCoupon reads and
        /// clears it.
        /// </summary>
        public CCouponItem m_selectCouponItem;
        /// <summary>
        /// Once true, further coupon clicks are ignored.
        /// </summary>
        public bool m_bClickCoupon;
        public E_STEP m_eStep;
        public CCountdownSec m_countdownSec = new CCountdownSec();
        private float m_fMoveY;
        private float m_fMiniMumY = -10f;
        private float m_fMaximumY = 10f;
        /// <summary>
        /// Lerp factor running from 0 to 1; together with the two bounds it drives the bobbing in
        /// setMoveY.
        /// </summary>
        private float m_fLerpSpeed;
        /// <summary>
        /// Cached delegate reused on every Collect instead of allocating a new one.
        /// </summary>
        private static UnityAction s_openLobbyBuyAction;

        private void Awake()
        {
            this.m_dialogView = base.GetComponent<CGenerallyDialogView>();
            for (int i = 0; i < this.m_aryCouponItem.Length; i++)
            {
                this.m_aryCouponItem[i].m_iCouponIndex = i;
                this.m_aryCouponItem[i].m_gamePage = this;
                // The stored local position keeps x and z; setPosY only replaces y.
                this.m_aryCouponItem[i].m_tempPos = this.m_aryCouponItem[i].transform.localPosition;
            }
            this.m_btnCollect.onClick.AddListener(new UnityAction(this.onClickCollect));
        }

        public void refreshUI()
        {
            this.m_imgTipPickOne.gameObject.SetActive(true);
            for (int i = 0; i < this.m_aryCouponItem.Length; i++)
            {
                this.m_aryCouponItem[i].refreshUI();
            }
            this.m_btnCollect.gameObject.SetActive(true);
            // Collect stays disabled until END_GAME.
            this.m_btnCollect.interactable = false;
        }

        public void reset()
        {
            this.m_imgTipPickOne.gameObject.SetActive(false);
            for (int i = 0; i < this.m_aryCouponItem.Length; i++)
            {
                this.m_aryCouponItem[i].reset();
            }
            this.m_btnCollect.interactable = false;
            this.m_btnCollect.gameObject.SetActive(false);
        }

        private static void openLobbyBuyPage()
        {
            DialogViewSetUp.openLobbyBuy(EPriority.HIGH, null);
            UILoading.ShowTransparent(0f);
        }

        private void onClickCollect()
        {
            IDialog dialog = this.m_dialogView._DlgInfo;
            if (s_openLobbyBuyAction == null)
            {
                s_openLobbyBuyAction = new UnityAction(CCouponGamePage.openLobbyBuyPage);
            }
            // The buy page opens only after the close animation, through the dialog's after-close
            // hook.
            dialog._unityActionAnimation_AfterClose = s_openLobbyBuyAction;
            this.m_dialogView.setCloseDialog();
        }

        private void setMoveY()
        {
            // Lerp uses the factor from before this frame's increment. For example, a factor of
            // 0.25 between -10 and 10 gives -5, and item 1 then gets +5.
            this.m_fMoveY = Mathf.Lerp(this.m_fMiniMumY, this.m_fMaximumY, this.m_fLerpSpeed);
            this.m_fLerpSpeed += Time.deltaTime;
            // At 1 the bounds swap, so the motion reverses each second instead of jumping back:
            // -10 to 10, then 10 to -10.
            if (this.m_fLerpSpeed >= 1f)
            {
                this.m_fLerpSpeed = 0f;
                float mRFMiniMumY = this.m_fMiniMumY;
                this.m_fMiniMumY = this.m_fMaximumY;
                this.m_fMaximumY = mRFMiniMumY;
            }
            for (int i = 0; i < this.m_aryCouponItem.Length; i++)
            {
                // The item at index 1 moves opposite to the others.
                if (i == 1)
                {
                    this.m_aryCouponItem[i].setPosY(-this.m_fMoveY);
                }
                else
                {
                    this.m_aryCouponItem[i].setPosY(this.m_fMoveY);
                }
            }
        }

        public void setStep(E_STEP _eType)
        {
            this.m_eStep = _eType;
            switch (this.m_eStep)
            {
                case E_STEP.SET_INIT:
                    break;

                case E_STEP.CLICK_COUPON:
                    // Blocks any other coupon pick and stops the player from closing the dialog
                    // while the result is shown.
                    this.m_bClickCoupon = true;
                    this.m_dialogView.m_btnClose.interactable = false;
                    this.m_dialogView.setCanBeForcedOff(false);
                    for (int i = 0; i < this.m_aryCouponItem.Length; i++)
                    {
                        this.m_aryCouponItem[i].setShineEffect(false);
                    }
                    // Starts m_countdownSec at 1; tick waits for it to end before revealing all
                    // coupons.
                    this.m_countdownSec._iCountdownSec = 1;
                    break;

                case E_STEP.END_GAME:
                    for (int j = 0; j < this.m_aryCouponItem.Length; j++)
                    {
                        // Every item shows its percentage: the picked one shows the real discount,
                        // the rest show the other value.
                        this.m_aryCouponItem[j].showCouponContent();
                    }
                    this.m_btnCollect.interactable = true;
                    break;
            }
        }

        private void tick()
        {
            // Only CLICK_COUPON advances, so END_GAME is entered once per pick.
            if (this.m_eStep == E_STEP.CLICK_COUPON)
            {
                if (this.m_countdownSec.isCountdownEnd)
                {
                    this.setStep(E_STEP.END_GAME);
                }
            }
        }

        private void Update()
        {
            // Bobbing runs only while waiting for a pick, but tick runs every frame.
            if (CCouponMgr._instance.m_eStatus == CCouponMgr.E_STATUS.STANDBY_REV_COUPON)
            {
                this.setMoveY();
            }
            this.tick();
        }

        public enum E_STEP
        {
            SET_INIT,
            CLICK_COUPON,
            END_GAME
        }
    }
}
