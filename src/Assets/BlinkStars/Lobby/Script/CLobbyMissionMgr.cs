/*
 * Routes lobby-map messages to the mission canvas. The singleton's constructor registers
 * onLobbyMessage with LobbyMapMessageCenter, so the first read of _Instance is what subscribes it.
 * Each message type then opens the mission, skip or unlock dialog, marks tickets as enough, shows
 * friend rankings, updates stars, or shows an error box. The canvas itself is found lazily on
 * first use. Assigning _Instance unregisters the old instance's handler, and a later read creates
 * and registers a fresh one when the field is null.
 */
using UnityEngine;

namespace LobbyMap
{
    /// <summary>
    /// 大廳地圖的任務對話框管理：接收 LobbyMapMessageCenter 的關卡訊息，在任務畫布上開啟任務、解鎖、跳關對話框或進入關卡
    /// </summary>
    public class CLobbyMissionMgr
    {
        private static CLobbyMissionMgr m_Instance = null;
        /// <summary>
        /// Reading creates and registers on demand. Writing unregisters the previous instance
        /// first, so an old handler never keeps getting messages after replacement.
        /// </summary>
        public static CLobbyMissionMgr _Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new CLobbyMissionMgr();
                return m_Instance;
            }
            set
            {
                if (m_Instance != null)
                    LobbyMapMessageCenter._Instance.Unregister(m_Instance.onLobbyMessage);
                m_Instance = value;
            }
        }

        private CLobbyMissionCanvas m_MissionCanvas = null;
        /// <summary>
        /// Prefers CLobbyMissionCanvas._Instance and otherwise searches the scene. Unity objects
        /// compare equal to null once destroyed, so a destroyed canvas is looked up again; with no
        /// canvas present this stays null and is retried on the next access.
        /// </summary>
        public CLobbyMissionCanvas _MissionCanvas
        {
            get
            {
                if (m_MissionCanvas == null)
                    m_MissionCanvas = CLobbyMissionCanvas._Instance != null ? CLobbyMissionCanvas._Instance : Object.FindObjectOfType<CLobbyMissionCanvas>();
                return m_MissionCanvas;
            }
        }

        private CLobbyMissionMgr()
        {
            LobbyMapMessageCenter._Instance.Register(onLobbyMessage);
        }

        // 尚未解鎖的關卡：顯示解鎖任務說明
        public void ShowUnlockMissionPage(int iLevel, string strMissionText, bool bCenter)
        {
            // The canvas object is activated before the dialog is shown on it.
            _MissionCanvas.gameObject.SetActive(true);
            _MissionCanvas.ShowUnlockDlg(iLevel, strMissionText);
        }

        // 特殊關卡：顯示解鎖條件(星星、門票、寶石)
        public void ShowUnlockMissionPage(int iLevel, string strMissionText, bool bCenter, bool bUnlockType, int iCurrentStars, LobbyMessagePackage msg)
        {
            _MissionCanvas.gameObject.SetActive(true);
            _MissionCanvas.ShowUnlockDlg(iLevel, strMissionText, bUnlockType, iCurrentStars, msg);
        }

        private void onLobbyMessage(LobbyMessagePackage msg)
        {
            int iLevelIndex = (int)msg.m_iLevelIndex;

            switch (msg.m_eType)
            {
                // 任務資料：玩家點了關卡時開啟任務對話框
                case ELobbyMessageType.QUERY_SUCCESS:
                case ELobbyMessageType.MISSION_FINISH:
                    // Opens only when m_bShowMissionDlg is set and clears it first, so later query
                    // or finish messages do not reopen the dialog until the flag is set again.
                    if (RevLobbyMapData.m_bShowMissionDlg)
                    {
                        RevLobbyMapData.m_bShowMissionDlg = false;
                        _MissionCanvas.gameObject.SetActive(true);
                        // The stage type and bonus flag come from MapInfoMgr for the message's
                        // level.
                        _MissionCanvas.InitMissionContent(MapInfoMgr._Instance.GetGameStageType(iLevelIndex), msg, MapInfoMgr._Instance.IsBonus(iLevelIndex));
                        _MissionCanvas.ShowMissionDialog();
                    }
                    break;

                case ELobbyMessageType.ENTER_GAME_SUCCESS:
                    MapMgr._Instance.AllowedToEnterGameRoom();
                    break;

                case ELobbyMessageType.SHOW_SKIP_DLG:      // 跳關對話框取代此關的任務對話框
                    // The loading indicator is cancelled and this level's enter-game dialog
                    // closed, so the skip dialog shows alone.
                    UILoading.Cancel();
                    _MissionCanvas.CloseEnterGameDlg(iLevelIndex);
                    _MissionCanvas.ShowSkipDlg(msg);
                    break;

                case ELobbyMessageType.TICKETS_ENOUGH:
                    // Acts only when the canvas exists and its enter-game dialog is showing this
                    // same level.
                    if (_MissionCanvas != null && _MissionCanvas.IsAppearingEnterGameRoom(iLevelIndex))
                        _MissionCanvas.SetEnoughTicket();
                    break;

                case ELobbyMessageType.UNLOCK_SUCCESS:     // 特殊關卡的解鎖條件：星星、寶石、朋友門票
                    UILoading.Cancel();
                    // Uses system message 9902 as the text and the current map's star count for
                    // the unlock conditions.
                    ShowUnlockMissionPage(iLevelIndex, CMessageLibrary.GetSystemMsg(9902), true, true, MapInfoMgr._iNumStarsOfCurrentMap, msg);
                    break;

                case ELobbyMessageType.UNLOCK_FAILURE:     // 解鎖失敗的錯誤碼在第四個參數
                    ShowFailure(msg.m_iNumStars);
                    break;

                case ELobbyMessageType.ENTER_GAME_FAILURE:
                    ShowFailure(msg.m_iErrorCode);
                    break;

                case ELobbyMessageType.MISSION_FAILURE:     // 在大廳時任務失敗(如時間到)
                    // The level index is formatted into system message 1212.
                    UIMsgBox.Show(string.Format(CMessageLibrary.GetSystemMsg(1212), iLevelIndex), string.Empty);
                    break;

                case ELobbyMessageType.QUERY_STARS_NUMBER_OF_SMALL_MAP:
                    if (MountObjectMgr._Instance != null)
                        MountObjectMgr._Instance.UpdateStars();
                    break;

                case ELobbyMessageType.FRIEND_RANKING_DATA:
                    if (_MissionCanvas != null)
                        _MissionCanvas.m_scriptMissionRanking.ShowRanking(msg);
                    break;
            }
        }

        /// <summary>
        /// Shared by both failure messages. It cancels loading, unlocks the screen, closes the
        /// canvas background if there is a canvas, and then shows the system message whose number
        /// is the error code.
        /// </summary>
        private void ShowFailure(int iErrorCode)
        {
            UILoading.Cancel();
            DialogMgr.ScreenUnLock();
            if (_MissionCanvas != null)
                _MissionCanvas.CloseBG();
            UIMsgBox.Show(CMessageLibrary.GetSystemMsg(iErrorCode), string.Empty);
        }
    }
}
