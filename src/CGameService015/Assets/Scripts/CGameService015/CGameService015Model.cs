/*
 * Slot model for a 5×5 board. It decodes the server's init and spin packets from 4-bit icon codes,
 * transposes them from column order to row-major order, and hands the board and refill icons to
 * the checker. It keeps the spin and reward results for the view. initSlotModel should run before
 * any spin, because a spin packet with invalid icons falls back to the init board. After checking,
 * the client-computed win is compared with the server's win and any mismatch is reported.
 */
using UnityEngine;

using ISlot;
using ExtendLib;

namespace GameService015
{
    /// <summary>
    /// CGameService015Model
    /// </summary>
    public class CGameService015Model : ISlotModel<CGameService015InitData, CGameService015SpinData, CGameService015RewardData>
    {
        #region var
        /// <summary>
        /// The board is fixed at 5 × 5 = 25 cells. Valid icon codes are 0 through 7.
        /// </summary>
        private static int SLOT_ROW = 5;
        private static int SLOT_COLUM = 5;
        private static int TOTAL_SLOT_NUM = SLOT_ROW * SLOT_COLUM;
        private static int MIN_ICON = 0;
        private static int MAX_ICON = 7;

        private CGameService015Data m_sushiData;
        private CGameService015InitData m_sushiInitData;
        private CGameService015SpinData m_sushiSpinData;
        private CGameService015RewardData m_sushiRewardData;

        private int[] m_iAryInitData;
        private int[] m_iArySpinData;
        private int[] m_iAryFillerData;

        private int m_iBet;
        private uint m_iPlayerWin_Server;
        private uint m_iPlayerMoney_Server;

        private int m_iBonusReward;

        /// <summary>
        /// Reused across spins. Each checkSlotData call returns new spin and reward objects.
        /// </summary>
        private ISlotChecker<CGameService015Data, CGameService015SpinData, CGameService015RewardData> m_sushiChecker = new CGameService015Checker();
        #endregion

        public CGameService015Model()
        {
            m_sushiData = new CGameService015Data(SLOT_ROW, SLOT_COLUM); ;
        }

        /// <summary>
        /// The init board is decoded first, then wrapped with the board size for the view.
        /// </summary>
        public void initSlotModel(byte[] _btAryInitData)
        {
            unpackInitData(_btAryInitData);
            m_sushiInitData = new CGameService015InitData(m_iAryInitData, SLOT_ROW, SLOT_COLUM);
        }

        /// <summary>
        /// On success the model holds fresh spin and reward data. On a rejected packet both are set
        /// to null and the error path is taken.
        /// </summary>
        public void setSpinData(byte[] _btArySpinData, int _iBet)
        {
            m_iBet = _iBet;

            if (tryUnpackSpinData(_btArySpinData))
            {
                m_sushiData.setSushiData(m_iArySpinData);
                m_sushiData.setSushiFiller(m_iAryFillerData);
                m_sushiChecker.checkSlotData(m_sushiData, out m_sushiSpinData, out m_sushiRewardData);

                m_sushiSpinData.m_iBet = m_iBet;
                m_sushiSpinData.m_iPlayerWin_Server = m_iPlayerWin_Server;
                m_sushiSpinData.m_iPlayerMoney_Server = m_iPlayerMoney_Server;
                m_sushiSpinData.m_btArySpinData = _btArySpinData;

                m_sushiRewardData.m_iBet = m_iBet;

                // Checks the server's reported win against the win computed from the checker's
                // odds and the bet. A difference is only reported, and play continues.
                if (m_iPlayerWin_Server != m_sushiRewardData.getTotalWinMoney(false))
                {
                    string sSendMsg = "[client] Win:" + m_sushiRewardData.getTotalWinMoney(false) + " Bet:" + _iBet +
                        "[Service] Win:" + m_iPlayerWin_Server +
                        "[Game] Packet:" + Utility.CArrays.ToString(_btArySpinData);

                    MainService.sendScoreErrorToGoogle(sSendMsg, "GameSrvice015盤面計算錯誤");
                }
            }
            else
            {
                // Set to null so the getters do not return results from an earlier spin.
                m_sushiSpinData = null;
                m_sushiRewardData = null;
                //封包出現錯誤訊息 停止遊戲且回到大廳
                MainService.ShowErrorMsgAndGoLobby(new ByteArray(_btArySpinData), "CGameService015Model.setSpinData(_data)", 3);
            }
        }

        /// <summary>
        /// Needs m_sushiRewardData from an earlier successful spin. After a rejected packet it is
        /// null.
        /// </summary>
        public void setBonusReward(int _iBonusReward)
        {
            m_iBonusReward = _iBonusReward;

            m_sushiRewardData.m_iBonusMoney = m_iBonusReward;
        }

        public int getBonusReward()
        {
            return m_iBonusReward;
        }

        public CGameService015InitData getInitViewData()
        {
            return m_sushiInitData;
        }

        public CGameService015SpinData getSpinViewData()
        {
            return m_sushiSpinData;
        }

        public CGameService015RewardData getRewardData()
        {
            return m_sushiRewardData;
        }

