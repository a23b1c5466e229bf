/*
 * Singleton that hands out a server-sent list of icon values in order through one shared read
 * cursor. ParseGameData must come first: it replaces the list, resets the cursor and returns the
 * first 16 cells. setDataLength then fixes how many values each refill read takes, and the refill
 * and free-game getters all consume from the same cursor.
 */
using System.Collections.Generic;

namespace GameService007
{
    /// <summary>
    /// 遊戲資料：伺服器回傳的盤面與回吐(掉落補滿)圖示，依序取用
    /// </summary>
    public class GameData
    {
        private static GameData _instance = null;

        /// <summary>
        /// 伺服器資料
        /// </summary>
        private List<int> m_listData = new List<int>();

        /// <summary>
        /// 已取用到的位置
        /// </summary>
        private int m_iIndex;

        /// <summary>
        /// 下次回吐的數量
        /// </summary>
        private int m_iDataLength;

        public static GameData getInstance()
        {
            if (_instance == null)
            {
                _instance = new GameData();
            }
            return _instance;
        }

        /// <summary>
        /// 收到資料，回傳第一個盤面(16格)
        /// </summary>
        public int[] ParseGameData(List<int> _listData)
        {
            m_listData = _listData;
            m_iIndex = 0;

            return getData(16);
        }

        /// <summary>
        /// 設定每條轉輪要回吐的數量
        /// </summary>
        public void setDataLength(int[][] _iAryReData)
        {
            // The refill size is the total across all reel arrays; for example, lengths 2, 0 and 3
            // give 5.
            m_iDataLength = 0;
            for (int i = 0; i < _iAryReData.Length; i++)
            {
                m_iDataLength += _iAryReData[i].Length;
            }
        }

        /// <summary>
        /// 回吐資料
        /// </summary>
        public int[] getReData(int _iRound)
        {
            return getData(m_iDataLength);
        }

        /// <summary>
        /// 免費遊戲的回吐資料
        /// </summary>
        public int[] getFreeData(int _iRound)
        {
            return getData(m_iDataLength);
        }

        /// <summary>
        /// 免費遊戲每回合的盤面(16格)
        /// </summary>
        public int[] getFreeStartData(int _iRound)
        {
            return getData(16);
        }

        private int[] getData(int _iLength)
        {
            int[] iAryData = new int[_iLength];

            // Each read advances m_iIndex, so calls must follow the order in which the server
            // packed the data; reading past the end of the list throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < _iLength; i++)
            {
                iAryData[i] = m_listData[m_iIndex];
                m_iIndex++;
            }
            return iAryData;
        }
    }
}
