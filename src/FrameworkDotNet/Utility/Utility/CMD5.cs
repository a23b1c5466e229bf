using System.Security.Cryptography;
using System.Text;

namespace Utility
{
    /// <summary>
    /// MD5 雜湊
    /// </summary>
    public static class CMD5
    {
        /// <summary>
        /// 文字 (UTF-8) 的 MD5, 每 2 byte 一段 (short) 轉為 4 位小寫十六進位字串, 共 8 段
        /// </summary>
        public static string[] getMD5HashToShort(string sText)
        {
            byte[] aryHash;
            using (MD5 md5 = MD5.Create())
            {
                aryHash = md5.ComputeHash(Encoding.UTF8.GetBytes(sText));
            }

            string[] aryShort = new string[aryHash.Length / 2];
            for (int i = 0; i < aryShort.Length; i++)
            {
                aryShort[i] = aryHash[i * 2].ToString("x2") + aryHash[i * 2 + 1].ToString("x2");
            }
            return aryShort;
        }
    }
}
