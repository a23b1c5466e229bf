/*
 * Parses three kinds of mail lists from a ByteArray (post, reward and request) and appends the
 * packets to public lists. Each reader takes a one-byte record count. Each record then holds
 * numbers read at fixed widths, a list of (byte, uint) contents for post and reward, a
 * seconds-until-deadline value turned into display text, and length-prefixed strings. The lists
 * are only added to here. DsetroyFBSprite drops the m_Info reference of each reward and request
 * packet.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
namespace Mail
{
	public class CMailData {

		
	

		public List<CMailRewardPacket> m_listRewardPacket = new List<CMailRewardPacket>();
		public List<CMailRequestPacket> m_listRequestPacket = new List<CMailRequestPacket>();
		public List<CMailPostPacket> m_listPostPacket = new List<CMailPostPacket>();

		public void ReceivePostData(ByteArray bt)
		{	
			// The count is one unsigned byte, so one message holds at most 255 records; it is also
			// copied into the manager's post count.
			byte dataCount = bt.readUnsignedByte();
			CMailMgr._instance.m_iPostCount = dataCount;
			for(uint i = 0; i < dataCount; i++)
			{
				CMailPostPacket rPacket = new CMailPostPacket();
				rPacket.m_longMailNum = bt.readULong(6);
				rPacket.m_iMsgNum = bt.readUInt(3);
				rPacket.m_MailCount = bt.readUnsignedByte();
				for(uint j = 0; j < rPacket.m_MailCount; j++)
				{
					byte add = bt.readUnsignedByte();
					uint num = bt.readUInt(4);
					rPacket.m_listMailContents.Add( new CMailContents(add, num));
				}
				rPacket.m_lDate = bt.readUInt(4);
				// The deadline is relative: the seconds read are added to the local clock at parse
				// time, so 3600 gives one hour from now.
				rPacket.m_sDate ="Deadline："+  DateTime.Now.AddSeconds(rPacket.m_lDate).ToString("yyyy/MM/dd HH:mm:ss");
				
				rPacket.m_sID = bt.readStringByLength();
				rPacket.m_sParam = bt.readStringByLength();
				
				m_listPostPacket.Add(rPacket);
			}
		}
		
		
		public void ReceiveRewardData(ByteArray bt)
		{
			byte dataCount = bt.readUnsignedByte();
			
			char[] symbol = {':'};
			
			for(uint i = 0; i < dataCount; i++)
			{
				CMailRewardPacket rPacket = new CMailRewardPacket();
				rPacket.m_longMailNum = bt.readULong(6);
				rPacket.m_iMsgNum = bt.readUInt(3);
				rPacket.m_MailCount = bt.readUnsignedByte();
				for(uint j = 0; j < rPacket.m_MailCount; j++)
				{
					byte add = bt.readUnsignedByte();
					uint num = bt.readUInt(4);
					rPacket.m_listMailContents.Add( new CMailContents(add, num));
				}
				rPacket.m_lDate = bt.readUInt(4);
				rPacket.m_sDate ="Deadline："+  DateTime.Now.AddSeconds(rPacket.m_lDate).ToString("yyyy/MM/dd HH:mm:ss");
				
				String rString = bt.readStringByLength();
				// The ID string may carry an account after a colon: "a:b" gives ID a and account
				// b, while "a" leaves the account unset.
				String[] rIDSplit = rString.Split(symbol);
				rPacket.m_sID = rIDSplit[0];
				if(rIDSplit.Length>1)
					rPacket.m_sAccount = rIDSplit[1];
				rPacket.m_sParam = bt.readStringByLength();
				m_listRewardPacket.Add(rPacket);
			}
		}
		
		public void ReceiveRequestData(ByteArray bt)
		{
			byte dataCount = bt.readUnsignedByte();
			
			for(uint i = 0; i < dataCount; i++)
			{
				CMailRequestPacket rPacket = new CMailRequestPacket();
				// Request records carry no contents list; each read moves the buffer forward, so
				// this field order must match the sender's exactly.
				rPacket.m_longTicketNum = bt.readULong(6);
				rPacket.m_LevelNum = bt.readUInt(2);
				rPacket.m_lDate = bt.readUInt(4);
				rPacket.m_sDate ="Deadline："+  DateTime.Now.AddSeconds(rPacket.m_lDate).ToString("yyyy/MM/dd HH:mm:ss");
			
				rPacket.m_sID = bt.readStringByLength();
				rPacket.m_sNickName = bt.readStringByLength();
				rPacket.m_sAccount = bt.readStringByLength();
				m_listRequestPacket.Add(rPacket);
			}
		}

		public void DsetroyFBSprite()
		{
			for(int i = 0; i < m_listRewardPacket.Count; ++i)
			{
				m_listRewardPacket[i].m_Info = null;
			}
			for(int i = 0; i < m_listRequestPacket.Count; ++i)
			{
				m_listRequestPacket[i].m_Info = null;
			}
		}
	}

}
