/*
 * Parses one server result packet. Bytes 2–5 and 6–9 are read as big-endian unsigned totals and
 * handed to GameRoot. Bytes 10–17 are split into 4-bit values to fill a 15-cell grid. If any cell
 * is outside 0..11, the packet is reported and the caller's initial grid is used instead. Columns
 * whose three cells all hold 11 are then flagged as wild and opened through DisplayObj.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameService003
{
    /// <summary>
    /// 儲存Server回應的Result
    /// </summary>
    public class ServerData
    {
        private static int MIN_ICON;

        private static int MAX_ICON;


        /// <summary>
        /// 接收到的原始資料 
        /// </summary>
        public byte[] m_btAryServerData;


        /// <summary>
        /// 更換排列後的最終結果
        /// </summary>
        public int[] m_arrFinalDisk = new int[15];
        private string m_RcvData;

        private uint m_iTotalMoney;
        private uint m_iTotalWin;

        /// <summary>
        /// Server傳送回來的ByteArray
        /// </summary>
        private byte[] m_StoreArray = new byte[4];

        /// <summary>
        /// 最終左右兩個數值的轉盤結果
        /// </summary>
        private List<int> m_listFinalDisk = new List<int>();

        /// <summary>
        /// 是否為WILD
        /// </summary>
        public bool[] m_bIsWild = new bool[5];


        /// <summary>
        /// 建構式
        /// </summary>
        public ServerData(ref byte[] data,int[] _iAryInitData)
        {
            m_btAryServerData = data;
            m_iTotalMoney = 0;
            m_iTotalWin = 0;

            m_RcvData = string.Empty;
            for (int i = 0; i < data.Length; i++)
            {
                // Builds a comma-separated decimal text of the packet, e.g. bytes {1, 2} become
                // "1,2,".
                m_RcvData = m_RcvData + data[i] + ",";
            }

            //獲得分數
            for (int i = 0; i < this.m_StoreArray.Length; i++) {
                this.m_StoreArray[i] = data[i + 2];
            }

            // Reversing before BitConverter reads the packet's big-endian order on a little-endian
            // machine: bytes 00 00 01 00 become 00 01 00 00, which reads as 256.
            System.Array.Reverse(m_StoreArray); m_iTotalMoney = System.BitConverter.ToUInt32(m_StoreArray, 0);

            //贏分
            for (int i = 0; i < m_StoreArray.Length; i++) {
                // The same 4-byte buffer is reused; all four bytes are overwritten, so the earlier
                // reversal leaves nothing behind.
                m_StoreArray[i] = data[i + 6];
            }

            System.Array.Reverse(m_StoreArray); m_iTotalWin = System.BitConverter.ToUInt32(m_StoreArray, 0);

            if (GameRoot.Instance != null)
            {
                // The totals reach GameRoot only when an instance exists; parsing of the grid
                // continues either way.
                GameRoot.Instance.setServerGameResult(ref data, m_iTotalMoney, m_iTotalWin);
            }
            

            // Each byte gives two cells, high nibble first: 0x3B adds 3, then 11. Eight bytes give
            // 16 values, of which only the first 15 are copied, so the packet needs at least 18
            // bytes.
            for (int i = 0; i < 8; i++)
            {
                m_listFinalDisk.Add((data[i + 10] / 0x10));
                m_listFinalDisk.Add((data[i + 10] % 0x10));
            }
            bool bIsOk = true;
            for (int i = 0; i < 15; i++)
            {
                m_arrFinalDisk[i] = m_listFinalDisk[i];
                // A nibble can be 0..15, so only 12 to 15 fail this check.
                if (0 > m_arrFinalDisk[i] || 11 < m_arrFinalDisk[i])
                {
                    bIsOk = false;
                }
            }
            if (!bIsOk)
            {
                MainService.sendScoreErrorToGoogle("[Packet] : " + global::Utility.CArrays.ToString(data), "GameService003封包解析錯誤");
                // The whole grid is replaced, not only the bad cells.
                m_arrFinalDisk = _iAryInitData;
            }
            checkWild();

        }

        /// <summary>
        /// The uint is cast to int; in an unchecked context, totals above 2147483647 come out
        /// negative.
        /// </summary>
        public int _iTotalMoney
        {
            get
            {
                return (int)m_iTotalMoney;
            }
        }

        public int _iWinMoney
        {
            get
            {
                return (int)m_iTotalWin;
            }
        }



        /// <summary>
        /// 新增Bonus分數
        /// </summary>
        public void addBonusScore(int _iBonusScore)
        {
        }

        //檢查是否有WILD
        private void checkWild()
        {
            // The grid is three rows of five, so cells i, i+5 and i+10 form column i; e.g. cells
            // 2, 7 and 12 all being 11 flag column 2.
            for (int i = 0; i < 5; i++) {
                if (m_arrFinalDisk[i] == 11) {
                    if (m_arrFinalDisk[i + 5] == 11 && m_arrFinalDisk[i + 10] == 11) {
                        m_bIsWild[i] = true;
                    }
                }
            }
            // Called while the constructor runs, so DisplayObj.Instance must already exist
            // whenever a wild column is found.
            showWild();
        }

        //開啟Wild
       private  void showWild()
        {
            for (int i = 0; i < 5; i++) {
                if (m_bIsWild[i]) {
                    DisplayObj.Instance.openWild(i);
                }
            }
        }
    }
}
