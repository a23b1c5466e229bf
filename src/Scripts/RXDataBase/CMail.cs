/*
 * Tracks the post mailbox through a lazily created singleton. Inquiry sends a request for the
 * mailbox. ReceiveData marks the data as received, and OnDataReady then caches the player's post
 * list and raises CMailMgr's post count to match it. The query methods compare the local list
 * against that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UITools;
using UnityEngine.UI;
using Mail;
using UnityEngine.Events;

namespace Mail
{
    /// <summary>
    /// 郵箱類
    /// </summary>
    public class CPost : IMail
    {
        //取得郵箱
        private static bool m_bGetPost;
        //郵箱封包  注意:修改到玩家管理員
        private List<CMailPostPacket> m_listPost;
        /// <summary>
        /// m_bGetPost is static, so the received flag survives doDestroy, which only drops the
        /// instance.
        /// </summary>
        private CPost() { }
        static CPost instance = null;
        public static CPost _instance
        {
            get
            {
                if (instance == null)
                    instance = new CPost();
                return instance;
            }
        }
        //得到狀態 
        public bool bGetPost
        {
            get { return m_bGetPost; }
        }
        public static void doDestroy()
        {
            instance = null;
        }
        //詢問有多少郵箱  20150113 modify
        public void Inquiry()
        {
            byte[] msg = null;
            msg = new byte[2] { 252, 1 };
            bool bSend = XMain.sendMessage(msg);
        }
        //接受郵箱 收到的封包保留到mailPlayermgr中
        public void ReceiveData()
        {
            m_bGetPost = true;
        }
        //將封包
        public void OnDataReady()
        {
            // Only raises the shared count, never lowers it: a count of 3 with 5 local posts
            // becomes 5, but 5 local posts with a count of 8 leaves 8.
            m_listPost = CGameMgr._instacne._playerMgr.MailData.m_listPostPacket;  
            if (m_listPost.Count > CMailMgr._instance.m_iPostCount)
                CMailMgr._instance.m_iPostCount = (uint)m_listPost.Count;       
        }
        public  uint getMailCount()
        {
            return CMailMgr._instance.m_iPostCount;
        }
        // 20150504 Add 組索引是否有可以一次收取
        public bool IsIndexCanAllAccept()
        {
            // Needs OnDataReady to have set m_listPost first. It counts posts whose m_iMsgNum is
            // 40001 and reports whether any other post remains. For example, 5 posts with 2 of
            // them matching gives 3 > 0, which is true.
            int Aidx = 0;
            for (int i = 0; i < CGameMgr._instacne._playerMgr.MailData.m_listPostPacket.Count; ++i)
            {
                if (CGameMgr._instacne._playerMgr.MailData.m_listPostPacket[i].m_iMsgNum == 40001)//禮券
                    Aidx++;
            }
            return (m_listPost.Count - Aidx) > 0;
        }
        
        public bool IsNeedNewData()
        {
            // True while fewer posts are held locally than the count recorded in CMailMgr.
            return CGameMgr._instacne._playerMgr.MailData.m_listPostPacket.Count < CMailMgr._instance.m_iPostCount;
        }
        public bool IsGetData()
        {
            return m_bGetPost;
        }
        public void Reset()
        {
            m_bGetPost = false;
        }
    }
}
