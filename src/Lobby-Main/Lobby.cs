/*
 * Keeps one lobby reachable through the static m_lobby and drives startup through blackboard
 * status records. Awake queues the toolbar bundle, plus a test entrance in test mode or the map
 * init otherwise, and registers two delegates. When LOBBY_TOOLBAR and LOBBY_MAP_BUNDLE are both
 * completed, init sends one message and makes the lobby survive scene loads. When LOBBY_MAP_SET
 * and LOBBY_LOGIN_INFO are completed, the map is finished, pending flags are cleared and the guide
 * may load. Entering a game hides lobby-only content and loads the game scene.
 */
using UnityEngine;
using Public.RecordStatus;
using LobbyMap;
using Utility.Data;

namespace Lobby
{
    public class Lobby : MonoBehaviour
    {
        // Unity 變數區 //
        public static Lobby m_lobby = null;
        public Transform m_transEffect;
        bool m_bDailyMission = false;
        /// <summary>
        /// These static accessors return false when no lobby exists, and the setter does nothing
        /// then, so callers need no null check.
        /// </summary>
        public static bool _bEnterGame
        {
            get
            {
                if (null == m_lobby)
                {
                    return false;
                }
                else
                {
                    return m_lobby.m_bEnterGame;
                }
            }
        }
        public static bool _bDailyMission
        {
            get
            {
                if (null == m_lobby)
                {
                    return false;
                }
                else
                {
                    return m_lobby.m_bDailyMission;
                }
            }
            set
            {
                if (null != m_lobby)
                {
                    m_lobby.m_bDailyMission = value;
                }
            }
        }
        public bool m_bEnterGame = false;
        bool m_bBundleReady = false;
        public Camera m_lobyCamera;
        [SerializeField]
        private Canvas m_lobbyCanvas;
        [SerializeField]
        private LobbyMapController m_LobbyMapController;

        private GameObject m_testGameEnterence;

        //加入遊戲導覽
        private GameObject m_goGuider;
        private object[] m_eRecordBundleObjectArr;
        public object[] m_eRecordMapSetObject = null;
        // Unity 變數區 //
        void Awake()
        {
            // Assigned unconditionally; CLobbyScene instantiates the prefab only while m_lobby is
            // null, which keeps it to one instance.
            m_lobby = this;            
            m_lobyCamera = this.gameObject.GetComponentInChildren<Camera>();
            // The first array gates init through DelegateBundleCompleted, and the second gates
            // DelegateMapSetCompleted.
            m_eRecordBundleObjectArr = new object[] { Public.RecordStatus.ERecordObject.LOBBY_TOOLBAR, Public.RecordStatus.ERecordObject.LOBBY_MAP_BUNDLE };
            m_eRecordMapSetObject = new object[] { Public.RecordStatus.ERecordObject.LOBBY_MAP_SET, Public.RecordStatus.ERecordObject.LOBBY_LOGIN_INFO };



            CBlackBoardMode.addDelegate(DelegateBundleCompleted);
            CBlackBoardMode.addDelegate(DelegateMapSetCompleted);

            CExcutionStatusManager._Instance.addData(new CAssetBundleData("preLobbyToolbar", CAssetBundleEnum.EDownloadCompleteType.PREFAB, onEndToolBarBundleLoad, false, true), CExcutionStatusManager.ESceneType.OTHER);
            if (XMain.m_instance.m_bTestMode)
            {
                CExcutionStatusManager._Instance.addData(new CAssetBundleData("lobbyTestGameEntrance", CAssetBundleEnum.EDownloadCompleteType.PREFAB, onEndTestEntranceEndleLoad, false, true), CExcutionStatusManager.ESceneType.OTHER);
            }
            else
            {
                m_LobbyMapController.Init();
            }

            ReadFile.CItemSetting._Instance.sendDataToService("banner");
        }

        void onGuiderEndLoad(CAssetBundleData.Data data)
        {
            UILoading.Cancel();
            // The guide object survives scene loads and is destroyed in OnDestroy.
            m_goGuider = data.m_result;
            m_goGuider.transform.position = new Vector3(0, 0, 0);
            m_goGuider.GetComponent<Canvas>().worldCamera = m_lobyCamera;
            DontDestroyOnLoad(data.m_result);

            GuideMgr guider = m_goGuider.GetComponent<GuideMgr>();
            // Maps the novice guide level to a course index: level 1 becomes 0 and any other level
            // is reduced by 100, so level 103 becomes 3.
            int iCourseIndex = (int)CGameMgr._instacne._playerMgr._iNoviceGuideLevel;
            if (iCourseIndex == 1)
            {
                iCourseIndex = 0;    //concat with preguidercanvas'guider course
            }
            else
            {
                iCourseIndex -= 100;    //concat with preguidercanvas'guider course
            }
            guider.StartGuiderLession(iCourseIndex);

            if (guider.IsPlayingGame(iCourseIndex))
            {
                UILoading.Show();
            }
            
        }

