using System;
using System.Collections;

namespace Utility.Data
{
    public class CDownloadData:ADataConverterPackage<CDownloadData.DataStructure, UnityEngine.WWW>
    {
        #region Field (Class)
        //  class data
        private string m_sWebUrl = string.Empty;
        private string                              m_sFileName = string.Empty;
        private string                              m_sSubfolders = string.Empty;
        private string                              m_sFileSavePath = string.Empty;
        //  event dekegate
        private CDownloadFileManager.OnDownloadComplete m_OnDownloadComplete;     //  下載完成時需要呼叫的事件
        private UnityEngine.ThreadPriority              m_threadpriority;
        private bool                                m_bShowProgress = false;
        private bool                                m_bCdn = true;
        private float                               m_fProgress     = 0.0f;
        #endregion
        
        #region  property
        public string _sWebUrl
        {
            get
            {
                if(string.IsNullOrEmpty(m_sWebUrl))
                {
                    string sResourcePath = CFileManager.GetInstance().GetSubfolders(this._sSubfolders, CConfiguration.ENVIRONMENT_URL_DEFAULT_PTAH);
                    string sInteriorPath = CFileManager.GetInstance().GetFilePath(_sFileName, sResourcePath);
                    // The path must be absolute for the Uri constructor, which throws on a
                    // relative string.
                    Uri uriUrlPath = new Uri(sInteriorPath);

                    m_sWebUrl = uriUrlPath.ToString();
                }

                return m_sWebUrl;
            }
            set
            {
                m_sWebUrl = value;
            }
        }
        public string _sFileName
        {
            get
            {
                return m_sFileName;
            }
        }
        public string _sSubfolders
        {
            get
            {
                return m_sSubfolders;
            }
        }
        public string _sFileSavePath
        {
            get
            {
                return m_sFileSavePath;
            }
        }
        public CDownloadFileManager.OnDownloadComplete  _OnDownloadComplete
        {
            get
            {
                return m_OnDownloadComplete;
            }
        }

        public UnityEngine.ThreadPriority _threadpriority
        {
            get
            {
                return m_threadpriority;
            }
        }
        public bool _bShowProgress
        {
            get
            {
                return m_bShowProgress;
            }
        }

        //  return true  cdn download
        public bool _bCdn
        {
            get
            {
                return m_bCdn;
            }
        }
        public override float _fProgress
        {
            get 
            {
                return m_fProgress;
            }
            set
            {
                m_fProgress = value;
            }
        }
        #endregion

        /**
         * 優先此方法進行下載
         **/
        public CDownloadData(string sFileName, string sSubfolders, UnityEngine.ThreadPriority threadpriority = UnityEngine.ThreadPriority.Low, bool bShowProgress = false)
        {
            m_bCdn = true;
            m_sFileName = sFileName;
            m_sSubfolders = sSubfolders;
            // The save path is fixed here from the subfolder, so RunDownloadFile writes to and
            // verifies the same place.
            m_sFileSavePath = CFileManager.GetInstance().GetSubfolders(m_sSubfolders);
            m_threadpriority = threadpriority;
            m_bShowProgress = bShowProgress;
            // Each download gets its own result package.
            m_data = new ADataConverterPackage<DataStructure, UnityEngine.WWW>.Data();
            
            init();
        }

        //  Use other style,some usual situation.
        public CDownloadData(string _sUrl, UnityEngine.ThreadPriority _threadpriority = UnityEngine.ThreadPriority.Low, bool bShowProgress = false)
        {
            // A false _bCdn sends RunDownloadFile down the direct path. The file name and save
            // path stay empty.
            m_bCdn = false;
            m_sWebUrl = _sUrl;
            m_threadpriority = _threadpriority;
            m_bShowProgress = bShowProgress;
            m_data = new ADataConverterPackage<DataStructure, UnityEngine.WWW>.Data();

            // Only this constructor registers setLoadingProgress here as the progress action.
            this.setUnityActionProgress(setLoadingProgress);
            init();
        }
        
        public override IEnumerator runAction()
        {
            // When _bInOperation is false, the iterator ends at once and no reply is sent.
            if (_bInOperation)
            {
                yield return CDownloadFileManager.getInstance().RunDownloadFile(this);
            }
        }

        public void updataProgress()
        {
            // Called by CDownload.showProgress on every polled frame.
            m_unityactionProgress();
        }

        public override void setLoadingProgress()
        {
            // The progress value is copied to UILoading only when this download asked for progress
            // display.
            if (m_bShowProgress)
                UILoading._fDownloadProgress = _fProgress;
        }

        //  article overwrite method
        protected override void sortOutData(UnityEngine.WWW result)
        {
            // The result record is built only when a reply callback is set. On error, m_www stays
            // null and m_sError holds the WWW's error text, while the file name is set in both
            // cases.
            if (null != m_replyResult)
            {
                m_data.m_result = new CDownloadData.DataStructure();
                m_data.m_result.m_sFileName = m_sFileName;

                if(string.IsNullOrEmpty(result.error))
                    m_data.m_result.m_www = result;
                else
                    m_data.m_sError = result.error;
            }
        }

        //  Class: Internal structure
        public class DataStructure
        {
            /// <summary>
            /// Null when the download or the local reread failed.
            /// </summary>
            public UnityEngine.WWW      m_www;
            public string               m_sFileName = string.Empty;
        }
    }
}
