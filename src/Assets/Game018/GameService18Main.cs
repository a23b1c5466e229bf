/*
 * Sets up this game's scene and links the network to the presentation controller. At start it
 * queues three prefab bundle loads, and each load hands its object to the controller and marks its
 * wait matter complete. A play click starts the reels and then supplies a result, which is random
 * when offline or comes from the server reply when online. Incoming packets are sent on by their
 * first byte. Two of them carry 49 grid symbols packed two per byte, which are unpacked before
 * reaching the controller.
 */
using UnityEngine;
using GameService018;
using Public;
using Utility;
using Utility.Data;
using Stores;

namespace GameService018
{
    public class GameService18Main : GameInstance
    {
        public CGameControlMgr m_GameControlMgr = null;
        [SerializeField]
        GameService18Controller m_GameControl;

        public static GameData m_GameData = null;
        int[] data = null;

        static int MAX_UNIT = 0;
        static int MAX_ICONTYPE = 0;
        static int MIN_BET = 0;

        [SerializeField]
        int m_Show = 0;
        [SerializeField]
        Sprite[] m_sprIcon = null;

        /// <summary>
        /// The GameData instance is held in a static field, so it is fetched only the first time
        /// any instance wakes.
        /// </summary>
        void Awake()
        {
            if (m_GameData == null)
            {
                m_GameData = GameData.Instance;
            }
        }

