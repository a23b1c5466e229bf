/*
 * Holds the client's coupon state as a lazily created singleton: the status, event number,
 * countdown and up to three discount bytes. The revCouponData handlers parse server packets, store
 * the result through setRevData, and then call the static refeshUI. refeshUI pushes the new state
 * to the lobby button, the toolbar tip, the buy views and the coupon view. Two of the send methods
 * are gated by m_bRevCoupon, which setRevData raises on every received coupon packet and each of
 * those sends lowers, so at most one such request is outstanding per reply.
 */
using Lobby.Buy;
using UnityEngine;
using UnityEngine.Events;

namespace Lobby
{
    public class CCouponMgr
    {
        public enum E_STATUS
        {
            NOTHING = 0, //沒有
            STANDBY_REV_COUPON = 20, //發送收到兌換劵
            COUPON_NOUSED = 21, //未使用
            WAIT_NEXT_COUPON = 22, //等下一張
        }

        /// <summary>
        /// Status values 20 to 22 match the packet numbers in the names of the handlers that set
        /// them.
        /// </summary>
        public E_STATUS m_eStatus = E_STATUS.NOTHING;

		public CCountdownSec m_countdown = new CCountdownSec(60 * 60 * 24 * 2);
        public string m_sEventNo = string.Empty;
        /// <summary>
        /// Index 0 is the real discount returned by getRealDiscount; indices 1 and 2 are cycled by
        /// getOtherDiscount.
        /// </summary>
        public byte[] m_aryByteDiscount = new byte[3];

        public int m_iShowDiscountIndex = 0;

        /// <summary>
        /// 是否收到兌換劵，以處理抖動，反應過久導致送兩個包
        /// </summary>
        public bool m_bRevCoupon = false;

        private static CCouponMgr m_coupon = null;
        public static CCouponMgr _instance
        {
            get
            {
                if (null == m_coupon)
                    m_coupon = new CCouponMgr();
                return m_coupon;
            }
        }

        public int getRealDiscount
        {
            get
            {
                return m_aryByteDiscount[0];
            }
        }
        /// <summary>
        /// Alternates between indices 1 and 2 and advances on every read. Starting from 0 it
        /// returns [1], then [2], then [1] again. revDiscountData resets the index, so the next
        /// read after a packet starts at 1.
        /// </summary>
        public int getOtherDiscount
        {
            get
            {
                m_iShowDiscountIndex %= 2;
                m_iShowDiscountIndex++;
                int iResult = m_aryByteDiscount[m_iShowDiscountIndex];
                return iResult;
            }
        }

        /// <summary>
        /// 收到開啟兌換劵，請求兌換
        /// </summary>
        public void revCouponData214_20(ByteArray bt)
		{
			// Skips the first two bytes before the event number; every handler here starts reading
			// at position 2.
			bt.position = 2;
            string m_sEventNo = bt.readStringByLength();
            // If fewer than three discount bytes remain, the packet is ignored and no state
            // changes.
            if (bt.available < 3)
                return;

            revDiscountData(bt, 3);
            
            // No countdown is passed, so the countdown is set to 0.
            setRevData(E_STATUS.STANDBY_REV_COUPON, m_sEventNo);
            refeshUI();
        }

        /// <summary>
        /// 收到兌換劵，一樣有折扣資料
        /// </summary>
        public void revCouponData214_21(ByteArray bt)
        {
            bt.position = 2;
            string m_sEventNo = bt.readStringByLength();
            // The countdown is read as a 3-byte unsigned value, followed by a single discount
            // byte. Indices 1 and 2 keep whatever an earlier 214_20 packet stored.
            uint iCountdown = bt.readUInt(3);
            revDiscountData(bt, 1);
            setRevData(E_STATUS.COUPON_NOUSED, m_sEventNo, iCountdown);
            refeshUI();
        }

        /// <summary>
        /// 收到下次兌換劵
        /// </summary>
        public void revCouponData214_22(ByteArray bt)
        {
            bt.position = 2;
            string m_sEventNo = bt.readStringByLength();
            uint iCountdown = bt.readUInt(3);
            revDiscountData(bt, 1);
            setRevData(E_STATUS.WAIT_NEXT_COUPON, m_sEventNo, iCountdown);
            refeshUI();
        }

