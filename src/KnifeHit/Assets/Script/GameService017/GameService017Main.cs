/*
 * Connects server packets and the shared control panel to GameService17Controller for one game
 * screen. CustomInit registers wait items and queues three prefab loads. The effect callbacks hand
 * their prefab to the controller and complete their item, while OnObtainGameControlCallback wires
 * up the panel and its start button. OnPlayClick starts the spin and then either requests a result
 * from the server or lets the controller continue without packet data. NetworkHandle routes
 * replies to initial setup, the spin result or the bonus game.
 */
using Public;
using UnityEngine;
using RecordStatus = Public.RecordStatus;
namespace GameService017
{
    public class GameService017Main : GameInstance
    {
        ///<summary> 
        ///unity元件
        ///</summary>
        [SerializeField]
        GameService17Controller m_GameControl;
        //指揮官
        private static GameService017Main _instance;

        private CGameControlMgr m_GameControlMgr;
        [SerializeField]
        private Sprite[] m_sprIcon;

        /// <summary>
        /// Searches the scene on first access and caches the result; it returns null when the scene
        /// has no such component.
        /// </summary>
        public static GameService017Main Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType(typeof(GameService017Main)) as GameService017Main;
                return _instance;
            }
        }
        #region 唯讀事件

        public void OnPlayClick()
        {
            m_GameControl.StartRun();

            // In offline play the controller gets null in place of a server packet.
            if (GameNetworkMgr._bOffline)
            {
                m_GameControl.SendData(null);
            }
            else if (null != m_GameControlMgr)
            {
                // The request holds the spin packet code plus the bet in thousands as one byte. A
                // bet of 5000 sends 5, and any remainder below 1000 is dropped by integer
                // division.
                byte[] byteData = { (byte)PRO.ProBuffCode.AIRPLANE, (byte)(m_GameControlMgr._iBetMoney / 1000) };
                bool bRcv = GameNetworkMgr.Current.su(byteData);
            }
            else
            {
                m_GameControl.SendData(null);
            }
        }

        private Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite _cSymbolSprite = null;

            // A symbol number outside the icon array yields null instead of throwing.
            if (0 <= _iSymbol && m_sprIcon.Length > _iSymbol)
            {
                _cSymbolSprite = m_sprIcon[_iSymbol];
            }
            return _cSymbolSprite;
        }


        #endregion

        #region 程式邏輯

        // 接收第一次初始訊息
        public override void gameInitialData(byte[] data)
        {
            m_GameControl.InitEnterGame();
        }

        // 返回捲軸選單
        public override void backToSelector()
        {

        }

        // 接收GameServerGW的封包
        public override void NetworkHandle(ref byte[] data)
        {
            // 獎金遊戲
            if(data[0] == (byte)PRO.ProBuffCode.BONEGAME_RESULT)
            {
                // 開始獎金遊戲
                m_GameControl.BonusStart();
                // BonusStart runs before the bonus begins. If the win animation ends during the
                // bonus, settlement then waits for BonusOver, which receives the bonus money.
                BonusMgr.Instance.StartBonus(data, this, m_GameControl.BonusOver);
            }
			
            // Other codes fall through without any action.
            switch (data[0])
            {
                //接收初始訊息
                case (byte)PRO.ProBuffCode.INIT_GAME:
                    RevInitial(data);
                    break;
                //接收遊戲開始訊息
                case (byte)PRO.ProBuffCode.AIRPLANE:
                    RcvGameStart(data);
                    break;
            }

        }

        // 給定數字取得圖片
        public override void initEventSymbolSprite()
        {
            // Registers getSymbolSprite as the callback that turns a symbol number into a sprite.
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }
        #endregion

        #region 自建函數
        //接收初始訊息(封包)
        private void RevInitial(byte[] Data)
        {
            ByteArray cByteData = new ByteArray(Data);
            // Skips the code byte at index 0 and the byte after it, reaching the nine icon bytes.
            cByteData.position = 2;

            int[] _iAryIcon = new int[9];
            for (int i = 0; i < 9; i++)
            {
                // Each byte has 1 subtracted, so a byte of 3 becomes 2 and a byte of 0 becomes -1.
                _iAryIcon[i] = (int)cByteData.readUnsignedByte() - 1;
            }
            m_GameControl.InitData(_iAryIcon);
        }
        //接收遊戲開始訊息(封包)
        private void RcvGameStart(byte[] Data)
        {
            // The whole packet, code byte included, goes to the controller for parsing.
            m_GameControl.SendData(Data);
        }

        public override void CustomInit()
        {
            // The two effect wait items are completed by their callbacks below once each prefab
            // arrives.
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
            Utility.Data.CDataProcessingChain _cLoadPrefabProcessingChain = new Utility.Data.CDataProcessingChain(UILoading.ELoadType.NONE);
            _cLoadPrefabProcessingChain.addData(new Utility.Data.CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr));
            _cLoadPrefabProcessingChain.addData(new Utility.Data.CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback));
            _cLoadPrefabProcessingChain.addData(new Utility.Data.CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback));
            // The chain runs in the shared execution manager under the game scene type.
            Utility.Data.CExcutionStatusManager._Instance.addData(_cLoadPrefabProcessingChain, Utility.Data.CExcutionStatusManager.ESceneType.GAME);
        }
        
        private void OnWinEffectCallback(Utility.Data.ADataConverterPackage<GameObject,GameObject>.Data data)
        {
            // Unwraps the loaded prefab and passes it to the GameObject overload.
            OnWinEffectCallback(data.m_result);
        }
        private void OnBigWinCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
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
            // m_GameControlMgr must be set before a play click, because OnPlayClick only sends a
            // server request while it is non-null.
            m_GameControlMgr = (CGameControlMgr)m_GameControlStructure;
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;
            // Pressing start on the panel now calls OnPlayClick.
            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);

            if (m_gamehelp != null)
            {
                m_gamehelp.ShowHelp(false);
            }
            // The controller gets the panel last, after the camera, help and start listener are
            // set up.
            m_GameControl.Initial(m_GameControlMgr);
        }

        #endregion
    }
}
