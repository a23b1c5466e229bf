/*
 * Entry component for this game: it loads its prefabs, hooks the start button and routes network
 * packets to the controller. CustomInit registers three wait items and queues three asset-bundle
 * prefabs; each callback passes its prefab on and completes its wait item. Once the game control
 * structure is obtained, it is cast, wired to OnPlayClick and handed to the controller's Initial.
 * Incoming packets are dispatched by their first byte: 19 starts the bonus, 11 sets the initial
 * board and 21 delivers a spin result.
 */
using UnityEngine;

namespace GameService012
{
    public class GameService012Main : GameInstance
    {
        private static GameService012Main _instance;

        [SerializeField]
        private GameService012Controller m_GameControl = null;

        private Public.CGameControlMgr m_GameControlMgr = null;

        [SerializeField]
        private Sprite[] m_sprIcon = null;

        public static GameService012Main Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Found lazily by type on first access and then cached.
                    _instance = FindObjectOfType(typeof(GameService012Main)) as GameService012Main;
                }
                return _instance;
            }
        }


        public void OnPlayClick()
        {
            // The view starts spinning before any data is requested; offline, SendData receives
            // null at once.
            m_GameControl.StartRun();

            byte[] btbuf = null;
            if (GameNetworkMgr._bOffline == true)
            {
                m_GameControl.SendData(btbuf);
            }
            else
            {
                // The bet is sent in units of 1000; a bet of 5000 sends 5, and the byte cast keeps
                // only the low 8 bits.
                var bPlay = GameNetworkMgr.Current.su(new byte[] { 21, (byte)(m_GameControlMgr._iBetMoney / 1000) });
            }
        }

        private Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite sprReturn = null;
            // Returns null for a negative or out-of-range symbol instead of throwing.
            if (0 <= _iSymbol && m_sprIcon.Length > _iSymbol)
            {
                sprReturn = m_sprIcon[_iSymbol];
            }
            return sprReturn;
        }

        public override void gameInitialData(byte[] data)
        {

        }

        public override void backToSelector()
        {

        }

        public override void NetworkHandle(ref byte[] data)
        {
            // Byte 19 is checked apart from the switch, which handles only 11 and 21 and ignores
            // any other leading byte.
            if (data[0] == 19)
            {
                Public.BonusMgr.Instance.StartBonus(data, this, m_GameControl.BonusOver);
            }

            switch (data[0])
            {
                case 11:
                    {
                        RevInitial(data);
                        break;
                    }
                case 21:
                    {
                        RcvGameStart(data);
                        break;
                    }
            }
        }

        public override void initEventSymbolSprite()
        {
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }

        void RevInitial(byte[] Data)
        {
            //盤面
            ByteArray byteArray = new ByteArray(Data);
            // Position 1 skips the leading type byte.
            byteArray.position = 1;
            int[] _UnitData = new int[15];
            byte _Unit;
            // Seven bytes fill cells 0 to 13, two 4-bit values per byte: the high nibble goes to
            // the even cell and the low nibble to the next one, so 0x3A gives cell 0 = 3 and cell
            // 1 = 10. An eighth byte fills cell 14 from its low nibble only.
            for (int i = 0; i < 14; i += 2)
            {
                _Unit = byteArray.readUnsignedByte();
                _UnitData[i + 1] = _Unit & 0xF;
                _UnitData[i] = (_Unit & 0xF0) >> 4;
            }
            _Unit = byteArray.readUnsignedByte();
            _UnitData[14] = _Unit & 0xF;

            m_GameControl.InitData(_UnitData);
        }

        void RcvGameStart(byte[] Data)
        {
            Debug.Log("初始盤面：" + Utility.CArrays.ToString(Data));
            m_GameControl.SendData(Data);
        }

        public override void CustomInit()
        {
            // Each wait item added here stays open until its completeMatter call.
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            Utility.Data.CDataProcessingChain _data = new Utility.Data.CDataProcessingChain(UILoading.ELoadType.NONE, false);
            _data.addData(new Utility.Data.CAssetBundleData("preUIGameControl",
                CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                new Utility.Data.ADataConverterPackage<GameObject, GameObject>.replyResult(setGameControlMgr), false, true));
            _data.addData(new Utility.Data.CAssetBundleData("preUIWinEffect",
                CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                new Utility.Data.ADataConverterPackage<GameObject, GameObject>.replyResult(OnWinEffectCallback), false, true));
            _data.addData(new Utility.Data.CAssetBundleData("preUIBigWin",
                CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                new Utility.Data.ADataConverterPackage<GameObject, GameObject>.replyResult(OnBigWinCallback), false, true));
            Utility.Data.CExcutionStatusManager._Instance.addData(_data, Utility.Data.CExcutionStatusManager.ESceneType.GAME);
        }
        /// <summary>
        /// The Data overloads unpack m_result and forward it to the GameObject overloads below.
        /// </summary>
        private void OnWinEffectCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnWinEffectCallback(data.m_result);
        }
        private void OnBigWinCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnBigWinCallback(data.m_result);
        }
        private void OnWinEffectCallback(GameObject _go)
        {
            m_GameControl.SetWinEffect(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }
        private void OnBigWinCallback(GameObject _go)
        {
            m_GameControl.SetBigWin(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        override protected void OnObtainGameControlCallback(GameObject _go)
        {
            // The structure is cast and set up before the controller's Initial, because Initial
            // stores this manager and later reads the bet from it.
            m_GameControlMgr = (Public.CGameControlMgr)m_GameControlStructure;
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;
            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);

            if (m_gamehelp != null)
                m_gamehelp.ShowHelp(false);

            m_GameControl.Initial(m_GameControlMgr);
        }
    }
}
