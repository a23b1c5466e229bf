/*
 * Unity game entry that builds the slot view from a prefab and wires a CSlotGame with the model
 * and the view. It loads three UI bundles through a CDataProcessingChain, keeping each one
 * registered as a pending matter. A spin sends both side bets at once: onStartGame sends opcode
 * 21, the 0x15 reply runs the spin, and onSpinStop then onTurnOver show the reward and ready the
 * next turn. The bonus path sends 19, handles the 0x13 reply through BonusMgr, and ends through
 * onBonusEnd in the same way.
 */
using UnityEngine;
using ISlot;
using Public;
using Utility.Data;

namespace GameService029
{
    /// <summary>
    /// 遊戲本體: 建立Model與View, 左右兩邊的押注一起送出
    /// </summary>
    public class GameService029_Game : GameInstance
    {
        [SerializeField]
        private CSlotIcon m_SlotIcons;

        [SerializeField]
        private GameObject m_prefebView;
        [SerializeField]
        private Transform m_tfCanvas;

        /// <summary>
        /// Bets are sent in units of this value, so each side must be a multiple of 100 to avoid
        /// truncation.
        /// </summary>
        private static int UNIT_BET = 100;

        private CSlotGame<CGameService029InitData, CGameService029SpinData, CGameService029RewardData> m_SlotGame;
        private ISlotView<CGameService029InitData, CGameService029SpinData, CGameService029RewardData> m_SlotView;

        /// <summary>
        /// Example: a left bet of 300 and a right bet of 500 pack to 300*65536 + 500 = 19661300;
        /// the right bet must fit in 16 bits to stay separate.
        /// </summary>
        private int m_iBet;                 //左bet<<16 | 右bet

        public override void CustomInit()
        {
            GameObject goView = Instantiate(m_prefebView) as GameObject;
            setGameObjectNormal(goView, m_tfCanvas);
            m_SlotView = goView.GetComponent(typeof(ISlotView<CGameService029InitData, CGameService029SpinData, CGameService029RewardData>)) as ISlotView<CGameService029InitData, CGameService029SpinData, CGameService029RewardData>;
            m_SlotGame = new CSlotGame<CGameService029InitData, CGameService029SpinData, CGameService029RewardData>(new GameService029_Model(), m_SlotView);
            m_SlotGame.setPlayerGetBonusCallBack(onGetBonus);

            // OnWinEffectCallback and OnBigWinCallback complete their matters below once their
            // prefabs arrive.
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
            CDataProcessingChain processCartoon = new CDataProcessingChain(UILoading.ELoadType.NONE);
            processCartoon.addData(new CAssetBundleData("preUIGameControlDoubleBetting", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr));
            processCartoon.addData(new CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback));
            processCartoon.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback));
            CExcutionStatusManager._Instance.addData(processCartoon, CExcutionStatusManager.ESceneType.GAME);
        }

        private void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            m_SlotView.setWinEffect(data.m_result);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        private void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            // The big-win instance is parented under this game object with unit scale and zero
            // local position before its CGameControlBigWin is handed to the view.
            setGameObjectNormal(data.m_result, this.transform);
            m_SlotView.setBigWin(data.m_result.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin);
            completeMatter(Public.RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        /// <summary>
        /// 取得雙押注的UIGameControlDoubleBetting
        /// </summary>
        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            UIGameControlDoubleBetting gameControl = _go.GetComponent(typeof(UIGameControlDoubleBetting)) as UIGameControlDoubleBetting;
            gameControl.SetCanvasCamera(m_GameCamera);
            gameControl.gamehelp = m_gamehelp;
            m_SlotView.setCGameControlMgr(_go);
        }

        /// <summary>
        /// Spin: [21, 左bet/100, 右bet/100]
        /// </summary>
        private void onStartGame(params int[] _iBetMoneys)
        {
            m_iBet = _iBetMoneys[0] << 16 | _iBetMoneys[1];
            // For example, bets of 300 and 500 send {21, 3, 5}; each byte keeps only the low 8
            // bits, so a side over 255 units wraps.
            GameNetworkMgr.Current.su(new byte[] { 21, (byte)(_iBetMoneys[0] / UNIT_BET), (byte)(_iBetMoneys[1] / UNIT_BET) });
        }

        private void onGetBonus()
        {
            GameNetworkMgr.Current.su(new byte[] { 19 });
        }

        private void onBonusEnd(int _iBonusReward)
        {
            m_SlotGame.showBonusReward(_iBonusReward, onTurnOver);
        }

        private void onSpinStop()
        {
            m_SlotGame.showGameReward(onTurnOver);
        }

        private void onTurnOver()
        {
            m_SlotGame.readyGameToStart();
        }

        public override void gameInitialData(byte[] _btAryData)
        {
            m_SlotGame.initSlotGame(_btAryData, onStartGame);
        }

        public override void backToSelector()
        {
        }

        /// <summary>
        /// 處理Network: 0x15 spin結果, 0x13 Bonus
        /// </summary>
        public override void NetworkHandle(ref byte[] _btAryData)
        {
            // 0x15 is 21 and 0x13 is 19, the same opcodes that onStartGame and onGetBonus send;
            // any other opcode is ignored.
            if (_btAryData[0] == 0x15)
            {
                m_SlotGame.spinSlotGame(_btAryData, m_iBet, onSpinStop);
            }
            else if (_btAryData[0] == 0x13)
            {
                Public.BonusMgr.Instance.StartBonus(_btAryData, this, onBonusEnd);
            }
        }

        public override void initEventSymbolSprite()
        {
            m_CallbackGetSymbolSprite = m_SlotIcons.getIcon;
        }

        /// <summary>
        /// SetParent keeps the world placement by default, so local scale and position are then
        /// forced to 1 and 0.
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
