/*
 * Keeps one lobby map level's progress: stars, diamonds, ticket counts, work progress, countdown,
 * mission message and open/close state. Values come in through the constructor and SetLevelData,
 * which skip any argument left at its sentinel default, or through the Update methods, which
 * overwrite directly. UpdateNumOfStars is the one place that can move a level to FINISH, and
 * StronglyChangeStatus routes through it. OpenMissionDialog reads the stored values and pushes
 * them as one QUERY_SUCCESS message to LobbyMapMessageCenter.
 */
namespace LobbyMap
{
    /// <summary>
    /// ******************** CurrentLevelData ********************
    /// ******************** CurrentLevelData ********************
    /// ******************** CurrentLevelData ********************
    /// Show all of the maps detail
    /// </summary>
    public class CurrentLevelData
    {
        int m_iLevelIndex;                                  //關卡至
        int m_iNumStars;                                    //幾顆星
        int m_iNumDiamonds;                                 //鑽石數量
        int m_iNumTargetTickets;                            //目標點數
        int m_iNumTickets;                                  //目前點數
        /// <summary>
        /// -1 is a real value here meaning no countdown, so callers use -2 rather than -1 to leave
        /// these two fields unchanged.
        /// </summary>
        int m_iTotalCountdown = -1;
        int m_iCurrentCountdown = -1;
        int m_iTargetWorks = 0;                             //目標進度數
        int m_iCurrentWorks = 0;                            //目前進度數
        /// <summary>
        /// Holds DateTime.Now.Ticks from when UpdateCountdown last received an active countdown, or
        /// -1 when there is none.
        /// </summary>
        long m_lLimitedTime = -1;
        int m_iGameIconIdx = 0;
        int m_iMsgIdx = 0;
        bool m_bEnoughTicket = false;
        bool m_bHaveMission = false;
        string m_strMsgArg = string.Empty;
        bool m_bCanReplay = true;
        /// <summary>
        /// Starts as CLOSE and is not set by either constructor, so ChangeStatus_UnderNotClose
        /// refuses changes until StronglyChangeStatus or the property setter opens the level.
        /// </summary>
        ELevelState m_eLevelState = ELevelState.CLOSE;

        // 建構
        public CurrentLevelData()
        {
            m_iLevelIndex = 0;
            m_iNumStars = 0;
            m_iNumDiamonds = 0;
            m_iNumTargetTickets = 0;
            m_iNumTickets = 0;
            m_iTotalCountdown = -1;
            m_iCurrentCountdown = -1;
            m_iTargetWorks = 0;
            m_iCurrentWorks = 0;
            m_lLimitedTime = -1;
            m_iGameIconIdx = 0;
            m_bEnoughTicket = false;
            m_iMsgIdx = 0;
            m_strMsgArg = string.Empty;
            m_bCanReplay = true;
        }

        public CurrentLevelData(int iLevelIndex,
                                int iNumStars = -1, int iNumDiamonds = -1,
                                int iNumTickets = -1, int iNumTargetTickets = -1,
                                int iTotalCountdown = -2, int iCurrentCountdown = -2,
                                long lLimitedTime = -1,
                                int iTargetWorks = -1, int iCurrentWorks = -1,
                                int iGameIconIdx = -1,
                                int iMsgIdx = -1, bool bEnoughTicket = false, bool bHaveMission = false,
                                string strMsgArg = "",
                                string[] strArrayFriends = null)
        {
            m_iLevelIndex = iLevelIndex;

            // Negative arguments mean "not supplied" and keep the field defaults above.
            if (iNumStars >= 0) m_iNumStars = iNumStars;
            if (iNumDiamonds >= 0) m_iNumDiamonds = iNumDiamonds;
            if (iNumTargetTickets >= 0) m_iNumTargetTickets = iNumTargetTickets;
            if (iNumTickets >= 0) m_iNumTickets = iNumTickets;
            // Countdowns accept -1 and skip only values below it, so the default -2 keeps the
            // field at -1.
            if (iTotalCountdown >= -1) m_iTotalCountdown = iTotalCountdown;
            if (iCurrentCountdown >= -1) m_iCurrentCountdown = iCurrentCountdown;
            if (iTargetWorks >= 0) m_iTargetWorks = iTargetWorks;
            if (iCurrentWorks >= 0) m_iCurrentWorks = iCurrentWorks;
            if (lLimitedTime >= 0) m_lLimitedTime = lLimitedTime;
            if (iGameIconIdx >= 0) m_iGameIconIdx = iGameIconIdx;
            // The two flags are always assigned, so omitting them stores false.
            m_bEnoughTicket = bEnoughTicket;
            if (iMsgIdx >= 0) m_iMsgIdx = iMsgIdx;
            // Passing an empty string keeps the current message argument, so the argument cannot
            // be cleared back to empty through this path.
            if (strMsgArg != string.Empty) m_strMsgArg = strMsgArg;
            if (strArrayFriends != null) { }
            m_bHaveMission = bHaveMission;
            m_bCanReplay = true;
        }