        /// <summary>
        /// The body runs at most once per instance, guarded by m_bBundleReady, which isLobbyRealy
        /// also reports.
        /// </summary>
        private void init()
        {
            if (m_bBundleReady)
            {
                return;
            }

            if (!m_bBundleReady)
            {
                m_bBundleReady = true;
                byte[] bArry = new byte[2] { 10, 0 };

                // Joins _IMEI, a fixed string and _GCMID with tab separators; the result is then
                // combined after the two-byte prefix before sending.
                string strUnion = CGameMgr._instacne._sysSettingMgr._IMEI + "\tcom.example.slotvoyage\t" + CGameMgr._instacne._sysSettingMgr._GCMID;
                byte[] bArry2 = CGameProcessor._dessage.sd(strUnion);
                bArry = CGameProcessor._dessage.sd(new byte[][] { bArry, bArry2 });

                bool bret = XMain.sendMessage(bArry);
                if (IAP.CStorageCenter.isInitOk() == false) {
                    IAP.CStorageCenter.getInstance.init();
                }

                // From here on, the lobby object and the map info manager survive scene changes,
                // which is why CLobbyScene reuses them.
                DontDestroyOnLoad(this.gameObject);
                m_LobbyMapController.DontDestroyMapInfoMgr();
                m_LobbyMapController.MapResume();
            }
        }

        /// <summary>
        /// Unregisters both blackboard delegates so later status changes do not call into this
        /// object, and clears m_lobby so the next lobby scene creates a new instance.
        /// </summary>
        void OnDestroy()
        {
            CBlackBoardMode.removeDelegate(DelegateBundleCompleted);            
            CBlackBoardMode.removeDelegate(DelegateMapSetCompleted);
            m_lobby = null;
            GameObject.DestroyImmediate(m_goGuider);
            m_goGuider = null;
            m_LobbyMapController.DoDestroy();
            DialogMgr.Clear();
            MsgQueueMgr.doDestroy();
        }

