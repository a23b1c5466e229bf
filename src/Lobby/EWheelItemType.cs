/*
 * Wheel item kinds are numbered from 1, so zero matches no member.
 */
namespace Lobby
{
  public enum EWheelItemType
  {
    GLOD_COIN = 1,
    DIAMOND = 2,
  }
}
