/*
 * Runs the lobby map. The first read of the map property queues a load of the "prelobbymap" prefab
 * bundle, and the load callback wires up the GM component on that prefab. Clicks on the map reach
 * onEnterGame, which stores the chosen stage and, based on the level status, either shows a
 * locked-level mission page or asks the server through the message center. AllowedToEnterGameRoom
 * then hides the map and loads the game service scene. The instance, map, GM and rolling-status
 * delegate are static, so they survive until doDestroy or DoDestory clears them.
 */
using Utility.Data;

using UnityEngine;
using System.Collections.Generic;
using ReadFile;
using Dialog.MessageImage;
using Dialog;
using Public.RecordStatus;

namespace LobbyMap
{
    public class MapMgr : MonoBehaviour
    {
        public delegate void NoticeRollingStatus(eMapRollingStatus status);
        /// <summary>
        /// Multicast listeners managed by Register and Unregister. Notice invokes them only while a
        /// GM exists.
        /// </summary>
        private static NoticeRollingStatus m_Delegate = null;


        public delegate void StartUpGame(int gameRoomIndex, int mapIndex, int localLevelIndex, int result, int gameUnitType);
        /// <summary>
        /// Level index stored by UpdateLevels and read later by dialog and animation callbacks. It
        /// stays -1 until the first UpdateLevels call.
        /// </summary>
        private int m_iCurrentNewMaxLevels = -1; 


        /// <summary>
        /// Set in onEnterGame: GENERAL levels map to NORMAL and every other level type maps to
        /// MiMiLeVEL, stored as an int.
        /// </summary>
        public int m_GameUnitType;
        public ELevelType m_eLevelType;
        public eGameLevelStatus m_eCurrentLevelStatus;
        /// <summary>
        /// Nothing in this class sets this flag to true; both enter-game paths clear it.
        /// </summary>
        public bool m_LobbyMapWork = false;

        /// <summary>
        /// Can be assigned in the inspector; when it is empty, the property below falls back to
        /// LobbyMapMessageCenter._Instance on first read.
        /// </summary>
        [SerializeField]
        private LobbyMapMessageCenter m_LobbyMapMessageCenter;

        private static MapMgr m_MapMgr;
        private static GameObject m_map;

        private static GM m_GM;

        private MapInfoMgr m_MapInfoMgr = null;
        /// <summary>
        /// 關卡解鎖對話框
        /// </summary>
        private DlgInfo m_NewLevel = null;
        /// <summary>
        /// 關卡解鎖對話框方法
        /// </summary>
        private UnityEngine.Events.UnityAction unityActionCloseEvent = null;

        /// <summary>
        /// Assigned in Awake and cleared by doDestroy, so it is null before the component awakes.
        /// </summary>
        public static MapMgr _Instance
        {
            get { return m_MapMgr; }
        }

        public LobbyMapMessageCenter _LobbyMapMessageCenter
        {
            get
            {
                if (m_LobbyMapMessageCenter == null)
                {
                    m_LobbyMapMessageCenter = LobbyMapMessageCenter._Instance;
                }

                return m_LobbyMapMessageCenter;
            }
        }

        public bool _LobbyMapWork
        {
            get { return m_LobbyMapWork; }
        }

        public MapInfoMgr _MapInfoMgr
        {
            get
            {
                if (m_MapInfoMgr == null)
                {
                    // Caches the lobby map controller's MapInfoMgr the first time it is needed;
                    // later reads reuse the cached reference.
                    m_MapInfoMgr = Lobby.LobbyMapController._Instance._MapInfoMgr;
                }
                return m_MapInfoMgr;
            }
        }

        /// <summary>
        /// The getter does not block. While m_map is null it queues another bundle load and returns
        /// null, because m_map is set only when the load callback runs.
        /// </summary>
        private GameObject _map
        {
            get
            {
                if (m_map == null)
                {
                    IExcutionData data = CDataProcessingChainFactory._Instance.getAssetBundleDataInventoryResources("prelobbymap", CAssetBundleEnum.EDownloadCompleteType.PREFAB, (value) =>
                       {
                           // The callback stores the prefab, runs InitGM, and marks
                           // LOBBY_MAP_BUNDLE COMPLETED, which is the status showOnlyInLobbyScene
                           // checks.
                           m_map = value.m_result;
                           InitGM();
                           CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_BUNDLE, ERecordStatus.COMPLETED);
                       });
                    CExcutionStatusManager._Instance.addData(data);

                    // Assigns null to the mission manager's static instance, then reads the
                    // property back.
                    CLobbyMissionMgr._Instance = null;

                    CLobbyMissionMgr lobbyMissionMgr = CLobbyMissionMgr._Instance;
                }

                return m_map;
            }

