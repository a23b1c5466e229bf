/*
 * Singleton that builds local save paths from CConfiguration and wraps CIO for reading, writing
 * and deleting files; the Safety pair adds DES through CDES. The read methods run synchronously
 * but report through an OnReadComplete callback with the data, the file name and the error text. A
 * missing file gives empty data and a "file not found" error.
 */
using ValneVik;

namespace Utility
{
    /// <summary>
    /// 檔案管理: 本機存檔路徑, 一般與加密(DES)的讀寫
    /// </summary>
    public class CFileManager
    {
        public delegate void OnReadComplete(string sData, string sName, string sError);

        private static CFileManager m_instance = null;

        public static CFileManager GetInstance()
        {
            if (null == m_instance)
                m_instance = new CFileManager();
            return m_instance;
        }

        /// <summary>本機存檔的根目錄</summary>
        public string GetDefaultPath()
        {
            return CConfiguration.ENVIRONMENT_DEFAULT_SAVE_PATH;
        }

        public string GetSubfolders(string sSubfolders)
        {
            return GetSubfolders(sSubfolders, GetDefaultPath());
        }

        /// <summary>根目錄(本機路徑或網址)下的子目錄</summary>
        public string GetSubfolders(string sSubfolders, string sRootPath)
        {
            // A null or empty subfolder returns the root unchanged.
            if (string.IsNullOrEmpty(sSubfolders))
                return sRootPath;
            // Example: root "a/b/" with "/cfg/" gives "a/b/cfg". This also works for URL roots.
            return sRootPath.TrimEnd('/') + "/" + sSubfolders.Trim('/');
        }

        public string GetFilePath(string sFileName, string sPath)
        {
            return CIO.PathCombine(sFileName, sPath);
        }

        /// <summary>寫入一般文字檔(根目錄下)</summary>
        public void WriteOrdinary(bool bAppend, string sContent, string sFileName)
        {
            string sError = string.Empty;
            // The error text is discarded, so write failures are not reported to the caller.
            CIO.WriteFile(bAppend, sContent, sFileName, GetDefaultPath(), ref sError);
        }

        /// <summary>寫入下載的檔案內容(指定路徑下)</summary>
        public void WriteOrdinary(byte[] byteData, string sFileName, string sPath, ref string sError)
        {
            CIO.WriteFile(byteData, sFileName, sPath, ref sError);
        }

        /// <summary>寫入測試用文字檔(測試資料夾下)</summary>
        public void WriteOrdinaryTestFile(bool bAppend, string sContent, string sFileName)
        {
            string sError = string.Empty;
            // Only a null setting falls back to "Test"; an empty setting is used as is and writes
            // into the root.
            CIO.WriteFile(bAppend, sContent, sFileName, GetSubfolders(CConfiguration.TEST_STORE_FOLDER ?? "Test"), ref sError);
        }

        /// <summary>加密後寫入, sCode 為寫入的密文</summary>
        public void WriteSafety(string sContent, string sFileName, string sPath, ref string sCode)
        {
            string sError = string.Empty;
            // sCode is set before the write, and write errors are discarded, so it holds the
            // ciphertext whether or not the write succeeded.
            sCode = CDES.EncryptDES(sContent);
            CIO.WriteFile(false, sCode, sFileName, sPath, ref sError);
        }

        /// <summary>讀取根目錄下的加密檔並解密</summary>
        public void ReadSafety(string sFileName, OnReadComplete onReadComplete)
        {
            string sError = string.Empty;
            string sData = string.Empty;
            // Looks only in the root folder.
            if (CIO.IsFileExists(sFileName, GetDefaultPath()))
                sData = CDES.DecryptDES(CIO.ReadFile(sFileName, GetDefaultPath()));
            else
                sError = "file not found: " + sFileName;

            // The callback is optional and runs before this method returns.
            if (null != onReadComplete)
                onReadComplete(sData, sFileName, sError);
        }

        /// <summary>讀取根目錄下的一般文字檔</summary>
        public void ReadOrdinary(string sFileName, OnReadComplete onReadComplete)
        {
            string sError = string.Empty;
            string sData = string.Empty;
            if (CIO.IsFileExists(sFileName, GetDefaultPath()))
                sData = CIO.ReadFile(sFileName, GetDefaultPath());
            else
                sError = "file not found: " + sFileName;

            if (null != onReadComplete)
                onReadComplete(sData, sFileName, sError);
        }

        public void DeleteFile(string sFileName, string sPath)
        {
            CIO.DeleteFile(sFileName, sPath);
        }
    }
}
