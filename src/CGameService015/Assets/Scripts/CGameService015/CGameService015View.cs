/*
 * Slot view that connects the board animator (m_sushiUnitsMgr) to the shared game-control UI and
 * the win effects. setCGameControlMgr registers the spin button, and initSlotView supplies the bet
 * callback and sets up the board. Together these are needed before the first click. A click sends
 * the bet upward and starts the board spin. spinSlot passes the result to the board, which calls
 * back when it stops. showSlotReward then picks the big-win or combo-win display. Callbacks given
 * by the caller are stored and called later from board or effect events.
 */
using UnityEngine;

using ISlot;
using Public;

namespace GameService015
{
    /// <summary>
    /// CGameService015View
    /// </summary>
    public class CGameService015View : MonoBehaviour, ISlotView<CGameService015InitData, CGameService015SpinData, CGameService015RewardData>
    {
        #region var
        private SpinClickCallback m_spinClickCallback;
        private PlayerGetBonusCallBack m_playerGetBonusCallBack;
        private SlotSpinStopCallback m_slotSpinStopCallback;
        private ShowRewardEndCallback m_showRewardEndCallback;

        [SerializeField]
        private CGameService015UnitsMgr m_sushiUnitsMgr;

        [SerializeField]
        private IComboWinEffect m_comboWinEffect;
        [SerializeField]
        private CGameControlBigWin m_bigWinEffect;

        private CGameControlMgr m_gameControlMgr;

        private int m_iEarnMoney;
        #endregion

        public CGameService015View()
        { 

        }

        /// <summary>
        /// 初始化SlotView
        /// </summary>
        /// <param name="_initData"></param>
        /// <param name="_spinClickCallback"></param>
        public void initSlotView(CGameService015InitData _initData, SpinClickCallback _spinClickCallback)
        {
            // With null init data, nothing is set up, including the spin callback that onSpinClick
            // calls.
            if (_initData != null)
            {
                m_spinClickCallback = _spinClickCallback;

                m_sushiUnitsMgr.init(_initData);
                m_sushiUnitsMgr.setShowScoreAniCallBack(showAddScoreAni);
            }
        }

        /// <summary>
        /// spin一次
        /// </summary>
        /// <param name="_spinData"></param>
        /// <param name="_spinStopCallback"></param>
        public void spinSlot(CGameService015SpinData _spinData, SlotSpinStopCallback _spinStopCallback)
        {
            // A null spin result starts nothing, so the stop callback never fires for that spin.
            if (_spinData != null)
            {
                m_gameControlMgr.setGameResultInfo(ref _spinData.m_btArySpinData,
                    _spinData.m_iPlayerMoney_Server, _spinData.m_iPlayerWin_Server);
                m_slotSpinStopCallback = _spinStopCallback;

                //hardCode 暫時
                m_sushiUnitsMgr.setSpinResult(_spinData, onSpinStop);
            }
            else
            {

            }
        }

        /// <summary>
        /// Updates the total win and calls the end callback right away, without waiting for an
        /// animation.
        /// </summary>
        public void showBonusReward(int _iBonusReward, BonusRewardEndCallBack _bonusRewardEndCallBack)
        {
            m_gameControlMgr.setTotalWin(_iBonusReward);
            _bonusRewardEndCallBack();

        }