            // The setter only replaces the reference and destroys nothing. AllowedToEnterGameRoom
            // uses it to let go of the map.
            set { m_map = value; }
        }

        public GM _GM
        {
            get
            {
                // Three cases. If no map exists, reading _map starts the load, and GM is read only
                // when that read returns an object. If the map exists but GM was cleared, InitGM
                // wires it up again. Either way, a GM found here gets play mode enabled.
                if (m_GM == null)
                {
                    if (m_map == null)
                    {

                        if (_map != null)
                        {
                            m_GM = _map.GetComponent<GM>();
                        }
                    }
                    else
                    {
                        InitGM();
                    }

                    if (m_GM != null)
                    {
                        m_GM.SetPlayMode(true);
                    }
                }

                return m_GM;
            }

            set { m_GM = value; }
        }

        /// <summary>
        /// Needs m_map to be loaded already. Publishes the component as GM._Instance and routes its
        /// game clicks into onEnterGame.
        /// </summary>
        private void InitGM()
        {
            m_GM = m_map.GetComponent<GM>();
            GM._Instance = m_GM;

            m_GM.SetPlayMode(true);
            m_GM.SetOnClickGame(onEnterGame);

            // Restores the position only when returning from a game. Example: onEnterGame stored
            // stage 12, so _iCurrentMapStage is 12 > 0, and with a positive max stage GM is moved
            // to _iComeBackMapStage, which is also 12.
            if (MapInfoMgr._iCurrentMapStage > 0 && _MapInfoMgr._iMaxStageIndex > 0)
            {
                m_GM.AssignCurrentLevelIndex(MapInfoMgr._iComeBackMapStage);
            }

            CLobbyMissionMgr lobbyMissionMgr = CLobbyMissionMgr._Instance;
            // Lets the sector controller's CanPressBtn take part in DialogMgr's event handling.
            DialogMgr.RegisterEvent(SectorController._Instance.CanPressBtn);
            MountObjectMgr._Instance._rtfGiftBuffer = MapInfoMgr._Instance._rtfGiftBuffer;
        }


        /// <summary>
        /// Queues a prefab bundle load under the OTHER scene type and returns true without waiting
        /// for the load result.
        /// </summary>
        private bool LoadPrefab(string name)
        {
            IExcutionData data = CDataProcessingChainFactory._Instance.getAssetBundleDataInventoryResources(name, CAssetBundleEnum.EDownloadCompleteType.PREFAB);
            CExcutionStatusManager._Instance.addData(data, CExcutionStatusManager.ESceneType.OTHER);
            return true;
        }


        void Awake()
        {
            // Whichever instance runs Awake last becomes the static instance.
            m_MapMgr = this;
        }

        void Start()
        {

        }

        public void Create()
        {

            // Reading _map is enough to start the asynchronous bundle load.
            GameObject map = _map;
        }

        /// <summary>
        /// 消滅物件
        /// </summary>
        public static void doDestroy()
        {
            // Clears only the static references; the map GameObject is not destroyed here, unlike
            // DoDestory.
            m_Delegate = null;
            m_MapMgr = null;
            m_map = null;
            m_GM = null;
        }

        public void SetCurrentMaxGameStage(int maxLevelIndex, int mapStarsNumber)
        {
            if (XMain.m_instance.m_bTestMode)
            {

            }
            else
            {
                // Outside test mode, stores the max level and star count. GM's current level moves
                // only when m_GM already exists, so this call never triggers a map load.
                _MapInfoMgr.SetMaxLevelIndex(maxLevelIndex, mapStarsNumber);
                if (m_GM != null)
                {
                    _GM.AssignCurrentLevelIndex(maxLevelIndex);
                }
            }
        }

        public void Requrie_GetMapNumberOfStars(int mapIndex)
        {
            // A negative map index sends nothing. Otherwise GM turns the map index into its first
            // stage index, and that index is sent with -1 as the second value.
            int iStartLevelIndex = 0;

            if (0 <= mapIndex)
            {
                iStartLevelIndex = _GM.GetStartStageIndexByMapIndex(mapIndex);
                _LobbyMapMessageCenter.SendToServer(eCommandType.ACTIVITIES_NUMBER_STARS, iStartLevelIndex, -1);
            }
        }


