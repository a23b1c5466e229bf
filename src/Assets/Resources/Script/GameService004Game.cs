/*
 * Assembles a slot game from a model, the serialized view and a generic CSlotGame that drives
 * both. It also loads the control, win-effect and big-win prefabs from asset bundles and relays
 * network packets. Game start needs two things, which may arrive in either order: CustomInit must
 * have built the game, and the init packet must have arrived; m_bGameInit guards against starting
 * twice. In a round, pressing start sends packet 20 with the bet multiple; the type-20 reply spins
 * the reels; onSpinStop shows the reward; and onTurnOver readies the next round. A bonus sends
 * packet 19, and the type-19 reply runs BonusMgr, which ends in onBonusEnd.
 */
using UnityEngine;
using ISlot;
using Public;
using RecordStatus = Public.RecordStatus;

namespace GameService004
{
    public class GameService004_Game : GameInstance
    {
        /// <summary>
        /// The start packet carries the bet divided by this step in one byte.
        /// </summary>
        private static int UNIT_BET = 800;
        [SerializeField]
        private GameService004_View m_GameService004View = null;
        /// <summary>
        /// These three are created in init, which CustomInit calls; they stay null before then,
        /// which is why gameInitialData checks m_SlotGame.
        /// </summary>
        private CSlotGame<CGameService004InitData, CGameService004SpinData, CGameService004RewardData> m_SlotGame;
        private ISlotView<CGameService004InitData, CGameService004SpinData, CGameService004RewardData> m_GameView;
        private ISlotModel<CGameService004InitData, CGameService004SpinData, CGameService004RewardData> m_GameModel;

        // 客戶端自己的主遊戲圖檔
        [SerializeField]
        private CSlotIcon m_SlotIcons = null;
        // 保存遊戲初始化封包 client-server 溝通用
        private byte[] m_btAryInitData = null;
        /// <summary>
        /// Set once initSlotGame has been called, so CustomInit and gameInitialData cannot both
        /// start the game.
        /// </summary>
        private bool m_bGameInit = false;
        // 保存所選Bet
        private int m_iBet = 0;

        [SerializeField]
        private FruitTester m_fruitTester = null;

        private bool m_bTest = false;

        // 初始
        private void Start()
        {
            // With this set to false, only the else branch runs and the tester component is
            // disabled.
            m_bTest = false; // 是否啟用測試模式 

            if (m_bTest)
            {
                // 開啟測試器
                m_fruitTester.initTest();
                // 執行遊戲Init
                gameInitialData(m_fruitTester.getInitData());
            }
            else
            {
                // 關閉測試器
                m_fruitTester.enabled = false;
            }
        }

        public override void backToSelector() { }

