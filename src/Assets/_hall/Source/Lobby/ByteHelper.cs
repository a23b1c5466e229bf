namespace Codec
{
    /// <summary>
    /// 封包組裝: 字串為 2 byte 長度 (big-endian) 加 UTF-16 內容
    /// </summary>
    public static class ByteHelper
    {
        public static byte[] pack(string s)
        {
            return A.be.se(s);
        }

        /// <summary> 依序串接成一個封包 </summary>
        public static byte[] pack(byte[][] aryParts)
        {
            return A.be.sd(aryParts);
        }
    }
}