        // interface            
        public int _iLevelIndex { get { return m_iLevelIndex; } }
        public int _iNumStars { get { return m_iNumStars; } }
        public int _iNumDiamonds { get { return m_iNumDiamonds; } }
        public int _iNumTargetTickets { get { return m_iNumTargetTickets; } }
        public int _iNumTickets { get { return m_iNumTickets; } }
        public int _iTotalCountdown { get { return m_iTotalCountdown; } }
        public int _iCurrentCountdown { get { return m_iCurrentCountdown; } }
        public int _iTargetWorks { get { return m_iTargetWorks; } }
        public int _iCurrentWorks { get { return m_iCurrentWorks; } }
        public int _iGameIconIdx { get { return m_iGameIconIdx; } }
        public int _iMsgIdx { get { return m_iMsgIdx; } }
        public long _lLimitedTime { get { return m_lLimitedTime; } }
        public string _strMsgArg { get { return m_strMsgArg; } }
        public bool _bHaveMission { get { return m_bHaveMission; } }
        public bool _bEnoughTicket { get { return m_bEnoughTicket; } }
        public ELevelState _eLevelState { get { return m_eLevelState; } set { m_eLevelState = value; } }
        public bool _bCanReplay { get { return m_bCanReplay; } set { m_bCanReplay = value; } }
        // interface            

        // 發送 Miss用
        public void UpdateEnoughTicket(bool bEnoughTicket)
        {
            // True only when the caller passes true and the level has no stars yet; for example
            // true with 2 stars stores false.
            m_bEnoughTicket = bEnoughTicket && _iNumStars == 0 ? true : false;
        }

        // success 更新紀錄

        public void UpdateNumOfStars(int iNumStars)
        {
            m_iNumStars = iNumStars;

            // A replayable level keeps its state after winning stars; a non-replayable level with
            // at least one star becomes FINISH, which then blocks ChangeStatus_UnderNotClose.
            if (!m_bCanReplay && m_iNumStars > 0)
            {
                _eLevelState = ELevelState.FINISH;
            }

            // Clearing both flags means a recorded result drops any pending mission and ticket
            // state.
            m_bHaveMission = false;
            m_bEnoughTicket = false;
        }

        public void UpdateCurrentWorks(int iCurrentWorks, int iTargetWorks)
        {
            m_iTargetWorks = iTargetWorks;
            m_iCurrentWorks = iCurrentWorks;
        }

