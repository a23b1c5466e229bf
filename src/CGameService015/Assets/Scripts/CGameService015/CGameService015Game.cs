/*
 * Game entry component that builds the view prefab, the model and the CSlotGame linking them. It
 * loads the game-control, win-effect and big-win prefabs, and drives the spin and bonus round
 * trips with the server. Initial data may arrive before or after CustomInit. Both paths store it
 * and use m_bGameInit so initSlotGame runs once, after the slot game exists. A spin goes from
 * onStartGame (request), through NetworkHandle (reply) and receiveGameData, to onSpinStop,
 * showGameReward and onTurnOver, which readies the next spin. A bonus reply goes through BonusMgr
 * and onBonusEnd into the same reward display.
 */
using UnityEngine;
using ISlot;
using Public;
using Utility.Data;

using ADataConverterPackage_GameObject_GameObject = Utility.Data.ADataConverterPackage<UnityEngine.GameObject, UnityEngine.GameObject>;
using AData_GameObject_GameObject = Utility.Data.ADataConverterPackage<UnityEngine.GameObject, UnityEngine.GameObject>.Data;

namespace GameService015
{
    /// <summary>
    /// 遊戲本體
    /// </summary>
    public class CGameService015Game : GameInstance
    {
        private CGameControlMgr m_GameControlMgr;

        #region serialized private var
        [SerializeField]
        private CGameService15ResourceMgr m_resMgr;

        [SerializeField]
        private CTestSelector m_TestServer;

        [SerializeField]
        private GameObject m_prefebView;
        [SerializeField]
        private Transform m_tfCanvas;

        [SerializeField]
        private GameObject m_comboWinEffect;
        #endregion

        /// <summary>
        /// Bets are sent as whole units of 1000. A bet of 5000 is sent as 5, and 2500 is sent as 2.
        /// </summary>
        private static int UNIT_BET = 1000;

        #region View
        private CSlotGame<CGameService015InitData, CGameService015SpinData, CGameService015RewardData> m_SlotGame;
        private ISlotView<CGameService015InitData, CGameService015SpinData, CGameService015RewardData> m_SlotView;
        private ISlotModel<CGameService015InitData, CGameService015SpinData, CGameService015RewardData> m_SLotModel;
        #endregion

        private int m_iBet;

        private byte[] m_btAryInitData;
        private bool m_bGameInit = false;

        /// <summary>
        /// 在Unity端測試時 true
        /// </summary>
        private bool m_bTest;

        void Start()
        {
            // With m_bTest false, the test selector object is hidden, and spins and bonuses go to
            // GameNetworkMgr.
            m_bTest = false;
            if (m_bTest)
            {
                gameInitialData(m_TestServer.btInitPaket);
            }
            else
            {
                m_TestServer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// initView must come before init, because the CSlotGame constructor and the load callbacks
        /// use m_SlotView.
        /// </summary>
        public override void CustomInit()
        {
            // Each wait matter registered below is completed by its own load callback.
            initView();
            init();

            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
            CDataProcessingChain processCartoon = new CDataProcessingChain(UILoading.ELoadType.NONE);
            processCartoon.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr));

            // If the serialized prefab already carries an IComboWinEffect, it is instantiated
            // directly and the win-score bundle is not queued.
            if (null != m_comboWinEffect.GetComponent(typeof(Public.IComboWinEffect)))
            {
                OnWinEffectCallback(Instantiate(m_comboWinEffect));
            }
            else
            {
                processCartoon.addData(new CAssetBundleData("preUIWinScore", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback));
            }
            processCartoon.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback));
            CExcutionStatusManager._Instance.addData(processCartoon, CExcutionStatusManager.ESceneType.GAME);

