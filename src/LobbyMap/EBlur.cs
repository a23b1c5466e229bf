/*
 * Five blur-related keys, implicitly numbered 0 to 4 in declaration order.
 */
namespace LobbyMap
{
  public enum EBlur
  {
    BLUR_GAMEOBJECT,
    BLUR_CONTROLLER,
    LOBBYMAP_SETTING,
    BLUR_BUFFER_GENERATION,
    MAP_AUTO_SCROLLING,
  }
}
