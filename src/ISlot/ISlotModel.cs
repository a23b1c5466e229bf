/*
 * Slot model that is fed raw init and spin bytes plus a bet, and exposes typed view data, reward
 * data and a bonus value.
 */
namespace ISlot
{
  public interface ISlotModel<INIT_DATA, SPIN_VIEW_DATA, REWARD_DATA>
  {
    void initSlotModel(byte[] _btAryInitData);

    void setSpinData(byte[] _btArySpinData, int _iBet);

    void setBonusReward(int _iBonusReward);

    int getBonusReward();

    INIT_DATA getInitViewData();

    SPIN_VIEW_DATA getSpinViewData();

    REWARD_DATA getRewardData();
  }
}
