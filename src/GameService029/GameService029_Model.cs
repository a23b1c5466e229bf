/*
 * Turns server byte packets into board data for a 3-row, 5-column slot and checks the server's win
 * against a client-side calculation. initSlotModel decodes the starting board and attaches the
 * checker's link rules. setSpinData splits the packed bet into left and right stakes, decodes the
 * spin packet, runs the checker to produce spin and reward data, and reports any win mismatch.
 * Getters hand the latest results to the caller, and setBonusReward writes into the reward data of
 * the last successful spin.
 */
using UnityEngine;

namespace GameService029
{
    /// <summary>
    /// GameService029_Model
    /// </summary>
    public class GameService029_Model : ISlot.ISlotModel<CGameService029InitData, CGameService029SpinData, CGameService029RewardData>
    {
        static private int SLOT_ROW = 3;                                //row數, 停輪數
        static private int SLOT_COLUM = 5;                              //column數, 狀態欄數
        /// <summary>
        /// 15 cells; both packet decoders read exactly this many cell values.
        /// </summary>
        static private int TOTAL_SOLT_NUM = SLOT_ROW * SLOT_COLUM;      //盤面單位數

        private CGameService029GameData m_GameData = null;              //遊戲資料
        private CGameService029InitData m_InitData = null;              //遊戲Model初始資料
        private CGameService029SpinData m_SpinData = null;              //遊戲Spin資料
        private CGameService029RewardData m_RewardData = null;          //遊戲中獎資料
        private CGameService029Checker m_SlotChecker = null;            //遊戲中獎計算器

        private int m_iBet_L = 0;                                       //左bet
        private int m_iBet_R = 0;                                       //右bet

        private uint m_iPlayerMoney_Server = 0;                         //玩家的金錢(服務器)
        private uint m_iPlayerWin_Server = 0;                           //本次spin玩家贏分(服務器)
        
        //單機數值
        private int[] m_iAryInitData = { 11, 68, 56, 56, 148, 48, 85, 155, 0 };          //初始化資料
        /// <summary>
        /// Built-in spin board, replaced whenever tryUnpackSpinData gets a packet whose success
        /// byte is 1.
        /// </summary>
        private int[] m_iArySpinData = { 21, 1, 0, 0, 110, 156, 0, 0, 0, 0, 66, 146, 52, 41, 4, 24, 136, 5 }; //spin資料

        /// <summary>
        /// Last bonus amount set by the main program, kept so getBonusReward can return it again.
        /// </summary>
        private int m_iBonusReward = 0;                                 //前次bonus獎勵

        /// <summary>
        /// Constructor
        /// </summary>
        public GameService029_Model()
        {
            m_GameData = new CGameService029GameData();
            m_SlotChecker = new CGameService029Checker();
        }

        /// <summary>
        /// init Model
        /// </summary>
        /// <param name="_btAryInitData"></param>
        public void initSlotModel(byte[] _btAryInitData)
        {
            unpackInitData(_btAryInitData);

            // Row and column counts are passed as literals 3 and 5, matching SLOT_ROW and
            // SLOT_COLUM.
            m_InitData = new CGameService029InitData(this.m_iAryInitData, 3, 5);
            m_InitData.m_iAryLinkRule = m_SlotChecker.getLinkRule();
        }

        /// <summary>
        /// Spin時向Model設定的SpinData
        /// </summary>
        /// <param name="_btArySpinData"></param>
        /// <param name="_iPeckedBet">前端的Bet資料</param>
        public void setSpinData(byte[] _btArySpinData, int _iPeckedBet)
        {
            // The bet is unpacked first, so the split stakes are updated even when the spin packet
            // fails.
            unpackBetData(_iPeckedBet);

            //解封包
            if (tryUnpackSpinData(_btArySpinData))
            {
                //整合遊戲資料
                m_GameData.iArySlotData = this.m_iArySpinData;
                m_GameData.m_iBet_L = m_iBet_L;
                m_GameData.m_iBet_R = m_iBet_R;

                //取得結果
                m_SlotChecker.checkSlotData(m_GameData, out m_SpinData, out m_RewardData);

                // The raw packet and server figures are attached after the checker runs, because
                // checkSlotData replaces m_SpinData through its out parameter.
                m_SpinData.m_btArySpinData = _btArySpinData;
                m_SpinData.m_iPlayerMoney_Server = m_iPlayerMoney_Server;
                m_SpinData.m_iPlayerWin_Server = m_iPlayerWin_Server;

                //檢查
                if ((int)m_iPlayerWin_Server != m_RewardData.m_iTotalReward)
                {
                    // A mismatch between the server win and the client total is only reported; the
                    // spin data still carries the server figures.
                    string sMsg = "[client] Win:" + m_RewardData.m_iTotalReward
                        + " BetL:" + m_iBet_L
                        + " BetR:" + m_iBet_R
                        + "[Service] Win:" + m_iPlayerWin_Server
                        + "[Game] Packet:" + Utility.CArrays.ToString(_btArySpinData);
                    MainService.sendScoreErrorToGoogle(sMsg, "GameSrvice029盤面計算錯誤");
                }
            }
            else
            {//解封包失敗
                // On failure only the spin data is replaced; m_RewardData keeps whatever the last
                // successful spin produced.
                this.m_SpinData = new CGameService029SpinData(false, null);
            }
        }

