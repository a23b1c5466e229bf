/*
 * Drives one slot game by pairing a model, which turns raw byte data into structures the view can
 * use, with a view that animates them. Each public call writes into the model first and then
 * passes the model's derived data to the view along with a completion callback. Every getter the
 * view receives therefore reflects the most recent model setter.
 */
namespace ISlot
{
    public class CSlotGame<INIT_DATA, SPIN_VIEW_DATA, REWARD_DATA> 
    {
        ISlotModel<INIT_DATA, SPIN_VIEW_DATA, REWARD_DATA>   m_slotModel;
        ISlotView<INIT_DATA, SPIN_VIEW_DATA, REWARD_DATA>    m_slotView;

        public CSlotGame(
            ISlotModel<INIT_DATA, SPIN_VIEW_DATA, REWARD_DATA>    _slotModel,
            ISlotView<INIT_DATA, SPIN_VIEW_DATA, REWARD_DATA>       _slotView)
        {
            m_slotModel = _slotModel;
            m_slotView =_slotView;
        }

        /// <summary>
        /// The model must parse the init bytes before the view is built, because getInitViewData
        /// reads what initSlotModel stored.
        /// </summary>
        public void initSlotGame(byte[] _btInitData,
                                 SpinClickCallback _spinClickCallback)
        {
            //1.model初始化
            m_slotModel.initSlotModel(_btInitData);

            //2.view初始化(包含reel、最上層grid、界面參數初始化)
            m_slotView.initSlotView(m_slotModel.getInitViewData(),_spinClickCallback);
        }

        public void setPlayerGetBonusCallBack(PlayerGetBonusCallBack _playerGetBonusCallBack)
        {
            m_slotView.setBonusCallBack(_playerGetBonusCallBack);
        }

        public void showBonusReward(int _iBonusReward, BonusRewardEndCallBack _bonusRewardCallback)
        {
            m_slotModel.setBonusReward(_iBonusReward);
            // The view gets the amount read back from the model rather than the raw argument, so
            // it shows whatever value the model stored.
            m_slotView.showBonusReward(m_slotModel.getBonusReward(), _bonusRewardCallback);
        }

        /// <summary>
        /// 盤面的結果解壓縮(1.初始化界面、2.spin結果、3.feature結果)，轉成view可以用的結構
        /// </summary>
        public void spinSlotGame(byte[] _btSpinData,
                                 int _iBet,
                                 SlotSpinStopCallback _spinEndCallback)
        {
            //1.model 解析盤面結果
            m_slotModel.setSpinData(_btSpinData, _iBet);

            //2.view 盤面演出
            m_slotView.spinSlot(m_slotModel.getSpinViewData(), _spinEndCallback);
        }

        /// <summary>
        /// 結算盤面展示,包含install、bonus等表演
        /// </summary>
        public void showGameReward(ShowRewardEndCallback _rewardEndCallback)
        {
            // No data is passed in here; the reward shown comes from the model state left by the
            // last setSpinData call.
            m_slotView.showSlotReward(m_slotModel.getRewardData(), _rewardEndCallback);
        }

        /// <summary>
        /// 重置slot，等待下一次spin
        /// </summary>
        public void readyGameToStart()
        {
            m_slotView.setReadyToSpin();
        }
    }
}
