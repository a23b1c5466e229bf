/*
 * Plain data for one post packet. MailView.onClose clears m_Info, and CPost reads m_iMsgNum.
 */
using System.Collections.Generic;
namespace Mail
{
    public class CMailPostPacket
    {
        public ulong m_longMailNum; // 唯一值 
        public uint m_iMsgNum;     // 信箱故定id
        public byte m_MailCount; // 發送者數量
        public long m_lDate;   // 郵箱時間
        public string m_sDate; // 郵箱時間
        public string m_sID; //發此封包ID
        public string m_sParam; // Server連線參數
        public List<CMailContents> m_listMailContents = new List<CMailContents>(); //附加訊息
        public bool m_bView;
        public bool m_bOpenFrame; // 為20150318 Add增加開啟郵箱界面
        /// <summary>
        /// Cleared for every post packet when the mail dialog closes.
        /// </summary>
        public CRewardItemInfo m_Info;
    }
}