        /// <summary>
        /// 收到使用兌換劵失敗
        /// </summary>
        public void revCouponBuyFalse214_23(ByteArray bt)
        {
            bt.position = 2;
            bt.readStringByLength();
            // The event number and one byte are read only to reach the 3-byte message id that
            // follows them.
            bt.readUnsignedByte();

            int iMsgBoxTag = (int)bt.readUInt(3);
            // Only message 30 gets an OK callback, which opens the lobby buy dialog; other ids
            // show a message box with no callback.
            if (iMsgBoxTag == 30)
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(iMsgBoxTag), string.Empty, openBuyPage, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok,
                    UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
            }
            else
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(iMsgBoxTag), string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok,
                    UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
            }
                

            // Dismisses the loading indicator, such as the circle shown by
            // sendRevCouponBonus214_20.
            UILoading.Cancel();
        }

        private void openBuyPage()
        {
            DlgInfo dlgInfo = DialogViewSetUp.openLobbyBuy(EPriority.HIGH, null);   
        }

        private void setRevData(E_STATUS _eStatus, string _sEventNo, uint _iCountdown = 0)
        {
            // Re-arms the gated send methods for one more request.
            m_bRevCoupon = true;
            m_eStatus = _eStatus;
            m_sEventNo = _sEventNo;
            m_countdown._iCountdownSec = _iCountdown;
        }
        private void revDiscountData(ByteArray bt, int iLength)
        {
            for (int i = 0; i < iLength; ++i)
            {
                // When bytes run out, the loop skips the remaining slots, which keep their earlier
                // values.
                if (bt.available > 0)
                    m_aryByteDiscount[i] = bt.readUnsignedByte();
            }
            m_iShowDiscountIndex = 0;
        }


        public static void refeshUI()
        {
            // Nothing is refreshed until the game toolbar exists. The state is still stored, and
            // CCouponLobbyButton applies it in its own Awake.
            if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                CCouponLobbyButton.RefeshUI();
                CLobbyGameToolbar.refeshConponTip();

                if (CCouponMgr._instance.m_eStatus != E_STATUS.COUPON_NOUSED)
                {
                    ABuyView.refreshOriginalGoldItem();
                }


                switch (CCouponMgr._instance.m_eStatus)
                {
                    case E_STATUS.NOTHING:
                        break;
                    case E_STATUS.STANDBY_REV_COUPON:
                        CCouponView.RefreshUI();
                        break;
                    case E_STATUS.COUPON_NOUSED:
                        break;
                    case E_STATUS.WAIT_NEXT_COUPON:
                        CCouponView.RefreshUI();
                        break;
                }
            }

        }


        /// <summary>
        /// After this, the next _instance access creates a fresh manager with status NOTHING and
        /// m_bRevCoupon false.
        /// </summary>
        public static void DoDestroy()
        {
            m_coupon = null;
        }

        //送封包
		public static void sendRevCouponBonus214_20()
        {
            // Drops the call unless a coupon packet has arrived since the last send, so a double
            // tap or a slow reply produces only one message.
            if (false == CCouponMgr._instance.m_bRevCoupon)
            {
                return;
            }

            UILoading.ShowCircle(0);
            CCouponMgr._instance.m_bRevCoupon = false;
            // The event number stored by the most recently received coupon packet.
            string sEventNo = CCouponMgr._instance.m_sEventNo;

            byte[] aryByteMsg = { 214, 20 };
            byte[] byteEventNo = A.be.se(sEventNo);
            aryByteMsg = A.be.sd( aryByteMsg, byteEventNo );

			CClientToServer.sendMessage(aryByteMsg);
        }

        /// <summary>
        /// 要求收到下次兌換劵倒數時間
        /// </summary>
		public static void sendAskCouponNextTimerSec214_22()
        {
            // Shares the m_bRevCoupon gate with sendRevCouponBonus214_20. This message carries
            // only the two id bytes and shows no loading indicator.
            if (false == CCouponMgr._instance.m_bRevCoupon)
            {
                return;
            }

            CCouponMgr._instance.m_bRevCoupon = false;

            byte[] aryByteMsg = { 214, 22 };
            CClientToServer.sendMessage(aryByteMsg);
        }

        /// <summary>
        /// 購買優惠券金
        /// </summary>
        public static void sendBuyCoupon214_23()
        {
            // Unlike the two sends above, this one is not gated by m_bRevCoupon and carries only
            // the two id bytes.
            byte[] aryByteMsg = { 214, 23 };
            CClientToServer.sendMessage(aryByteMsg);
        }
    }
}
