/*
 * Runs this game's scene-level flow: it queues asset bundle loads for the control panel, win
 * effect and big-win effect, wires the loaded control manager to the play button, and routes
 * server packets by command byte. Pressing play starts the controller's run and then either calls
 * SendData with null offline or sends a start request. The start reply and the initial reel data
 * come back through NetworkHandle into the controller. The play handler is attached only once the
 * control manager arrives, so the bet it reads is always available.
 */
using DG.Tweening;
using UnityEngine;
using Public;
using Utility.Data;
using RecordStatus = Public.RecordStatus;

namespace GameService009
{
    public class GameService009Main : GameInstance
    {
        private static GameService009Main _instance;
        /// <summary>
        /// Looks up the scene's instance on first access and caches it; it stays null if none
        /// exists.
        /// </summary>
        public static GameService009Main Instance
        {
            get {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(GameService009Main)) as GameService009Main;
                }
                return _instance;
            }
        }

        [SerializeField]
        private GameService09Controller m_GameControl;
        /// <summary>
        /// Set in OnObtainGameControlCallback; OnPlayClick reads the bet from here.
        /// </summary>
        private CGameControlMgr m_GameControlMgr;
        [SerializeField]
        private Sprite[] m_sprIcon;

        [SerializeField]
        private GameObject m_prefabCustomWinEffect;

        /// <summary>
        /// Fired by the control manager's start event. The controller begins its run before any
        /// request goes out. Offline, SendData gets null instead of a server packet. Online, a
        /// two-byte packet carries the start command and the bet divided by 1000, so a bet of 5000
        /// is sent as 5.
        /// </summary>
        public void OnPlayClick()
        {
            m_GameControl.StartRun();
            if(GameNetworkMgr._bOffline)
            {
                m_GameControl.SendData(null);
            }
            else
            {
                GameNetworkMgr.Current.su(new byte[] { (byte)StructMainGame.CA_START_GAME, (byte)(m_GameControlMgr._iBetMoney / 1000) });
            }
        }

        private Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite result = null;
            // Any id outside the array, such as -1 or m_sprIcon.Length, gives null.
            if (0 <= _iSymbol && _iSymbol < m_sprIcon.Length)
                result = m_sprIcon[_iSymbol];
            return result;
        }

        public override void gameInitialData(byte[] data)
        {
            // The incoming data is not read here; the reel values arrive separately through
            // RevInitial.
            m_GameControl.InitEnterGame();
        }

        public override void backToSelector()
        {

        }
        
        public override void NetworkHandle(ref byte[] data)
        {
            // The bonus check is separate from the switch below; BonusMgr receives the packet with
            // BonusOver as its callback.
            if (data[(int)StructGeneral.ENetwork_Data_Order.EORDER_GAME_COMMAND] == (byte)StructMainGame.AC_RX_BONUS_RESULT)
            {
                Public.BonusMgr.Instance.StartBonus(data, this, m_GameControl.BonusOver);
            }
            switch (data[(int)StructGeneral.ENetwork_Data_Order.EORDER_GAME_COMMAND])
            {
                //初始化遊戲
                case (byte)StructMainGame.AC_RE_GAME_INITIAL:
                    {
                        RevInitial(data);
                    }
                    break;
                //遊戲開始
                case (byte)StructMainGame.AC_RX_GAME_START:
                    {
                        RcvGameStart(data);
                    }
                    break;
            }
        }
        public override void initEventSymbolSprite()
        {
            // Registers getSymbolSprite as the callback that maps symbol ids to sprites.
            m_CallbackGetSymbolSprite = new CGameControlStructure.delegateGetSymbolSprite(getSymbolSprite);
        }
        /// <summary>
        /// 初始化資料
        /// </summary>
        /// <param name="Data"></param>
        private void RevInitial(byte[] Data)
        {
            ByteArray source = new ByteArray(Data);
            // Reading starts at byte 1, skipping the packet's first byte.
            source.position = 1;
            int[] tmp_Data = new int[19];

            byte tmpByte;
            // Nine bytes each hold two 4-bit values, high nibble first, and fill entries 0 to 17.
            // For example, a byte 0x3A gives 3 and then 10, so every value lies between 0 and 15.
            for (int i = 0; i < 18; i += 2)
            {
                tmpByte = source.readUnsignedByte();
                tmp_Data[i] = (tmpByte & 0xF0) >> 4;
                tmp_Data[i + 1] = tmpByte & 0x0F;
            }
            // The tenth byte supplies only entry 18, from its high nibble; its low nibble is
            // ignored.
            tmpByte = source.readUnsignedByte();
            tmp_Data[18] = (tmpByte & 0xF0) >> 4;
            m_GameControl.InitData(tmp_Data);
        }

        private void RcvGameStart(byte[] Data)
        {
            // Byte 1 holds the result code. On success the whole packet goes to SendData, the same
            // call OnPlayClick makes with null when offline.
            if (Data[1] == (byte)EServiceInitialCode.ESERVICE_INITIAL_OK)
            {
                m_GameControl.SendData(Data);
            }
            else
            {
                // Otherwise the error details are read from byte 2 onward and the player is sent
                // back to the lobby.
                MainService.ShowErrorMsgAndGoLobby(new ByteArray(Data) { position = 2 }, "gameService009\\GameService009Main\\RcvGameStart", 3);
            }
        }

        public override void CustomInit()
        {
            // Each wait is cleared by completeMatter; the callbacks below clear the win-effect and
            // big-win waits.
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            var dataProc = new CDataProcessingChain(UILoading.ELoadType.NONE, false);
            dataProc.addData(new CAssetBundleData("preUIGameControl",
                CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                setGameControlMgr));

            // If the custom win effect implements IComboWinEffect, it is used at once and the
            // preUIWinScore bundle is never loaded; otherwise the win effect comes from that
            // bundle.
            var customWinEffect = Instantiate(m_prefabCustomWinEffect);
            if (customWinEffect.GetComponent(typeof(IComboWinEffect)) != null)
            {
                OnWinEffectCallback(customWinEffect);
            }
            else
            {
                dataProc.addData(new CAssetBundleData("preUIWinScore",
                    CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                    OnWinEffectCallback));
            }
                

            dataProc.addData(new CAssetBundleData("preUIBigWin",
                CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                OnBigWinCallback));

            // The chain is queued for the game scene, and its loads finish later through the
            // callbacks.
            CExcutionStatusManager._Instance.addData(dataProc, CExcutionStatusManager.ESceneType.GAME);
        }
        private void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            // The bundle overloads unwrap the loaded object and forward it to the GameObject
            // overloads, so both paths end in the same setup and wait completion.
            OnWinEffectCallback(data.m_result);
        }
        private void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnBigWinCallback(data.m_result);
        }
        private void OnWinEffectCallback(GameObject _go)
        {
            m_GameControl.SetWinEffect(_go);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }
        private void OnBigWinCallback(GameObject _go)
        {
            m_GameControl.SetBigWin(_go);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            // The explicit cast throws if the base class's control structure is not a
            // CGameControlMgr.
            m_GameControlMgr = (CGameControlMgr)m_GameControlStructure;
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;
            // Because the start event is hooked here, OnPlayClick can only fire after
            // m_GameControlMgr is assigned above.
            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);
            if (m_gamehelp != null)
            {
                m_gamehelp.ShowHelp(false);
            }
            
            // The controller is initialised last, after the camera, help and start event are
            // wired.
            m_GameControl.Initial(m_GameControlMgr);
        }
    }
}
