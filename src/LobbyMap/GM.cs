/*
 * Drives the lobby map scene as a MonoBehaviour that registers itself as the static instance in
 * Awake and clears it when destroyed. Collaborators are found lazily by scene object name, and
 * most calls forward to MapInfoMgr for stage, star and level-status data, to the sector controller
 * for paging and button gating, and to MountObjectMgr to redraw level markers.
 * AssignCurrentLevelIndex pages the map to the current map, and its scroll callback asks once for
 * the stars of the map before it. A level press is gated by CheckLimitedFactorsForEnteringLevel,
 * then locks the screen and hands the level to the delegate stored by SetOnClickGame. Pause and
 * Restart are registered with DialogMgr so dialogs can freeze the map and sky.
 */
#pragma warning disable 0219

namespace LobbyMap
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Security.Cryptography;
    using DG.Tweening;
    using UnityEngine.SceneManagement;
    using StageResource;
    using PlayerDefine;

    public class GM : MonoBehaviour
    {
        /// <summary>
        /// Reads the map data's stage limit, which AssignCurrentLevelIndex overwrites with 126.
        /// </summary>
        public int _iAllStagesNumber
        {
            get
            {
                return this._MapData.iUserDefinedMaxStages;
            }
        }


        private delegate void StartUpGame(int gameRoomIndex, int mapIndex, int localLevelIndex, int result, int gameUnitType);

        [SerializeField]
        private static GM m_Instance = null;
        public RectTransform m_Canvas;

        /// <summary>
        /// Falls back to finding the GameObject named LobbyMap and taking its GM component; the
        /// result stays null when that object is absent, so callers must handle null.
        /// </summary>
        public static GM _Instance
        {
            get
            {
                if (GM.m_Instance == null)
                {
                    GameObject go = GameObject.Find("LobbyMap");

                    if (go != null)
                    {
                        GM.m_Instance = go.GetComponent<GM>();
                    }
                    else
                    {
                        GM.m_Instance = null;
                    }
                }

                return GM.m_Instance;
            }
            set
            {
                GM.m_Instance = value;
            }
        }

        /// <summary>
        /// Taken from CLobbyMissionMgr on first read and cached;
        /// CheckLimitedFactorsForEnteringLevel and PressLevelBtn use its _bMissionDialogOpen flag
        /// as a gate.
        /// </summary>
        public CLobbyMissionCanvas _LobbyMissionCanvas
        {
            get
            {
                if (this.m_LobbyMissionCanvas == null)
                {
                    this.m_LobbyMissionCanvas = CLobbyMissionMgr._Instance._MissionCanvas;
                }
                return m_LobbyMissionCanvas;
            }
            set
            {
                this.m_LobbyMissionCanvas = value;
            }
        }

        public GameObject GuildVector;
        public Camera m_SceneViewCamera;
        public Sky m_Sky;


        private SectorController m_SectorMapController;
        private BuildingManager m_oBuildingsManager;


        /// <summary>
        /// Looked up on the object named ScrolledMap and cached; Awake, paging, pausing and button
        /// gating all go through this property.
        /// </summary>
        public SectorController _SectorMapController
        {
            get
            {
                if (this.m_SectorMapController == null)
                {
                    GameObject m_goScrolledMap = GameObject.Find("ScrolledMap");

                    if (m_goScrolledMap != null)
                    {
                        this.m_SectorMapController = m_goScrolledMap.GetComponent<SectorController>();
                    }
                }
                return this.m_SectorMapController;
            }
            set
            {
                this.m_SectorMapController = value;
            }
        }

        public SectorMap oSectorMap
        {
            get
            {
                if (this.m_oSectorMap == null)
                {
                    GameObject m_goScrolledMap = GameObject.Find("ScrolledMap");

                    if (m_goScrolledMap != null)
                    {
                        this.m_SectorMapController = m_goScrolledMap.GetComponent<SectorController>();
                    }
                }
                return this.m_oSectorMap;
            }
            set
            {
                this.m_oSectorMap = value;
            }
        }

        /// <summary>
        /// Found on the object named Building at first read; Awake reaches it through AdjustScreen.
        /// </summary>
        public BuildingManager oBuildingsManager
        {
            get
            {
                if (this.m_oBuildingsManager == null)
                {
                    this.m_oBuildingsManager = GameObject.Find("Building").GetComponent<BuildingManager>();
                }
                return this.m_oBuildingsManager;
            }
        }

        [SerializeField]
        private SectorMap m_oSectorMap;
        [SerializeField]
        private Camera[] m_Cameras;
        [SerializeField]
        private Lobby.LobbyMapController.delegateStartUpGame m_delegateStartUpGame;
        [SerializeField]
        private CMapData m_MapData;

        [SerializeField]
        private CLobbyMissionCanvas m_LobbyMissionCanvas;
        [SerializeField]
        private Canvas m_LobbyMapCanvas;

        #region 遊戲館logo
        /// <summary>
        /// 遊戲館logo圖片
        /// </summary>
        [SerializeField]
        [Header("遊戲館縮圖")]
        private Sprite[] m_spriteArrGameRoom = new Sprite[]{ };
        #endregion


        private MapInfoMgr m_MapInfoMgr;
        /// <summary>
        /// Prefers the static MapInfoMgr._Instance and only searches for an object named MapInfoMgr
        /// when that is null; the result is cached in m_MapInfoMgr.
        /// </summary>
        private MapInfoMgr _MapInfoMgr
        {
            get
            {
                if (this.m_MapInfoMgr == null)
                {
                    this.m_MapInfoMgr = MapInfoMgr._Instance;

                    if (m_MapInfoMgr == null)
                    {
                        this.m_MapInfoMgr = GameObject.Find("MapInfoMgr").GetComponent<MapInfoMgr>();
                    }
                }

                return this.m_MapInfoMgr;
            }
        }

        /// <summary>
        /// The CMapData component on ScrolledMap, the same object the sector controller is taken
        /// from.
        /// </summary>
        public CMapData _MapData
        {
            get
            {
                if (this.m_MapData == null)
                {
                    this.m_MapData = GameObject.Find("ScrolledMap").GetComponent<CMapData>();
                }
                return this.m_MapData;
            }
            set
            {
                this.m_MapData = value;
            }
        }

        #region getter_setter
        /// <summary>
        /// 遊戲上方遊戲館logo圖示
        /// </summary>
        public Sprite[] _spriteArrGameRoom
        {
            get
            {
                return m_spriteArrGameRoom;
            }

            set
            {
                m_spriteArrGameRoom = value;
            }
        }
        #endregion



        /// <summary>
        /// Builds a bare UI child: adding RectTransform replaces the plain Transform, the anchored
        /// position is zeroed and the scale reset to one after parenting.
        /// </summary>
        public static GameObject CreateEmptyObjectInCanvas(string name, Transform parent, int order)
        {
            GameObject newOne = new GameObject();
            newOne.name = name;
            newOne.transform.SetParent(parent);

            RectTransform rect = newOne.AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(0, 0);
            rect.localScale = new Vector3(1, 1, 1);

            // The sibling index sets drawing order among the parent's UI children, later siblings
            // drawing on top.
            newOne.transform.SetSiblingIndex(order);

            return newOne;
        }

        /// <summary>
        /// Must run before other objects use GM._Instance; it wires the LobbyCamera as the canvas
        /// camera, starts screen adjustment, and registers Pause, Restart and the sector
        /// controller's IsRolling with DialogMgr.
        /// </summary>
        private void Awake()
        {
            GM._Instance = this;

            GameObject goCameraObj = GameObject.Find("LobbyCamera");
            this.m_SceneViewCamera = goCameraObj.GetComponent<Camera>();
            m_LobbyMapCanvas.worldCamera = m_SceneViewCamera;


            // A coroutine runs synchronously up to its first yield, so the scale and position
            // changes in AdjustScreen are applied during Awake itself.
            Coroutine waitForCoroutine = base.StartCoroutine(this.AdjustScreen(1));

            // dialog mgr
            DialogMgr.RegisterScreenCtrl(new UnityEngine.Events.UnityAction(this.Pause), new UnityEngine.Events.UnityAction(this.Restart),
                this._SectorMapController.IsRolling);
        }

        private bool m_bPuase;

        private IEnumerator AdjustScreen(int type)
        {
            this.oBuildingsManager.InitScale(1.78f, 1.78f, 1f);
            this._SectorMapController.transform.localScale = new Vector3(1, 1, 1);
            this._SectorMapController.transform.localPosition = new Vector3(0, -35, 0);
            XMain.setAllCameraOrthographicCompensation();

            // After the first frame the coroutine only waits for XMain._disView to become true and
            // then ends without further work.
            yield return null;
            while (!XMain._disView)
            {
                yield return null;
            }
        }

        public void SetOnClickGame(Lobby.LobbyMapController.delegateStartUpGame fun)
        {
            this.m_delegateStartUpGame = fun;
        }

        public Camera[] GetCameras()
        {
            return this.m_Cameras;
        }

        public void SetCameras(Camera[] cameras)
        {
            this.m_Cameras = cameras;
        }

        /// <summary>
        /// For each unit the global level index is turned into a map index; only units on the map
        /// the sector controller currently shows are made visible, others are left as they are.
        /// </summary>
        public void ShowAllGameRoomsByServiceNo(List<GameUnit> list)
        {
            int localStageIndex = -1;

            int levelIndex = 0;
            int mapIndex;

            for (int i = 0; i < list.Count; i++)
            {
                levelIndex = list[i]._iLevelIndex;

                mapIndex = _MapInfoMgr.GetCurrentMapIndex(levelIndex, out localStageIndex);

                if (mapIndex == this._SectorMapController._iCurrentMapIndex)
                {

                    this._SectorMapController._MountObjectMgr.Show(levelIndex);
                }
            }
        }

        /// <summary>
        /// The _MapInfoMgr call comes first because it fills the m_MapInfoMgr field that the flag
        /// check below reads directly.
        /// </summary>
        public void UpdateLevels(int max)
        {
            bool isOpenNewMap = this._MapInfoMgr.UpdateMaxStage(max);

            MountObjectMgr._Instance.Refresh();

            if (m_MapInfoMgr.m_bOpenNewMapAnimation)
            {
                this.AppearGuildMark();
            }
        }

        /// <summary>
        /// Returns null while either current map index or current level index is still -1, meaning
        /// no level has been pressed or assigned.
        /// </summary>
        public GameUnit GetCurrentGameUnit()
        {
            if (this._MapInfoMgr._iCurrentMapLevelIndex == -1 || this._MapInfoMgr._iCurrentMapIndex == -1)
            {
                return null;
            }
            return this._MapInfoMgr.GetGameUnit(this._MapInfoMgr._iCurrentMapIndex, this._MapInfoMgr._iCurrentMapLevelIndex);
        }

        /// <summary>
        /// 依關卡索引回到其關卡GameUnit
        /// </summary>
        /// <param name="iLevelIndex"></param>
        /// <returns></returns>
        public GameUnit GetCurrentGameUnit(int iLevelIndex)
        {
            GameUnit resultGameUnit = null;
            int iLocalLevelIndex = -1;
            // Only levels 1 through _iMaxStageIndex are resolved; 0, negatives, levels past the
            // maximum, or a map index of -1 all yield null.
            if (iLevelIndex > 0)
            {
                if (iLevelIndex <= this._MapInfoMgr._iMaxStageIndex)
                {
                    int mapIndex = this._MapInfoMgr.GetCurrentMapIndex(iLevelIndex, out iLocalLevelIndex);
                    if (mapIndex != -1)
                    {
                        resultGameUnit = this._MapInfoMgr.GetGameUnit(mapIndex, iLocalLevelIndex);
                    }
                }
            }
            return resultGameUnit;
        }

        /// <summary>
        /// 依遊戲索引回到其關卡GameUnit
        /// </summary>
        /// <param name="iGameNoIndex"></param>
        /// <returns></returns>
        public GameUnit GetCurrentGameUnitByGameNo(int iGameNoIndex)
        {
            return GameUnitManager._Instance.GetGameUnitData(iGameNoIndex);
        }

        /// <summary>
        /// A negative game number resets MapInfoMgr's parameters and stops; otherwise the maximum,
        /// current and come-back stages all take the same value.
        /// </summary>
        public void SetMaxLevelIndex(int currentGameNo, int mapStarNumber = -1)
        {
            if (currentGameNo < 0)
            {
                this._MapInfoMgr.ClearParamers();
                return;
            }

            MapInfoMgr._Instance._iMaxStageIndex = currentGameNo;
            MapInfoMgr._iCurrentMapStage = currentGameNo;
            MapInfoMgr._iComeBackMapStage = currentGameNo;

            // With a star number the stored stars are cleared and rebuilt from its digits,
            // starting at game number currentGameNo - 1, and the current map is marked as having
            // stars; with -1 the markers are only redrawn from stored data.
            if (mapStarNumber != -1)
            {
                this._MapInfoMgr.ClearAllStars();
                this.SetMapAllLevels_StarNumbers(currentGameNo - 1, mapStarNumber);
                MapInfoMgr._Instance.HadBeenUpdatedStars(this._MapInfoMgr._iCurrentMapIndex, true);
            }
            else
            {
                MountObjectMgr._Instance.UpdateStars();
            }
        }

        /// <summary>
        /// Forces 21 opened pages and a 126-stage limit before clamping, so any larger value
        /// becomes 125: for example 200 becomes 125, while 126 itself passes unchanged.
        /// </summary>
        public void AssignCurrentLevelIndex(int currentGameNo)
        {
            this._MapData.m_iNumOfOpenedMapPages = 21;  

            this._MapData.iUserDefinedMaxStages
                = 126;//21*6

            if (currentGameNo > this._MapData.iUserDefinedMaxStages)
            {
                currentGameNo = this._MapData.iUserDefinedMaxStages - 1;
            }

            MapInfoMgr._iCurrentMapStage = currentGameNo;
            MapInfoMgr._Instance.ClearAllLevelsStatus_UnderNotClose(currentGameNo
                , CGameMgr._instacne._playerMgr._ushortGameStage);

            GuildVector.SetActive(false);

            // Pages the map to MapInfoMgr's current map; CB_FinishAutoScrollMap runs when that
            // scroll ends.
            this._SectorMapController.InitPage(
                this._MapInfoMgr._iCurrentMapIndex
                , this.CB_FinishAutoScrollMap);
        }

        /// <summary>
        /// noted:
        /// mapIndex need to be 0 based
        /// </summary>
        /// <param name="mapIndex"></param>
        private void CB_FinishAutoScrollMap(int mapIndex)
        {
            // Records the map the scroll landed on and ends any new-map animation by hiding the
            // guild mark.
            this._MapInfoMgr._iCurrentMapIndex = mapIndex;
            int previousMapIndex = mapIndex - 1;
            if (this._MapInfoMgr.m_bOpenNewMapAnimation)
            {
                this._MapInfoMgr.m_bOpenNewMapAnimation = false;
                GuildVector.SetActive(false);
            }

            // Stars are fetched for the map before the one shown, and only if it lies in
            // 0.._iMaxMapIndex-1; for map 3 that is map 2, and map 0 fetches nothing.
            if (0 <= previousMapIndex)
            {
                if (this._MapInfoMgr._iMaxMapIndex > previousMapIndex) 
                {
                    // Marking the map before sending the request means later scrolls back to this
                    // map do not ask the server again.
                    if (!this._MapInfoMgr.DoesUpdatedStars(previousMapIndex))
                    {
                        this._MapInfoMgr.HadBeenUpdatedStars(previousMapIndex, true);

                        Lobby.LobbyMapController._Instance.Requrie_GetMapNumberOfStars(previousMapIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Splits a decimal number into six per-level star counts, lowest digit first: 321 gives
        /// {1,2,3,0,0,0}, and digits beyond the sixth are dropped.
        /// </summary>
        public void SetMapAllLevels_StarNumbers(int gameNo, int mapStarNumber)
        {
            byte[] starsNum = new byte[6];
            for (int i = 0; i < 6; ++i)
            {
                starsNum[i] = (byte)(mapStarNumber % 10);
                mapStarNumber /= 10;
            }
            this.SetAllStars(gameNo, starsNum);
        }

        public void AppearGuildMark()
        {
            this.GuildVector.SetActive(true);
            RectTransform rect = this.GuildVector.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(0, 0);
            rect.eulerAngles = new Vector3(0, 0, 0);
            rect.localScale = new Vector3(1, 1, 1);
        }


        public MapObjectsData GetObjectData(int index, EMapObjectType type = EMapObjectType.DECORATION)
        {
            int FirstStage_OfMap = this._SectorMapController._iCurrentMapIndex;

            return this._MapInfoMgr.GetObjectData(FirstStage_OfMap, index, type);
        }

        public int GetStartStageIndexByMapIndex(int mapIndex)
        {
            int firsrStageInTheMap = this._MapInfoMgr.GetFirstStageIndexInOneMap(mapIndex);

            return firsrStageInTheMap;
        }


        /// <summary>
        /// Stores the counts in MapInfoMgr, then redraws every marker so the display matches the
        /// new data.
        /// </summary>
        public void SetAllStars(int firstGameNoInTheMap, byte[] starsNum)
        {
            this._MapInfoMgr.SetStars(firstGameNoInTheMap, starsNum);

            MountObjectMgr._Instance.UpdateStars();
        }

        public void RefreshLevelStars(int iLevelIndex, int iStar)
        {
            MountObjectMgr._Instance.ResetTicketStatus(iLevelIndex, iStar);
            MountObjectMgr._Instance.UpdateStars();
        }

        /// <summary>
        /// Result starts as LOCK and stays so if the sector controller refuses presses or the
        /// mission dialog is open; otherwise it holds the level status, and SPECIAL_GAME_FINISH and
        /// CLOSE also reject the press.
        /// </summary>
        public bool CheckLimitedFactorsForEnteringLevel(int index, out eGameLevelStatus result, int iLevelIndex, out ELevelType eLevelType)
        {
            eLevelType = ELevelType.GENERAL;
            result = eGameLevelStatus.LOCK;
            if (!this._SectorMapController.CanPressBtn())
            {
                return false;
            }
            if (this._LobbyMissionCanvas._bMissionDialogOpen)
            {
                return false;
            }
            result = this._MapInfoMgr.GetLevelStatus(iLevelIndex, out eLevelType);
            if (result == eGameLevelStatus.SPECIAL_GAME_FINISH)
            {
                return false;
            }
            if (result == eGameLevelStatus.CLOSE)
            {
                return false;
            }
            return true;
        }

        public void PressLevelBtn(int iLevelIndex)
        {
            // Position of the level within its six-level map: level 14 gives 13 % 6 = 1.
            int index = (iLevelIndex - 1) % 6;
            eGameLevelStatus result = eGameLevelStatus.LOCK;
            ELevelType eLevelType = ELevelType.GENERAL;
            int iGameUnitType = 0;
            int iPreviousMapIndex = this._SectorMapController._iCurrentMapIndex;

            // These indices are stored before the entry check, so a rejected press still changes
            // the current map and level seen by GetCurrentGameUnit.
            this._MapInfoMgr._iCurrentMapIndex = iPreviousMapIndex;
            this._MapInfoMgr._iCurrentMapLevelIndex = index;

            Lobby.Lobby._bDailyMission = false;
            if (!this.CheckLimitedFactorsForEnteringLevel(index, out result, iLevelIndex, out eLevelType))
            {
                return;
            }
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_LEVEL);
            // Setting the mission dialog flag makes every further press fail the entry check until
            // the flag is cleared elsewhere.
            this._LobbyMissionCanvas._bMissionDialogOpen = true;
            UILoading.ShowSimple();
            DialogMgr.ScreenLock();
            if (result == eGameLevelStatus.OPEN)
            {
                MountObjectMgr._Instance.Refresh();
            }
            if (this.m_delegateStartUpGame != null)
            {
                this.m_delegateStartUpGame(iLevelIndex, this._MapInfoMgr._iCurrentMapIndex, this._MapInfoMgr._iCurrentMapLevelIndex, result, eLevelType);
            }

            // The current map stage follows the pressed level only when it does not exceed the
            // maximum stage index.
            int stage2 = iLevelIndex;
            if (stage2 <= this._MapInfoMgr._iMaxStageIndex)
            {
                MapInfoMgr._iCurrentMapStage = stage2;
            }

            this.PrintPressLevelMessage(result, iPreviousMapIndex, index);
        }

        private void PrintPressLevelMessage(eGameLevelStatus eLevelStatus, int iMapIndex, int iLevelIndex)
        {
        }

        public bool IsPause()
        {
            return this.m_bPuase;
        }

        /// <summary>
        /// Freezes the sector controller and sky and sets the flag that IsPause reports; DialogMgr
        /// calls this when its screens need the map still.
        /// </summary>
        public void Pause()
        {
            this._SectorMapController.Pause();
            this.m_Sky.Pause();
            m_bPuase = true;
        }

        public void PauseAlsoShown()
        {
            this._SectorMapController.Pause();
            this.m_Sky.Pause();
            m_bPuase = true;
        }

        /// <summary>
        /// Unlike Resume, this calls the sector controller's Restart and leaves the GameObject's
        /// active state alone.
        /// </summary>
        public void Restart()
        {
            this._SectorMapController.Restart();
            this.m_Sky.Resume();
            this.m_bPuase = false;
        }

        /// <summary>
        /// Also reactivates this GameObject, so it can undo a StronglyBeDestroyed deactivation that
        /// has not yet been followed by destruction.
        /// </summary>
        public void Resume()
        {
            this._SectorMapController.Resume();
            this.m_Sky.Resume();

            this.gameObject.SetActive(true);

            this.m_bPuase = false;
        }


        /// <summary>
        /// Play mode and the sector map's editor mode are opposites.
        /// </summary>
        public void SetPlayMode(bool value)
        {
            this.oSectorMap._bEditorMode = !value;
        }


        #region Destroy

        /// <summary>
        /// Clears DialogMgr's registered events before dropping the static instance, so dialogs
        /// stop calling into this object.
        /// </summary>
        void OnDestroy()
        {
            DialogMgr.RegisterEvent(null);
            DialogMgr.UnregisterAllEvent();

            this.doDestroy();
        }

        private void doDestroy()
        {
            GM.m_Instance = null;
            
        }

        /// <summary>
        /// Destroy only takes effect at the end of the frame, so the object is deactivated first to
        /// stop its updates at once; nothing happens when _Instance finds no GM.
        /// </summary>
        public void StronglyBeDestroyed()
        {
            if (_Instance != null)
            {
                this.gameObject.SetActive(false);//noted:using setActive for carefully setting ref of other objects
                Destroy(this.gameObject);
            }
        }
        #endregion Destroy
        #region 遊戲館logo
        /// <summary>
        /// 取得遊戲館logo
        /// </summary>
        /// <param name="iGameRoomIndex"></param>
        public Sprite GetGameLogoSpriteByRoomIndex(int iGameRoomIndex)
        {
            Sprite sprite = null;
            // Room numbers are shifted down by one to index the sprite array: room 3 returns
            // element 2, while room 1 or less and rooms past the array end return null.
            iGameRoomIndex = iGameRoomIndex - 1;
            if(iGameRoomIndex > 0)
            {
                if(iGameRoomIndex < _spriteArrGameRoom.Length)
                {
                    sprite = _spriteArrGameRoom[iGameRoomIndex];
                }
                else
                {
                    sprite = null;
                }
            }
            else
            {
                sprite = null;
            }
            return sprite;
        }
        #endregion
    }
}
