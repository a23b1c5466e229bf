/*
 * Tracks the lobby map's progress state and keeps two stores in step: MapLevelsDB, which holds the
 * map layout and the per-map level and decoration objects, and PlayerCurrentLevelDataMgr, which
 * holds per-stage player records such as stars, countdowns, missions and tickets. A stage number
 * is resolved into a map index and an index within that map through GetCurrentMapIndex, and most
 * lookups go through that translation. Static fields hold the selected stage, its stars, its game
 * number and mission progress, so they persist across instances until OnDestroy zeroes them.
 * Setting _iCurrentMapStage cascades through the shared instance to update the current map, level,
 * stars and game number. Server sync, star updates and max-stage changes all write both stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lobby;

namespace LobbyMap
{
    public class MapInfoMgr : MonoBehaviour
    {
        /// <summary>
        /// These statics are shared by every instance and outlive the component; OnDestroy resets
        /// them to zero or false, and doDestroy does not.
        /// </summary>
        static private int iMissionMaxTarget = 0;
        static private int iCurrentMissionVaule;
        static private int iCurrentMapStage;
        static private int iCurrentStageStar;
        static private int iCurrentGameNo;
        static private int iComeBackMapStage;
        static private int iNumStarsOfCurrentMap;
        static private bool bPassMission;

        [SerializeField]
        public MapLevelsDB m_MapLevelsDB;

        [SerializeField]
        private RectTransform m_rtfGiftBuffer;

        /// <summary>
        /// -1 means not yet assigned; ClearParamers sets these to 0 instead.
        /// </summary>
        private int m_iMaxStageIndex = -1;
        private int m_iMaxMapIndex = -1;
        private int m_iCurrentMapLevelIndex = -1;
        private int m_iCurrentMapIndex = -1;
        private int m_iCurrentMapTextureIndex = 0;
        /// <summary>
        /// UpdateMaxStage sets this to true when the new max stage lies on a different map than the
        /// one currently shown.
        /// </summary>
        public bool m_bOpenNewMapAnimation;

        private static MapInfoMgr m_Instance;
        private static bool m_bStandAlonePlay;

        private PlayerCurrentLevelDataMgr m_PlayerCurrentLevelDataMgr = null;
        #region Use for chanche reward amount

        public RectTransform _rtfGiftBuffer
        {
            get
            {
                return m_rtfGiftBuffer;
            }
        }

        public MapLevelsDB _MapLevelsDB
        {
            get
            {
                return m_MapLevelsDB;
            }
            set
            {
                m_MapLevelsDB = value;
            }
        }


        #endregion


        /// <summary>
        /// Lookup order is the cached field, then a scene search, then LobbyMapController's
        /// reference. It can still return null, and the static setters that go through it would
        /// then throw.
        /// </summary>
        static public MapInfoMgr _Instance
        {
            set
            {
                m_Instance = value;
            }
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<MapInfoMgr>();
                }

                if (m_Instance == null)
                {
                    if (LobbyMapController._Instance != null)
                    {
                        m_Instance = LobbyMapController._Instance._MapInfoMgr;
                    }
                }

                return m_Instance;
            }
        }
        /// <summary>
        /// Retries PlayerCurrentLevelDataMgr._Instance on each access until it returns non-null,
        /// then caches that result.
        /// </summary>
        private PlayerCurrentLevelDataMgr _PlayerCurrentLevelDataMgr
        {
            get
            {
                if (m_PlayerCurrentLevelDataMgr == null)
                {
                    m_PlayerCurrentLevelDataMgr = PlayerCurrentLevelDataMgr._Instance;
                }

                return m_PlayerCurrentLevelDataMgr;
            }
        }

        public int _iCurrentMapTextureIndex
        {
            set
            {
                m_iCurrentMapTextureIndex = value;
            }
            get
            {
                return m_iCurrentMapTextureIndex;
            }
        }
        public int _iCurrentMapLevelIndex
        {
            set
            {
                m_iCurrentMapLevelIndex = value;
            }
            get
            {
                return m_iCurrentMapLevelIndex;
            }
        }
        public int _iCurrentMapIndex
        {
            set
            {
                m_iCurrentMapIndex = value;
            }
            get
            {
                return m_iCurrentMapIndex;
            }
        }


        /// <summary>
        /// Setting the max stage also recomputes _iMaxMapIndex from it and discards the in-map
        /// index, so the two never drift apart through this setter.
        /// </summary>
        public int _iMaxStageIndex
        {
            set
            {
                int iLevel = 0;
                _iMaxMapIndex = GetCurrentMapIndex(value, out iLevel);

                m_iMaxStageIndex = value;
            }
            get
            {
                return m_iMaxStageIndex;
            }
        }

        public int _iMaxMapIndex
        {
            set
            {
                m_iMaxMapIndex = value;
            }
            get
            {
                return m_iMaxMapIndex;
            }
        }
        /// <summary>
        /// Static flag cleared by OnDestroy; nothing in this class reads it.
        /// </summary>
        public static bool _bPassMission
        {
            set
            {
                bPassMission = value;
            }
            get
            {
                return bPassMission;
            }
        }

        public static int _iNumStarsOfCurrentMap
        {
            set
            {
                iNumStarsOfCurrentMap = value;
            }
            get
            {
                return iNumStarsOfCurrentMap;
            }
        }

        static public int _iMissionMaxTarget
        {
            set
            {
                iMissionMaxTarget = value;
            }
            get
            {
                return iMissionMaxTarget;
            }
        }


        static public int _iCurrentMissionVaule
        {
            set
            {
                iCurrentMissionVaule = value;
            }
            get
            {
                return iCurrentMissionVaule;
            }
        }

        /// <summary>
        /// Needs a live _Instance. The map and level indices are updated first, then the stars and
        /// game number are read for the new value, and the field itself is stored last. Example:
        /// setting 12 moves _iCurrentMapIndex to the map holding stage 12 and loads that stage's
        /// stars.
        /// </summary>
        static public int _iCurrentMapStage
        {
            set
            {
                _Instance.SetCurrentMapIndex(value);
                _iCurrentStageStar = _Instance.GetStars(value);
                iCurrentGameNo = _Instance.GetGameNo(value);

                iCurrentMapStage = value;
            }
            get
            {
                return iCurrentMapStage;
            }
        }

        /// <summary>
        /// Assigned the same stage as the current stage in SetMaxLevelIndex and SetNewLevelData.
        /// </summary>
        static public int _iComeBackMapStage
        {
            set
            {
                iComeBackMapStage = value;
            }
            get
            {
                return iComeBackMapStage;
            }
        }

        static public int _iCurrentStageStar
        {
            set
            {
                iCurrentStageStar = value;
            }
            get
            {
                return iCurrentStageStar;
            }
        }

        static public int _iCurrentGameNo
        {
            set
            {
                iCurrentGameNo = value;
            }
            get
            {
                return iCurrentGameNo;
            }
        }


        static public bool _bStandAlonePlay
        {
            set
            {
                m_bStandAlonePlay = value;
            }
            get
            {
                return m_bStandAlonePlay;
            }
        }

        #region Unity function
        /// <summary>
        /// The shared instance is registered in Init or by the lazy _Instance getter, not here.
        /// </summary>
        void Awake()
        {
        }

        /// <summary>
        /// Drops only the cached instance; unlike OnDestroy, it leaves the static progress fields
        /// untouched.
        /// </summary>
        static public void doDestroy()
        {
            m_Instance = null;
        }
        #endregion

        #region public functions
        //Use for init.
        public void Init()
        {
            // Registers as the shared instance before the DB is prepared, so later static setters
            // resolve to this object.
            m_Instance = this;

            //Create mapping data table
            _MapLevelsDB.CreateMappingTable();


            //Local Data reset
            _MapLevelsDB.ClearAllStars();
        }

        #region operator for current parameters
        /// <summary>
        /// _iMaxStageIndex is assigned last, and its setter recomputes _iMaxMapIndex from stage 0.
        /// The final max map index is therefore whatever GetCurrentMapIndex(0) yields, not
        /// necessarily 0.
        /// </summary>
        public void ClearParamers()
        {
            _iMaxMapIndex = 0;
            _iCurrentMapIndex = 0;
            _iCurrentMapLevelIndex = 0;
            _iMaxStageIndex = 0;
        }
        #endregion
        #endregion

        /// <summary>
        /// Resolves the stage to its map and in-map slot, then reads iGameUnitIndex from the DB's
        /// level list. When the map isn't found, -1 is passed on as the room index.
        /// </summary>
        public Sprite GetGameLogoSprite(int iLevel)
        {
            int iLevelIndex = iLevel - 1;

            int iCurrentMapIndex = GetCurrentMapIndex(iLevel, out iLevelIndex);

            List<MapLevelsData> list = m_MapLevelsDB.m_arrMapLevels;
            int iGameUnitIndex = -1;

            if (iCurrentMapIndex != -1)
            {
                iGameUnitIndex = list[iCurrentMapIndex].m_arrLevels[iLevelIndex].iGameUnitIndex;
            }

            return GetGameLogoSpriteByRoomIndex(iGameUnitIndex);
        }

        /// <summary>
        /// Returns null when GM has no instance.
        /// </summary>
        public Sprite GetGameLogoSpriteByRoomIndex(int iGameRoomIndex)
        {
            Sprite rtn = null;
            if (GM._Instance != null) {
                rtn = GM._Instance.GetGameLogoSpriteByRoomIndex(iGameRoomIndex);
            }

            return rtn;
        }
        /// <summary>
        /// Logo for the stage just after the highest unlocked one.
        /// </summary>
        public Sprite GetNextLevelLogo()
        {
            return GetGameLogoSprite(_iMaxStageIndex + 1);
        }
        #region Get current index

        /// <summary>
        /// Overload that discards the in-map level index.
        /// </summary>
        public int GetCurrentMapIndex(int current)
        {
            int iLevel;
            int iIndex = GetCurrentMapIndex(current, out iLevel);

            return iIndex;
        }
        public void SetCurrentMapIndex(int current)
        {
            int iLevelIndex = 0;
            _iCurrentMapIndex = GetCurrentMapIndex(current, out iLevelIndex);
            _iCurrentMapLevelIndex = iLevelIndex;
        }
        /// <summary>
        /// The countdown is stored against the current stage, not a caller-supplied one.
        /// </summary>
        public void SetCurrentLevelMissionLimitedTime(int iTotalCountdown, int iCurrentCountdown)
        {
            _PlayerCurrentLevelDataMgr.UpdateCountdown(_iCurrentMapStage, iTotalCountdown, iCurrentCountdown);
        }

        /// <summary>
        /// All three values come from the current stage's player record.
        /// </summary>
        public void GetCountdownInfo(out int total, out int current, out long startTime)
        {
            CurrentLevelData currentLevelData = _PlayerCurrentLevelDataMgr.GetCurrentLevelData(_iCurrentMapStage);

            total = currentLevelData._iTotalCountdown;
            current = currentLevelData._iCurrentCountdown;
            startTime = currentLevelData._lLimitedTime;
        }

        /// <summary>
        /// The core stage-to-map translation; callers treat -1 as a stage that belongs to no map.
        /// </summary>
        public int GetCurrentMapIndex(int iLevelIndex, out int iLevel)
        {
            return _MapLevelsDB.GetCurrentMapIndex(iLevelIndex, out iLevel);
        }

        /// <summary>
        /// Get the first stage index in one map
        /// </summary>
        /// <param name="mapIndex"></param>
        /// <returns></returns>
        public int GetFirstStageIndexInOneMap(int mapIndex)
        {
            return _MapLevelsDB.GetStartStageIndex(mapIndex);
        }
        #endregion

        #region Update Levels

        /// <summary>
        /// The player record is updated before ComputeCurrentStars runs, because that method reads
        /// stars back through GetStars; reversing the order would total the old value.
        /// </summary>
        public void UpdateStars(int iLevelIndex, int iStars)
        {
            _PlayerCurrentLevelDataMgr.UpdateNumOfStars(iLevelIndex, iStars);

            MapObjectsData pMapObjectData = _MapLevelsDB.GetLevelData(iLevelIndex);

            pMapObjectData.ChangeLevelStatus(iStars);

            if (iLevelIndex == _iCurrentMapStage)
            {
                _iCurrentStageStar = iStars;
            }

            ComputeCurrentStars();
        }
        /// <summary>
        /// Sums stored stars over consecutive stage numbers starting at the current map's first
        /// stage. The loop runs iNumOfLevels - 1 times; for a map starting at stage 11 with 6
        /// levels it sums stages 11 through 15. The result goes to the static count and to the DB
        /// total.
        /// </summary>
        public void ComputeCurrentStars()
        {
            int iRootLevel = 0;
            int iNumStars = 0;

            int iFirstStageIndex = GetFirstStageIndexInOneMap(_iCurrentMapIndex);

            int iNumOfLevels = _MapLevelsDB.GetNumOfLevels(_iCurrentMapIndex);
            for (int i = 0; i < iNumOfLevels - 1; i++)
            {
                iRootLevel = GetStars(iFirstStageIndex);
                iNumStars += iRootLevel;
                iFirstStageIndex++;
            }

            _iNumStarsOfCurrentMap = iNumStars;
            _MapLevelsDB.SetTotalStars(_iCurrentMapIndex, _iNumStarsOfCurrentMap);
        }

        /// <summary>
        /// Keyed by the current map stage at the time of the call.
        /// </summary>
        private void SetHaveMissionData(bool bHave)
        {
            _PlayerCurrentLevelDataMgr.SetHaveMissionData(_iCurrentMapStage, bHave);
        }
        /// <summary>
        /// Update the "numbers of star" of the stages in one map.
        /// </summary>
        /// <param name="iFirstLevelIndex"></param>
        /// <param name="bArrStars"></param>
        public void SetStars(int iFirstLevelIndex, byte[] bArrStars)
        {
            // A stage outside every map falls back to map 0.
            int iMapIndex = GetCurrentMapIndex(iFirstLevelIndex);

            int iNumOfStars = 0;

            if (iMapIndex < 0)
            {
                iMapIndex = 0;
            }

            int iNumOfLevels = _MapLevelsDB.GetNumOfLevels(iMapIndex);

            int iLevelIndex = GetFirstStageIndexInOneMap(iMapIndex);

            // The byte array is applied to the map's levels starting at its first stage, and the
            // returned total becomes the map's star total.
            iNumOfStars = _PlayerCurrentLevelDataMgr.UpdateStarsInOnMap(bArrStars, iNumOfLevels, iLevelIndex);

            // The static count is replaced only when the updated map is the one currently shown.
            if (iMapIndex == _iCurrentMapIndex)
            {
                _iNumStarsOfCurrentMap = iNumOfStars;
            }

            //Store for updated
            _MapLevelsDB.HadBeenUpdatedStars(iMapIndex, bArrStars != null);
            // The updated flag is set only when a star array was supplied, but the total is
            // written either way.
            _MapLevelsDB.SetTotalStars(iMapIndex, iNumOfStars);

            RevLobbyMapData.EditorModePrintLog("設定第" + iMapIndex + " 地圖星星" + iNumOfStars + ", 當前地圖的星星總數:" + _iNumStarsOfCurrentMap);
        }

        /// <summary>
        /// Without an XMain instance a fixed "5/5" is returned. Otherwise the result is the map's
        /// stored star total over the stage's required _iStar; for example, 3 collected against 5
        /// required gives "3/5".
        /// </summary>
        public string GetSpecialLevelStarInfo(int iLevelIndex)
        {
            if (XMain.m_instance == null)
            {
                return "5/5";
            }

            ReadFile.CMapStageSet.CMapStageData pCurrentStageData = CGameDataMgr.getStageData(iLevelIndex);


            int iCurrentMapIndex = GetCurrentMapIndex(iLevelIndex);
            int iTotalStars = _MapLevelsDB.GetTotalStars(iCurrentMapIndex);
            string sTalStars = iTotalStars + "/" + pCurrentStageData._iStar;

            return sTalStars;
        }
        /// <summary>
        /// Without XMain it returns false with the defaults 1 and 5. The comparison is exact
        /// equality, so a total above the target also yields false.
        /// </summary>
        public bool ReachedTargetStars(int iLevelIndex, out int iCurrentStars, out int iTargetStars)
        {
            bool bRtn = false;
            iTargetStars = 5;
            iCurrentStars = 1;

            if (XMain.m_instance == null)
            {
                return bRtn;
            }

            ReadFile.CMapStageSet.CMapStageData pCurrentStageData = CGameDataMgr.getStageData(iLevelIndex);

            int iCurrentMapIndex = GetCurrentMapIndex(iLevelIndex);
            iCurrentStars = _MapLevelsDB.GetTotalStars(iCurrentMapIndex);
            iTargetStars = pCurrentStageData._iStar;

            bRtn = iCurrentStars == iTargetStars;

            return bRtn;
        }

        /// <summary>
        /// Writes the server unit into both the map object and the player record for that stage.
        /// </summary>
        public void SetOneGameStageStatusByServiceID(int iGameStageIndex, GameUnit gameUnit)
        {
            MapObjectsData pMapObjectsData = _MapLevelsDB.GetLevelData(iGameStageIndex);

            pMapObjectsData.SetData(gameUnit);


            _PlayerCurrentLevelDataMgr.SetCurrentLevelData(iGameStageIndex, gameUnit);
        }

        public GameUnit GetGameUnit(int mapIndex, int levelIndex)
        {
            GameUnit rtnUnit = null;
            MapObjectsData mapObjectsData = _MapLevelsDB.GetLevelData(mapIndex, levelIndex);

            rtnUnit = mapObjectsData._GameUnit;

            return rtnUnit;
        }

        /// <summary>
        /// Only LEVEL_BTN reads level data; every other type, including the DECORATION default,
        /// reads decorations.
        /// </summary>
        public MapObjectsData GetObjectData(int mapIndex, int index, EMapObjectType type = EMapObjectType.DECORATION)
        {
            MapObjectsData mapObjectsData = null;

            // level
            if (type == EMapObjectType.LEVEL_BTN)
            {
                mapObjectsData = _MapLevelsDB.GetLevelData(mapIndex, index);
            }
            else
            {
                mapObjectsData = _MapLevelsDB.GetDescoration(mapIndex, index);
            }

            return mapObjectsData;
        }
        #endregion

        #region change the level status

        /// <summary>
        /// Sets the max, current and come-back stage to the same number; the current-stage setter
        /// also moves _iCurrentMapIndex. Packed digits are decoded for the map holding stage
        /// currentGameNo - 1, while the updated flag goes to _iCurrentMapIndex.
        /// </summary>
        public void SetMaxLevelIndex(int currentGameNo, int mapStarNumber = -1)
        {
            _iMaxStageIndex = currentGameNo;
            _iCurrentMapStage = currentGameNo;
            _iComeBackMapStage = currentGameNo;

            if (mapStarNumber != -1)
            {
                SetMapAllLevels_StarNumbers(currentGameNo - 1, mapStarNumber);
                _MapLevelsDB.HadBeenUpdatedStars(_iCurrentMapIndex, true);
            }

            RevLobbyMapData.EditorModePrintLog("設定最大關卡" + currentGameNo + "顯示第 " + _iCurrentMapIndex + " 張小地圖");
        }

        /// <summary>
        /// Splits the number into six decimal digits, least significant first, one per level.
        /// Example: 320150 becomes {0,5,1,0,2,3}. Digits beyond the sixth are dropped.
        /// </summary>
        public void SetMapAllLevels_StarNumbers(int gameNo, int mapStarNumber)
        {
            //Get six digits of the number.
            byte[] temp = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                temp[i] = (byte)(mapStarNumber % 10);
                mapStarNumber = mapStarNumber / 10;
            }

            SetStars(gameNo, temp);
        }

        public void ClearAllState()
        {
            _MapLevelsDB.ResetAllLevelState();
        }

        public void ChangeStatus(int index, ELevelState state)
        {
            _MapLevelsDB.ChangeStatus(index, state);
        }

        //Use for change the status strongly.
        public void StronglyChangeState(int iLevelIndex, ELevelState state)
        {
            // Pushes the state and the stage's stored stars to both the map object and the player
            // record.
            MapObjectsData pmapObjectData = _MapLevelsDB.GetLevelData(iLevelIndex);

            pmapObjectData.StronglyChangeStatus(state, GetStars(iLevelIndex));
            _PlayerCurrentLevelDataMgr.StronglyChangeStatus(iLevelIndex, state, GetStars(iLevelIndex));
        }

        //Clear the level status from last one level.
        public void ClearAllLevelsStatus_UnderNotClose(int iLevelIndex = -1, int maxStage = -1)
        {
            // Resets statuses against the stored max stage. The given stage is then re-marked
            // SELECTED only if it lies between 1 and that max; the default -1 skips this step.
            _MapLevelsDB.ClearAllLevelsStatus_UnderNotClose(m_iMaxStageIndex, _PlayerCurrentLevelDataMgr);

            if (iLevelIndex >= 1)
            {
                if (iLevelIndex <= m_iMaxStageIndex)
                {
                    ChangeStatus(iLevelIndex, ELevelState.SELECTED);
                }
            }
        }

        /// <summary>
        /// Playability is decided by the level object from the stage's stored stars.
        /// </summary>
        public bool CanPlay(int iLevelIndex)
        {
            bool bRtn = true;

            bRtn = _MapLevelsDB.GetLevelData(iLevelIndex).CanPlay(GetStars(iLevelIndex));

            return bRtn;
        }

        public bool IsBonusAndCanPlay(int iLevelIndex)
        {
            bool bRtn = false;

            if (IsBonus(iLevelIndex))
            {
                if (CanPlay(iLevelIndex))
                {
                    bRtn = true;
                }
            }

            return bRtn;

        }

        public bool IsBonus(int iLevelIndex)
        {
            bool bRtn = false;

            bRtn = _MapLevelsDB.GetLevelData(iLevelIndex).IsBonus();

            return bRtn;
        }

        public ELevelType GetGameStageType(int iLevelIndex)
        {
            MapObjectsData currentLevel;

            currentLevel = _MapLevelsDB.GetLevelData(iLevelIndex);

            return currentLevel._LevelType;
        }

        public ELevelType GetCurrentGameStageType()
        {
            return GetGameStageType(_iCurrentMapStage);
        }

        /// <summary>
        /// Maps the stage's ELevelState to a lobby status. A stage in no map reports CLOSE with
        /// type GENERAL.
        /// </summary>
        public eGameLevelStatus GetLevelStatus(int iLevelIndex, out ELevelType eLevelType)
        {
            int iLevel = -1;
            int iIndex = -1;
            iIndex = GetCurrentMapIndex(iLevelIndex, out iLevel);

            MapObjectsData currentLevel = null;

            MapObjectsData currentLevel_temp = null;

            if (iIndex != -1)
            {
                currentLevel = _MapLevelsDB.GetLevelData(iIndex, iLevel);

            }
            else
            {
                eLevelType = ELevelType.GENERAL;
                return eGameLevelStatus.CLOSE;
            }

            ELevelState eLevelState = currentLevel._eState;
            eLevelType = currentLevel._LevelType;

            if (eLevelState == ELevelState.CLOSE)
            {
                return eGameLevelStatus.CLOSE;
            }

            if (eLevelState == ELevelState.FINISH)
            {
                return eGameLevelStatus.SPECIAL_GAME_FINISH;
            }
            // Side effect: an open or selected stage makes this call reset the level statuses and
            // re-select the queried stage.
            if (eLevelState == ELevelState.OPEN || eLevelState == ELevelState.SELECTED)
            {
                ClearAllLevelsStatus_UnderNotClose(iLevelIndex);
                return eGameLevelStatus.OPEN;
            }

            // Only SPECIAL levels get the detailed lock statuses, which depend on the previous
            // stage; other locked levels and any unmatched state fall through to plain LOCK.
            if (eLevelState == ELevelState.LOCK)
            {
                //Special Game
                if (currentLevel._LevelType == ELevelType.SPECIAL)
                {
                    int iLastLevelIndex = iLevelIndex - 1;

                    int iParameterA = -1;
                    int iParameterB = -1;
                    if (iLastLevelIndex >= 0)
                    {
                        iParameterB = GetCurrentMapIndex(iLastLevelIndex, out iParameterA);
                    }

                    currentLevel_temp = _MapLevelsDB.GetLevelData(iParameterB, iParameterA);
                    ELevelState eLevelState_temp = currentLevel_temp._eState;

                    if (eLevelState_temp == ELevelState.OPEN || eLevelState_temp == ELevelState.SELECTED)
                    {
                        // A previous stage that is open but has zero stars gives the NO_STARS
                        // variant.
                        int iStars = GetStars(iLastLevelIndex);
                        if (iStars > 0)
                        {
                            return eGameLevelStatus.LOCK_BUT_FRONT_LEVEL_OPEN;
                        }
                        else
                        {
                            return eGameLevelStatus.LOCK_BUT_FRONT_LEVEL_OPEN_AND_NO_STARS;
                        }
                    }
                    return eGameLevelStatus.LOCK_AND_FRONT_LEVEL_LOCK;
                }
            }
            return eGameLevelStatus.LOCK;
        }

        #endregion

        /// <summary>
        /// Use for Syn the server's information
        /// </summary>
        /// <param name="list"></param>
        public void SetGameStagesStatusWidthTheSameServiceID(List<GameUnit> list)
        {
            GameUnit gameUnit = null;

            int iMapIndex = -1;
            int iLevelIndex = 0;

            ELevelState currentState = ELevelState.OPEN;

            // Sync pass over server units. Units whose stage is in no map are skipped. Stages at
            // or below the max are forced to SELECTED when current and to OPEN otherwise, while
            // CLOSE is kept. Stages above the max keep only the state written by
            // SetOneGameStageStatusByServiceID.
            for (int i = 0; i < list.Count; i++)
            {
                gameUnit = list[i];
                iLevelIndex = gameUnit._iLevelIndex;

                // Goes through the shared _Instance rather than this object.
                iMapIndex = _Instance.GetCurrentMapIndex(iLevelIndex);

                if (iMapIndex != -1)
                {
                    SetOneGameStageStatusByServiceID(iLevelIndex, gameUnit);

                    currentState = gameUnit._eState;

                    if (iLevelIndex <= _iMaxStageIndex)
                    {
                        if (currentState != ELevelState.CLOSE)
                        {
                            if (iLevelIndex == _iCurrentMapStage)
                            {
                                currentState = ELevelState.SELECTED;
                            }
                            else
                            {
                                currentState = ELevelState.OPEN;
                            }
                        }
                        StronglyChangeState(iLevelIndex, currentState);
                    }
                }
            }
        }

        public void UpdateCurrentStars(int iLevel, int iStars)
        {
            _PlayerCurrentLevelDataMgr.UpdateNumOfStars(iLevel, iStars);
        }

        /// <summary>
        /// Returns -1 when the stage is in no map, its map index is not below CMapData's opened
        /// page count, or the in-map index is negative.
        /// </summary>
        int GetGameNo(int iGameLevel)
        {
            int iGameNo = -1;
            int iLevel = -1;
            int iMapIndex = -1;

            iMapIndex = GetCurrentMapIndex(iGameLevel, out iLevel);

            if (iMapIndex >= 0)
            {
                if (iMapIndex < CMapData._Instance.m_iNumOfOpenedMapPages && iLevel >= 0)
                {
                    iGameNo = _MapLevelsDB.GetGameNo(iMapIndex, iLevel);
                }
            }

            return iGameNo;
        }

        #region Destroy Data
        /// <summary>
        /// Zeroes the static progress so a later instance starts clean. Accessing
        /// _PlayerCurrentLevelDataMgr here may still fetch its singleton if it was never cached.
        /// </summary>
        void OnDestroy()
        {
            _Instance = null;
            _MapLevelsDB = null;
            iMissionMaxTarget = 0;
            iCurrentMissionVaule = 0;
            iCurrentMapStage = 0;
            iCurrentStageStar = 0;
            iCurrentGameNo = 0;
            iComeBackMapStage = 0;
            iNumStarsOfCurrentMap = 0;
            bPassMission = false;

            _PlayerCurrentLevelDataMgr.OnDestroy();

            _bStandAlonePlay = false;
        }
        #endregion

        #region for update the Map Data refresh when the max levels changed..
        /// <summary>
        /// The max map index is recomputed first, so the animation flag compares the new max's map
        /// against the current map before SetNewLevelData moves it. Nothing changes when max equals
        /// the stored max or when the stored max exceeds CMapData.iMaxStages. Always returns true.
        /// </summary>
        public bool UpdateMaxStage(int max)
        {
            bool bRtn = true;
            _iMaxMapIndex = GetCurrentMapIndex(max);

            if (_iMaxStageIndex != max)
            {
                if (_iMaxStageIndex <= CMapData._Instance.iMaxStages)
                {
                    if (_iMaxMapIndex != _iCurrentMapIndex)
                    {
                        m_bOpenNewMapAnimation = true;
                    }
                    else
                    {
                        m_bOpenNewMapAnimation = false;
                    }

                    SetNewLevelData(max);
                    // Runs after SetNewLevelData, so the current stage passed here already equals
                    // max.
                    _MapLevelsDB.OpenedAllLevelsToMaxLevel(_iCurrentMapStage);
                }
            }

            return bRtn;
        }

        /// <summary>
        /// The current-stage setter reloads the stars for max after the zeroing. Because
        /// _iMaxStageIndex is assigned last, _iMaxMapIndex ends up derived from max.
        /// </summary>
        private void SetNewLevelData(int max)
        {
            iCurrentStageStar = 0;
            _iCurrentMapStage = max;
            _iComeBackMapStage = max;
            _iMaxStageIndex = max;
        }
        #endregion

        /// <summary>
        /// A bonus current stage opens no dialog. Otherwise the star dialog is opened and
        /// AssignNumOfStarsToAnimation receives the spawned object.
        /// </summary>
        public void ShowAnimation(int iNumStars, EExcutedScene eExcutedScene = EExcutedScene.All, UnityEngine.Events.UnityAction unityActionCloseEvent = null, bool bSpecial = false)
        {
            DlgInfo pDlgInfo = null;

            if (!IsBonus(_iCurrentMapStage))
            { 
                pDlgInfo = DialogViewSetUp.openAnimation("preAllStars", AssignNumOfStarsToAnimation, eExcutedScene, unityActionCloseEvent);
                pDlgInfo._bSpecialDlg = bSpecial;
            }
        }

        /// <summary>
        /// The animation index is the current stage's stars minus one, so 3 stars selects index 2
        /// and 0 stars passes -1.
        /// </summary>
        public void AssignNumOfStarsToAnimation(GameObject _gameObject)
        {
            AllStars allStars = _gameObject.GetComponent<AllStars>();

            if (allStars != null)
            {
                allStars.AssignStarAnimationByIndex(_iCurrentStageStar - 1);
            }
        }



        public void UpdateSocialStatus(int iLevel, bool bHaveEnoughTickets)
        {
            _PlayerCurrentLevelDataMgr.UpdateEnoughTicket(iLevel, bHaveEnoughTickets);
        }

        public void HadBeenUpdatedStars(int iLevel, bool bUpdate)
        {
            _MapLevelsDB.HadBeenUpdatedStars(iLevel, bUpdate);
        }

        public bool DoesUpdatedStars(int iLevel)
        {
            return _MapLevelsDB.DoesUpdatedStars(iLevel);
        }

        public int GetLevelCount(int iMapIndex)
        {
            return _MapLevelsDB.GetLevelCount(iMapIndex);
        }


        public int GetNumOfAllMaps()
        {
            return _MapLevelsDB.GetNumOfAllMaps();
        }
        public int GetNumOfLevels(int iMapIndex)
        {
            return _MapLevelsDB.GetNumOfLevels(iMapIndex);
        }

        public MapObjectsData GetLevelData(int iMapIndex, int iLevelIndex)
        {
            MapObjectsData currentLevel = _MapLevelsDB.GetLevelData(iMapIndex, iLevelIndex);

            return currentLevel;
        }

        public int GetNumOfDescorations(int iMapIndex)
        {
            return _MapLevelsDB.GetNumOfDescorations(iMapIndex);
        }
        public MapObjectsData GetDescoration(int iMapIndex, int iLevel)
        {
            MapObjectsData mapObject = _MapLevelsDB.GetDescoration(iMapIndex, iLevel);

            return mapObject;
        }

        public bool DoesMapOpen(int iMapIndex)
        {
            return _MapLevelsDB.DoesMapOpen(iMapIndex);
        }

        public void ClearAllStars()
        {
            _MapLevelsDB.ClearAllStars();
        }

        public void SetMapDataDBModified(bool value)
        {
            _MapLevelsDB.SetModified(value);
        }

        /// <summary>
        /// A timestamp in DateTime ticks is taken only when a countdown is given (-1 means none).
        /// </summary>
        public void UpdateLevelDataTable(int iLevelIndex, int iNumStars, int iTarget, int iCurrent, int iCurrentCountdown, int iTotalCountdown, bool bEnough,  int gameIcon, int iMsgIdx, string sMsgArg)
        {
            long iRealTime = -1;
            if (iCurrentCountdown != -1)
            {
                iRealTime = System.DateTime.Now.Ticks;
            }
            else
            {
                iRealTime = -1;
            }

            _PlayerCurrentLevelDataMgr.UpdateLevelData(iLevelIndex, iNumStars, 0, 0, 0, iTotalCountdown, iCurrentCountdown, iRealTime, iTarget, iCurrent, gameIcon, iMsgIdx, bEnough, true, sMsgArg);

            // With a timed mission, a running countdown clears the mission flag at once. Otherwise
            // a blackboard delegate is registered and the countdown task status is reset to NONE,
            // so the flag clears only once that task reports COMPLETED.
            if (iTotalCountdown > 0)
            {
                if (iCurrentCountdown > 0)
                {
                    SetHaveMissionData(false);
                }
                else
                {
                    Public.RecordStatus.CBlackBoardMode.addDelegate(DelegateStartCountdown);
                    Public.RecordStatus.CBlackBoardMode.setObjectStatus(Public.RecordStatus.ERecordObject.GAME_CONTROL_TASK_COUNTDOWN, Public.RecordStatus.ERecordStatus.NONE);
                }
            }
        }

        /// <summary>
        /// Removes itself after the first COMPLETED check. The flag it clears belongs to whichever
        /// stage is current at callback time.
        /// </summary>
        void DelegateStartCountdown(object _obj)
        {
            if (Public.RecordStatus.CBlackBoardMode.getObjectStatus(Public.RecordStatus.ERecordObject.GAME_CONTROL_TASK_COUNTDOWN) == Public.RecordStatus.ERecordStatus.COMPLETED)
            {
                SetHaveMissionData(false);
                Public.RecordStatus.CBlackBoardMode.removeDelegate(DelegateStartCountdown);
            }
        }

        public string GetMissionText(int iLevelIndex)
        {
            return _PlayerCurrentLevelDataMgr.GetMissionText(iLevelIndex);
        }

        public bool DoesHaveMissionData(int iLevelIndex)
        {
            return _PlayerCurrentLevelDataMgr.DoesHaveMission(iLevelIndex);
        }

        public void OpenMissionDialogFromTable(int iLevelIndex)
        {
            _PlayerCurrentLevelDataMgr.OpenMissionDialogFromTable(iLevelIndex);
        }

        /// <summary>
        /// The stored icon index is cast to byte, so values above 255 wrap.
        /// </summary>
        public void LoadMissionIcon(int iLevelIndex)
        {
            GameUnit pGameUnit = GameUnitManager._Instance.GetLevelDataFromTable(iLevelIndex);
            int iGameIcon = _PlayerCurrentLevelDataMgr.GetGameIconIdx(iLevelIndex);
            CMissonIconLoadMgr.getInstance().getMissionIcon(pGameUnit.GameData._iGameNo, (byte)iGameIcon);
        }

        /// <summary>
        /// Records the stars and resets the static progress to 0/0. The static star count is set
        /// even when iLevelIndex is not the current stage.
        /// </summary>
        public void MissionComplete(int iLevelIndex, int iNumStars)
        {
            UpdateStars(iLevelIndex, iNumStars);
            SetWorkProgress(0, 0);
            _iCurrentStageStar = iNumStars;
        }

        /// <summary>
        /// Updates both the static progress pair and the stage's player record.
        /// </summary>
        public void UpdateMissionProgress(int iLevelIndex, int iCurrent, int iTarget)
        {
            SetWorkProgress(iCurrent, iTarget);

            _PlayerCurrentLevelDataMgr.UpdateCurrentWorks(iLevelIndex, iCurrent, iTarget);
        }

        public void SetWorkProgress(int iCurrent, int iTarget)
        {
            _iCurrentMissionVaule = iCurrent;
            _iMissionMaxTarget = iTarget;
        }

        public void UpdateDiamondsAndTicketsForMission(int iLevelIndex, int iNumDiamonds, int iNumTargetTickets, int iNumTickets, string[] strArrayFriends)
        {
            _PlayerCurrentLevelDataMgr.UpdateDiamondsAndTickets(iLevelIndex, iNumDiamonds, iNumTargetTickets, iNumTickets, strArrayFriends);
        }

        /// <summary>
        /// The single source of stored stars; CanPlay, ComputeCurrentStars and state changes all
        /// read through it.
        /// </summary>
        public int GetStars(int iLevelIndex)
        {
            int iTamp = _PlayerCurrentLevelDataMgr.GetCurrentLevelData(iLevelIndex)._iNumStars;

            return iTamp;
        }

        /// <summary>
        /// The DB may move iGiftLocationIndex through the ref parameter.
        /// </summary>
        public MapObjectsData GetEmptyGiftRectTransform(int iMapIndex, ref int iGiftLocationIndex, ActivitiesContainer.delegateShowGift m_delegateShowGift)
        {
            return _MapLevelsDB.GetEmptyGiftRectTransform(iMapIndex, ref iGiftLocationIndex, m_delegateShowGift);
        }

        public bool GetTicketEnough(int iLevelIndex)
        {
            return _PlayerCurrentLevelDataMgr.GetTicketEnough(iLevelIndex);
        }

        /// <summary>
        /// Copies the stage's saved progress into the static mission fields.
        /// </summary>
        public void AssignedMissionProgressByLevelIndex(int iLevelIndex)
        {
            CurrentLevelData currentLevelData = _PlayerCurrentLevelDataMgr.GetCurrentLevelData(iLevelIndex);

            SetWorkProgress(currentLevelData._iCurrentWorks, currentLevelData._iTargetWorks);
        }
    }
}
