namespace Lobby
{
    /// <summary>
    /// 一項成就(獎盃)的狀態 (CLobbyPlayerInfoAchievementMgr 填入)
    /// </summary>
    public class CTrophyPacket
    {
        public const byte STATUS_NOT_DONE = 0;     // 未達成
        public const byte STATUS_UNLOCK = 1;       // 已解鎖可領
        public const byte STATUS_GOT_REWARD = 2;   // 已領取

        public int m_iNo;                          // 成就編號 (readAchievement 表)
        public uint m_iValue;                      // 目前進度
        /// <summary>
        /// Holds one of the STATUS_ constants: 0 not done, 1 unlocked and claimable, 2 reward
        /// already taken.
        /// </summary>
        public byte m_byteStatus;
    }
}
