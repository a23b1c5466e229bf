/*
 * Drives the startup download chain. It downloads and reads the version list, stops to offer an
 * APK update if the installed build is not the latest, then downloads each requisite file in list
 * order. Next it reads each requisite file in order and passes its content to a matching loader,
 * and finally runs a coroutine that preloads the remaining files with a progress bar before
 * loading the "preLogin" scene. Each step starts the next from its completion callback, and two
 * index fields keep the position in the requisite list between callbacks. A failed step shows a
 * message box whose confirm callback repeats that same step. RunDownloadFile is the worker that
 * CDownloadData.runAction yields to for every download.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.Data;

namespace Utility
{
    public class CDownloadFileManager
    {
        /// <summary>
        /// Delegate type used for the completion field held by CDownloadData.
        /// </summary>
        public delegate void OnDownloadComplete(WWW _www, string sFileName);

        //  public
        /**
         * Donno The Usefull
         * 
         **/
        public Coroutine m_downloadCoroutine;

        //  Class: Private Member
        private CDownload           m_download;
        //  Class: 本地端保存檔案物件存取
        public  CFileManager        m_fileManager;
        /// <summary>
        /// Used only after preloading, to run its exclude-list check.
        /// </summary>
        private CFileLimitation     m_fileLimitation;
        /// <summary>
        /// Position in the requisite list during the read phase; onEndLoadRequisiteFiles sets it
        /// from the file name found.
        /// </summary>
        private int                 m_iLoadRequisiteIndex;      //  讀取輔助
        /// <summary>
        /// Position in the requisite list during the download phase; it is reset to 0 only by
        /// downloadRequisiteFilesProcess.
        /// </summary>
        private int                 m_iDownloadRequisiteIndex;  //  下載輔助
        /// <summary>
        /// Names of preloaded files that downloaded without error, each stored once.
        /// </summary>
        private List<string>        m_listRequisiteFilesDone = new List<string>();
        
        private CDownloadFileManager()
        {
            // The constructor only caches the other singletons; getInstance creates it lazily on
            // first call.
            m_download = CDownload.getInstance();
            m_fileManager = CFileManager.GetInstance();  //  Class: 本地端保存檔案物件存取
            m_fileLimitation = CFileLimitation.getInstance();
        }
        //static mthod
        static CDownloadFileManager m_downloadFileMgr = null;
        //  singleton 
        public static CDownloadFileManager getInstance()
        {
            if(null == m_downloadFileMgr)
                m_downloadFileMgr = new CDownloadFileManager();

            return m_downloadFileMgr;
        }

        public void runDownloadVerList()
        {
            // The subfolder is empty, so the version list is saved under the default save path.
            // addData starts the download coroutine immediately, and the result arrives in
            // onDownloadVerListCheck.
            CDownloadData download = new CDownloadData("VersionAndroid.ver", string.Empty);
            download._replyResult = onDownloadVerListCheck;
            CExcutionStatusManager._Instance.addData(download);
        }

        //  Region Class: onDownload
        public void readVERIFICATION_FILE()
        {
            // Reads the copy that RunDownloadFile wrote locally after the download.
            m_fileManager.ReadOrdinary("VersionAndroid.ver", onReadVerList);
        }

        void onDownloadVerListCheck(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
        {
            if(!string.IsNullOrEmpty(data.m_sError))
            {
                string _sError = CMessageLibrary.GetSystemMsg(CErrorCode.ERROR_CODE_2008_NETWORK_RESPONSE_ERROR);

                // Passes runDownloadVerList as the confirm action, so accepting the box starts the
                // version-list download again.
                UIMsgBox.Show(_sError, string.Empty, runDownloadVerList, null);

                return;
            }

            //  sucess read callback
            this.readVERIFICATION_FILE();
        }
        //  檢查 + local &&
        void onReadVerList(string sContext, string sFileName, string sError)
        {
            // The version list must be parsed before the APK check and before getRequisiteFileList
            // can return entries.
            CVerification.GetInstance().onInitVersionList(sContext, sFileName);

            // An outdated APK ends the chain here, and the only way forward is the update action.
            if (false == CVerification.isLastVersionAPK())
            {
                string _sMsg = CMessageLibrary.GetSystemMsg(CErrorCode.ERROR_CODE_2009_NEED_UPDATE_AP);
                UIMsgBox.Show(_sMsg, string.Empty, () => { CVerification.UpdateApk(); }, null);
                return;
            }

            // Requisite downloads start before the login music plays and run on in the background.
            this.downloadRequisiteFilesProcess();   //  開始預載-RunVerList
            MusicPlayer.Play(MusicPlayer.MUSIC.LOGIN);
        }

        //  Step-2 Download-Requisite-Files
        //  下載必要檔案
        //  任一檔案發生錯誤時:請再下載一次的訊息
        void downloadRequisiteFilesProcess()
        {
            // Starting over from 0 makes a fresh run begin with the first requisite file.
            m_iDownloadRequisiteIndex = 0;
            downloadRequisiteFiles();
        }
        void downloadRequisiteFiles()
        {
            // The list is fetched again on every call and indexed without a bounds check, so it
            // must hold at least one entry.
            List<CVerification.VerificationData> _listVerificationData = CVerification.GetInstance().getRequisiteFileList();

            string sFileName    = _listVerificationData[m_iDownloadRequisiteIndex].sFileName;
            string sSubFolder   = _listVerificationData[m_iDownloadRequisiteIndex].sSubfolder;

            CDownloadData download = new CDownloadData(sFileName, sSubFolder);
            download._replyResult = onDownloadRequisiteFile;
            // Each file is queued only after the previous one succeeded, so the requisite
            // downloads run one at a time.
            CExcutionStatusManager._Instance.addData(download);
        }

        void onDownloadRequisiteFile(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
        {
            if (!string.IsNullOrEmpty(data.m_sError))
            {
                string _sError = CMessageLibrary.GetSystemMsg(CErrorCode.ERROR_CODE_2008_NETWORK_RESPONSE_ERROR);

                // The retry calls downloadRequisiteFiles without resetting the index, so only the
                // failed file is fetched again.
                UIMsgBox.Show(_sError, string.Empty, downloadRequisiteFiles, null);

                return;
            }

            //  sucess read callback
            //  依序下載玩重要檔案
            if (m_iDownloadRequisiteIndex >= CVerification.GetInstance().getRequisiteFileList().Count - 1)
            {  //  finish
                //  Download-Requisite-Files Finish
                this.loadRequisiteFilesProcess();
            }
            else
            {
                // With 3 requisite files, indices 0 and 1 advance here; at index 2 the test 2 >= 2
                // passes and the read phase begins.
                m_iDownloadRequisiteIndex += 1;
                this.downloadRequisiteFiles();
            }
        }
        //!     step-2 end

        //  Step-3 Read-Requisite-Files
        void loadRequisiteFilesProcess()
        {
            List<CVerification.VerificationData> _listVerificationData = CVerification.GetInstance().getRequisiteFileList();
            // Reading starts from m_iLoadRequisiteIndex, and the callback continues with the next
            // file.
            m_fileManager.ReadOrdinary(_listVerificationData[m_iLoadRequisiteIndex].sFileName, onEndLoadRequisiteFiles);
        }
        void onEndLoadRequisiteFiles(string sContent, string sFileName, string sError)
        {
            // Empty content counts as a failure, and the retry reads the same index again.
            if(string.IsNullOrEmpty(sContent))
            {
                string _sError = CMessageLibrary.GetSystemMsg(CErrorCode.ERROR_CODE_2008_NETWORK_RESPONSE_ERROR);

                UIMsgBox.Show(_sError, string.Empty, loadRequisiteFilesProcess, null);

                return;
            }

            List<CVerification.VerificationData> _listVerificationData = CVerification.GetInstance().getRequisiteFileList();
            // The next position is derived from the returned file name rather than from the stored
            // index.
            int index = _listVerificationData.FindIndex((CVerification.VerificationData data) => { return data.sFileName.Equals(sFileName); });
            
            if(index <= -1)
            {
                string _sError = CMessageLibrary.GetSystemMsg(CErrorCode.ERROR_CODE_2008_NETWORK_RESPONSE_ERROR);

                UIMsgBox.Show(_sError, string.Empty, loadRequisiteFilesProcess, null);
            }

            // Hands the trimmed content to the loader for this file before moving on.
            this.checkLoadRequisiteFileInit(sFileName, sContent);



            // With 4 files, finishing index 2 reads index 3; finishing index 3 starts preloading.
            if (index < _listVerificationData.Count - 1 )
            {
                m_iLoadRequisiteIndex = index + 1;
                m_fileManager.ReadOrdinary(_listVerificationData[m_iLoadRequisiteIndex].sFileName, onEndLoadRequisiteFiles);
            }
            else
            {
                runAllPreDownloadProcess();
            }
        }

        /// <summary>
        /// Picks a loader by file name. Empty content is ignored, and content is trimmed before
        /// use. Fixed names are matched in the switch and return at once. "Android" and
        /// "Android.manifest" are accepted but not loaded. Only names that miss the switch are
        /// compared with the current language's file names.
        /// </summary>
        void checkLoadRequisiteFileInit(string sFileName, string sContent)
        {
            if (string.IsNullOrEmpty(sContent))
                return;

            string content = sContent.Trim();

            switch (sFileName)
            {
                case "readGameMachine.ver":
                    CGameMgr._instacne._gameDataMgr.m_gameMachine = new ReadFile.CGameMachine(content);
                    return;
                case "readMaplevel.ver":
                    CGameMgr._instacne._gameDataMgr.m_mapStageSet = new ReadFile.CMapStageSet(content);
                    return;
                case "readAchievement.ver":
                    CGameMgr._instacne._gameDataMgr.m_achievement      = new ReadFile.CAchievement(content);
                    return;
                case "readBuy.ver":
                    CGameMgr._instacne._gameDataMgr.m_buyItemList      = new ReadFile.CBuyItemList(content);
                    return;
                case "readItemSetting.ver":
                    ReadFile.CItemSetting._Instance.setData(content);
                    return;
                case "Android":
                    return;
                case "Android.manifest":
                    return;
                case "readDailyChallenge.ver":
                    CGameMgr._instacne._gameDataMgr.m_dailCallenge = new ReadFile.CDailyChallengeRead(content);
                    return;
            }

            if (sFileName.Equals(Language.GetLanguageSystemFileName()))
            {
                // 系統訊息
                CMessageLibrary.getInstance().ClearLibrary();
                // The library is cleared first so entries from an earlier load do not stay
                // alongside the new translation.
                CMessageLibrary.getInstance().SetLibraryTranslation(content, sFileName);
            }
            else if (sFileName.Equals(Language.GetNowLanguageFileType("readForbiddenWord.{0}.ver")))
            {
                // The forbidden-word and profile files are DES-decrypted before use; the switch
                // files get the trimmed text as is.
                string decryptDES = CDES.DecryptDES(content);
                CLanguageManagement.getInstance().init(decryptDES, sFileName, string.Empty);
            }
            else if (sFileName.Equals(Language.GetNowLanguageFileType("readProfile.{0}.ver")))
            {
                string decryptDES = CDES.DecryptDES(content);
                CSetDataManager.getInstance().SetLibrary(decryptDES);
            }
        }

        void runAllPreDownloadProcess()
        {
            // Runs the preload on CCoroutine's runner, not through CExcutionStatusManager.
            Coroutine coroutine = CCoroutine.getInstance().RunStartCoroutine(this.runPreloadFiles());
        }

        //  pre download file
        IEnumerator runPreloadFiles()
        {
            // Only files that still need downloading are listed; an empty list skips straight to
            // scene loading.
            List<CVerification.VerificationData> listVerificationData = CVerification.GetInstance().getNeedDownloadPreList();
            //  優化：新增進度條
            if(0 < listVerificationData.Count)
            {
                // The schedule bar is sized to the file count, and onEndDownloadReadFiles raises
                // UILoading._iDownloadCount once per successful file.
                UILoading.ShowScheduleSet(listVerificationData.Count);

                CDownloadData download = null;
                for (int i = 0; i < listVerificationData.Count; ++i)
                {
                    // Progress display is on with Low priority. Each runAction is yielded before
                    // the next file starts, so files download one after another.
                    download = new CDownloadData(listVerificationData[i].sFileName, listVerificationData[i].sSubfolder, UnityEngine.ThreadPriority.Low, true);
                    download._replyResult = this.onEndDownloadReadFiles;

                    // A failed file is not retried; the loop moves on, and scene loading still
                    // follows.
                    yield return download.runAction();
                }
            }

            CBundleLoadMgr.getInstance();
            m_fileLimitation.checkExcludeList();

            // Clears the schedule bar and shows the plain loading screen at 0 before switching to
            // "preLogin".
            UILoading.emancipationSchedule();
            UILoading.Cancel();
            UILoading.Show(0f);
            XMain.m_instance.loadSceneWithLoading("preLogin", 0);
        }


        //  download method callback
        void onEndDownloadReadFiles(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
        {
            // Only error-free results are counted and recorded; a failed file leaves both the
            // count and the list unchanged.
            if(string.IsNullOrEmpty(data.m_sError))
            {
                UILoading._iDownloadCount += 1;

                //  update verification local file
                if (!m_listRequisiteFilesDone.Contains(data.m_result.m_sFileName))
                    m_listRequisiteFilesDone.Add(data.m_result.m_sFileName);
            }
        }

        void onCheckFileDownloadStatus(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
        {
            // Counts successes like onEndDownloadReadFiles but records no file names.
            if (string.IsNullOrEmpty(data.m_sError))
                UILoading._iDownloadCount += 1;
        }


        //  download file by (web or local)
        public IEnumerator RunDownloadFile(CDownloadData data)
        {
            // For CDN data the WWW ends up as the local reread; otherwise it is the direct
            // download.
            WWW _www = null;

            //  Condition: 下載檔案
            if(data._bCdn)
            {
                //  檔案已存在:不需要下載
                if (false == this.checkFileDoenload(data._sFileName, data._sSubfolders))
                {
                    //  檔案不存在需重新下載
                    yield return m_download.StartDownloadAsyn(out _www, data);

                    //  下載成功:寫入本地端並加入驗證清單
                    if (string.IsNullOrEmpty(_www.error))
                    {
                        string sError = string.Empty;
                        // Writes the downloaded bytes under the save path chosen in the
                        // CDownloadData constructor, the same path checkFileDoenload verifies.
                        m_fileManager.WriteOrdinary(_www.bytes, data._sFileName, data._sFileSavePath, ref sError);
                        // Registering the file with its save path lets a later hash check find it,
                        // so the next run can skip the download.
                        CVerification.GetInstance().addVerificationLocalData(data._sFileName, data._sFileSavePath);      //  Add Data In Version.List
                    }
                }

                //  修改本地端路徑下載完成,由於無法直接讀取資源(getTempPath)只有(file://...)
                data._sWebUrl = "file://" + CFileManager.GetInstance().GetFilePath(data._sFileName, data._sFileSavePath);

                //  向本地端重新讀取檔案
                yield return m_download.StartDownloadAsyn(out _www, data);
            }
            else {
                // A direct URL download has no hash check and no local save.
                yield return m_download.StartDownloadAsyn(out _www, data);
            }

            // For CDN data, the reply carries the local-file WWW, so a read error from the local
            // copy is what reaches the callback.
            data.reply(_www);
        }

        //  Method: About File
        /// <summary>
        ///  檢查是否需要下載還是選擇使用本地端
        /// </summary>
        /// <param name="_sFileAllName">需附帶副檔名</param>
        /// <param name="_sSubfolders">需添加路徑</param>
        /// <returns>false:無檔案需下載</returns>
        public bool checkFileDoenload(string _sFileAllName, string _sSubfolders = "")
        {
            // Resolves the subfolder the same way the CDownloadData constructor does. A true
            // result, meaning the hash matches, tells RunDownloadFile to skip the download.
            string sFileSavePath = CFileManager.GetInstance().GetSubfolders(_sSubfolders);

            //  1:重複使用的檔案:驗證檔案存在且正確
            return CVerification.GetInstance().isVerificationHashOk(_sFileAllName, sFileSavePath);
        }
    }
}