        /// <summary>
        /// 主程式來設定Bonus獎勵額
        /// </summary>
        /// <param name="_iBonusReward">Bonus獎勵額</param>
        public void setBonusReward(int _iBonusReward)
        {
            m_iBonusReward = _iBonusReward;
            // Needs a prior successful setSpinData, since it writes into m_RewardData.
            m_RewardData.m_iBonusReward = _iBonusReward;
        }

        /// <summary>
        /// 主程式取得Bonus獎勵額 (預防補播)
        /// </summary>
        /// <returns></returns>
        public int getBonusReward()
        {
            return m_iBonusReward;
        }

        public CGameService029InitData getInitViewData()
        {
            return m_InitData;
        }

        public CGameService029SpinData getSpinViewData()
        {
            return m_SpinData;
        }

        public CGameService029RewardData getRewardData()
        {
            return m_RewardData;
        }

        /// <summary>
        /// 解析BetData成L&R
        /// </summary>
        /// <param name="_iBet"></param>
        private void unpackBetData(int _iBet)
        {
            // The high 16 bits are the left bet and the low 16 bits the right; 0x00050003 gives
            // left 5 and right 3.
            m_iBet_L = _iBet >> 16;
            m_iBet_R = _iBet & 0xffff;
        }

        /// <summary>
        /// 解析初始化盤面資料
        /// </summary>
        /// <param name="_btAryInitData"></param>
        private void unpackInitData(byte[] _btAryInitData)
        {
            ByteArray BA = new ByteArray(_btAryInitData);

            int iByte = 0;
            // Position 1 skips the first byte before the board cells.
            BA.position = 1;    //略過第1位元，目前用不到
            m_iAryInitData = new int[SLOT_ROW * SLOT_COLUM];

            for (int i = 0; i < (SLOT_ROW * SLOT_COLUM); ++i)
            {
                // Two cells share each byte. An even index reads a new byte and takes its high
                // nibble; the following odd index takes the low nibble of that same byte, so 0x3A
                // gives 3 then 10. Fifteen cells use eight bytes, and the last byte's low nibble
                // is not read.
                if ((i & 0x01) == 0)
                {//偶數 
                    iByte = ByteArray.readInt(BA, 1);
                    m_iAryInitData[i] = iByte >> 4;
                }
                else
                {
                    m_iAryInitData[i] = iByte & 0x0F;
                }
            }
        }

        /// <summary>
        /// 解析spinData成盤面
        /// </summary>
        /// <param name="_btArySpinData">封包</param>
        /// <returns>是否解釋成功</returns>
        private bool tryUnpackSpinData(byte[] _btArySpinData)
        {
            // Byte 1 must equal 1 for the packet to be decoded; any other value shows an error and
            // sends the player to the lobby.
            bool bResult = (_btArySpinData[1] == 1);
            if (bResult)
            {
                ByteArray BA = new ByteArray(_btArySpinData);

                int iByte = 0;
                // Skips two bytes, then reads two 4-byte unsigned values, money then win, before
                // the nibble-packed cells.
                BA.position = 2;    //略過2位元;

                m_iPlayerMoney_Server = ByteArray.readUInt(BA, 4);
                m_iPlayerWin_Server = ByteArray.readUInt(BA, 4);

                bool isError = true;

                m_iArySpinData = new int[SLOT_ROW * SLOT_COLUM];
                for (int i = 0; i < (SLOT_ROW * SLOT_COLUM); ++i)
                {
                    if ((i & 0x01) == 0)
                    {//偶數                        
                        iByte = ByteArray.readInt(BA, 1);
                        m_iArySpinData[i] = iByte >> 4;
                    }
                    else
                    {
                        m_iArySpinData[i] = iByte & 0x0F;
                    }

                    // The final cell takes the whole byte instead of its high nibble, so it passes
                    // the range check only when that byte is 0 to 14.
                    if (i == 14)
                    {
                        m_iArySpinData[i] = iByte;
                    }

                    // The flag starts true and is cleared by any cell outside 0 to 14; decoding
                    // continues through all cells either way.
                    if (m_iArySpinData[i] < 0 || m_iArySpinData[i] > SLOT_ROW * SLOT_COLUM - 1)
                    {
                        isError = false;
                    }
                }

                if (!isError)
                {
                    var strPacket = "[Packet] : " + Utility.CArrays.ToString(_btArySpinData);
                    MainService.sendScoreErrorToGoogle(strPacket, "GameService029封包解析錯誤");

                    // The fallback refers to the same array object as the init data rather than a
                    // copy, and the method still returns true.
                    m_iArySpinData = m_iAryInitData;                //發生錯誤, 以停輪時的初始資料替代
                }
            }
            else
            {
                MainService.ShowErrorMsgAndGoLobby(new ByteArray(_btArySpinData), "GameService029_Model.tryUnpackSpinData(_btArySpinData)", 3);
            }
            return bResult;
        }
    }
}
