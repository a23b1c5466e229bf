/*
 * Lazily created singleton holding a FIFO message queue and one multicast receiver delegate. The
 * Push overloads build packages with Create and enqueue them, but nothing is delivered until
 * Process drains the queue. Outgoing requests map a command to a command byte and a sub-command
 * byte, and Send builds the packet and hands it to XMain.sendMessage. doDestroy drops the
 * instance, so the next access starts with an empty queue and no receivers.
 */
using System.Collections.Generic;

namespace LobbyMap
{
    /// <summary>
    /// 大廳地圖的訊息中心：關卡封包解析後的訊息先排隊，在大廳地圖場景時(Process)依序交給註冊的接收者；
    /// 並把地圖上的請求(查詢任務、進入關卡、解鎖、跳關、星星數、好友排行)送給 server
    /// </summary>
    public class LobbyMapMessageCenter
    {
        /// <summary>
        /// Each receiver is called once per message during Process.
        /// </summary>
        public delegate void DelegateLobbyMessage(LobbyMessagePackage msg);

        /// <summary>
        /// Every stage request uses 11; ranking requests use 253.
        /// </summary>
        private const byte CMD_STAGE = 11;      // 關卡封包
        private const byte CMD_RANK = 253;      // 排行封包

        private static LobbyMapMessageCenter m_Instance = null;
        public static LobbyMapMessageCenter _Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new LobbyMapMessageCenter();
                return m_Instance;
            }
        }

        private Queue<LobbyMessagePackage> m_queueMessage = new Queue<LobbyMessagePackage>();
        private DelegateLobbyMessage m_delegateMessage = null;

        public static void doDestroy()
        {
            m_Instance = null;
        }

        public void Register(DelegateLobbyMessage delegateMessage)
        {
            // Removing first makes registration idempotent: a handler registered twice is still
            // called only once per message.
            m_delegateMessage -= delegateMessage;
            m_delegateMessage += delegateMessage;
        }

        public void Unregister(DelegateLobbyMessage delegateMessage)
        {
            m_delegateMessage -= delegateMessage;
        }

        #region Push
        /// <summary>
        /// This short form sets only progress, stars and error code; the other fields keep their
        /// defaults, with both countdowns at -1 and the friend list null.
        /// </summary>
        public void Push(ELobbyMessageType eType, int iLevelIndex, int iCurrnetWork, int iNumStars = 0, int iErrorCode = 0)
        {
            LobbyMessagePackage msg = Create(eType, iLevelIndex);
            msg.m_iCurrnetWork = iCurrnetWork;
            msg.m_iNumStars = iNumStars;
            msg.m_iErrorCode = iErrorCode;
            m_queueMessage.Enqueue(msg);
        }

        /// <summary>
        /// This variant adds the limited time; the countdowns stay at -1.
        /// </summary>
        public void Push(ELobbyMessageType eType, int iLevelIndex, int iCurrnetWork, int iTargetWork, int iNumStars, int iNumTargetTickets,
                         int iNumDiamonds, int iNumTickets, int iNumInvitations, int iErrorCode, long lLimitedTime,
                         string[] sArrFriendList = null, int iLockedTime = 0, int iReserved = 0)
        {
            LobbyMessagePackage msg = Create(eType, iLevelIndex, iCurrnetWork, iTargetWork, iNumStars, iNumTargetTickets, iNumDiamonds, iNumTickets, iNumInvitations, iErrorCode, sArrFriendList, iLockedTime);
            msg.m_lLimitedTime = lLimitedTime;
            m_queueMessage.Enqueue(msg);
        }

        /// <summary>
        /// This variant adds the countdown pair; m_lLimitedTime stays 0.
        /// </summary>
        public void Push(ELobbyMessageType eType, int iLevelIndex, int iCurrnetWork, int iTargetWork, int iNumStars, int iNumTargetTickets,
                         int iNumDiamonds, int iNumTickets, int iNumInvitations, int iErrorCode, int iTotalCountdown, int iCurrentCountdown,
                         string[] sArrFriendList, int iLockedTime, int iReserved)
        {
            LobbyMessagePackage msg = Create(eType, iLevelIndex, iCurrnetWork, iTargetWork, iNumStars, iNumTargetTickets, iNumDiamonds, iNumTickets, iNumInvitations, iErrorCode, sArrFriendList, iLockedTime);
            msg.m_iTotalCountdown = iTotalCountdown;
            msg.m_iCurrentCountdown = iCurrentCountdown;
            m_queueMessage.Enqueue(msg);
        }

        private LobbyMessagePackage Create(ELobbyMessageType eType, int iLevelIndex)
        {
            LobbyMessagePackage msg = new LobbyMessagePackage();
            msg.m_eType = eType;
            msg.m_iLevelIndex = (uint)iLevelIndex;
            return msg;
        }

        private LobbyMessagePackage Create(ELobbyMessageType eType, int iLevelIndex, int iCurrnetWork, int iTargetWork, int iNumStars, int iNumTargetTickets,
                                           int iNumDiamonds, int iNumTickets, int iNumInvitations, int iErrorCode, string[] sArrFriendList, int iLockedTime)
        {
            LobbyMessagePackage msg = Create(eType, iLevelIndex);
            msg.m_iCurrnetWork = iCurrnetWork;
            msg.m_iTargetWork = iTargetWork;
            msg.m_iNumStars = iNumStars;
            msg.m_iNumTargetTickets = iNumTargetTickets;
            msg.m_iNumDiamonds = (uint)iNumDiamonds;
            msg.m_iNumTickets = iNumTickets;
            msg.m_iNumInvitations = iNumInvitations;
            msg.m_iErrorCode = iErrorCode;
            msg.m_sArrFriendList = sArrFriendList;
            msg.m_iLockedTime = iLockedTime;
            return msg;
        }
        #endregion

        // 把排隊的訊息依序交給接收者
        public void Process()
        {
            // The whole queue is drained even with no receiver, and those messages are dropped, so
            // receivers must register before Process runs. Count is checked on every pass, so a
            // message pushed by a handler is delivered in the same call.
            while (m_queueMessage.Count > 0)
            {
                LobbyMessagePackage msg = m_queueMessage.Dequeue();
                if (m_delegateMessage != null)
                    m_delegateMessage(msg);
            }
        }

        #region Send
        // 對指定關卡的請求(iValue 目前未使用，呼叫端皆給 -1)
        public void SendToServer(eCommandType eCmd, int iLevelIndex, int iValue)
        {
            // Any other eCmd sends nothing.
            switch (eCmd)
            {
                case eCommandType.ENTER_GAME:       // 查詢關卡任務資料
                    Send(CMD_STAGE, (byte)ELobbyMessageType.QUERY, iLevelIndex, string.Empty);
                    break;
                case eCommandType.ACTIVITIES_NUMBER_STARS:     // 查詢一張小地圖(由此關開始)各關的星星數
                    Send(CMD_STAGE, (byte)ELobbyMessageType.QUERY_STARS_NUMBER, iLevelIndex, string.Empty);
                    break;
                case eCommandType.SINGLE_GAME_WARD:            // 特殊關卡：詢問解鎖條件
                    Send(CMD_STAGE, (byte)ELobbyMessageType.QUERY_UNLOCK, iLevelIndex, string.Empty);
                    break;
            }
        }

        // 對目前關卡的請求
        public void SendLobbyMapMessage(eCommandType eCmd, string sMsg)
        {
            // The current map stage is the default target. ENTER_GAME replaces it with
            // _CurrentGameUnit's level, so _CurrentGameUnit must be set before that command is
            // sent.
            int iLevelIndex = MapInfoMgr._iCurrentMapStage;
            ELobbyMessageType eSubCmd;

            switch (eCmd)
            {
                case eCommandType.ENTER_GAME:               // 進入的關卡(地圖點選或新手引導直接進入)
                    eSubCmd = ELobbyMessageType.PLAYGAME;
                    iLevelIndex = GameUnitManager._Instance._CurrentGameUnit._iLevelIndex;
                    break;
                case eCommandType.UNLOCK_GAME_UNIT_BY_STARS:
                    eSubCmd = ELobbyMessageType.QUERY_UNLOCK;
                    break;
                case eCommandType.UNLOCK_GAME_UNIT_BY_DIAMONDS:
                    eSubCmd = ELobbyMessageType.UNLOCK;
                    break;
                case eCommandType.FORCED_UNLOCK_GAME_UNIT_BY_DIAMONDS:
                    eSubCmd = ELobbyMessageType.FORCED_UNLOCK_MISSION;
                    break;
                case eCommandType.UNLOCK_GAME_UNIT_BY_FRIENDS:
                    eSubCmd = ELobbyMessageType.PASS_BONUS_MISSION_INVITE;
                    break;
                case eCommandType.FORCED_UNLOCK_GAME_UNIT_BY_FRIENDS:
                    eSubCmd = ELobbyMessageType.PASS_MISSION_INVITE;
                    break;
                case eCommandType.UNLOCK_AND_SEND_FRIENDS_LIST:     // 邀請的朋友(以逗號分隔)
                    // The invitation goes out as the bonus or the normal invite sub-command,
                    // depending on whether the level is a bonus level.
                    eSubCmd = MapInfoMgr._Instance.IsBonus(iLevelIndex) ? ELobbyMessageType.PASS_BONUS_MISSION_INVITE : ELobbyMessageType.PASS_MISSION_INVITE;
                    break;
                case eCommandType.QUERY_SKIP_MESSAGE:
                    eSubCmd = ELobbyMessageType.QUERY_SKIP_MESSAGE;
                    break;
                // Commands not listed return without sending anything.
                default:
                    return;
            }

            Send(CMD_STAGE, (byte)eSubCmd, iLevelIndex, sMsg);
        }

        public void Rank_SendToServer(int iSubCmd, int iLevelIndex)
        {
            Send(CMD_RANK, (byte)iSubCmd, iLevelIndex, string.Empty);
        }

        // [命令, 子命令, 關卡(2 byte), 字串(有內容時)]
        private void Send(byte byteCmd, byte byteSubCmd, int iLevelIndex, string sMsg)
        {
            ByteArray bt = new ByteArray(new byte[] { byteCmd, byteSubCmd });
            bt.writeI(iLevelIndex, 2);
            // A null or empty sMsg appends nothing after the level bytes.
            if (!string.IsNullOrEmpty(sMsg))
                bt.writeBytes(A.be.se(sMsg));

            XMain.sendMessage(bt.ToArray());
        }
        #endregion
    }
}