        /// <summary>
        /// Same sentinel rules as the second constructor, but m_bCanReplay and the level state are
        /// left untouched.
        /// </summary>
        public void SetLevelData(int iNumStars = -1, int iNumDiamonds = -1,
                                 int iNumTickets = -1, int iNumTargetTickets = -1,
                                 int iTotalCountdown = -2, int iCurrentCountdown = -2,
                                 long lLimitedTime = -1,
                                 int iTargetWorks = -1, int iCurrentWorks = -1,
                                 int iGameIconIdx = -1, int iMsgIdx = -1,
                                 bool bEnoughTicket = false, bool bHaveMission = false,
                                 string strMsgArg = "",
                                 string[] strArrayFriends = null)
        {
            if (iNumStars >= 0) m_iNumStars = iNumStars;
            if (iNumDiamonds >= 0) m_iNumDiamonds = iNumDiamonds;
            if (iNumTargetTickets >= 0) m_iNumTargetTickets = iNumTargetTickets;
            if (iNumTickets >= 0) m_iNumTickets = iNumTickets;
            if (iTotalCountdown >= -1) m_iTotalCountdown = iTotalCountdown;
            if (iCurrentCountdown >= -1) m_iCurrentCountdown = iCurrentCountdown;
            if (iTargetWorks >= 0) m_iTargetWorks = iTargetWorks;
            if (iCurrentWorks >= 0) m_iCurrentWorks = iCurrentWorks;
            if (lLimitedTime >= 0) m_lLimitedTime = lLimitedTime;
            if (iGameIconIdx >= 0) m_iGameIconIdx = iGameIconIdx;
            // Always overwritten, so a call that sets only stars also resets both flags to false.
            m_bEnoughTicket = bEnoughTicket;
            if (iMsgIdx >= 0) m_iMsgIdx = iMsgIdx;
            if (strMsgArg != string.Empty) m_strMsgArg = strMsgArg;
            if (strArrayFriends != null) { }
            m_bHaveMission = bHaveMission;
        }

        public void UpdateDiamondsAndTickets(int iNumDiamonds,
                                             int iNumTargetTickets, int iNumTickets,
                                             string[] strArrayFriends)
        {
            // No sentinel checks here: every count is replaced, including with negative values.
            m_iNumDiamonds = iNumDiamonds;
            m_iNumTargetTickets = iNumTargetTickets;
            m_iNumTickets = iNumTickets;
        }

        public string GetMissionText()
        {
            // Builds the text from the stored message index and argument set through the
            // constructor or SetLevelData.
            return CMessageLibrary.GetSystemMsg(_iMsgIdx, _strMsgArg, true);
        }

        #region Mission
        public void OpenMissionDialog()
        {
            int iEnoughTicket = 0;
            // The message payload carries integers, so the flag is sent as 1 or 0.
            if (_bEnoughTicket) iEnoughTicket = 1;

            // Receivers read these values by position, so the order of arguments must not change
            // when fields are added.
            LobbyMapMessageCenter._Instance.Push(
                ELobbyMessageType.QUERY_SUCCESS,
                _iLevelIndex,
                _iCurrentWorks,
                _iTargetWorks,
                _iNumStars,
                iEnoughTicket,
                _iNumDiamonds,
                _iNumTargetTickets,
                0,
                0,
                _iTotalCountdown,
                _iCurrentCountdown,
                null,
                0,
                0);
        }
        #endregion

        // Countdown
        public void UpdateCountdown(int iTotalCountdown, int iCurrentCountdown)
        {
            m_iTotalCountdown = iTotalCountdown;
            m_iCurrentCountdown = iCurrentCountdown;

            // A current value of -1 clears the timestamp; any other value, even 0, restamps it
            // with the local time now, so each call resets the reference point.
            if (iCurrentCountdown != -1)
            {
                m_lLimitedTime = System.DateTime.Now.Ticks;
            }
            else
            {
                m_lLimitedTime = -1;
            }
        }

        // Have Mission
        public void SetHaveMissionData(bool bHave)
        {
            m_bHaveMission = bHave;
        }

        // 因為玩家是一旦中間的區域解鎖其他地方都解鎖所以採用這樣的狀態層設計法
        public bool ChangeStatus_UnderNotClose(ELevelState state)
        {
            bool bRet = false;
            // Only levels already open and not finished accept the new state; for example a CLOSE
            // level returns false and keeps CLOSE, as does a FINISH level.
            if (m_eLevelState != ELevelState.CLOSE && m_eLevelState != ELevelState.FINISH)
            {
                m_eLevelState = state;
                bRet = true;
            }

            return bRet;
        }

        // 狀態直接覆蓋
        public void StronglyChangeStatus(ELevelState state, int iStars)
        {
            // The state is set first and UpdateNumOfStars runs after it, so a non-replayable level
            // with stars ends as FINISH whatever state was passed in, and the mission and ticket
            // flags are cleared.
            m_eLevelState = state;
            UpdateNumOfStars(iStars);
        }

        public bool GetEnoughTicket()
        {
            // Returns the same value as the _bEnoughTicket property.
            return m_bEnoughTicket;
        }
    }
}
