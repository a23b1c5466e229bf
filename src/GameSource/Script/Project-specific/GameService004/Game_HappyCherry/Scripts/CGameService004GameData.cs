/*
 * Holds one spin's inputs and the payout tables. setBet fixes the total bet and a per-line bet of
 * one eighth. Each getter multiplies a bet by a table entry or a fixed multiplier and returns 0
 * for an index outside its table.
 */
namespace GameService004
{
    public class CGameService004GameData
    {
        public static uint LINE_NUM;
        public static int UNITS_NUM;

        /// <summary>
        /// Indexed by line state; entries 0 and 11 are zero, so those states pay nothing.
        /// </summary>
        private readonly uint[] m_iAryLineRewardOdds = new uint[] { 0, 10, 14, 16, 18, 20, 30, 50, 100, 200, 300, 0, 2, 5, 10, 50 }; //泡麵的獎勵

        /// <summary>
        /// Indexed by the shared cell code of an all-same board and multiplied by the full bet.
        /// </summary>
        private readonly uint[] m_iAryAllRewardOdds = new uint[] { 0, 40, 50, 60, 70, 80, 80, 100, 200, 500, 700, 0 }; //全盤一樣的獎勵

        /// <summary>
        /// Indexed by the total count of sevens on a mixed board; counts 0 and 1 pay nothing.
        /// </summary>
        private readonly uint[] m_iAry7RewardOdds = new uint[] { 0, 0, 1, 2, 5, 10, 20, 40, 60 }; //全部是7的獎勵

        private readonly uint[] m_iAryRed7RewardOdds = new uint[] { 0, 0, 2, 4, 8, 20, 50, 100, 150 }; //全部是Red 7之獎勵

        private readonly uint[] m_iAryBlue7RewardOdds = new uint[] { 0, 0, 3, 6, 12, 30, 70, 140, 200 }; //全部是Blue 7之獎勵

        private static int ALL_FRUIT_ODDS;

        private static int ALL_BAR_ODDS;

        private static int ALL_7_ODDS;


        /// <summary>
        /// Both bets stay 0 until setBet is called, so every payout is 0 before then.
        /// </summary>
        private uint m_iBet; //押分
        private uint m_iLineBet; //一線的賭注
        /// <summary>
        /// Read by the checker: the cell codes in row order, and one state per line rule.
        /// </summary>
        public int[] m_iArySpinData;
        public int[] m_iAryLineRewardState;

        public CGameService004GameData()
        {
        }

        #region ISlotMachineRateTable

        public void setBet(uint _iBet)
        {
            m_iBet = _iBet;
            // Integer division drops the remainder: a bet of 100 gives 12 per line, and a bet
            // below 8 gives 0, so line wins then pay nothing.
            m_iLineBet = _iBet / 8;
        }

        public uint getLineReward(int _iIcon)
        {
            uint uiReward = 0;
            if (_iIcon > 0 && _iIcon < m_iAryLineRewardOdds.Length)
                uiReward = m_iLineBet * (uint)m_iAryLineRewardOdds[_iIcon];
            
            return uiReward;
        }

        public uint getAllReward(int _iIcon)
        {
            uint uiReward = 0;
            if (_iIcon > 0 && _iIcon < m_iAryAllRewardOdds.Length)
                uiReward = m_iBet * (uint)m_iAryAllRewardOdds[_iIcon];
            return uiReward;
        }

        public uint getAllFruitReward()
        {
            return m_iBet * 15;
        }

        public uint getAllBarReward()
        {
            return m_iBet * 40;
        }

        public uint getAll7Reward()
        {
            return m_iBet * 200;
        }

        public uint get7Reward(int _iAny7Num)
        {
            uint uiReward = 0;
            if (_iAny7Num >= 0 && _iAny7Num < m_iAry7RewardOdds.Length)
                uiReward = (uint)m_iAry7RewardOdds[_iAny7Num] * (uint)m_iBet;
            return uiReward;
        }

        public uint getRed7Reward(int _iRed7Num)
        {
            uint uiReward = 0;
            if (_iRed7Num >= 0 && _iRed7Num < m_iAryRed7RewardOdds.Length)
                uiReward = (uint)m_iAryRed7RewardOdds[_iRed7Num] * (uint)m_iBet;
            return uiReward;
        }

        public uint getBlue7Reward(int _iBlue7Num)
        {
            uint uiReward = 0;
            if (_iBlue7Num >= 0 && _iBlue7Num < m_iAryBlue7RewardOdds.Length)
                uiReward = (uint)m_iAryBlue7RewardOdds[_iBlue7Num] * (uint)m_iBet;
            return uiReward;
        }
        #endregion
    }
}
