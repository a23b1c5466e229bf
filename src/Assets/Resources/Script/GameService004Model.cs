/*
 * Decodes a 3x3 slot game's server packets into view data and cross-checks the server's win.
 * initSlotModel reads nine one-byte starting symbols. setSpinData reads balance, win, nine symbols
 * and eight line states from a spin packet. It then has CGameService004Checker build the spin and
 * reward data and reports any gap between the computed win and the server win. The getters only
 * return what the last call stored, so setSpinData must run before getSpinViewData or
 * getRewardData.
 */
using ISlot;
using UnityEngine;

namespace GameService004
{
    public class GameService004_Model : ISlotModel<CGameService004InitData, CGameService004SpinData, CGameService004RewardData>
    {
        private static int SLOT_ROW = 3;
        private static int SLOT_COLUM = 3;
        /// <summary>
        /// The nine cells of the board; the unpack loops use this count rather than multiplying
        /// rows by columns.
        /// </summary>
        private static int TOTAL_SLOT_NUM = 9;
        private static int TOTAL_LINE_NUM = 8;
        /// <summary>
        /// Bets are rounded down to a multiple of this before checking.
        /// </summary>
        private static int BET_UNIT = 80;
        /// <summary>
        /// Valid symbol codes run from 1 to 11 inclusive; any other value marks a spin packet as
        /// damaged.
        /// </summary>
        private static int MIN_LINE_CODE = 1;
        private static int MAX_LINE_CODE = 11;

        private CGameService004InitData m_InitData;
        private CGameService004SpinData m_SpinData;
        private CGameService004RewardData m_RewardData;
        /// <summary>
        /// Set by unpackSpinData. It is null when the packet's status byte is not 1, and then
        /// setSpinData clears its outputs.
        /// </summary>
        private CGameService004GameData m_GameData;

        private int m_iBonusReward = 0;

        private ISlotChecker<CGameService004GameData, CGameService004SpinData, CGameService004RewardData> m_slotChecker = new CGameService004Checker();

        // 轉盤初始圖案
        private int[] m_iAryInitData = null;

        // Server回傳Server得分金錢 供檢查
        private uint m_iPlayerWin_Server = 0;
        /// <summary>
        /// The server's win and balance from the last spin packet, passed on to the view with the
        /// spin data.
        /// </summary>
        private uint m_iPlayerMoney_Server = 0;


        // 初始化玩家獲得的遊戲初始化數據中解析出遊戲初始化數值
        public void initSlotModel(byte[] _btAryInitData)
        {
            // Fills m_iAryInitData, which later also serves as the fallback board for damaged spin
            // packets.
            unpackInitData(_btAryInitData);
            m_InitData = new CGameService004InitData(m_iAryInitData);
        }

        // 獲得遊戲初始化數據
        public CGameService004InitData getInitViewData()
        {
            return m_InitData;
        }

        // 獲得遊戲Spin數據
        public CGameService004SpinData getSpinViewData()
        {
            return m_SpinData;
        }

        // 獲得遊戲Reward數據
        public CGameService004RewardData getRewardData()
        {
            return m_RewardData;
        }

        // 設置小遊戲獎金數額
        public void setBonusReward(int _iBonusReward)
        {
            m_iBonusReward = _iBonusReward;
        }

        // 獲得小遊戲獎金數額 如果進入小遊戲會使用到
        public int getBonusReward()
        {
            return m_iBonusReward;
        }