        // 客戶端遊戲初始化時 
        public override void CustomInit()
        {
            // 客戶端遊戲初始化
            init();

            // 要等待Download完成的足跡
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            // Each wait entry for the win effects is cleared by completeMatter in its matching
            // load callback.
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

            // 使用Asset加載器之前的使用的加載工具(準備載入的內容)
            Utility.Data.CDataProcessingChain loadData = new Utility.Data.CDataProcessingChain(UILoading.ELoadType.NONE, false);
            // 客戶端遊戲控制台
            loadData.addData(new Utility.Data.CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                new Utility.Data.ADataConverterPackage<GameObject, GameObject>.replyResult(setGameControlMgr), false, true));
            // Each bundle request returns its prefab through the callback named in its entry.
            loadData.addData(new Utility.Data.CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                new Utility.Data.ADataConverterPackage<GameObject, GameObject>.replyResult(OnWinEffectCallback), false, true));
            loadData.addData(new Utility.Data.CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                new Utility.Data.ADataConverterPackage<GameObject, GameObject>.replyResult(OnBigWinCallback), false, true));

            // Asset加載器之前的使用的加載工具 加入到控制器中
            Utility.Data.CExcutionStatusManager._Instance.addData(loadData, Utility.Data.CExcutionStatusManager.ESceneType.GAME);

            // 如果已得到初始化封包 那麼就開始初始化遊戲
            if (m_btAryInitData != null)
            {
                if (!m_bGameInit)
                {
                    m_SlotGame.initSlotGame(m_btAryInitData, onStartGame);
                    m_bGameInit = true;
                }
            }
        }

        public override void gameInitialData(byte[] _btAryData)
        {
            m_btAryInitData = _btAryData;
            // If CustomInit has not run yet, the packet is only stored, and CustomInit starts the
            // game later.
            if (m_SlotGame != null && !m_bGameInit)
            {
                m_SlotGame.initSlotGame(m_btAryInitData, onStartGame);
                m_bGameInit = true;
            }
        }

        // 處理從網絡返回的 按照封包的類型作出數據的處理
        public override void NetworkHandle(ref byte[] _btAryData)
        {
            // The first byte is the packet type: 20 is a spin result and 19 a bonus result. Any
            // other type is ignored.
            switch (_btAryData[0])
            {
                // 開始遊戲
                case 20:
                    // Uses the bet that onStartGame stored when the start packet was sent.
                    m_SlotGame.spinSlotGame(_btAryData, m_iBet, onSpinStop);
                    break;

                // 小遊戲
                case 19:
                    Public.BonusMgr.Instance.StartBonus(_btAryData, this, onBonusEnd);
                    break;
            }
        }

        // 客戶端的註冊 Key:String(協議) value:一個給出數值返回圖片的函數接口
        public override void initEventSymbolSprite()
        {
            // The shared symbol lookup is pointed at this game's icon set.
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }

        // 客戶端初始化時 註冊的 Event 客戶端要如何取得圖示的函數
        private Sprite getSymbolSprite(int _iSymbol)
        {
            return m_SlotIcons.getIcon(_iSymbol);
        }

        // 獲得贏分動畫
        private void OnWinEffectCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            // Unwraps the loader result and passes the prefab to the GameObject overload.
            OnWinEffectCallback(data.m_result);
        }

        // 獲得大贏分動畫
        private void OnBigWinCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            OnBigWinCallback(data.m_result);
        }

        // 獲得贏分動畫
        private void OnWinEffectCallback(GameObject _go)
        {
            m_GameView.setWinEffect(_go);
            
            // Reports the win-effect bundle as done only after the view holds the effect.
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        // 獲得大贏分動畫
        private void OnBigWinCallback(GameObject _go)
        {
            setBigWin(_go);
            
            // 等待Download完成的足跡
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        // 初始化遊戲
        private void init()
        {
            // The serialized view component is used through its interface.
            m_GameView = m_GameService004View;
            m_GameModel = new GameService004_Model();
            m_SlotGame = new CSlotGame<CGameService004InitData, CGameService004SpinData, CGameService004RewardData>(m_GameModel, m_GameView);
            // The slot game calls onGetBonus when a round enters the bonus.
            m_SlotGame.setPlayerGetBonusCallBack(onGetBonus);
        }

        // 將GameController設定到遊戲中
        protected override void OnObtainGameControlCallback(GameObject _goGameControl)
        {
            if (_goGameControl != null)
            {
                // Before the view receives the object, the control manager gets the camera and
                // help reference; the view then hooks into its start and pause events.
                CGameControlMgr CGCM = _goGameControl.GetComponent(typeof(CGameControlMgr)) as CGameControlMgr;
                CGCM.SetCanvasCamera(m_GameCamera);
                CGCM.gamehelp = m_gamehelp;
                m_GameView.setCGameControlMgr(_goGameControl);                
            }
            else
            {
                // 缺少資源
            }
        }

        // 設定大贏分
        private void setBigWin(GameObject _goBigWin)
        {
            if (_goBigWin != null)
            {                
                // The big-win object is placed under this object at unit scale and zero local
                // position.
                setTransformNormal(_goBigWin.transform, transform);

                CGameControlBigWin CGCM = _goBigWin.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
                m_GameView.setBigWin(CGCM);
            }
            else
            {
                // 缺少資源
            }
        }

        // 當玩家點選開始按鈕
        private void onStartGame(params int[] _iBetMoneys)
        {
            // Only the first value is used as the bet.
            m_iBet = _iBetMoneys[0];
            if (m_bTest)
            {
                m_SlotGame.spinSlotGame(m_fruitTester.getSpinData(), m_iBet, onSpinStop);
            }
            else
            {                                
                // Example: a bet of 2400 gives the packet {20, 3}, and a bet below 800 sends 0.
                // The round continues when the server's type-20 reply reaches NetworkHandle.
                byte[] btAryStartGame = new byte[] { 20, (byte)(m_iBet / UNIT_BET) };
                // 送出開始遊戲的封包告訴Server要玩拿幾倍的bet玩遊戲            
                bool bSuccess = GameNetworkMgr.Current.su(btAryStartGame);
            }            
        }

        // 玩家如何獲得Bonus 當咱進入Bonus時會觸發此事件
        private void onGetBonus()
        {
            if (m_bTest)
            {
                // In test mode the bonus game is skipped and the tester's reward is shown
                // directly.
                onBonusEnd(m_fruitTester.getBonusReward());
            }
            else
            {
                // 送出開始Bonus的封包 告訴Server你Bonus結束了
                bool bSuccess = GameNetworkMgr.Current.su(new byte[] { 19 });
            }
        }

        // 用戶停止轉動Slot滾輪轉到停止時 在得獎畫面結算時 客戶端需要知道server傳給client的中獎內容
        private void onSpinStop()
        {
            // The reward display ends in onTurnOver, which closes the round.
            m_SlotGame.showGameReward(onTurnOver);
        }

        // 得到Bonus獎金時結束
        private void onBonusEnd(int _iBonusReward)
        {
            // Bonus rounds also end through onTurnOver.
            m_SlotGame.showBonusReward(_iBonusReward, onTurnOver);
        }

        // 畫面結算時(贏分計算完畢 獎金加給玩家) 表示一局遊戲結束 
        private void onTurnOver()
        {
            // 讓遊戲回到可開始狀態
            m_SlotGame.readyGameToStart();
        }

        // 小優化 傳入父類Transform時 判斷瞄點Normal
        private void setTransformNormal(Transform _tf, Transform _tfParent = null)
        {
            // With no parent given, the current parent is kept and only scale and position are
            // reset.
            if (_tfParent != null)
            {
                _tf.SetParent(_tfParent);
            }
            _tf.localScale = Vector3.one;
            _tf.localPosition = Vector3.zero;
        }
    }
}
