/*
 * Keeps the last board the server sent. ParseGameData returns the first 49 values as the board,
 * and the values after them are kept until the next parse for getExtraData to read by position.
 */
using System.Collections.Generic;

namespace GameService018
{
    /// <summary>
    /// 遊戲資料：伺服器回傳的盤面(49顆球)與消除後補球的圖示
    /// </summary>
    public class GameData
    {
        private static GameData _instance = null;

        /// <summary>
        /// 補球資料(盤面之後的圖示)
        /// </summary>
        private List<int> m_listExtraData = new List<int>();

        public static GameData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameData();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 收到資料，回傳盤面(49格)，其餘為補球資料
        /// </summary>
        public int[] ParseGameData(List<int> _listData)
        {
            // Needs at least 49 values: with 60, the first 49 form the board and 11 remain as
            // extras at indexes 0 to 10; fewer than 49 throws.
            int[] iAryResult = new int[49];
            for (int i = 0; i < iAryResult.Length; i++)
            {
                iAryResult[i] = _listData[i];
            }
            // Each parse replaces the previous extras.
            m_listExtraData = _listData.GetRange(iAryResult.Length, _listData.Count - iAryResult.Length);
            return iAryResult;
        }

        /// <summary>
        /// 第 _iIndex 顆補球
        /// </summary>
        public int getExtraData(int _iIndex)
        {
            // Index 0 is the value right after the board, item 49 of the received list.
            return m_listExtraData[_iIndex];
        }
    }
}
