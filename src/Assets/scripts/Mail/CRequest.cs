/*
 * Singleton that asks the server for request mails and tracks whether they arrived. Inquiry sends
 * the request, ReceiveData marks the reply, and OnDataReady links the player's request list and
 * raises the mail manager's request count to at least that list's size. The remaining queries
 * compare that list with the count. The received flag is static, so it outlives doDestroy until
 * Reset clears it.
 */
using UnityEngine;

namespace Mail
{
    //======================================
    //		郵件  請求 主邏輯
    //======================================
    public class CRequest : IMail
    {
        private static bool m_bGetRequest = false;
        /// <summary>
        /// Same list object as the player's mail data, set by OnDataReady; IsIndexCanAllAccept
        /// needs that call to have run first.
        /// </summary>
        private System.Collections.Generic.List<CMailRequestPacket> m_listRequest;

        //========================================
        //
        //				singleton
        //
        //========================================
        //----------------------------------------
        private CRequest() { }
        //----------------------------------------
        static CRequest instance = null;
        //----------------------------------------
        static public CRequest _instance
        {
            get
            {
                // Created on first access; doDestroy drops it so the next access builds a fresh
                // one.
                if (instance == null)
                {
                    instance = new CRequest();
                }
                return instance;
            }
        }
        //----------------------------------------
        public bool bGetRequest { get { return m_bGetRequest; } }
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
            ary = new byte[2] { 252, 0xc };
            XMain.sendMessage(ary);
        }
        //-------------------------
        public void ReceiveData()
        {
            m_bGetRequest = true;
        }
        //-------------------------
        public void OnDataReady()
        {
            m_listRequest = CGameMgr._instacne._playerMgr.MailData.m_listRequestPacket;
            // Only raises the count, never lowers it: a recorded count of 8 with 5 packets stays
            // 8, and a count of 3 with 5 packets becomes 5.
            if (m_listRequest.Count > CMailMgr._instance.m_iRequestCount)
            {
                CMailMgr._instance.m_iRequestCount = (uint)m_listRequest.Count;
            }
        }

        //---------------------------------------------------------
        public uint getMailCount()
        {
            return CMailMgr._instance.m_iRequestCount;
        }
        //---------------------------------------------------------
        public bool IsIndexCanAllAccept()
        {
            return (m_listRequest.Count > 0);
        }
        //---------------------------------------------------------
        public bool IsNeedNewData()
        {
            // True while the recorded count exceeds the received packets, meaning more remain to
            // be fetched.
            return (CGameMgr._instacne._playerMgr.MailData.m_listRequestPacket.Count < CMailMgr._instance.m_iRequestCount);
        }
        //---------------------------------------------------------
        public bool IsGetData()
        {
            return m_bGetRequest;
        }
        //---------------------------------------------------------
        public void Reset()
        {
            m_bGetRequest = false;
        }
    }
}