        // 設置遊戲所需數據(btArySpin, 選擇Bet)
        public void setSpinData(byte[] _btArySpinData, int _iBet)
        {
            unpackSpinData(_btArySpinData);

            // 如果有的到遊戲封包 作出計算 判斷
            if (m_GameData != null)
            {
                // Integer division rounds down. Example: a bet of 250 becomes 250 / 80 * 80 = 240.
                _iBet = _iBet / BET_UNIT * BET_UNIT;
                // The checker builds both view objects from the decoded board, the line states and
                // this bet.
                m_GameData.setBet((uint)_iBet);
                // CHECK
                m_slotChecker.checkSlotData(m_GameData, out m_SpinData, out m_RewardData);

                // 如果有錯誤寄送信件到Google上
                if (m_iPlayerWin_Server != m_RewardData.m_iPlayerWin)
                {
                    // The report holds the computed win, the bet, the server win and the raw
                    // packet bytes.
                    string error_message = "[client] Win:" + m_RewardData.m_iPlayerWin + " Bet:" + _iBet + " [Service] Win:" + m_iPlayerWin_Server + " [Game] Packet:" + Utility.CArrays.ToString(_btArySpinData);
                    MainService.sendScoreErrorToGoogle(error_message, "GameSrvice004盤面計算錯誤");
                }                

                // The raw packet and the server totals go along with the spin data for the view's
                // control manager.
                m_SpinData.m_btArySpinData = _btArySpinData;
                m_SpinData.m_iPlayerWin_Server = m_iPlayerWin_Server;
                m_SpinData.m_iPlayerMoney_Server = m_iPlayerMoney_Server;
            }
            else
            {
                // 玩家資訊不正確 數據沒有作出後續的改變
                m_SpinData = null;
                // Both outputs become null, so the view skips the spin and the reward display.
                m_RewardData = null;
            }
        }

        // 當得到遊戲初始化封包時 數據會在Queue的UnPackColection中會傳進這裡进行解析
        public void unpackInitData(byte[] _btAryInitData)
        {
            ByteArray byteArray = new ByteArray(_btAryInitData);
            // Byte 0 is the packet type, so the nine one-byte symbols start at index 1.
            byteArray.position = 1;

            m_iAryInitData = new int[TOTAL_SLOT_NUM];
            for (int i = 0; i < TOTAL_SLOT_NUM; ++i)
            {
                m_iAryInitData[i] = ByteArray.readInt(byteArray, 1);
            }
        }

        // 當得到Spin封包時 數據會在Queue的UnPackColection中會傳進這裡进行解析
        private void unpackSpinData(byte[] _btArySpinData)
        {
            // 如果Spin封包為正確封包
            if (_btArySpinData[1] == 1)
            {
                m_GameData = new CGameService004GameData();
                ByteArray byteArray = new ByteArray(_btArySpinData);
                // Skips the type and status bytes. Bytes 2 to 5 hold the balance and 6 to 9 the
                // win, followed by nine symbol bytes and eight line-state bytes.
                byteArray.position = 2;
                m_iPlayerMoney_Server = ByteArray.readUInt(byteArray, 4);
                m_iPlayerWin_Server = ByteArray.readUInt(byteArray, 4);

                // 為了檢查封包是否損壞
                bool bError = true;

                // 讀出所有spin圖像
                m_GameData.m_iArySpinData = new int[TOTAL_SLOT_NUM];
                for (int i = 0; i < TOTAL_SLOT_NUM; ++i)
                {
                    m_GameData.m_iArySpinData[i] = ByteArray.readInt(byteArray, 1);
                    if (MIN_LINE_CODE > m_GameData.m_iArySpinData[i] || MAX_LINE_CODE < m_GameData.m_iArySpinData[i])
                    {
                        // bError stays true while every value is in range; false here means the
                        // packet is damaged.
                        bError = false;
                    }
                }

                // 讀出所有得獎線
                m_GameData.m_iAryLineRewardState = new int[TOTAL_LINE_NUM];
                for (int i = 0; i < TOTAL_LINE_NUM; ++i)
                {
                    m_GameData.m_iAryLineRewardState[i] = ByteArray.readInt(byteArray, 1);

                    // Each line state must be between 0 and 15.
                    if (0 > m_GameData.m_iAryLineRewardState[i] || 15 < m_GameData.m_iAryLineRewardState[i])
                    {
                        bError = false;
                    }
                }

                // 如果封包損壞則亂數出盤面
                if (!bError)
                {
                    MainService.sendScoreErrorToGoogle("[Packet] : " + Utility.CArrays.ToString(_btArySpinData), "GameService004封包解析錯誤");
                    // A damaged packet shows the initial board with no winning lines; the server's
                    // win and balance read earlier are kept.
                    m_GameData.m_iArySpinData = m_iAryInitData;
                    m_GameData.m_iAryLineRewardState = new int[TOTAL_LINE_NUM];
                }
            }
            else
            {
                // If the status byte is not 1, no game data is built and the packet goes to the
                // error path that returns to the lobby.
                m_GameData = null;
                MainService.ShowErrorMsgAndGoLobby(new ByteArray(_btArySpinData),
                    "GameService004_Model.unpackSpinData(_data)", 3);
            }
        }
    }
}
