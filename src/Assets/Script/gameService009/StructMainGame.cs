/*
 * Message codes for this game. Some sent and received codes use the same byte value, for example
 * 0x13 and 0x15.
 */
namespace GameService009
{
    //遊戲電文
    public enum StructMainGame : byte
    {
        AC_RE_GAME_INITIAL = 0x0B,      //初始盤面
        AC_RX_BONUS_RESULT = 0x13,      //Bonus結果
        CA_START_BONUS = 0x13,          //開始Bonus
        CA_START_GAME = 0x15,           //開始遊戲(押注/1000)
        AC_RX_GAME_START = 0x15,        //遊戲結果
    }
}
