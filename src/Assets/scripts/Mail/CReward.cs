/*
 * Singleton that asks the server for reward mails and tracks their arrival in the same way as the
 * request side. OnDataReady links the player's reward packet list and raises the mail manager's
 * reward count to its size if larger, while the scroll list lowers that count as it claims. The
 * received flag is static and survives doDestroy until Reset.
 */
using System.Collections.Generic;

namespace Mail 
{
	//======================================
	//		郵件  獎勵 主邏輯
	//======================================
	public class CReward : IMail
	{
		private static bool m_bGetReward = false;
		/// <summary>
		/// Same list object that the scroll list removes claimed packets from; set by OnDataReady,
		/// which IsIndexCanAllAccept needs first.
		/// </summary>
		private List<CMailRewardPacket> m_listReward;

		//========================================
		//
		//				singleton
		//
		//========================================
		//----------------------------------------
		private CReward() {}
		//----------------------------------------
		static CReward instance = null;
		//----------------------------------------
		static public CReward _instance
		{
			get { 
				if (instance == null)
				{
					instance = new CReward ();
				}
				return instance; 
			}
		}
		//----------------------------------------
		public bool bGetReward {get{return m_bGetReward;} }
		//----------------------------------------
		public static void doDestroy()
		{
			instance = null;
		}
		
		//========================================
		//
		//				Inquiry
		//
		//========================================
		public void Inquiry()
		{
			byte[] ary = null;
			ary = new byte[2] { 252, 1 };
			bool result = XMain.sendMessage(ary);
		}
		//-------------------------
		public void ReceiveData()
		{
			m_bGetReward = true;
		}
		//-------------------------
		public void OnDataReady()
		{
			m_listReward = CGameMgr._instacne._playerMgr.MailData.m_listRewardPacket;
			if (m_listReward.Count > CMailMgr._instance.m_iRewardCount)
			{
				CMailMgr._instance.m_iRewardCount = (uint)m_listReward.Count;
			}
		}
		//------------------------------------------


		public uint getMailCount()
		{
			return CMailMgr._instance.m_iRewardCount;
		}
		//---------------------------------------------------------
		public bool IsIndexCanAllAccept()
		{
			// Counts packets with message number 40001, which claim-all skips; with 5 packets of
			// which 2 are 40001, 3 remain and the result is true.
			int iSYSCount = 0;
			for(int i = 0 ; i < CGameMgr._instacne._playerMgr.MailData.m_listRewardPacket.Count ; ++i)
			{
				if(CGameMgr._instacne._playerMgr.MailData.m_listRewardPacket[i].m_iMsgNum == 40001)
				{
					++iSYSCount;
				}
			}
			return (m_listReward.Count-iSYSCount) > 0;
		}
		//---------------------------------------------------------
		public bool IsNeedNewData()
		{
			// True while the recorded count is higher than the size of the received list.
			return (CGameMgr._instacne._playerMgr.MailData.m_listRewardPacket.Count < CMailMgr._instance.m_iRewardCount);
		}
		//---------------------------------------------------------
		public bool IsGetData()
		{
			return m_bGetReward;
		}
		//---------------------------------------------------------
		public void Reset()
		{
			m_bGetReward = false;
		}
	}
}