        /// <summary>
        /// 目前Max Leveles 依造檔案到第幾關來定，但是目前 Max Leveles
        /// </summary>
        public void UpdateLevels(int max, UnityEngine.Events.UnityAction unityActionCloseEvent, bool bSpecail = false)
        {
            // Saves the level and the close action in fields, because the dialog callbacks run
            // later and read them.
            string nameBundle = "preNew_level";
            DlgInfo.delegateOnEndBundleLoad delegateEvent = null;
            m_iCurrentNewMaxLevels = max;

            int newMaxLevels = max;

            this.unityActionCloseEvent = unityActionCloseEvent;

            // If the level just before the new max is a bonus level, the new-area bundle is used
            // with no logo setup. Example: max 8 with IsBonus(7) true opens "preOpenNewArea". A
            // max of 1 or less skips the check, so IsBonus is never asked about level 0.
            if (newMaxLevels > 1 && _MapInfoMgr.IsBonus(newMaxLevels - 1))
            {
                nameBundle = "preOpenNewArea";
                delegateEvent = null;
            }
            else
            {
                nameBundle = "preNew_level";
                delegateEvent = AnimationSetupLevelLogo;
            }

            // PlayMapLevelAnimation is handed to the dialog as a callback, so the dialog decides
            // when the button animation, level update and close sequence starts.
            m_NewLevel = DialogMgr.OpenPrefabDialogView(nameBundle, delegateEvent, null, PlayMapLevelAnimation, null, true, EDialogType.ANIMATION, EPriority.NORMAL, false, EExcutedScene.LOBBYMAP, true);
            m_NewLevel._bSpecialDlg = bSpecail;
        }

        private void AnimationSetupLevelLogo(GameObject _gameObject)
        {
            // Needs a SetuplevelLogo component on the loaded dialog object; it gets the next
            // level's logo from MapInfoMgr.
            SetuplevelLogo _setuplevelLogo = _gameObject.GetComponent<SetuplevelLogo>();
            _setuplevelLogo.SetLogoImage(_MapInfoMgr.GetNextLevelLogo());
        }

        private void PlayMapLevelAnimation()
        {
            // OpenLevelBtn gets both follow-ups as callbacks. When it returns false, both run at
            // once, so the level update, dialog close and caller's close action still happen.
            bool bFinished = MountObjectMgr._Instance.OpenLevelBtn(m_iCurrentNewMaxLevels, UpdateNewMaxLevel, CloseAnimation);

            if (bFinished == false)
            {
                UpdateNewMaxLevel();
                CloseAnimation();
            }
        }

        private void UpdateNewMaxLevel()
        {
            // Reads _GM, which can start a map load if the map was released.
            _GM.UpdateLevels(m_iCurrentNewMaxLevels);
        }

        private void CloseAnimation()
        {
            // Closes the unlock dialog before invoking the close action that UpdateLevels stored.
            if (m_NewLevel != null)
            {
                DialogMgr.CloseDialog(m_NewLevel);
            }

            if (unityActionCloseEvent != null)
            {
                unityActionCloseEvent.Invoke();
            }
        }

        void Update()
        {
            // Server messages are processed only while the lobby map scene is current, so they
            // wait while another scene is running.
            if (DialogMgr._eCurrentScene == EExcutedScene.LOBBYMAP)
            {
                _LobbyMapMessageCenter.Process();
            }
        }

        public void showOnlyInLobbyScene(bool bShow)
        {
            // Does nothing while the map bundle record is NONE. Once the record has any other
            // status, reading _map can queue a load if the map was released.
            ERecordStatus eStatus = CBlackBoardMode.getObjectStatus(ERecordObject.LOBBY_MAP_BUNDLE);

            if (eStatus == ERecordStatus.NONE)
            {
                return;
            }

            if (_map != null)
            {
                _map.SetActive(bShow);
            }

            if (bShow == false)
            {
                // On hide, the decorations of the current map are hidden. On show, objects are
                // arranged for the sector's current map index, but only when both singletons
                // exist.
                MountObjectMgr._Instance.HideDescorationsInCurrentMap();
            }
            else
            {
                if (MountObjectMgr._Instance != null)
                {
                    if (SectorController._Instance != null)
                    {
                        MountObjectMgr._Instance.ArrangeObjectsInMap(SectorController._Instance._iCurrentMapIndex);
                    }
                }
            }

            // Showing resumes GM through MapResume; hiding calls MapPause.
            if (bShow)
            {
                MapResume();
            }
            else
            {
                MapPause();
            }
        }

