/*
 * Declares two stage kinds; NORMAL is first, so it is the default value.
 */
namespace LobbyMap
{
    // 關卡種類：一般關卡、小遊戲關卡
    public enum eGameUnitType
    {
        NORMAL,
        MiMiLeVEL,
    }
}
