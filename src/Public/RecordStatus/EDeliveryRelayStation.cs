/*
 * Four relay stations numbered 0 to 3, with OTHER last at 3.
 */
namespace Public.RecordStatus
{
  public enum EDeliveryRelayStation
  {
    BUNDLE_GAME_CONTORL,
    BUNDLE_WIN_EFFECT,
    BUNDLE_BIG_WIN_EFFECT,
    OTHER,
  }
}
