/*
 * Defines the symbol number that line checking treats as wild, 0.
 */
namespace GameService012
{
    public class CValue
    {
        /// <summary>
        /// 圖示編號(wild：重轉盤面上 153 的格子所換成的圖)
        /// </summary>
        public enum eWinSymbol
        {
            wild = 0,
        }
    }
}
