/*
 * Seven level statuses numbered 0 to 6, so LOCK is the default value.
 */
namespace LobbyMap
{
  public enum eGameLevelStatus
  {
    LOCK,
    OPEN,
    LOCK_BUT_FRONT_LEVEL_OPEN,
    LOCK_BUT_FRONT_LEVEL_OPEN_AND_NO_STARS,
    LOCK_AND_FRONT_LEVEL_LOCK,
    SPECIAL_GAME_FINISH,
    CLOSE,
  }
}
