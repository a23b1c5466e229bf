/*
 * Six level states numbered 0 to 5, so LOCK is the default value.
 */
namespace LobbyMap
{
  public enum ELevelState
  {
    LOCK,
    OPEN,
    SELECTED,
    CLOSE,
    FINISH,
    MAINTAIN,
  }
}
