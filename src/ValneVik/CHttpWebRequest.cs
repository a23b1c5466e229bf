/*
 * Fetches a remote resource synchronously over HTTP and hands back its body as one string, as an
 * array of lines, or as raw bytes. Each reader builds the address with CIO.PathCombine, blocks on
 * GetResponse, reads the response stream to its end and closes the reader in finally. Every
 * exception is swallowed, so callers get an empty string, an empty array, or whatever lines or
 * bytes arrived before the failure. A caller cannot tell a failure from an empty body.
 */
using System.IO;
using System.Net;
using System.Collections.Generic;
using UnityEngine;

namespace ValneVik
{
    /// <summary>
    /// 單向
    /// </summary>
    public class CHttpWebRequest
    {
        /// static field
        static private CHttpWebRequest m_httpwebrequest = null;

        // 單例模式下的屬性
        public static CHttpWebRequest GetInstance()
        {
            // Created lazily on the first call; later calls return the same instance.
            if (m_httpwebrequest == null) m_httpwebrequest = new CHttpWebRequest();
            return m_httpwebrequest;
        }

        /// [Use to Test]讀取為文字
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public string ReadFile(string _sFileName, string _sPath)
        {
            string sLink = CIO.PathCombine(_sFileName, _sPath);
            string sLine = string.Empty;

            HttpWebRequest httpReq = null;

            StreamReader sr = null;
            try
            {
                httpReq = (HttpWebRequest)HttpWebRequest.Create(sLink);
                // GetResponse blocks the calling thread until the server answers; a bad address or
                // an error status throws and leaves sLine empty.
                sr = new StreamReader(httpReq.GetResponse().GetResponseStream());
                sLine = sr.ReadToEnd();
            }
            catch { }
            finally
            {
                if (sr != null) { sr.Close(); }
            }
            return sLine;
        }

        /// [Use to Test]讀取為字串陣列
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public string[] ReadFileToArr(string _sFileName, string _sPath)
        {
            string sLink = CIO.PathCombine(_sFileName, _sPath);
            List<string> sList = new List<string>();
            string sLine = string.Empty;

            HttpWebRequest httpReq = null;

            StreamReader sr = null;
            try
            {
                httpReq = (HttpWebRequest)WebRequest.Create(sLink);
                sr = new StreamReader(httpReq.GetResponse().GetResponseStream());
                // ReadLine drops the line terminators; lines already added stay in the list if a
                // later read throws.
                while ((sLine = sr.ReadLine()) != null)
                {
                    sList.Add(sLine);
                }
            }
            catch { }
            finally
            {
                if (sr != null) { sr.Close(); }
            }
            return sList.ToArray();
        }

        /// [Use to Test]讀取為位元陣列
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// </summary>
        public byte[] ReadFileToBytes(string _sFileName, string _sPath)
        {
            string sLink = CIO.PathCombine(_sFileName, _sPath);
            Stream inStream = null;
            byte[] crunchFile = new byte[128];
            List<byte> byteList = new List<byte>();

            try
            {
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(sLink);
                inStream = httpReq.GetResponse().GetResponseStream();
                int bytesRead = 0;
                do
                {
                    // Read returns 0 only at the end of the stream, which ends the loop; a
                    // 300-byte body is read as 128, 128, 44 and then 0.
                    bytesRead = inStream.Read(crunchFile, 0, crunchFile.Length);
                    for (int bCount = 0; bCount < bytesRead; bCount++)
                    {
                        byteList.Add(crunchFile[bCount]);
                    }
                } while (0 < bytesRead);
            }
            catch { }
            finally
            {
                if (inStream != null) { inStream.Close(); }
            }
            return byteList.ToArray();
        }
    }
}
