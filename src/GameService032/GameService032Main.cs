/*
 * Entry object for this game: it loads its UI bundles and videos, wires the controller once the
 * game control object arrives, sends spin and bonus requests, and routes server messages by their
 * first byte. CustomInit registers four wait matters and a download chain, and each bundle
 * callback hands its object on and completes its matter. OnObtainGameControlCallback then
 * initialises the video manager and the controller. Play requests depend on that callback, since
 * they read the bet from m_GameControlMgr.
 */
using UnityEngine;
using Public;
using RecordStatus = Public.RecordStatus;

namespace GameService032
{
    public class GameService032Main : GameInstance
    {
        private static GameService032Main _instance;
        //異動配線
        [SerializeField]
        GameService032Controller m_GameControl;
        private CGameControlMgr m_GameControlMgr
        {
            get;
            set;
        }
        //圖示
        [SerializeField]
        Sprite[] m_sprIcon;
        //視頻
        [SerializeField]
        private GameObject m_goGameVideoMgr;

        private Video_Play.GameVideoMgr m_GameVideoMgr;

        //變數
        public static GameService032Main Instance
        {
            get
            {
                // Lazy lookup; with no such component in the scene this stays null.
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(GameService032Main)) as GameService032Main;
                }
                return _instance;
            }
        }

        //玩按鈕
        public void OnPlayClick()
        {
            m_GameControl.StartRun();
            // The second byte is the bet divided by 90 with integer division, e.g. 900 and 950
            // both send 10.
            byte[] byBet = { 21, (byte)(m_GameControlMgr._iBetMoney / 90) };
            if (GameNetworkMgr._bOffline)
            {
                // Offline, the controller parses null data in place of a server reply.
                m_GameControl.SendData(null);
            }
            else
            {
                GameNetworkMgr.Current.su(byBet);
            }
        }

        Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite sprIcon = null;
            // Out-of-range symbols return null rather than throwing.
            if (0 <= _iSymbol && _iSymbol < m_sprIcon.Length)
                sprIcon = m_sprIcon[_iSymbol];
            return sprIcon;
        }

        public override void gameInitialData(byte[] data)
        {

        }

        public override void backToSelector()
        {
        }

        public override void NetworkHandle(ref byte[] data)
        {
            // 0x13 is 19, which has no case below, so a bonus message is handled only by this
            // check; data must hold at least one byte.
            if (data[0] == 0x13)
                BonusMgr.Instance.StartBonus(data, this, m_GameControl.BonusOver);

            switch (data[0])
            {
                //初始資料
                case 11:
                    RevInitial(data);
                    break;
                //收到遊戲開始資料
                case 21:
                    RcvGameStart(data);
                    break;
                case 22:
                    m_GameControl.RevFinalMoney(data);
                    break;
                //結果
                case 23:
                    m_GameControl.RevRateResult(data);
                    break;
                case 24:
                    m_GameControl.RevRateResult(data);
                    break;
            }
        }

        public override void initEventSymbolSprite()
        {
            // Exposes getSymbolSprite through the inherited m_CallbackGetSymbolSprite field.
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }

        private void RevInitial(byte[] Data)
        {
            ByteArray RevData = new ByteArray(Data);
            // Byte 0 is the message code and is skipped.
            RevData.position = 1;
            int[] iIconData = new int[15];
            byte iData;
            // Seven bytes give 14 icons, two 4-bit values each with the high half first, e.g. 0x3A
            // gives 3 then 10; the eighth byte supplies icon 14 from its high half and its low
            // half is dropped. Each icon ranges 0 to 15, and data needs at least nine bytes.
            for (int i = 0; i < 14; i += 2)
            {
                iData = RevData.readUnsignedByte();
                iIconData[i] = (iData & 0xF0) >> 4;
                iIconData[i + 1] = iData & 0x0F;
            }
            iData = RevData.readUnsignedByte();
            iIconData[14] = (iData & 0xF0) >> 4;
            m_GameControl.InitData(iIconData);
        }

        private void RcvGameStart(byte[] Data)
        {
            m_GameControl.SendData(Data);
        }

        public override void CustomInit()
        {
            // The video manager is a fresh instance of the prefab; its load-complete event feeds
            // the video sources to the controller.
            m_GameVideoMgr = UnityEngine.Object.Instantiate(m_goGameVideoMgr).GetComponent<Video_Play.GameVideoMgr>();
            m_GameVideoMgr.m_LoadVideoComplete = OnGameVideoCallBack;
            // BUNDLE_WIN_EFFECT, BUNDLE_BIG_WIN_EFFECT and OTHER are completed by the callbacks
            // below.
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.OTHER);

            Utility.Data.CDataProcessingChain DownLoadPreUIChain = new Utility.Data.CDataProcessingChain(UILoading.ELoadType.NONE, false);
            DownLoadPreUIChain.addData(new Utility.Data.CAssetBundleData
                                       ("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                                        setGameControlMgr, false, true));

            DownLoadPreUIChain.addData(new Utility.Data.CAssetBundleData("preUIWinEffect",
                                       CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                                      OnWinEffectCallback, false, true));

            DownLoadPreUIChain.addData(new Utility.Data.CAssetBundleData("preUIBigWin",
                                       CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                                       OnBigWinCallback, false, true));

            // The video manager adds its own downloads to the same chain, passing OnOtherCallback
            // along, before the chain goes to the execution manager for the game scene.
            m_GameVideoMgr.AddDownloadGameVideoChain(DownLoadPreUIChain, OnOtherCallback);
            Utility.Data.CExcutionStatusManager._Instance.addData(DownLoadPreUIChain, Utility.Data.CExcutionStatusManager.ESceneType.GAME);
        }

        void OnWinEffectCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            // m_result is a GameObject, so this calls the GameObject overload below, not itself.
            OnWinEffectCallback(data.m_result);
        }

        void OnBigWinCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnBigWinCallback(data.m_result);
        }

        void OnWinEffectCallback(GameObject _go)
        {
            m_GameControl.SetWinEffect(_go);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        void OnBigWinCallback(GameObject _go)
        {
            m_GameControl.SetBigWin(_go);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }
        void OnOtherCallback()
        {
            m_GameVideoMgr.LoadGameVideo();
            completeMatter(RecordStatus.EDeliveryRelayStation.OTHER);
        }

        void OnGameVideoCallBack(Video_Play.VideoSource[] _AryVideoSource)
        {
            m_GameControl.InitVideoUrl(_AryVideoSource);
        }

        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            // m_GameControlMgr is set before OnPlayClick is subscribed, since that handler reads
            // the bet from it; the video manager is initialised before the controller subscribes
            // to view and rate events.
            m_GameControlMgr = m_GameControlStructure as CGameControlMgr;
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;
            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);
            if(null != m_gamehelp)
                m_gamehelp.ShowHelp(false);
            m_GameVideoMgr.Initial();
            m_GameControl.Initial(m_GameControlMgr);
        }
    }
}
