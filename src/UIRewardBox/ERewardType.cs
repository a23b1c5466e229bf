/*
 * Three reward kinds numbered 0 to 2; COUNT equals 3, the number of kinds before it.
 */
namespace UIRewardBox
{
  public enum ERewardType
  {
    WORLD_MONEY,
    DIAMOND,
    LOTTERY_TICKET,
    COUNT,
  }
}