        /// <summary>
        /// In test mode, the two map records are marked completed on show and reset to NONE on
        /// hide, so each show marks them anew; otherwise the map controller handles visibility.
        /// </summary>
        public void showOnlyInLobbyScene(bool bShow)
        {
            if (XMain.m_instance.m_bTestMode)
            {
                m_testGameEnterence.SetActive(bShow);
                if (bShow)
                {
                    CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_BUNDLE, ERecordStatus.COMPLETED);
                    CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_SET, ERecordStatus.COMPLETED);
                }
                else
                {
                    CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_BUNDLE, ERecordStatus.NONE);
                    CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_SET, ERecordStatus.NONE);
                }
            }
            else
            {
                m_LobbyMapController.showOnlyInLobbyScene(bShow);
            }
        }

        /// <summary>
        /// Hides lobby-only content before loading the game scene. In test mode it scans stage data
        /// from index 1 until getStageData returns null, copying the stage of the first entry with
        /// this game number into the current level.
        /// </summary>
        public void onClickEnterGameStandAlone(int iGameNo)
        {
            MapInfoMgr._bStandAlonePlay = true;
            showOnlyInLobbyScene(false);

            LobbyMap.MapInfoMgr._iCurrentGameNo = iGameNo;
            LobbyMap.MapInfoMgr._iMissionMaxTarget = 0;
            LobbyMap.MapInfoMgr._iCurrentMissionVaule = 0;
            if (XMain.m_instance.m_bTestMode)
            {
                for (int i = 1; CGameDataMgr.getStageData(i) != null; i++)
                {

                    if (CGameDataMgr.getStageData(i)._iGameNo == iGameNo)
                    {
                        CPlayerMgr.getGameInfo().m_iCurrentLevel = CGameDataMgr.getStageData(i)._iStage;

                        break;
                    }
                }
            }


            string gameScene = CGameDataMgr.getGameNoToStringGameServiceNo(iGameNo);

            XMain.m_instance.loadSceneWithLoading(gameScene, iGameNo);
        }

        /// <summary>
        /// Static teardown destroys the GM instance if there is one, then the lobby object. Unity
        /// defers Destroy to the end of the frame, but m_lobby is cleared at once.
        /// </summary>
        public static void DoDestory()
        {
            if (GM._Instance != null)
            {
                GM._Instance.StronglyBeDestroyed();
            }

            if (null != m_lobby)
            {
                GameObject.Destroy(m_lobby.gameObject);
                m_lobby = null;
            }
        }

        /// <summary>
        /// Test mode routes to the scroll game selector; otherwise the map controller handles it by
        /// service id.
        /// </summary>
        public void setShowGameUnit(bool bShow, int iGameService)
        {
            if (XMain.m_instance.m_bTestMode)
            {
                CScrollGameSelectMgr.setGameServiceStatus(bShow, iGameService);

            }
            else
            {
                m_LobbyMapController.StartupGameRoomByServiceID(bShow, iGameService);
            }
        }

        void DelegateMapSetCompleted(object _obj)
        {
            if (CBlackBoardMode.getObjectStatusCOMPLETED(m_eRecordMapSetObject))
            {
                // Resetting LOBBY_MAP_SET to NONE right away means this body runs once per
                // completion of the map set, not on every later status change.
                CBlackBoardMode.setObjectStatus(m_eRecordMapSetObject[0], ERecordStatus.NONE);
                Resources.UnloadUnusedAssets();
                UILoading.Cancel();

                if (!XMain.m_instance.m_bTestMode)
                {
                    m_LobbyMapController.SetLobbyMapWorking();
                }

                if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
                {
                    // A pending wait-for-return flag is cleared only when the game toolbar exists.
                    if (CBlackBoardMode.getObjectStatus(ERecordObject.WAIT_GAME_END_GOBACK_LOBBY) == ERecordStatus.WAITING)
                    {

                        CBlackBoardMode.setObjectStatus(ERecordObject.WAIT_GAME_END_GOBACK_LOBBY, ERecordStatus.NONE);
                    }
                }

                DialogMgr.FinishChangingScene();
                // _bPassMission locks the screen and shows loading once, then clears itself.
                if (MapInfoMgr._bPassMission)
                {
                    DialogMgr.ScreenLock();
                    UILoading.Show();
                    MapInfoMgr._bPassMission = false;

                }

                //檢查引導
                GameObject goGuider = GameObject.Find("preguidercanvas");
                // The guide loads only if no object named preguidercanvas exists and the course is
                // unfinished; its load callback cancels the loading indicator shown here.
                if (goGuider == null)
                {
                    if (!DialogMgr.DoesFinishCourse())
                    {
                        UILoading.Show();

                        CExcutionStatusManager._Instance.addData(new CAssetBundleData("preguidercanvas", CAssetBundleEnum.EDownloadCompleteType.PREFAB, onGuiderEndLoad, false, true), CExcutionStatusManager.ESceneType.OTHER);
                    }
                }
                CSignRewardMgr._instance.checkSignLoginAndRevRewardData();
            }
        }

        /// <summary>
        /// Removes itself the first time both bundle records are completed, so init is reached from
        /// here only once.
        /// </summary>
        void DelegateBundleCompleted(object _obj)
        {
            if (CBlackBoardMode.getObjectStatusCOMPLETED(m_eRecordBundleObjectArr))
            {
                init();
                CBlackBoardMode.removeDelegate(DelegateBundleCompleted);
            }
        }


        /// <summary>
        /// Stretches the toolbar to fill the lobby canvas at sibling index 1, then marks
        /// LOBBY_TOOLBAR completed, which is one of the two conditions for init.
        /// </summary>
        void onEndToolBarBundleLoad(CAssetBundleData.Data data)
        {
            data.m_result.transform.SetParent(m_lobbyCanvas.transform);
            data.m_result.transform.SetSiblingIndex(1);
            data.m_result.transform.localScale = Vector3.one;

            RectTransform rtTransform = data.m_result.GetComponent<RectTransform>();
            rtTransform.localPosition = Vector3.zero;
            rtTransform.offsetMin = Vector2.zero;
            rtTransform.offsetMax = Vector2.zero;

            CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_TOOLBAR, ERecordStatus.COMPLETED);
        }

        /// <summary>
        /// In test mode the map controller is not initialised, so marking both map records
        /// completed here lets init and the map-set delegate proceed.
        /// </summary>
        void onEndTestEntranceEndleLoad(CAssetBundleData.Data data)
        {
            data.m_result.transform.SetParent(m_lobbyCanvas.transform);
            data.m_result.transform.SetAsFirstSibling();
            data.m_result.transform.localPosition = Vector3.zero;
            data.m_result.transform.localScale = Vector3.one;
            this.m_testGameEnterence = data.m_result;
            DialogMgr.FinishChangingScene();

            CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_BUNDLE, ERecordStatus.COMPLETED);
            CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_SET, ERecordStatus.COMPLETED);
        }

        /// <summary>
        /// True only after init has run on the current instance.
        /// </summary>
        public static bool isLobbyRealy()
        {
            if (null == m_lobby)
            {
                return false;
            }
            else
            {
                return m_lobby.m_bBundleReady;
            }        
        }
    }
}
