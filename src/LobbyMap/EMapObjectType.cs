/*
 * Two map object kinds; LEVEL_BTN is 0 and therefore the default value.
 */
namespace LobbyMap
{
  public enum EMapObjectType
  {
    LEVEL_BTN,
    DECORATION,
  }
}