        /// <summary>
        /// 公布時跳 獎金
        /// </summary>
        /// <param name="_rewardData"></param>
        /// <param name="_showRewardEndCallback"></param>
        public void showSlotReward(CGameService015RewardData _rewardData, ShowRewardEndCallback _showRewardEndCallback)
        {
            // The end callback is stored before either effect starts. Only onWinEffectEnd calls
            // it.
            if (_rewardData != null)
            {
                m_showRewardEndCallback = _showRewardEndCallback;

                // The board runs its bonus-return step only when a bonus was paid.
                if (_rewardData.m_iBonusMoney > 0)
                {
                    m_sushiUnitsMgr.onBonusBack();
                }
                // The big-win threshold is more than 30 times the bet. With a bet of 1000, a win
                // of 30000 uses the combo effect and 30001 uses the big win. The big win is given
                // startWashPoint as its completion, not onWinEffectEnd.
                if (_rewardData.getTotalWinMoney(true)>m_gameControlMgr._iBetMoney*30)
                {
                    m_bigWinEffect.showBigWinMoney(_rewardData.getTotalWinMoney(true), m_gameControlMgr._iBetMoney, m_gameControlMgr.startWashPoint);
                    m_gameControlMgr.readyShareMessage();
                }
                else
                {
                    m_comboWinEffect.showYouWin(_rewardData.getTotalWinMoney(true), onWinEffectEnd);
                }
            }
        }

        #region method
        /// <summary>
        /// 設置beGetBonus callback method
        /// </summary>
        /// <param name="_playerGetBonusCallBack"></param>
        public void setBonusCallBack(PlayerGetBonusCallBack _playerGetBonusCallBack)
        {
            // The board calls doBonusCallback, which forwards to the stored callback only when one
            // is set.
            m_playerGetBonusCallBack = _playerGetBonusCallBack;
            m_sushiUnitsMgr.setBonusCallBack(doBonusCallback);
        }

        /// <summary>
        /// set Reay To Spin
        /// </summary>
        public void setReadyToSpin()
        {
            m_gameControlMgr.startWashPoint();
        }

        /// <summary>
        /// 設置GameControlMgr
        /// </summary>
        /// <param name="_goGameControlMgr"></param>
        public void setCGameControlMgr(GameObject _goGameControlMgr)
        {
            // Must run before any spin or reward call, because those methods use m_gameControlMgr
            // directly.
            m_gameControlMgr = _goGameControlMgr.GetComponent(typeof(CGameControlMgr)) as CGameControlMgr;

            m_gameControlMgr.onStartGame.AddListener(onSpinClick);
        }

        public void setWinEffect(GameObject _go)
        {
            // A null object leaves the previously assigned combo effect in place.
            if (_go != null)
            {
                Transform goTransform = _go.transform;
                goTransform.SetParent(this.transform);
                goTransform.localScale = new Vector3(1, 1, 1);
                goTransform.localPosition = new Vector3(0, 0, 0);

                m_comboWinEffect = _go.GetComponent(typeof(IComboWinEffect)) as IComboWinEffect;
            }
            else
            {

            }


        }
        public void setBigWin(CGameControlBigWin _bigWin)
        {
            m_bigWinEffect = _bigWin;
        }
        #endregion

        /// <summary>
        /// Sets the total win to the amount reported by the board, then tells the board that the
        /// score display is done.
        /// </summary>
        private void showAddScoreAni(int _iEarnMoney, int _iCombo)
        {
            m_iEarnMoney = _iEarnMoney;
            m_gameControlMgr.setTotalWin(m_iEarnMoney);
            m_sushiUnitsMgr.onShowRewardScoreEnd();

        }

        #region callBcak method
        /// <summary>
        /// Sends the bet upward through the callback from initSlotView, then starts the board spin
        /// animation.
        /// </summary>
        private void onSpinClick()
        {
            m_spinClickCallback(m_gameControlMgr._iBetMoney);

            m_sushiUnitsMgr.startSpin();
        }

        /// <summary>
        /// Called by the board when its spin stops. The stored callback is optional.
        /// </summary>
        private void onSpinStop()
        {
            if (m_slotSpinStopCallback != null)
            {
                m_slotSpinStopCallback();
            }
        }

        private void doBonusCallback()
        {
            if (m_playerGetBonusCallBack != null)
            {
                m_playerGetBonusCallBack();
            }
        }

        #endregion
        /// <summary>
        /// Called by the combo-win effect when it finishes. It ends the reward display.
        /// </summary>
        private void onWinEffectEnd()
        {
            if (m_showRewardEndCallback != null)
            {
                m_showRewardEndCallback();
            }
        }
    }
}
