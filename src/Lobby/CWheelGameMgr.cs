/*
 * Moves the lucky wheel between server packets and the wheel view. initWheelData parses a packet
 * into a new data object, openWheel opens the dialog, and registerView then gives the view the
 * stored data and two callbacks, so the data has to arrive before the view registers. A diamond
 * spin sends 251-21 and shows loading. setDiamondSpinData then either reopens the view's buttons
 * on failure or spins to the slot the server chose. Without a registered view, replies only close
 * loading or show errors.
 */
namespace Lobby
{
    /// <summary>
    /// 幸運大轉輪: 收到伺服器的轉輪資料後開啟轉輪 (CSpecialBonusRoulette),
    /// 一般轉輪轉完後可再花鑽石轉鑽石轉輪, 結果由伺服器決定
    /// </summary>
    public class CWheelGameMgr
    {
        /// <summary>
        /// Created lazily on first access to Instance and kept for the rest of the run.
        /// </summary>
        private static CWheelGameMgr m_instance = null;
        public static CWheelGameMgr Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new CWheelGameMgr();
                }
                return m_instance;
            }
        }

        private CNomelWheelData m_wheelData = new CNomelWheelData();
        private CSpecialBonusRoulette m_view = null;

        /// <summary>
        /// 251-1 轉輪資料: 格數 (1), 每格 種類 (1) 數量 (4) (第一格為這次轉到的獎項),
        /// 鑽石轉輪花費 (1), 鑽石轉輪倍數 (1), 花費說明 (字串), 看板名稱 (字串)
        /// </summary>
        public void initWheelData(ByteArray bt)
        {
            // Starting from a new object means no items from an earlier packet remain in the list.
            m_wheelData = new CNomelWheelData();
            int iCount = bt.readUnsignedByte();
            for (int i = 0; i < iCount; i++)
            {
                EWheelItemType eType = (EWheelItemType)bt.readUnsignedByte();
                int iValue = bt.readInt(4);
                m_wheelData.m_listDataItem.Add(new CNomelWheelData.CWheelItemData(eType, iValue));
            }
            m_wheelData.m_iDiamondWheelCost = bt.readUnsignedByte();
            m_wheelData.m_iDiamoneWheelOdds = bt.readUnsignedByte();
            m_wheelData.m_sSpecalCostFormServer = bt.readStringByLength();
            m_wheelData.m_sBanerNameFormServer = bt.readStringByLength();
        }

        public void openWheel()
        {
            UILoading.Cancel();
            DialogViewSetUp.openLobbyWheelGame();
        }

        /// <summary>
        /// 轉輪開啟 (Dialog run) 時註冊
        /// </summary>
        public void registerView(CSpecialBonusRoulette view)
        {
            m_view = view;
            m_view.initView(onPlayerSpinDiamond, onPlayerExit);
            m_view.initWheelItemData(m_wheelData);
            m_view.showWheelGameOpen();
        }

        public void unRegisterView()
        {
            m_view = null;
        }

        /// <summary>
        /// 251-21 鑽石轉輪結果: 成功 (1), 轉到的格子 (1); 失敗時為錯誤代碼
        /// </summary>
        public void setDiamondSpinData(ByteArray bt)
        {
            UILoading.Cancel();
            // The success byte sits at offset 2, after the first two bytes. When it is 0,
            // ShowErrorMsg gets the rest of the buffer, and the buttons reopen so the player can
            // try again.
            bt.position = 2;
            if (bt.readUnsignedByte() == 0)
            {
                MainService.ShowErrorMsg(bt);
                if (m_view != null)
                {
                    m_view.reOpenBtns();
                }
                return;
            }

            // Slot index chosen by the server; the view animates the wheel to it.
            int iIndex = bt.readUnsignedByte();
            if (m_view != null)
            {
                m_view.spinDiamondWheel(iIndex);
            }
        }

        private void onPlayerSpinDiamond()
        {
            UILoading.ShowSimple();
            // The request carries only the 251-21 code; the reply is handled in
            // setDiamondSpinData.
            byte[] message = { 251, 21 };
            XMain.sendMessage(message);
        }

        private void onPlayerExit()
        {
            // This callback is handed out only by registerView, and registerView sets m_view
            // first.
            m_view.showWheelGameClose();
        }
    }
}
