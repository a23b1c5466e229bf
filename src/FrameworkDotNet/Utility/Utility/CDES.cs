/*
 * Encrypts text with DES using a fixed key and IV and returns Base64, and decrypts such Base64
 * back to text. CFileManager uses it for its encrypted files.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utility
{
    /// <summary>
    /// DES 加解密: 文字以 UTF-8 加密後轉為 Base64 字串
    /// </summary>
    public static class CDES
    {
        /// <summary>
        /// The key and the IV are both 8 bytes, matching the DES key size and block size.
        /// </summary>
        private static readonly byte[] KEY = Encoding.ASCII.GetBytes("SlotXKey");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("SlotXIv8");

        public static string EncryptDES(string sText)
        {
            using (DES des = DES.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                // The output is read only after the CryptoStream is disposed; disposing writes the
                // final padded block, which would be missing if ms were read earlier.
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(KEY, IV), CryptoStreamMode.Write))
                {
                    // Null text is encrypted as an empty string. With the default PKCS7 padding
                    // the result is still one full 8-byte block.
                    byte[] aryData = Encoding.UTF8.GetBytes(sText ?? string.Empty);
                    cs.Write(aryData, 0, aryData.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>解密失敗時回傳空字串</summary>
        public static string DecryptDES(string sCode)
        {
            try
            {
                // Trim removes whitespace and line breaks around the file contents. A null sCode
                // throws, and that exception is caught below.
                byte[] aryData = Convert.FromBase64String(sCode.Trim());
                using (DES des = DES.Create())
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(KEY, IV), CryptoStreamMode.Write))
                        cs.Write(aryData, 0, aryData.Length);
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch (Exception)
            {
                // Bad Base64, wrong padding or a null input all give an empty string, which looks
                // the same as decrypting empty text.
                return string.Empty;
            }
        }
    }
}
