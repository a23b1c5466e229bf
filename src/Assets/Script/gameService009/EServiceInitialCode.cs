/*
 * Status codes for the game result message.
 */
namespace GameService009
{
    //遊戲結果電文的狀態
    public enum EServiceInitialCode : byte
    {
        ESERVICE_INITIAL_OK = 1,
    }
}
