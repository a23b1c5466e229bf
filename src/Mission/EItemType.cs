/*
 * Item kinds: NULL_TYPE is 0, COIN 1, DIAMOND 2 and LOTTERY_TICKET explicitly 4, with no member at
 * 3.
 */
namespace Mission
{
  public enum EItemType
  {
    NULL_TYPE,
    COIN,
    DIAMOND,
    LOTTERY_TICKET = 4,
  }
}