        /// <summary>
        /// Registers three wait matters first and then chains the matching bundle loads. Each
        /// callback completes its own matter once its prefab is handed over.
        /// </summary>
        override public void CustomInit()
        {

            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            CDataProcessingChain _DataProcessingChain = new CDataProcessingChain(UILoading.ELoadType.NONE, false);
            _DataProcessingChain.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr, false, true));
            _DataProcessingChain.addData(new CAssetBundleData("preUIWinScore", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback, false, true));
            _DataProcessingChain.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback, false, true));
            CExcutionStatusManager._Instance.addData(_DataProcessingChain, CExcutionStatusManager.ESceneType.GAME);
        }

        void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnWinEffectCallback(data.m_result);
        }

        void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnBigWinCallback(data.m_result);
        }

        void OnWinEffectCallback(GameObject _go)
        {
            m_GameControl.SetWinEffect(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        void OnBigWinCallback(GameObject _go)
        {
            m_GameControl.SetBigWin(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        /// <summary>
        /// Casts the loaded control structure to the game manager, then gives it the camera and
        /// help object. It also hooks the start-game event to OnPlayClick.
        /// </summary>
        override protected void OnObtainGameControlCallback(GameObject _go)
        {
            m_GameControlMgr = (CGameControlMgr)m_GameControlStructure;
            
    		m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;

            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);

            if (m_gamehelp != null)
            {
                m_gamehelp.ShowHelp(false);
            }
        }

        /// <summary>
        /// Reels start spinning before the result exists. Offline, each of the 49 cells gets
        /// Random.Range(0, 7), which gives 0 to 6 because the upper bound is excluded for integers.
        /// A non-zero m_Show replaces that with a fixed grid. Online, the bet divided by 1000 is
        /// sent as one byte, so a bet of 5000 is sent as 5.
        /// </summary>
        public void OnPlayClick()
        {
            m_GameControl.StartRun();
            if (GameService018.GameNetworkMgr._bOffline)
            {
                data = new int[49];
                string _sLog = "";
                for (int i = 0; i < 49; i++)
                {
                    data[i] = UnityEngine.Random.Range(0, 7);
                    _sLog += data[i] + ",";
                }
                if (m_Show != 0)
                {
                    data = new int[] { 0, 8, 0, 0, 1, 5, 4, 2, 1, 2, 5, 0, 0, 0, 2, 5, 5, 6, 4, 1, 10, 3, 3, 3, 6, 4, 0, 1, 5, 9, 4, 1, 3, 2, 1, 6, 6, 5, 0, 1, 3, 2, 5, 1, 8, 0, 6, 2, 3 };
                }
                m_GameControl.SetResult(data);
            }
            else
            {
                GameService018.GameNetworkMgr.Current.su(new byte[] { 0x15,(byte)(m_GameControl.getBetMoney()/1000)});
            }
        }

        /// <summary>
        /// Returns null for negative symbols or symbols past the end of the sprite array.
        /// </summary>
        Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite _sprResult = null;
            if (0 <= _iSymbol)
            {
                if (m_sprIcon.Length > _iSymbol)
                {
                    _sprResult = m_sprIcon[_iSymbol];
                }
            }

            return _sprResult;
        }

        /// <summary>
        /// Ignores the packet and starts the controller with the manager assigned in
        /// OnObtainGameControlCallback.
        /// </summary>
        override public void gameInitialData(byte[] data)
        {
            m_GameControl.Initial(m_GameControlMgr);
        }

        override public void backToSelector()
        {
        }

        /// <summary>
        /// Packet 0x13 is the bonus reply; it starts the bonus with BonusOver as its finish
        /// callback. 0x0B carries the initial grid and 0x15 the spin result.
        /// </summary>
        public override void NetworkHandle(ref byte[] data)
        {
            if (data[0] == 0x13)
            {
                BonusMgr.Instance.StartBonus(data, this, m_GameControl.BonusOver);
            }
            switch (data[0])
            {
                case 0x0B:
                    RevInitial(data);
                    break;
                case 0x15:
                    RcvGameStart(data);
                    break;
            }
        }

        public override void initEventSymbolSprite()
        {
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }

        /// <summary>
        /// Reads from byte 1. Each byte gives two cells, high nibble first, so 0x5A gives 5 then
        /// 10. Cell 48 has no partner, so it takes the whole 25th byte.
        /// </summary>
        void RevInitial(byte[] Data)
        {
            ByteArray _TreasurePackageHeader = new ByteArray(Data);
            _TreasurePackageHeader.position = 1;
            int[] _result = new int[49];
            {
                byte _byte;
                for (int i = 0; i < _result.Length; i += 2)
                {
                    _byte = _TreasurePackageHeader.readUnsignedByte();
                    if (i == _result.Length - 1)
                    {
                        _result[i] = _byte;
                    }
                    else
                    {
                        _result[i] = (_byte & 0xF0) >> 4;
                        _result[i + 1] = _byte & 0x0F;
                    }
                }
            }
            m_GameControl.ResetAssign(_result);
        }

        /// <summary> 開始 Game. </summary>
        void RcvGameStart(byte[] Data)
        {
            // Byte 1 is a status flag. Any value other than 1 makes the error reader start at byte
            // 2, and the player is sent back to the lobby.
            ByteArray _TreasurePackageHeader = new ByteArray(Data);

            if (Data[1] != 0x1)
            {
                _TreasurePackageHeader.position = 2;
                MainService.ShowErrorMsgAndGoLobby(_TreasurePackageHeader, "gameService018\\GameService18Main\\RcvGameStart", 0x3);
                return;
            }
            m_GameControl.setData(Data);
            _TreasurePackageHeader.position = 2;

            // After the status come a 4-byte round id, a 4-byte server score, a 2-byte code that
            // is read but not used, and a 2-byte symbol count.
            uint _uiGameRoundID = _TreasurePackageHeader.readUInt(4);
            uint _ulServerScore = _TreasurePackageHeader.readUInt(4);
            m_GameControl.iServerScore = (int)_ulServerScore;
            setServerGameResult(ref Data, _uiGameRoundID, _ulServerScore);

            int _RecognitionCode = _TreasurePackageHeader.readInt(2);
            int _uiGameResultCount = _TreasurePackageHeader.readInt(2);

            byte _byteData;
            System.Collections.Generic.List<int> _byteResult = new System.Collections.Generic.List<int>();
            // Each byte gives two nibbles. With a count of 49 the loop reads 24 bytes and yields
            // 48 values, and the odd count then takes one more whole byte as the last value.
            for (int i = 0; i < _uiGameResultCount - 1; i += 2)
            {
                _byteData = _TreasurePackageHeader.readUnsignedByte();
                _byteResult.Add((_byteData & 0xF0) >> 4);
                _byteResult.Add(_byteData & 0x0F);
            }

            if (_uiGameResultCount % 2 != 0)
            {
                _byteData = _TreasurePackageHeader.readUnsignedByte();
                _byteResult.Add(_byteData);
            }

            int[] _gameResult = new int[49];

            // GameData turns the unpacked list into the grid array that is given to the reels.
            _gameResult = m_GameData.ParseGameData(_byteResult);
            m_GameControl.SetResult(_gameResult);
        }
    }
}
