/*
 * Named positions of fields inside a network message.
 */
namespace GameService009
{
    public class StructGeneral
    {
        //電文欄位
        public enum ENetwork_Data_Order
        {
            EORDER_GAME_COMMAND = 0,    //電文類型
        }
    }
}
