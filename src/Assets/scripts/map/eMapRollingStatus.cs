/*
 * Declares two scrolling states; ROLLING is first, so it is the default.
 */
namespace LobbyMap
{
    // 地圖是否在捲動中
    public enum eMapRollingStatus
    {
        ROLLING,
        STATIC,
    }
}
