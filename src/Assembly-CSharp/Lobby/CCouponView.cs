/*
 * Coupon dialog controller, kept in a static reference while it is alive. openCoupon opens the
 * dialog when none exists and otherwise refreshes it, doing nothing in NOTHING and COUPON_NOUSED.
 * refreshUI hides both pages and shows the one that matches CCouponMgr's status. clickCoupon
 * passes a finished pick to the selected item once. The context-menu entries feed fixed data into
 * the manager's handlers, or send a fixed message, for testing in the editor.
 */
namespace Lobby
{
    using UnityEngine;

    public class CCouponView : MonoBehaviour
    {
        [SerializeField]
        private CCouponGamePage m_gamePage;
        [SerializeField]
        private CCouponCountdownPage m_countdownPage;
        private CGenerallyDialogView m_dialogView;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; null means no coupon dialog is open, which the
        /// static methods check.
        /// </summary>
        private static CCouponView m_coupoin = null;

        private void Awake()
        {
            this.m_dialogView = base.GetComponent<CGenerallyDialogView>();
            m_coupoin = this;
            this.reset();
            this.refreshUI();
        }

        private void OnDestroy()
        {
            m_coupoin = null;
        }

        private void refreshUI()
        {
            // Both pages are hidden first; NOTHING and any status without a case leave both
            // hidden.
            this.reset();
            switch (CCouponMgr._instance.m_eStatus)
            {
                case CCouponMgr.E_STATUS.NOTHING:
                    break;

                case CCouponMgr.E_STATUS.STANDBY_REV_COUPON:
                    this.m_gamePage.refreshUI();
                    break;

                case CCouponMgr.E_STATUS.WAIT_NEXT_COUPON:
                    this.m_countdownPage.refreshUI();
                    break;
            }
        }

        [ContextMenu("測試使用coupon")]
        private void testAfterUseCoupon()
        {
            byte[] destinationArray = new byte[] { 2, 0x1b };
            byte[] bytes = A.be.se("");
            destinationArray = A.be.sd(new byte[][] { destinationArray, bytes });
            CClientToServer.sendMessage(destinationArray);
        }

        [ContextMenu("測試封包20")]
        private void testPackage20()
        {
            byte[] array = new byte[] { 0xd6, 20, 0, 10, 0x65, 0, 0x76, 0, 110, 0, 0x5f, 0, 50, 0, 200, 0x32, 100 };
            ByteArray input = new ByteArray(array);
            CCouponMgr._instance.revCouponData214_20(input);
        }

        [ContextMenu("測試封包21")]
        private void testPackage21()
        {
            byte[] array = new byte[] { 0xd6, 0x15, 0, 10, 0x65, 0, 0x76, 0, 110, 0, 0x5f, 0, 50, 0, 0, 4, 0xb0, 200 };
            ByteArray input = new ByteArray(array);
            CCouponMgr._instance.revCouponData214_21(input);
        }

        [ContextMenu("測試封包22")]
        private void testPackage22()
        {
        }

        public static void clickCoupon()
        {
            // Does nothing when no dialog is open or no pick has been recorded.
            if ((null != m_coupoin) && (null != m_coupoin.m_gamePage.m_selectCouponItem))
            {
                m_coupoin.m_gamePage.m_selectCouponItem.waitRevCouponReady();
                // Cleared after forwarding, so a second call for the same pick does nothing.
                m_coupoin.m_gamePage.m_selectCouponItem = null;
            }
        }

        public static void openCoupon()
        {
            // NOTHING and COUPON_NOUSED open nothing, and an existing dialog is refreshed instead
            // of a second one being opened.
            if ((CCouponMgr._instance.m_eStatus != CCouponMgr.E_STATUS.NOTHING) && (CCouponMgr._instance.m_eStatus != CCouponMgr.E_STATUS.COUPON_NOUSED))
            {
                if (null == m_coupoin)
                {
                    DlgInfo info = DialogViewSetUp.openLobbyCoupon();
                }
                else
                {
                    RefreshUI();
                }
            }
        }

        private void Start()
        {
            // Opens through the base dialog after Awake has already laid out the pages.
            this.m_dialogView.startShowDialog(null);
        }

        public static void RefreshUI()
        {
            if (null != m_coupoin)
            {
                m_coupoin.refreshUI();
            }
        }

        private void reset()
        {
            this.m_countdownPage.reset();
            this.m_gamePage.reset();
        }
    }
}
