/*
 * Lazily created singleton that deletes .ver files anywhere under the save root when the version
 * check no longer lists them.
 */
using System.Collections.Generic;
using System.IO;

namespace Utility
{
    /**
     * 本地端檔案的限制: 版本清單已不列出的下載檔案不再保留
     **/
    public class CFileLimitation
    {
        private static CFileLimitation m_instance = null;

        public static CFileLimitation getInstance()
        {
            if (null == m_instance)
                m_instance = new CFileLimitation();
            return m_instance;
        }

        /// <summary>刪除存檔目錄中版本清單以外的 .ver 檔(清單本身保留)</summary>
        public void checkExcludeList()
        {
            string sRoot = CFileManager.GetInstance().GetDefaultPath();
            if (!Directory.Exists(sRoot))
                return;

            // Paths are matched as exact strings against Directory.GetFiles results, so the listed
            // paths must use the same form.
            HashSet<string> setListed = CVerification.GetInstance().getListedLocalPaths();
            foreach (string sPath in Directory.GetFiles(sRoot, "*.ver", SearchOption.AllDirectories))
            {
                // A file named VersionAndroid.ver is kept in every subfolder, not only in the
                // root.
                if (Path.GetFileName(sPath) == "VersionAndroid.ver" || setListed.Contains(sPath))
                    continue;
                File.Delete(sPath);
            }
        }
    }
}
