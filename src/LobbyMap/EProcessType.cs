/*
 * Four steps numbered 0 to 3; NONE is 3, so a zero value means STARS_ANIMATION.
 */
namespace LobbyMap
{
  public enum EProcessType
  {
    STARS_ANIMATION,
    REWARD_DIALOG,
    UNLOCK_ANIMATION,
    NONE,
  }
}