        /// <summary>
        /// When someone on client side requires to start up a game ----> send a request to the server.
        /// </summary>
        /// <param name="iGameIndex"></param>
        public void DriectlyEnterGameRequirement(int iGameIndex)
        {
            // Sends only the request. The actual entry happens through DirectlyEnterGame.
            _LobbyMapMessageCenter.SendToServer(eCommandType.STAND_ALONE_PLAY, iGameIndex, -1);
        }

        /// <summary>
        /// When this user can have agreement to start game up, call this function to start or enter a game.
        /// </summary>
        /// <param name="iAssignGameNoIndex"></param>
        public void DirectlyEnterGame(int iAssignGameNoIndex, bool bMission)
        {
            // With bMission false, the lobby's stand-alone entry is used. With bMission true, the
            // game unit for that game number becomes current and ENTER_GAME is sent with an empty
            // string.
            m_LobbyMapWork = false;

            if (!bMission)
            {
                // By stand alone play, it will play a game which game-room is choose by player himself rightaway.
                Lobby.Lobby.m_lobby.onClickEnterGameStandAlone(iAssignGameNoIndex);
            }
            else
            {
                // when my client require this this API, and then it will start up a game which game-room I decide.
                GameUnitManager._Instance._CurrentGameUnit = _GM.GetCurrentGameUnitByGameNo(iAssignGameNoIndex);
                _LobbyMapMessageCenter.SendLobbyMapMessage(eCommandType.ENTER_GAME, string.Empty);
            }
        }

        /// <summary>
        /// 當前 行星 地圖 開啟情況。
        /// 
        /// </summary>
        /// <param name="index"></param>
        public void onEnterGame(int index, int mapIndex, int localLevelIndex, eGameLevelStatus eCurrentLevelStatus, ELevelType eLevelType)
        {
            // Called through GM's click callback set in InitGM. It clears stand-alone mode and
            // records the level type and status for later reads.
            MapInfoMgr._bStandAlonePlay = false;

            m_eLevelType = eLevelType;
            m_eCurrentLevelStatus = eCurrentLevelStatus;
            m_GameUnitType = eLevelType == ELevelType.GENERAL ? (int)eGameUnitType.NORMAL : (int)eGameUnitType.MiMiLeVEL;

            int iCurrentGameID = index;
            int iGameRoomIndex = -1;
            // Both statics get the clicked stage; InitGM later reads _iComeBackMapStage to restore
            // the map position after a game.
            MapInfoMgr._iCurrentMapStage = iCurrentGameID;
            MapInfoMgr._iComeBackMapStage = iCurrentGameID;

            // Without a current game unit, the room index stays -1 and
            // ShowMissionDialogByCurrentLevelStatus does nothing.
            GameUnit gameUnit = _GM.GetCurrentGameUnit();
            if (gameUnit != null)
            {
                iGameRoomIndex = gameUnit.GameData._iGameNo;
                GameUnitManager._Instance._CurrentGameUnit = gameUnit;
            }

            ShowMissionDialogByCurrentLevelStatus(iCurrentGameID, iGameRoomIndex, eCurrentLevelStatus);
        }

