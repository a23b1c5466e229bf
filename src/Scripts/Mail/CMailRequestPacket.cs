/*
 * Plain data holder for one mail request: sender names, numeric counts, a date as both a number
 * and text, an ID and optional item info.
 */
using Friend;

namespace Mail {
    public class CMailRequestPacket {
        public string m_sNickName = string.Empty;
        public string m_sAccount = string.Empty;

        public ulong m_longTicketNum = 0;
        public uint m_LevelNum = 0;
        public long m_lDate = 0;
        public string m_sDate = null;
        public string m_sID = null;

        /// <summary>
        /// Starts null, so readers must check it before use.
        /// </summary>
        public CRequestItemInfo m_Info = null;
    }
}
