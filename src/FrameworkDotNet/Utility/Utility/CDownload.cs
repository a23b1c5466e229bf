/*
 * Creates a WWW request for a CDownloadData and returns a coroutine iterator that waits until the
 * request finishes. While it waits, it pushes the request's progress into the data object, but
 * only when the request is not a local file and the data asks for progress display. The class is a
 * lazily created singleton, and StopDownload ends a running coroutine through CCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Utility
{
    public class CDownload
    {
        public delegate void EventDownloadComplete(WWW _www);  //  dekegate && event

        private CDownload()
        { }

        static CDownload m_download = null;     //  local var
        void showProgress(Data.CDownloadData data, float fProgress)
        {
            data._fProgress = fProgress;
            data.updataProgress();
        }
        //  get single
        public static CDownload getInstance()
        {
            if (null == m_download)
                m_download  = new CDownload();

            return m_download;
        }

        IEnumerator downloadWWW(Data.CDownloadData data, WWW _www)
        {
            // IndexOf returning 0 means the URL starts with the local default path. For example, a
            // reread of a file already saved locally skips progress updates even when
            // _bShowProgress is true.
            bool bLocalFile = 0 == _www.url.IndexOf("file://" + CFileManager.GetInstance().GetDefaultPath());

            //  Boolean Show In UI loading Progess
            if (!bLocalFile && data._bShowProgress)
            {
                showProgress(data, 0f);
                // This waits one frame after reporting 0 before polling the request.
                yield return null;  //  add buffer
                while (!_www.isDone)
                {
                    showProgress(data, _www.progress);
                    yield return null;
                }

                // Reports once more after isDone so the final progress value reaches the data,
                // which the loop exits before doing.
                showProgress(data, _www.progress);
            }
            else
            {
                while (!_www.isDone)
                    yield return null;
            }
        }

        //----------------------------------------------------------
        #region local method
        //  Class: 開始下載
        /// <summary>
        /// 下載資料
        /// 產出[out WAW]等待使用資料
        /// </summary>
        /// <param name="_WWW">接收返回</param>
        /// <param name="data">url</param>
        public IEnumerator StartDownloadAsyn(out WWW _WWW, Data.CDownloadData data)
        {
            // Iterator methods cannot have out parameters, so this plain method creates the WWW at
            // once, before the returned iterator is ever stepped, and hands back downloadWWW for
            // the caller to yield on.
            _WWW = new WWW(data._sWebUrl);
            _WWW.threadPriority = data._threadpriority;

            return downloadWWW(data, _WWW);
        }
        #endregion
        //----------------------------------------------------------
        public void StopDownload(Coroutine _coroutine)
        {
            CCoroutine.getInstance().RunStopCoroutine(_coroutine);
        }
    }
}
