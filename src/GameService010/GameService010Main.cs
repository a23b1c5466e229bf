/*
 * Runs the scene-level controller of a 3-row by 5-column slot game and is reached through a lazily
 * cached singleton. CustomInit registers three wait matters and queues the download of three
 * prefabs. The win-effect and big-win callbacks hand their prefab to m_normalGame and then
 * complete the matching matter. Incoming messages are dispatched on their first byte: a start
 * message resets the result-ready flag and draws the grid, while a result message either builds
 * ServerData for RoundData to evaluate or shows an error and returns to the lobby. Free-game
 * display and its state are delegated to m_changeBG.
 */
using RecordStatus = Public.RecordStatus;
namespace GameService010
{
    using Public;
    using System;
    using UnityEngine;
    using Utility.Data;

    public class GameService010Main : GameInstance
    {
        public Public.CGameControlMgr m_GameControlMgr;
        /// <summary>
        /// Cached singleton reference, filled lazily by Instance and cleared in OnDestroy.
        /// </summary>
        private static GameService010Main instance;
        /// <summary>
        /// Indexed by column. Each bar's m_listSlotUnit is indexed by row, which is how initSlot
        /// and RoundData.checkDesk address the grid.
        /// </summary>
        public SlotBar[] m_arrSlotBar;
        public NormalGame m_normalGame;
        /// <summary>
        /// Parsed result of the latest result message. RoundData reads its grid, free-game grids
        /// and money values.
        /// </summary>
        public ServerData m_serverData;
        public DisplayObj m_displayObj;
        public ParticleMoving[] m_particleMoving;
        public LinePosData m_LinePosData;
        public ChangeBackground m_changeBG;
        /// <summary>
        /// Cleared when a start message arrives and set once a result has been parsed into
        /// m_serverData. Other code reads and writes it through _bServerAlready.
        /// </summary>
        private bool m_bServerAlready;
        /// <summary>
        /// Symbol sprites indexed by symbol id. getSymbolSprite hands out entries from this array.
        /// </summary>
        [SerializeField]
        private Sprite[] m_sprIcon;

        private void Awake()
        {
        }

        public override void backToSelector()
        {
        }

        /// <summary>
        /// Free-game and animation state belong to m_changeBG. These properties only read its
        /// fields, so m_changeBG must be assigned before either property is read.
        /// </summary>
        public bool _bIntoFreeGame
        {
            get
            {
                return this.m_changeBG.m_bIntoFreeGame;
            }
        }

        public bool _bOnAnimation
        {
            get
            {
                return this.m_changeBG.m_bOnAnimation;
            }
        }

        public bool _bServerAlready
        {
            get
            {
                return this.m_bServerAlready;
            }
            set
            {
                this.m_bServerAlready = value;
            }
        }

