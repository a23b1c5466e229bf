/*
 * Parses the server's piggy bank reply into a PigData holding the current amount, the maximum and
 * a product ID. Byte 2 of the reply is the result code. Result 1 fills m_PigData from byte 3
 * onward and returns true. Any other code returns false and leaves the earlier values untouched.
 */
using UnityEngine;

namespace PiggyBank
{
    public class PiggyBankData
    {
        #region Variable
        public PigData m_PigData = new PigData();
        #endregion

        #region Constructor
        public PiggyBankData()
        {
        }
        #endregion

        /// <summary>
        /// 解析伺服器回傳的存錢筒資料。
        /// </summary>
        public bool ReceiveData(byte[] _btData)
        {
            ByteArray byteArray = new ByteArray(_btData);
            // Reading starts after the three leading bytes, the last of which is the result code
            // read directly below.
            byteArray.position = 3;
            bool bSuccess = false;
            // Input shorter than three bytes throws here.
            byte byResult = _btData[2];
            if (byResult == 0)
            {
                // 錯誤訊息
                string sError = byteArray.readStringByLength();
            }
            else if (byResult == 1)
            {
                // The read order must match the reply layout: current amount, then maximum, then
                // product ID.
                m_PigData.m_iMoney = byteArray.readUInt(3);
                m_PigData.m_iMaxMoney = byteArray.readUInt(3);
                m_PigData.m_sProductID = byteArray.readStringByLength();
                Debug.Log(m_PigData.m_iMoney + " " + m_PigData.m_iMaxMoney + " " + m_PigData.m_sProductID);
                bSuccess = true;
            }
            return bSuccess;
        }

        public class PigData
        {
            /// <summary>
            /// 目前數值
            /// </summary>
            public uint m_iMoney;
            /// <summary>
            /// 最高值
            /// </summary>
            public uint m_iMaxMoney;
            /// <summary>
            /// Starts empty so readers never get null before a successful parse.
            /// </summary>
            public string m_sProductID = string.Empty;

            public PigData()
            {
            }
        }
    }
}
