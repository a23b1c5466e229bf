/*
 * Parses a tab-separated version list into file entries and checks local files against the MD5
 * values it lists. onInitVersionList must run first, because it resets the entries, the list's
 * required APK version and the cache of already-verified paths that every other method reads.
 * isVerificationHashOk is the one check behind both getNeedDownloadPreList and
 * addVerificationLocalData. It caches each path that passes, so a file is hashed at most once per
 * list load. getListedLocalPaths builds its paths with the same combine call that the check uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using ValneVik;

namespace Utility
{
    /**
     * 版本清單驗證
     * 版本清單(VersionAndroid.ver)每行以 tab 分隔:
     *   version  APK版本
     *   檔名  子資料夾  MD5  required|preload
     * required: 啟動時必須下載並讀取的檔案; preload: 進入登入前預先下載的檔案
     **/
    public class CVerification
    {
        /// <summary>本程式的 APK 版本</summary>
        public const float APK_VERSION = 1.3901f;

        public class VerificationData
        {
            public string sFileName = string.Empty;
            public string sSubfolder = string.Empty;
            public string sHash = string.Empty;
            public bool bRequisite = false;
        }

        /// <summary>
        /// Created lazily by GetInstance; the static helpers also go through it.
        /// </summary>
        private static CVerification m_instance = null;

        private float m_fListVersion = 0f;
        private List<VerificationData> m_listData = new List<VerificationData>();
        //  已驗證過的本地端檔案 (完整路徑)
        private HashSet<string> m_setVerifiedLocal = new HashSet<string>();

        public static CVerification GetInstance()
        {
            if (null == m_instance)
                m_instance = new CVerification();
            return m_instance;
        }

        public void onInitVersionList(string sContext, string sFileName)
        {
            m_listData.Clear();
            m_setVerifiedLocal.Clear();
            m_fListVersion = 0f;

            // Stripping carriage returns first makes CRLF and LF lists split the same way. A null
            // context becomes a single empty line that matches neither branch, so the list stays
            // empty.
            foreach (string sLine in (sContext ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
            {
                string[] aryItem = sLine.Split('\t');
                if (aryItem.Length == 2 && aryItem[0] == "version")
                {
                    // A failed parse writes 0 into the version, so isLastVersionAPK then reports
                    // true.
                    float.TryParse(aryItem[1], NumberStyles.Float, CultureInfo.InvariantCulture, out m_fListVersion);
                }
                else if (aryItem.Length >= 4)
                {
                    VerificationData data = new VerificationData();
                    data.sFileName = aryItem[0];
                    data.sSubfolder = aryItem[1];
                    // Lowercased so it compares equal to getFileHash, which also returns lowercase
                    // hex.
                    data.sHash = aryItem[2].ToLowerInvariant();
                    // Only the exact text "required" marks a start-up file; any other fourth
                    // field, including "preload", puts the entry in the pre-download group.
                    data.bRequisite = aryItem[3] == "required";
                    m_listData.Add(data);
                }
            }
        }

        /// <summary>清單要求的 APK 版本不高於本程式</summary>
        public static bool isLastVersionAPK()
        {
            return GetInstance().m_fListVersion <= APK_VERSION;
        }

        /// <summary>前往商店更新</summary>
        public static void UpdateApk()
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        public List<VerificationData> getRequisiteFileList()
        {
            return m_listData.FindAll(data => data.bRequisite);
        }

        /// <summary>預載檔案中本地端還沒有正確版本的</summary>
        public List<VerificationData> getNeedDownloadPreList()
        {
            return m_listData.FindAll(data => !data.bRequisite
                && !isVerificationHashOk(data.sFileName, CFileManager.GetInstance().GetSubfolders(data.sSubfolder)));
        }

        /// <summary>本地端檔案存在且內容與清單的 MD5 相同</summary>
        public bool isVerificationHashOk(string sFileAllName, string sFileSavePath)
        {
            string sPath = CIO.PathCombine(sFileAllName, sFileSavePath);
            // A path that passed once is not re-read or re-hashed until onInitVersionList clears
            // the cache.
            if (m_setVerifiedLocal.Contains(sPath))
                return true;

            // Entries are matched by file name alone; if a name appears twice, the first entry's
            // hash is used.
            VerificationData data = m_listData.Find(item => item.sFileName == sFileAllName);
            if (null == data || !File.Exists(sPath) || getFileHash(sPath) != data.sHash)
                return false;

            m_setVerifiedLocal.Add(sPath);
            return true;
        }

        /// <summary>剛下載的檔案: 清單列出的要與清單相符才留下, 不符的刪除(拒絕使用)</summary>
        public void addVerificationLocalData(string sFileName, string sFileSavePath)
        {
            // Files the list does not name are left untouched; only listed files that fail the
            // check are deleted.
            if (!m_listData.Exists(item => item.sFileName == sFileName) || isVerificationHashOk(sFileName, sFileSavePath))
                return;

            Debug.LogError("[CVerification] " + sFileName + " does not match the version list: refused");
            CIO.DeleteFile(sFileName, sFileSavePath);
        }

        private static string getFileHash(string sPath)
        {
            // BitConverter gives "AB-CD-...", so dropping the dashes and lowercasing yields 32 hex
            // characters for the 16-byte digest.
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(sPath))).Replace("-", string.Empty).ToLowerInvariant();
        }

        /// <summary>清單中所有檔案的本地端完整路徑</summary>
        public HashSet<string> getListedLocalPaths()
        {
            HashSet<string> set = new HashSet<string>();
            foreach (VerificationData data in m_listData)
                set.Add(CIO.PathCombine(data.sFileName, CFileManager.GetInstance().GetSubfolders(data.sSubfolder)));
            return set;
        }
    }
}