        /// <summary>
        /// Searches the scene on first access and caches the result, yielding null when no instance
        /// exists. Once OnDestroy clears the cache, the next access searches the scene again.
        /// </summary>
        public static GameService010Main Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = UnityEngine.Object.FindObjectOfType(typeof(GameService010Main)) as GameService010Main;
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers the three wait matters first, then queues a single processing chain that
        /// downloads three prefabs for the GAME scene. The win-effect and big-win callbacks each
        /// complete their own matter. The game-control prefab is passed to setGameControlMgr.
        /// </summary>
        public override void CustomInit()
        {
            base.addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            base.addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            base.addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
            CDataProcessingChain element = new CDataProcessingChain(UILoading.ELoadType.NONE, false);
            element.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, new ADataConverterPackage<GameObject, GameObject>.replyResult(this.setGameControlMgr), false, true));
            element.addData(new CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB, new ADataConverterPackage<GameObject, GameObject>.replyResult(this.OnWinEffectCallback), false, true));
            element.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, new ADataConverterPackage<GameObject, GameObject>.replyResult(this.OnBigWinCallback), false, true));
            CExcutionStatusManager._Instance.addData(element, CExcutionStatusManager.ESceneType.GAME);
        }

        public void fadeOutFreeGame()
        {
            this.m_changeBG.exitFreeGame();
        }

        public void onSlotShock()
        {
            SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_clipNGStop, 1f);
        }

        /// <summary>
        /// Bounds-checked lookup: a symbol below 0, or at or beyond the array length, yields null
        /// instead of throwing. initEventSymbolSprite registers this method as the symbol-sprite
        /// callback.
        /// </summary>
        private Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite sprite = null;
            if ((0 <= _iSymbol) && (this.m_sprIcon.Length > _iSymbol))
            {
                sprite = this.m_sprIcon[_iSymbol];
            }
            return sprite;
        }

        public override void gameInitialData(byte[] data)
        {
            this.m_normalGame.InitPlayBGM();
        }

        public override void initEventSymbolSprite()
        {
            this.m_CallbackGetSymbolSprite = new CGameControlStructure.delegateGetSymbolSprite(this.getSymbolSprite);
        }

        /// <summary>
        /// Draws the 3x5 grid from data[1..15], laid out row by row after the message-id byte. Row
        /// i, column j reads data[1 + j + 5 * i], so row 1, column 2 reads data[8]. A packet
        /// shorter than 16 bytes throws.
        /// </summary>
        private void initSlot(ref byte[] data)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    this.m_arrSlotBar[j].m_listSlotUnit[i].setSprite(data[1 + j + (5 * i)]);
                }
            }
        }

        /// <summary>
        /// Dispatches on the first byte: 11 goes to RcvGameStart, 20 goes to RcvGameResult, and any
        /// other value is ignored.
        /// </summary>
        public override void NetworkHandle(ref byte[] data)
        {
            byte num = data[0];
            if (num == 11)
            {
                this.RcvGameStart(ref data);
            }
            else if (num == 20)
            {
                this.RcvGameResult(ref data);
            }
        }

        /// <summary>
        /// Unwraps the converter reply and forwards the prefab to the GameObject overload.
        /// </summary>
        private void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            this.OnBigWinCallback(data.m_result);
        }

        private void OnBigWinCallback(GameObject _go)
        {
            this.m_normalGame.SetBigWin(_go);
            // The matter is completed only after the prefab has been handed to m_normalGame, so
            // anything waiting on it finds the effect already set.
            base.completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        private void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Stores m_GameControlStructure as CGameControlMgr first, because m_normalGame.init
        /// receives it and RoundData's bet lookup reads it. The help panel is attached and hidden
        /// before the normal game is initialised.
        /// </summary>
        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            this.m_GameControlMgr = (Public.CGameControlMgr)this.m_GameControlStructure;
            this.m_GameControlMgr.SetCanvasCamera(this.m_GameCamera);
            this.m_GameControlMgr.gamehelp = this.m_gamehelp;
            this.m_gamehelp.ShowHelp(false);
            this.m_normalGame.init(this.m_GameControlMgr);
        }

        /// <summary>
        /// Unwraps the converter reply and forwards the prefab to the GameObject overload.
        /// </summary>
        private void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            this.OnWinEffectCallback(data.m_result);
        }

        private void OnWinEffectCallback(GameObject _go)
        {
            this.m_normalGame.SetWinEffect(_go);
            base.completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        /// <summary>
        /// data[1] acts as a status byte. A value of 1 parses the packet into a new ServerData,
        /// marks the result ready and passes the raw packet to m_normalGame.setData. A value of 0
        /// reads an error payload starting at offset 2, shows it and returns to the lobby. Any
        /// other value is ignored.
        /// </summary>
        private void RcvGameResult(ref byte[] data)
        {
            byte num = data[1];
            if (num != 0)
            {
                if (num == 1)
                {
                    this.m_serverData = new ServerData(ref data);
                    this.m_bServerAlready = true;
                    this.m_normalGame.setData(data);
                }
            }
            else
            {
                ByteArray byteArray = new ByteArray(data) {
                    position = 2
                };
                MainService.ShowErrorMsgAndGoLobby(byteArray, @"gameService010\GameService010Main\RcvGameResult", 3);
            }
        }

        /// <summary>
        /// Clears the ready flag before drawing the new grid, so _bServerAlready stays false until
        /// the matching result has been parsed.
        /// </summary>
        private void RcvGameStart(ref byte[] data)
        {
            this.m_bServerAlready = false;
            this.initSlot(ref data);
        }

        /// <summary>
        /// Forwards the free-game count and current round to m_changeBG.enterFreeGame.
        /// </summary>
        public void setFreeGameCount(int count, int currentRound)
        {
            this.m_changeBG.enterFreeGame(count, currentRound);
        }

        public void setFreeGameText(int totalCount)
        {
            this.m_changeBG.setFreeGameCount(totalCount);
        }

        /// <summary>
        /// Builds ServerData from one canned packet and sets the ready flag, as RcvGameResult does
        /// for status 1, but never calls m_normalGame.setData.
        /// </summary>
        public void setTestServerData()
        {
            byte[][] buffer2 = new byte[11][];
            buffer2[0] = new byte[] { 0x14, 1, 0, 0, 0x9c, 0x4a, 0, 0, 0x16, 0x7f, 0, 13, 7, 1, 12, 5, 
                12, 12, 1, 12, 4, 12, 1, 3, 4, 0, 13, 0, 0, 0, 10, 1, 
                5, 1, 7, 5, 2, 2, 0, 4, 8, 4, 4, 5, 5, 13, 7, 1, 
                2, 13, 3, 6, 4, 4, 5, 4, 7, 6, 9, 1, 13, 5, 2, 3, 
                8, 1, 11, 5, 4, 4, 12, 3, 8, 5, 4, 0, 0, 7, 3, 2, 
                13, 0, 10, 4, 2, 2, 6, 13, 7, 8, 7, 0, 5, 1, 4, 9, 
                1, 4, 4, 8, 8, 1, 8, 4, 6, 6, 12, 2, 4, 12, 1, 13, 
                0, 12, 0, 10, 11, 0, 6, 4, 8, 5, 7, 9, 0, 9, 0, 8, 
                7, 0, 1, 0, 8, 2, 3, 0, 2, 2, 4, 3, 2, 1, 3, 3, 
                0, 5, 4, 2, 12, 3, 3, 10, 6, 13, 1, 9, 8, 4, 12, 7, 
                2, 10, 4, 0, 4, 1, 4, 2, 1, 2, 7, 2, 5, 7, 1, 3, 
                0, 1, 9, 0, 9, 3, 0, 6, 0, 0, 6, 9, 4, 7, 4, 3, 
                4, 0, 5, 2, 12, 4, 6, 6, 0, 9, 11, 8, 0, 6, 0, 3, 
                3, 13, 9, 1, 9, 6, 12, 4, 8, 4, 2, 5, 3, 13, 1, 0, 
                12, 4, 8, 6, 11, 6, 13, 2, 1, 4, 5, 3, 4, 6, 4, 2, 
                12, 6, 1, 2, 1, 1, 0, 2, 6, 2, 0, 2, 7, 2, 4, 0, 
                4, 4, 6, 0, 6, 6, 2, 1, 1, 3, 3, 3, 7, 3, 8, 1, 
                5, 9, 1, 3, 5, 3, 4, 0, 4, 8, 5, 3, 0, 13, 4, 1, 
                2, 12, 12, 0, 5, 7, 5, 6, 3, 10, 8, 2, 12, 8, 0, 12, 
                6, 8, 1, 6, 11, 8, 10, 1, 7, 2, 1, 3, 9, 9, 13, 8, 
                3, 6, 0, 7, 8, 9, 9, 7, 5, 3, 1, 4, 0, 1, 12, 1, 
                5, 12, 3, 0, 12, 8, 1, 3, 3, 12, 0, 2, 2, 1, 8, 4, 
                6, 4, 5, 3, 2, 12, 13, 1, 5, 12, 3, 4, 3, 1, 13, 7, 
                2, 0, 0, 3, 0, 5, 4, 2, 6, 1, 2, 6, 8, 4, 7, 1, 
                3, 2, 8, 12, 9, 0, 8, 1, 13, 12, 2, 3, 10, 6, 3, 3, 
                13, 6, 4, 1, 5, 9, 13, 2, 1, 2, 1, 0, 6, 0, 4, 0, 
                3, 2, 9, 4, 5, 5, 3, 6, 13, 5, 1, 2, 9, 4, 2, 5, 
                6, 5, 8, 4, 1, 3, 1, 6, 4, 2, 4, 7, 7, 0, 0, 0, 
                2, 5, 6, 0, 1, 1, 7, 1, 3, 1, 0, 1, 2, 7, 13, 3, 
                3, 3, 3, 1, 3, 8, 1, 5, 1, 0, 5
             };
            buffer2[1] = new byte[] { 
                20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 0x33, 0x13, 5, 2, 10, 12, 12, 12, 10, 8, 12, 5, 3, 3, 6, 12, 4, 4, 7, 9, 1, 8, 9, 
                6, 2, 0, 7, 8, 1, 2, 6, 5, 8, 10, 0, 4, 8, 6, 7, 10, 8, 2, 5, 1, 8, 13, 13, 2, 9, 6, 8, 2, 5, 12, 12, 
                5, 1, 6, 9, 4, 10, 5, 7, 3, 3, 2, 2, 0, 12, 0, 2, 2, 0, 13, 6, 7, 12, 9, 1, 6, 8, 1, 1, 6, 6, 0, 4, 
                1, 5, 4, 6, 8, 6, 6, 0, 1, 4, 0, 2, 4, 3, 0, 1, 12, 1, 13, 5, 8, 1, 3, 1, 3, 9, 8, 7, 8, 1, 6, 8, 
                9, 0, 6, 12, 0, 8, 3, 1, 12, 4, 12, 6, 4, 7, 1, 5, 7, 3, 5, 5, 3, 7, 7, 1, 10, 1, 9, 5, 9, 7, 5, 0, 
                7, 1, 13, 9, 5, 1, 0, 6, 3, 8, 13, 13, 4, 9, 2, 4, 13, 4, 6, 12, 13, 2, 0, 9, 0, 3, 6, 2, 0, 7, 3, 7, 
                0, 1, 12, 7, 7, 0, 7, 12, 0, 2, 1, 2, 1, 2, 4, 3, 4, 1, 5, 6, 4, 4, 1, 1, 8, 2, 4, 5, 2, 1, 5, 12, 
                2, 2, 13, 0, 2, 6, 6, 3, 9, 6, 0, 7, 7, 3, 3, 8, 13, 3, 10, 0, 6, 6, 10, 5, 2, 0, 5, 0, 3, 13, 0, 3, 
                1, 3, 5, 4, 12, 0, 2, 11, 5, 2, 3, 8, 7, 8, 3, 9, 4, 5, 4, 5, 2, 9, 2, 0, 7, 9, 5, 3, 7, 2, 2, 4, 
                4, 3, 8, 0, 9, 4, 5, 7, 2, 1, 10, 0, 12, 0, 3, 0, 3, 5, 0, 6, 2, 2, 5, 10, 9, 0, 2, 6, 4, 3, 9, 12, 
                0, 4, 2, 7, 7, 5, 0, 7, 4, 9, 5, 3, 13, 7, 11, 5, 7, 10, 0, 0, 7, 9, 6, 2, 0, 7, 7, 3, 7, 1, 0, 12, 
                0, 2, 9, 0, 5, 5, 8, 2, 3, 12, 0, 3, 1, 7, 13, 4, 9, 5, 0, 13, 5, 9, 7, 8, 8, 6, 8, 3, 1, 12, 4, 1, 
                10, 8, 7, 4, 0, 8, 8, 3, 6, 2, 2, 1, 5, 12, 4, 7, 7, 6, 0, 3, 1, 13, 3, 7, 7, 13, 3, 5, 10, 8, 4, 5, 
                10, 8, 9, 13, 5, 1, 0, 10, 6, 3, 5, 1, 8, 5, 5, 13, 3, 5, 7, 2, 10, 1, 9, 2, 4, 2, 5, 0, 3, 4, 7, 4, 
                5, 4, 12, 1, 1, 7, 5, 1, 6, 4, 2, 7, 2, 8, 3, 0, 12, 8, 7, 5, 7, 8, 3, 8, 4, 3, 0, 8
             };
            buffer2[2] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 0, 0x2d, 0, 13, 0, 0, 0, 10, 1, 5, 1, 7, 5, 2, 2, 0, 4 };
            buffer2[3] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 10, 0x34, 0, 12, 1, 5, 8, 9, 7, 5, 3, 1, 0, 11, 7, 9, 5 };
            buffer2[4] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 6, 0xbc, 0, 7, 5, 5, 4, 11, 6, 4, 2, 0, 10, 9, 8, 7, 6 };
            buffer2[5] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 0, 0, 7, 6, 5, 4, 3, 2, 1, 4, 8, 0, 1, 3, 5, 7, 10 };
            buffer2[6] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 4, 0x2b, 6, 6, 6, 7, 1, 0, 0, 13, 13, 13, 13, 13, 0, 2, 5 };
            buffer2[7] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 0, 0xff, 5, 8, 10, 6, 4, 8, 0, 1, 1, 1, 2, 13, 13, 12, 1 };
            buffer2[8] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 2, 0x8a, 6, 8, 4, 1, 0, 0, 2, 6, 9, 5, 10, 11, 13, 3, 13 };
            buffer2[9] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 3, 0xe8, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13 };
            buffer2[10] = new byte[] { 20, 1, 0, 1, 0x1b, 0xd7, 0, 0, 3, 0xe8, 13, 5, 13, 13, 13, 5, 13, 13, 13, 13, 5, 13, 13, 5, 13 };
            byte[] logInfo = buffer2[1];
            this.m_serverData = new ServerData(ref logInfo);
            this.m_bServerAlready = true;
        }
    }
}