        private void ShowMissionDialogByCurrentLevelStatus(int iCurrentGameID, int iGameRoomIndex, eGameLevelStatus eCurrentLevelStatus)
        {
            // Only runs for a valid room. Each locked status shows the stored unlock text, OPEN
            // asks for mission data and friend ranks, and LOCK_BUT_FRONT_LEVEL_OPEN asks the
            // server for unlock conditions.
            if (iGameRoomIndex >= 0)
            {
                RevLobbyMapData.m_bShowMissionDlg = true;

                //==================================================================================================         
                switch (eCurrentLevelStatus)
                {
                    //--------------------------------------------------------------
                    // 尚未解鎖，顯示解鎖任務說明
                    //--------------------------------------------------------------
                    case eGameLevelStatus.LOCK:
                        ShowMissionDialogForLockedLevels(iCurrentGameID);
                        break;
                    //--------------------------------------------------------------
                    // 已經開啟，詢問任務資料
                    //--------------------------------------------------------------
                    case eGameLevelStatus.OPEN:
                        QueryMissionDataForAnOpenedLevels(iCurrentGameID);
                        FriendRanksDataMgr._Instance.GetFriendRankListByLevelIndex(iCurrentGameID);
                        break;
                    //--------------------------------------------------------------
                    // 尚未解鎖，但是前一關是開啟的，詢問 server 解鎖條件
                    //--------------------------------------------------------------
                    case eGameLevelStatus.LOCK_BUT_FRONT_LEVEL_OPEN:
                        QueryUnlockLevelConditonForASpecialLevel(iCurrentGameID);
                        break;
                    //--------------------------------------------------------------
                    // 尚未解鎖，前一關是開啟，但是沒有星星
                    //--------------------------------------------------------------
                    case eGameLevelStatus.LOCK_BUT_FRONT_LEVEL_OPEN_AND_NO_STARS:
                        ShowMissionDialogForLockedLevels(iCurrentGameID);
                        break;
                    //--------------------------------------------------------------
                    // 解鎖條件為前關也是鎖著
                    //--------------------------------------------------------------
                    case eGameLevelStatus.LOCK_AND_FRONT_LEVEL_LOCK:
                        ShowMissionDialogForLockedLevels(iCurrentGameID);
                        break;
                }
            }
        }

        private void ShowMissionDialogForLockedLevels(int iCurrentGameID)
        {
            string strMissionText = string.Empty;

            int iSectionNo = iCurrentGameID;
            // A bonus stage shows the previous stage's message. Example: if stage 8 is a bonus,
            // the text comes from stage 7's data.
            if (MapInfoMgr._Instance.IsBonus(iCurrentGameID))
            {
                iSectionNo = iCurrentGameID - 1;
            }

            strMissionText = CGameDataMgr.getStageData(iSectionNo)._sStageMsg;
            CLobbyMissionMgr._Instance.ShowUnlockMissionPage(iCurrentGameID, strMissionText, true);
        }

        private void QueryMissionDataForAnOpenedLevels(int iCurrentGameID)
        {
            MapInfoMgr._iCurrentMapStage = iCurrentGameID;

            // Mission data cached in MapInfoMgr opens the dialog locally; otherwise ENTER_GAME is
            // sent for this stage and the reply is handled elsewhere.
            if (MapInfoMgr._Instance.DoesHaveMissionData(iCurrentGameID) == false)
            {
                _LobbyMapMessageCenter.SendToServer(eCommandType.ENTER_GAME, iCurrentGameID, -1);

                RevLobbyMapData.EditorModePrintLog("Mission Data, Query from Server!!");
            }
            else
            {
                MapInfoMgr._Instance.OpenMissionDialogFromTable(iCurrentGameID);

                RevLobbyMapData.EditorModePrintLog("Get Mission from Talbes");
            }
        }

        private void QueryUnlockLevelConditonForASpecialLevel(int iCurrentGameID)
        {
            // Asks the server for this level's unlock conditions.
            _LobbyMapMessageCenter.SendToServer(eCommandType.SINGLE_GAME_WARD, iCurrentGameID, -1);
        }

        private void ShowSpecialLevelInfoUnderLocked(int iCurrentGameID)
        {
            string strMissionText = string.Empty;
            bool bUnlockType = false;

            // Builds the unlock package from the stage's star, social and diamond values, with
            // tickets fixed at 0 and unlock type false, and uses system message 9902 as the text.
            CMapStageSet.CMapStageData stageData = CGameDataMgr.getStageData(iCurrentGameID);

            strMissionText = CMessageLibrary.GetSystemMsg(9902);

            LobbyMessagePackage lobbyMsgPackage = new LobbyMessagePackage();
            lobbyMsgPackage.m_iLevelIndex = (uint)iCurrentGameID;
            lobbyMsgPackage.m_iNumStars = stageData._iStar;
            lobbyMsgPackage.m_iNumTargetTickets = stageData._iSocial;
            lobbyMsgPackage.m_iNumDiamonds = (uint)stageData._iDiamond;
            lobbyMsgPackage.m_iNumTickets = 0;

            CLobbyMissionMgr._Instance.ShowUnlockMissionPage(iCurrentGameID, strMissionText, true, bUnlockType, MapInfoMgr._iNumStarsOfCurrentMap, lobbyMsgPackage);
        }

