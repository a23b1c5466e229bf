/*
 * Static byte helpers built on ByteArray: turning a 64-bit value into bytes, and joining two byte
 * arrays.
 */
namespace Utility
{
    /// <summary>
    /// 封包位元組工具
    /// </summary>
    public static class CByteArray
    {
        /// <summary>封包欄位索引</summary>
        public enum EIndex
        {
            /// <summary>
            /// Zero is the only index defined here.
            /// </summary>
            Zero = 0,
        }

        /// <summary>64 位元整數轉為 8 byte (高位在前, 與 server 數值格式相同)</summary>
        public static byte[] ToBytes(long lValue)
        {
            return ByteArray.writeLong(lValue, 8).ToArray();
        }

        /// <summary>兩段位元組接在一起</summary>
        public static byte[] Append(byte[] aryFirst, byte[] arySecond)
        {
            ByteArray bt = new ByteArray(aryFirst);
            bt.writeBytes(arySecond);
            return bt.ToArray();
        }
    }
}
