using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    /// 封包用的字串與 byte 工具
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 字串轉為可變長度字串: 2 byte 長度 (big-endian) 加 UTF-16 內容
        /// </summary>
        public static byte[] toVsString(string s)
        {
            return A.be.se(s);
        }

        /// <summary> 依序串接 </summary>
        public static byte[] concatBytes(params byte[][] aryParts)
        {
            List<byte> listBytes = new List<byte>();
            for (int i = 0; i < aryParts.Length; i++)
            {
                listBytes.AddRange(aryParts[i]);
            }
            return listBytes.ToArray();
        }
    }
}
