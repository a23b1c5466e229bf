/*
 * Game-specific root built on GameInstance. CustomInit registers three pending items and queues
 * three prefab bundles, and the callbacks parent the loaded objects and mark their items complete.
 * Once the game control object is obtained, it is configured and NormalGame is initialised. After
 * that, NetworkHandle routes server packets by their first byte. Start, result and verification
 * packets go to NormalGame when the status byte is non-zero, while a zero status shows an error
 * and returns to the lobby.
 */
using Public;
using UnityEngine;
using RecordStatus = Public.RecordStatus;
namespace GameService013
{
    public class GameRoot : GameInstance
    {
        private static GameRoot m_instance = null;
        public static GameRoot _Instance
        {
            get
            {
                // Lazy lookup; returns null if no GameRoot exists in the scene, and OnDestroy
                // clears the cache so the next access searches again.
                if (m_instance == null)
                    m_instance = FindObjectOfType(typeof(GameRoot)) as GameRoot;
                return m_instance;
            }
            set
            {
                m_instance = value;
            }
        }

        // ==========================================================================
        // Member Variables
        // ==========================================================================
        public CGameControlMgr m_GameControlMgr;   
        public CGameControlWinEffect m_WinEffect;
        public CGameControlBigWin m_BigWin;
        public static bool bOffLine;
        public NormalGame m_NormalGame;
        [HideInInspector]
        public CGameControlMgr m_GameControl;
        private bool m_bFinish;
        private bool m_bClientFinish;

        // ==============================================================================
        // Member Property
        // ==============================================================================
        public bool _bFinish
        {
            get
            {
                return m_bFinish;
            }
            set
            {
                m_bFinish = value;
            }
        }

        public bool _bClientFinish
        {
            get
            {
                return m_bClientFinish;
            }
            set
            {
                m_bClientFinish = value;
            }
        }

        public CGameControlMgr _GameControlMgr
        {
            get
            {
                // Falls back to the base class's m_GameControlStructure when no manager is
                // assigned; the cast throws if that object is not a CGameControlMgr.
                if (null == m_GameControlMgr)
                {
                    m_GameControlMgr = (CGameControlMgr)m_GameControlStructure;
                }
                return m_GameControlMgr;
            }
        }
      
    

        // ==============================================================================
        // Member Methods
        // ==============================================================================
        //-----------------------------------------------------
        void OnDestroy()
        {
            // Clears the cached instance so a later access does not return the destroyed object.
            _Instance = null;
        }

        public override void CustomInit()
        {
            // Registers the pending items; the win effect and big win callbacks below each call
            // completeMatter for their item.
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            // Loads the three prefabs as one chain, which is handed to the execution manager for
            // the game scene.
            Utility.Data.CDataProcessingChain checker = new Utility.Data.CDataProcessingChain(UILoading.ELoadType.NONE);
            checker.addData(new Utility.Data.CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr, false, true));
            checker.addData(new Utility.Data.CAssetBundleData("preUIResultAnimation", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback, false, true));
            checker.addData(new Utility.Data.CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback, false, true));
            Utility.Data.CExcutionStatusManager._Instance.addData(checker, Utility.Data.CExcutionStatusManager.ESceneType.GAME);
        }

        private void OnWinEffectCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            // Unwraps the loaded object and forwards it to the GameObject overload.
            OnWinEffectCallback(data.m_result);
        }

        private void OnBigWinCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnBigWinCallback(data.m_result);
        }


        void OnWinEffectCallback(GameObject _go)
        {
            Transform t = _go.transform;
            // Places the effect under NormalGame's "Canvas" child, then resets its scale and
            // position to identity.
            t.SetParent(m_NormalGame.transform.Find("Canvas"));
            t.localScale = new Vector3(1f, 1f, 1f);
            t.localPosition = new Vector3(0, 0, 0);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        
        }

        void OnBigWinCallback(GameObject _go)
        {
            Transform t = _go.transform;
            t.SetParent(this.transform);
            t.localScale = new Vector3(1f, 1f, 1f);
            t.localPosition = new Vector3(0, 0, 0);

            // The as-cast leaves m_BigWin null if the prefab lacks a CGameControlBigWin.
            CGameControlBigWin script = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
            m_BigWin = script;
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            // _go is not read; the manager comes from the base class. Camera, help and auto-spin
            // are set before NormalGame.Init runs.
            m_GameControl = (CGameControlMgr)m_GameControlStructure;
            m_GameControl.SetCanvasCamera(m_GameCamera);
            m_GameControl.gamehelp = m_gamehelp;
            m_GameControl.bRunAutoSpin = false;

            m_NormalGame.Init();
        }

        public override void gameInitialData(byte[] data)
        {
            // Clears the finish flag for the new session; the data payload is not read.
            m_bFinish = false;
            SoundMgr._Instance.Play(eSoundKind.BGM);
        }

        public override void backToSelector()
        {

        }

        //===========================================
        //網編:處理收到伺服器傳來訊息
        public override void NetworkHandle(ref byte[] data)
        {
            // data[0] is the message code: 11 is the game start, 21 the result and 22 the
            // verification; other codes are dropped, and each handler reads data[1] as a status
            // byte.
            switch (data[0])
            {
                case 11:  //開始遊戲狀態(伺服器給資料.client起始設定)
                    RcvGameStart(ref data);
                    break;

                case 21:   //結果（伺服器給資料）
                    RcvGameResult(ref data);
                    break;

                case 22:
                    RevResultVerification(ref data);
                    break;
            }
        }

        public override void initEventSymbolSprite()
        {
        }

        /// <summary>
        /// 更新Response資料
        /// </summary>
        /// <param name="data"> [0] = msgCode
        ///                     [1] = 是否成功
        /// </param>
        private void RevResultVerification(ref byte[] data)
        {
            // A status of 0 shows an error that includes the dumped user codes and returns to the
            // lobby; any other value is treated as success.
            if (data[1] == (byte)0)
            {
                ByteArray bRec = new ByteArray(data);
                MainService.ShowErrorMsgAndGoLobby(bRec, "RevResultVerification下注錯誤" + m_NormalGame.dumpUserCode(), 3);
            }
            else
            {
                m_NormalGame.GetResultFromServer(ref data);
            }

        }
        private void RcvGameStart(ref byte[] data)
        {
            // Same status rule as RevResultVerification: 0 aborts to the lobby, and any other
            // value initialises NormalGame from the packet.
            if (data[1] == 0)
            {
                ByteArray bRec = new ByteArray(data);
                MainService.ShowErrorMsgAndGoLobby(bRec, "RcvGameStart下注錯誤" + m_NormalGame.dumpUserCode(), 3);
            }
            else
            {
                m_NormalGame.Init(ref data);
            }
        }

        private void RcvGameResult(ref byte[] data)
        {

            // Only status 0 (failure) and 1 (success) are handled; any other value is ignored.
            switch (data[1])
            {
                case 0: //下注錯誤
                    ByteArray bRec = new ByteArray(data);
                    MainService.ShowErrorMsgAndGoLobby(bRec, "RcvGameResult下注錯誤" + m_NormalGame.dumpUserCode(),3);
                    break;

                case 1: //下注成功
                    m_NormalGame.SetUserData(ref data);		
                    break;

            }
        }
    }
}
