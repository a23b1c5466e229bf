/*
 * Slot callback delegates: four are parameterless, and the spin click takes any number of bet
 * amounts.
 */
namespace ISlot
{
  public delegate void SlotSpinStopCallback();

  public delegate void BonusRewardEndCallBack();

  public delegate void PlayerGetBonusCallBack();

  public delegate void ShowRewardEndCallback();

  public delegate void SpinClickCallback(params int[] _iBetMoneys);
}