        /// <summary>
        /// 顯示 目前 任務 進行到的 關卡.
        /// 系統 確認 進入遊戲, 劇觸 StartUpGame 事件 開始進遊戲.
        /// </summary>
        public void AllowedToEnterGameRoom()
        {
            // Clears the lobby flags and hides the map, which also pauses it, before switching
            // scenes.
            m_LobbyMapWork = false;
            Lobby.Lobby._bDailyMission = false;

            showOnlyInLobbyScene(false);

            GameUnit gameUnit = GameUnitManager._Instance._CurrentGameUnit;

            if (gameUnit != null)
            {
                // The scene bundle name comes from the last three digits of the service ID.
                // Example: service 12045 gives 45, and the name becomes "GameService045".
                int iGameServer = (gameUnit._iServiceID % 1000);
                string bundleName = "GameService" + (iGameServer.ToString("000") + "");

                // Both references are dropped without destroying anything, so the next _GM read
                // loads the map and wires it up again.
                _map = null;
                _GM = null;

                XMain.m_instance.loadSceneWithLoading(bundleName, gameUnit.GameData._iGameNo);
            }
        }

        /// <summary>
        /// 刪除遊戲場景
        /// </summary>
        public static void DoDestory()
        {
            // Destroys the map object and clears m_map but leaves m_GM, the delegate and the
            // instance unchanged.
            if (m_map != null)
            {
                GameObject.Destroy(m_map);
                m_map = null;
            }
        }

        public void setShowGameUnit(bool bShow, int iGameService)
        {
            // A shown service is added with LOCK state and a hidden one with CLOSE state; the
            // returned units all share that service ID.
            List<GameUnit> gameUnitList = GameUnitManager._Instance.AddService(iGameService, bShow ? ELevelState.LOCK : ELevelState.CLOSE);

            // Any exception from updating stage status or GM rooms is caught and discarded, so the
            // caller continues.
            try
            {
                _MapInfoMgr.SetGameStagesStatusWidthTheSameServiceID(gameUnitList);

                if (m_GM != null)
                {
                    _GM.ShowAllGameRoomsByServiceNo(gameUnitList);
                }
            }
            catch (System.Exception)
            {
            }
        }
        //=============================================================================

        public static void Register(NoticeRollingStatus _object)
        {
            // Delegate combination, so registering the same handler twice makes it run twice until
            // it is unregistered twice.
            m_Delegate += _object;
        }

        public static void Unregister(NoticeRollingStatus _object)
        {
            m_Delegate -= _object;
        }

        public static void Notice(eMapRollingStatus status)
        {
            // Listeners are not called before a GM exists or after doDestroy clears it.
            if (m_GM != null)
                if (m_Delegate != null)
                {
                    m_Delegate(status);
                }
        }

        /// <summary>
        /// Drops every listener at once.
        /// </summary>
        public static void Clear() { m_Delegate = null; }
        //=============================================================================

        /// <summary>
        /// 暫停事件
        /// </summary>
        public void MapPause()
        {            
        }

        /// <summary>
        /// 恢復事件
        /// </summary>
        public void MapResume()
        {
            // Uses the field, not the getter, so resuming never triggers a map load. When the blur
            // manager exists, GM's Resume is passed to it as a callback instead of being called
            // directly.
            if (m_GM != null)
            {
                if (GaussBlurMgr._Instance != null)
                {
                    GaussBlurMgr._Instance.ResumeBlur(_GM.Resume);
                }
                else
                {
                    _GM.Resume();
                }
            }
        }

        /// <summary>
        /// 提示暫停事件
        /// </summary>
        public void MapHidden()
        {
            // Unlike MapResume, this reads the _GM getter, so outside test mode it can start a map
            // load. With the blur manager, GM pauses and the blur pauses at once; without it,
            // PauseAlsoShown is called.
            if (XMain.m_instance.m_bTestMode)
            {

            }
            else
            {
                if (_GM != null)
                {
                    if (GaussBlurMgr._Instance != null)
                    {
                        _GM.Pause();
                        GaussBlurMgr._Instance.ImmedatelyPause();
                    }
                    else
                    {
                        _GM.PauseAlsoShown();
                    }
                }
            }
        }
    }
}
