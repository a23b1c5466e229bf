namespace Friend
{
    /// <summary>
    /// 個人資料: 基本資訊
    /// </summary>
    public struct STR_PROFILE_BASE
    {
        public ushort m_ushortLV;               // 等級
        public uint m_iMoney;                   // 金幣
        public uint m_iDiamond;                 // 鑽石
        public ushort m_ushortLotoery;          // 彩券
        public ushort m_ushortFriends;          // 好友數
        public ushort m_ushortStars;            // 星星數
        public ushort m_ushortAchievements;     // 成就(獎盃)數
    }
}
