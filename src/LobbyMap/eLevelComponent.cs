/*
 * Internal enum of three level component keys, numbered 0 to 2.
 */
namespace LobbyMap
{
  internal enum eLevelComponent
  {
    INFO,
    STATE,
    STARS,
  }
}
