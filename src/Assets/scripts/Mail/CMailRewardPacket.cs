/*
 * Data for one reward mail: the mail number sent when claiming, the message number and parameter
 * for its text, its contents, and a sender record cached on first display.
 */
using System.Collections.Generic;

namespace Mail
{
	public class CMailRewardPacket
	{

		public string m_sAccount = string.Empty;
		public ulong m_longMailNum = 0;
		public uint m_iMsgNum = 0;
		public byte m_MailCount = 0;
		public List<CMailContents> m_listMailContents = new List<CMailContents>();
		public long m_lDate = 0;
		public string m_sDate;
		public string m_sID;
        public string m_sParam;
		public bool m_bOpenFrame = false; 
		public CRewardItemInfo m_Info;
			
	}
}
