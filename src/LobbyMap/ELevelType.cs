/*
 * Two level kinds; GENERAL is 0 and therefore the default value.
 */
namespace LobbyMap
{
  public enum ELevelType
  {
    GENERAL,
    SPECIAL,
  }
}
