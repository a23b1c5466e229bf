/*
 * Plain data holder filled by LobbyMapMessageCenter's Create and Push. Fields the chosen Push
 * overload does not set keep their defaults: type NONE, numbers 0, friend list null, and -1 for
 * both countdowns.
 */
namespace LobbyMap
{
    /// <summary>
    /// 大廳地圖的一則訊息(由關卡封包產生，交給對話框顯示任務、解鎖、跳關等資料)
    /// </summary>
    public class LobbyMessagePackage
    {
        public ELobbyMessageType m_eType = ELobbyMessageType.NONE;
        /// <summary>
        /// Stored as uint, while the Push methods take an int and cast it here.
        /// </summary>
        public uint m_iLevelIndex;
        public int m_iCurrnetWork;              // 目前任務完成數
        public int m_iTargetWork;               // 任務目標數
        public int m_iNumStars;
        public int m_iNumTargetTickets;         // 目標門票數
        public uint m_iNumDiamonds;             // 解鎖寶石數
        public int m_iNumTickets;               // 現有門票數
        public int m_iNumInvitations;           // 已邀請的朋友數
        public int m_iErrorCode;
        public long m_lLimitedTime;             // 下次可解鎖的時間
        public int m_iTotalCountdown = -1;      // 任務總倒數時間，-1 為沒有倒數
        public int m_iCurrentCountdown = -1;    // 目前倒數時間，-1 為尚未開始
        public string[] m_sArrFriendList;       // 已接受邀請的朋友
        public int m_iLockedTime;               // 下次可使用門票的時間
    }
}
