namespace Friend
{
    /// <summary>
    /// 個人資料: 歷史戰績 (由 CFriendInfo.revHistory 解析)
    /// </summary>
    public struct STR_PROFILE_HISTORY
    {
        public uint m_iMaxGetMoeny;                     // 單次最大贏得金幣
        public uint m_iMaxGetDiomand;                   // 單次最大贏得鑽石
        public long m_lTotalScore;                      // 總得分
        public long m_lTotalBet;                        // 總押注
        public long m_lTotalGameCount;                  // 總遊戲次數
        public ushort[] m_aryUshortBiggestTotalScore;   // 前三大贏分
        public ushort[] m_aryUshortBiggestWinMachine;   // 前三大贏分的機台 (房間編號)
        public ushort[] m_aryUsortDailyRanding;         // 日榜 第1、2、3名 次數
        public byte[] m_aryByteWeekRanding;             // 週榜 第1、2、3名 次數
    }
}
