/*
 * Generic slot view contract. Its init takes typed data and a spin click callback. The spin, bonus
 * and reward display calls each pair their data with a completion callback. Setters supply a bonus
 * callback, effects and a control manager.
 */
using Public;
using UnityEngine;

namespace ISlot
{
  public interface ISlotView<INIT_DATA, SPIN_VIEW_DATA, REWARD_DATA>
  {
    void initSlotView(INIT_DATA _initData, SpinClickCallback _spinClickCallback);

    void spinSlot(SPIN_VIEW_DATA _spinData, SlotSpinStopCallback _spinStopCallback);

    void showBonusReward(int _iBonusReward, BonusRewardEndCallBack _bonusRewardEndCallBack);

    void showSlotReward(REWARD_DATA _rewardData, ShowRewardEndCallback _showRewardEndCallback);

    void setBonusCallBack(PlayerGetBonusCallBack _playerGetBonusCallBack);

    void setReadyToSpin();

    void setWinEffect(GameObject _goWinEffect);

    void setBigWin(CGameControlBigWin _bigWinEffect);

    void setCGameControlMgr(GameObject _goGameControlMgr);
  }
}
