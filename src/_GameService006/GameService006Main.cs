/*
 * Runs the client side of a slot game with 15 symbol cells, connecting asset loading, network
 * packets and a controller that plays the reels. CustomInit registers three pending items and
 * queues three prefab loads; each load callback hands its prefab to the controller and marks its
 * item complete. When the game control object arrives, its start event is wired to OnPlayClick.
 * OnPlayClick either makes up an offline result or sends a bet request. Server replies come in
 * through NetworkHandle, which dispatches on the first byte. Initial symbols and spin results are
 * read as 15 unsigned bytes and passed to the controller.
 */
using UnityEngine;
using SimpleJSON;
using Public;
using Utility.Data;
using Utility;
using System;
using RecordStatus = Public.RecordStatus;

namespace GameService006
{
    public class GameService006Main : GameInstance
    {
        public CGameControlMgr m_GameControlMgr;
        [SerializeField]
        private GameService006Controller m_GameControl;
        /// <summary>
        /// Number of symbol cells; sizes every symbol array that is read or sent.
        /// </summary>
        static int MAX_UNIT = 15;
        static int MAX_ICONTYPE;
        static int MIN_BET;

        /// <summary>
        /// Symbol data used offline, and in place of server symbols when m_bTest is set.
        /// </summary>
        [SerializeField]
        int[] data = new int[15];
        [SerializeField]
        bool m_bTest;
        [SerializeField]
        Sprite[] m_sprIcon;

        public GameService006Main()
        {
            
        }

        /// <summary>
        /// Each registered wait matter is paired with one prefab load whose callback completes it,
        /// so the three names must stay in step.
        /// </summary>
        public override void CustomInit()
        {
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            CDataProcessingChain _dataProcessingChain = new CDataProcessingChain(UILoading.ELoadType.NONE, false);

            _dataProcessingChain.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr, false, true));	//Load GameControl.prefab
            _dataProcessingChain.addData(new CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback, false, true));
            _dataProcessingChain.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback, false, true));

            CExcutionStatusManager._Instance.addData(_dataProcessingChain, CExcutionStatusManager.ESceneType.GAME);
        }

        /// <summary>
        /// Unwraps the loaded result from the chain's data package and forwards it to the
        /// GameObject overload.
        /// </summary>
        private void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data data) { OnWinEffectCallback(data.m_result); }
        private void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data data) { OnBigWinCallback(data.m_result); }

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

        /// <summary>
        /// Casts the base class's control structure, so it must be a CGameControlMgr. Hooks
        /// onStartGame so the start button runs OnPlayClick, and hides help if a help object
        /// exists.
        /// </summary>
        protected override void OnObtainGameControlCallback(GameObject _go)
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
        /// Starts the reel run before any result exists. The result arrives later through
        /// SetResult, either right away offline or when the server replies.
        /// </summary>
        public void OnPlayClick()
        {
            m_GameControl.StartRun();
            if (GameNetworkMgr._bOffline)
            {
                data = new int[MAX_UNIT];
                for (int i = 0; i < MAX_UNIT; i++)
                {
                    data[i] = UnityEngine.Random.Range(0, 10);
                }
                data = new int[] { 0, 0, 0, 0, 0, 8, 8, 8, 0, 0, 9, 9, 9, 4, 4 };
                m_GameControl.SetResult(data);
            }
            else
            {
                // Two-byte request: a command byte and the bet money divided by 90 with integer
                // division, narrowed to a byte.
                Byte[] pRequest = {
                                     (byte) 0x14,
                                     (byte)(m_GameControl.getBetMoney()/90)
                                  };
                bool _bSendPacket = GameNetworkMgr.Current.su(pRequest);
            }
            return;
        }

        /// <summary>
        /// Returns null for a negative or out-of-range symbol instead of throwing, so callers must
        /// cope with a missing sprite.
        /// </summary>
        Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite _sprIcon = null;

            if (0 <= _iSymbol)
            {
                if (m_sprIcon.Length > _iSymbol)
                {
                    _sprIcon = m_sprIcon[_iSymbol];
                }
            }

            return _sprIcon;
        }

        public override void gameInitialData(byte[] data)
        {
            m_GameControl.Initial(m_GameControlMgr);
        }
        public override void backToSelector()
        {
        }

        /// <summary>
        /// A first byte of 19 goes to the bonus manager with BonusOver as its completion callback
        /// and skips the switch. Other codes that are not listed are ignored.
        /// </summary>
        public override void NetworkHandle(ref byte[] data)
        {
            if (data[0] == 19)
            {
                Public.BonusMgr.Instance.StartBonus(data, this, m_GameControl.BonusOver);
                return;
            }
            switch (data[0])
            {
                case 11:
                    RevInitial(data);
                    break;
                case 20:
                    RcvGameStart(data);
                    break;
            }
        }

        public override void initEventSymbolSprite()
        {
            m_CallbackGetSymbolSprite = new CGameControlStructure.delegateGetSymbolSprite(getSymbolSprite);
            return;
        }
        /// <summary>
        /// Layout: one command byte, then MAX_UNIT symbol bytes starting at offset 1.
        /// </summary>
        private void RevInitial(Byte[] Data)
        {
            ByteArray byteArray = new ByteArray(Data);
            byteArray.position = 1;
            int[] IconData = new int[MAX_UNIT];
            for (int i = 0; i < MAX_UNIT; i++)
            {
                IconData[i] = byteArray.readUnsignedByte();
            }
            m_GameControl.ResetAssign(IconData);
        }
        /// <summary>
        /// Byte 1 is a status: any value other than 1 passes the rest of the packet, from offset 2,
        /// to the error handler and returns to the lobby. On success, bytes 2–5 hold the chip pool,
        /// bytes 6–9 hold the score, and 15 symbol bytes follow from offset 10.
        /// </summary>
        private void RcvGameStart(Byte[] Data)
        {
            ByteArray byteArray = new ByteArray(Data);
            if (Data[1] != 0x01)
            {
                byteArray.position = 2;
                MainService.ShowErrorMsgAndGoLobby(byteArray, "gameService006\\GameService006Main\\RcvGameStart", 3);
                return;
            }

            // The controller gets the full raw packet before it is parsed here.
            m_GameControl.setData(Data);

            byteArray.position = 2;
            uint uiChipMoneyPool = byteArray.readUInt(4);
            uint uiScore = byteArray.readUInt(4);


            m_GameControl.iServerScore = (int)uiScore;

            setServerGameResult(ref Data, uiChipMoneyPool, uiScore);

            int[] iAryIconData = new int[MAX_UNIT];
            for (int i = 0; i < MAX_UNIT; i++)
            {
                iAryIconData[i] = byteArray.readUnsignedByte();
            }

            // In test mode the parsed server symbols are replaced by the inspector array, but the
            // pool and score from the server are still applied.
            if (m_bTest)
            {
                iAryIconData = data;
            }
            m_GameControl.SetResult(iAryIconData);
        }

    }
}