        /// <summary>
        /// Skips the first byte. Each following byte holds two cells, high nibble first. For
        /// example, a byte 0x52 gives cells 5 and 2. The 25 cells take 13 bytes, and the low nibble
        /// of the last byte is not used by the board.
        /// </summary>
        private void unpackInitData(byte[] _btAryInitData)
        {
            ByteArray baInitData = new ByteArray(_btAryInitData);

            int iUnpackData = 0;

            // Even cells read a new byte and keep its high nibble. Odd cells reuse that byte's low
            // nibble.
            baInitData.position = 1;

            int[] iUnpackArySlotData = new int[TOTAL_SLOT_NUM];
            for (int iSlot = 0; iSlot < TOTAL_SLOT_NUM; iSlot++)
            {
                if ((iSlot & 1) == 0)
                {
                    iUnpackData = ByteArray.readInt(baInitData, 1);

                    iUnpackArySlotData[iSlot] = (iUnpackData >> 4);
                }
                else
                {
                    iUnpackArySlotData[iSlot] = (iUnpackData & 0xf);
                }
            }

            m_iAryInitData = new int[TOTAL_SLOT_NUM];

            for (int iRow = 0; iRow < SLOT_ROW; iRow++)
            {
                for (int iColum = 0; iColum < SLOT_COLUM; iColum++)
                {
                    // The packet lists cells column by column. Packet index 1 (column 0, row 1)
                    // becomes row-major index 5.
                    m_iAryInitData[iRow * SLOT_COLUM + iColum] = iUnpackArySlotData[iColum * SLOT_ROW + iRow];
                }
            }
        }

        /// <summary>
        /// Returns false only when byte 1 is not 1. A packet with out-of-range icons is still
        /// accepted, but it is replaced by the init board.
        /// </summary>
        private bool tryUnpackSpinData(byte[] _btArySpinData)
        {
            bool bResult = false;

            //運算封包
            if (_btArySpinData[1] == 1)
            {
                ByteArray baSpinData = new ByteArray(_btArySpinData);

                int iUnpackData = 0;
                int iUnpackFillerData = 0;

                // Layout after the two header bytes: 4-byte player money, 4-byte win, 2-byte
                // filler count, then the packed board and filler icons.
                baSpinData.position = 2;

                m_iPlayerMoney_Server = ByteArray.readUInt(baSpinData, 4);
                m_iPlayerWin_Server = ByteArray.readUInt(baSpinData, 4);
                // The count includes the 25 board cells. Only the amount above 25 is refill icons.
                iUnpackFillerData = ByteArray.readInt(baSpinData, 2);//只有補單盤面才會用到

                bool isValueLegl = true;
                int[] iUnpackArySlotData = new int[TOTAL_SLOT_NUM];
                for (int iSlot = 0; iSlot < TOTAL_SLOT_NUM; iSlot++)
                {
                    if ((iSlot & 1) == 0)
                    {
                        iUnpackData = ByteArray.readInt(baSpinData, 1);

                        iUnpackArySlotData[iSlot] = (iUnpackData >> 4);
                    }
                    else
                    {
                        iUnpackArySlotData[iSlot] = (iUnpackData & 0xf);
                    }
                    if (iUnpackArySlotData[iSlot] < MIN_ICON||iUnpackArySlotData[iSlot]>MAX_ICON)
                    {
                        isValueLegl = false;
                    }
                }

                m_iArySpinData = new int[TOTAL_SLOT_NUM];

                for (int iRow = 0; iRow < SLOT_ROW; iRow++)
                {
                    for (int iColum = 0; iColum < SLOT_COLUM; iColum++)
                    {
                        m_iArySpinData[iRow * SLOT_COLUM + iColum] = iUnpackArySlotData[iColum * SLOT_ROW + iRow];
                    }
                }

                //補單盤面
                if (iUnpackFillerData > TOTAL_SLOT_NUM)
                {
                    // Example: a count of 29 gives 4 refill icons. The first one takes the unused
                    // low nibble of the last board byte. Odd refill indices read a new byte's high
                    // nibble, and even ones take that byte's low nibble.
                    m_iAryFillerData = new int[iUnpackFillerData - TOTAL_SLOT_NUM];
                    m_iAryFillerData[0] = (iUnpackData & 0xf);

                    for (int iFiller = 1; iFiller < iUnpackFillerData - TOTAL_SLOT_NUM; iFiller++)
                    {
                        if ((iFiller & 1) == 1)
                        {
                            iUnpackData = ByteArray.readInt(baSpinData, 1);

                            m_iAryFillerData[iFiller] = (iUnpackData >> 4);
                        }
                        else
                        {
                            m_iAryFillerData[iFiller] = (iUnpackData & 0xf);
                        }
                        if (m_iAryFillerData[iFiller] < MIN_ICON || m_iAryFillerData[iFiller] > MAX_ICON)
                        {
                            isValueLegl = false;
                        }
                    }
                }
                else
                {
                    m_iAryFillerData = new int[0];
                }
                // An invalid icon anywhere makes the model report the packet and fall back to the
                // init board with no refill. The spin still proceeds.
                if (!isValueLegl)
                {
                    MainService.sendScoreErrorToGoogle("[Packet] : " + Utility.CArrays.ToString(_btArySpinData), "GameService015封包解析錯誤");
                    m_iArySpinData = m_iAryInitData;
                    m_iAryFillerData = new int[0];
                }
                // Also reached after the fallback above, so the caller cannot tell a replaced
                // board from a valid one.
                bResult = true;
            }
            else
            {
                // Empty arrays and false make setSpinData set the results to null and leave for
                // the lobby.
                m_iArySpinData = new int[0];
                m_iAryFillerData = new int[0];
                bResult = false;
            }

            return bResult;
        }



    }
}