            // Covers initial data that arrived before the slot game was built.
            if (m_btAryInitData != null && !m_bGameInit)
            {
                m_SlotGame.initSlotGame(m_btAryInitData, onStartGame);
                m_bGameInit = true;
            }
        }
        /// <summary>
        /// Each bundle callback overload unwraps the loaded GameObject and forwards it to the
        /// GameObject overload, which also completes the matching wait matter.
        /// </summary>
        private void OnWinEffectCallback(ADataConverterPackage_GameObject_GameObject.Data data)
        {
            OnWinEffectCallback(data.m_result);
        }
        private void OnBigWinCallback(ADataConverterPackage_GameObject_GameObject.Data data)
        {
            OnBigWinCallback(data.m_result);           
        }       
        private void OnWinEffectCallback(GameObject _go)
        {       
            m_SlotView.setWinEffect(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }
        private void OnBigWinCallback(GameObject _go)
        {
            SetBigWin(_go);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }
        /// <summary>
        /// 初始化View
        /// </summary>
        private void initView()
        {
            // Parented under the canvas, with scale and position reset. The view component is
            // found through its interface type.
            GameObject goView = Instantiate(m_prefebView) as GameObject;
            setGameObjectNormal(goView, m_tfCanvas);
            m_SlotView = goView.GetComponent(typeof(ISlotView<CGameService015InitData, CGameService015SpinData, CGameService015RewardData>)) as ISlotView<CGameService015InitData, CGameService015SpinData, CGameService015RewardData>;
        }

        public void SetBigWin(GameObject _go)
        {
            // The big-win object is parented under this game object, not the canvas.
            setGameObjectNormal(_go, this.transform);
            var temp = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
            m_SlotView.setBigWin(temp);
        }



        /// <summary>
        /// 取得CGameControlMgr
        /// </summary>
        /// <param name="_go"></param>
        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            // The view also receives the control object and registers its spin click on it.
            m_GameControlMgr = _go.GetComponent(typeof(CGameControlMgr)) as CGameControlMgr;
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;
            m_SlotView.setCGameControlMgr(_go);
        } 

        /// <summary>
        /// 初始化slot game
        /// </summary>
        private void init()
        {
            m_SLotModel = new CGameService015Model();
            m_SlotGame = new CSlotGame<CGameService015InitData, CGameService015SpinData, CGameService015RewardData>(m_SLotModel, m_SlotView);
            m_SlotGame.setPlayerGetBonusCallBack(onGetBonus);
        }

        /// <summary>
        /// Does nothing for a null or empty argument. Only the first value is used as the bet.
        /// </summary>
        public void onStartGame(params int[] _iBet)
        {
            if (_iBet != null)
            {
                if (_iBet.Length > 0)
                {
                    m_iBet = _iBet[0];
                    if (m_bTest)
                    {
                        receiveGameData(m_TestServer.btArySelectedPaket);
                    }
                    else
                    {
                    // The first byte, 21, is 0x15, the value NetworkHandle routes back to
                    // receiveGameData. The second byte is the bet in units.
                    byte[] writeData = new byte[2] { 21, (byte)(m_iBet / UNIT_BET) };
                    GameNetworkMgr.Current.su(writeData);

                    }

                }
            }
        }

        /// <summary>
        /// Requests the bonus round. Request byte 19 is 0x13, the reply value that NetworkHandle
        /// passes to BonusMgr.
        /// </summary>
        private void onGetBonus()
        {
            if (m_bTest)
            {
                Public.BonusMgr.Instance.StartBonus(m_TestServer.btAryBonusPaket, this, onBonusEnd);
            }
            else
            {
                // The server's 0x13 reply starts the bonus in NetworkHandle.
                byte[] writeData = new byte[1] { 19 };
                GameNetworkMgr.Current.su(writeData);

            }
        }
        /// <summary>
        /// The bonus reward is shown first, and then the normal game reward, before the turn ends.
        /// </summary>
        private void onBonusEnd(int _iBonusReward)
        {
            m_SlotGame.showBonusReward(_iBonusReward, onBonusRewardShowEnd);
        }
        private void onBonusRewardShowEnd()
        {
            m_SlotGame.showGameReward(onTurnOver);
        }

        private void receiveGameData(byte[] _btGameData)
        {
            m_SlotGame.spinSlotGame(_btGameData, m_iBet, onSpinStop);
        }

        private void onSpinStop()
        {
            m_SlotGame.showGameReward(onTurnOver);
        }

        private void onTurnOver()
        {
            m_SlotGame.readyGameToStart();
        }

        /// <summary>
        /// 初始化資料
        /// </summary>
        /// <param name="_btAryData">遊戲一開始可能沒辦法馬上拿到資料 可能會拿到戲相關的資料</param>
        public override void gameInitialData(byte[] _btAryData)
        {
            // Stored in every case. If the slot game is not built yet, CustomInit runs
            // initSlotGame later.
            m_btAryInitData = _btAryData;
            if (m_SlotGame != null)
            {
                if (!m_bGameInit)
                {
                    m_SlotGame.initSlotGame(m_btAryInitData, onStartGame);
                    m_bGameInit = true;
                }
            }
        }

        public override void backToSelector()
        {

        }

        /// <summary>
        /// 處理Network
        /// </summary>
        /// <param name="_btAryData"></param>
        public override void NetworkHandle(ref byte[] _btAryData)
        {

            // Routes by the first byte. Replies with any other first byte are ignored here.
            if (_btAryData[0] == 0x15)
            {
                receiveGameData(_btAryData);
            }
            else if (_btAryData[0] == 0x13)
            {
                Public.BonusMgr.Instance.StartBonus(_btAryData, this, onBonusEnd);
            }
        }

        /// <summary>
        /// 初始symbol image method
        /// </summary>
        public override void initEventSymbolSprite()
        {
            m_CallbackGetSymbolSprite = getSymbolSprite;
        }

        /// <summary>
        /// 取得moment sprite
        /// </summary>
        /// <param name="_iSymbol"></param>
        /// <returns></returns>
        private Sprite getSymbolSprite(int _iSymbol)
        {
            Sprite spriteIcon = null;

            // Symbols outside the icon array return null.
            if (0 <= _iSymbol && m_resMgr.m_sprAryIcon.Length > _iSymbol)
            {
                spriteIcon = m_resMgr.m_sprAryIcon[_iSymbol];
            }

            return spriteIcon;
        }

        /// <summary>
        /// Scale and local position are reset after parenting.
        /// </summary>
        private void setGameObjectNormal(GameObject _go, Transform _tfParent)
        {
            Transform goTransform = _go.transform;
            goTransform.SetParent(_tfParent);
            goTransform.localScale = new Vector3(1, 1, 1);
            goTransform.localPosition = new Vector3(0, 0, 0);
        }
    }
}
