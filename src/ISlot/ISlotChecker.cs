/*
 * Generic checker that turns slot data into spin and reward data through out parameters.
 */
namespace ISlot
{
  public interface ISlotChecker<SLOT_DATA, SPIN_DATA, REWARD_DATA>
  {
    void checkSlotData(SLOT_DATA _slotData, out SPIN_DATA _spinData, out REWARD_DATA _rewardData);
  }
}
