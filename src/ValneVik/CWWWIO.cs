/*
 * Reads a file asynchronously through Unity's WWW class and delivers the trimmed text, trimmed
 * lines, bytes or texture to a caller's callback together with the file name and the error string.
 * Each public reader returns at once when the callback is null, joins directory and name with
 * Path.Combine, and hands a StartDownloadAsyn coroutine to the Utility.CCoroutine singleton to
 * run. The coroutine turns backslashes into forward slashes, polls the request once per frame
 * until it finishes, then calls the wrapper lambda, which converts the WWW result for the specific
 * callback.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

namespace ValneVik
{
    public class CWWWIO
    {
        // func
        private delegate void callbackWWW(WWW _www);

        // static field
        static private CWWWIO m_wwwIo = null;

        // 單例模式下的屬性
        public static CWWWIO GetInstance()
        {
            if (m_wwwIo == null) m_wwwIo = new CWWWIO();
            return m_wwwIo;
        }

        void arrangeUrl(ref string sUrl)
        {
            // Path.Combine can insert backslashes on Windows, while WWW needs forward slashes, so
            // a path like dir\a.txt becomes dir/a.txt.
            sUrl = sUrl.Replace('\\', '/');
        }
        /// <summary>
        /// 取得檔案路徑
        /// </summary>
        private string GetFilePath(string _sFileName, string _sPath)
        {
            return Path.Combine(_sPath, _sFileName);
        }
        /// [讀取為文字]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// _callback:回呼函數
        /// </summary>
        public void ReadFileAsyn(string _sFileName, string _sPath, IoSpecification.callbackString _callback)
        {
            if (_callback == null) return;
            string sFilePath = GetFilePath(_sFileName, _sPath);

            // The lambda captures _sFileName so the callback can tell which request finished; the
            // text is trimmed of surrounding whitespace before delivery.
            Utility.CCoroutine.getInstance().RunStartCoroutine(
                StartDownloadAsyn(
                    sFilePath,
                    (_www) => { _callback(_www.text.Trim(), _sFileName, _www.error); },
                    ThreadPriority.High
                )
            );
        }
        /// [讀取為字串陣列]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// _callback:回呼函數
        /// </summary>
        public void ReadFileToArrAsyn(string _sFileName, string _sPath, IoSpecification.callbackStringArr _callback)
        {
            if (_callback == null) return;
            string sFilePath = GetFilePath(_sFileName, _sPath);

            // Trimming before splitting on '\n' removes a trailing empty entry, but CRLF text
            // keeps '\r' on each line except the last: "a\r\nb\r\n" gives "a\r" and "b".
            Coroutine co = Utility.CCoroutine.getInstance().RunStartCoroutine(
                StartDownloadAsyn(
                    sFilePath,
                    (_www) => { _callback(_www.text.Trim().Split('\n'), _sFileName, _www.error); }, 
                    ThreadPriority.High
                )
            );
        }
        /// [讀取為位元陣列]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// _callback:回呼函數
        /// </summary>
        public void ReadFileToBytesAsyn(string _sFileName, string _sPath, IoSpecification.callbackByteArr _callback)
        {
            if (_callback == null) return;
            string sFilePath = GetFilePath(_sFileName, _sPath);

            Utility.CCoroutine.getInstance().RunStartCoroutine(
                StartDownloadAsyn(
                    sFilePath,
                    (_www) => { _callback(_www.bytes, _sFileName, _www.error); }, 
                    ThreadPriority.High
                )
            );
        }
        /// [讀取為Texture]
        /// <summary>
        /// _sFileName:檔案名稱
        /// _sPath:路徑
        /// _callback:回呼函數
        /// </summary>
        public void ReadFileToTextureAsyn(string _sFileName, string _sPath, IoSpecification.callbackStringTexture _callback)
        {
            if (_callback == null) return;
            string sFilePath = GetFilePath(_sFileName, _sPath);

            Coroutine co = Utility.CCoroutine.getInstance().RunStartCoroutine(
                StartDownloadAsyn(
                    sFilePath,
                    (_www) => { _callback(_www.texture, _sFileName, _www.error); },
                    ThreadPriority.High
                )
            );
        }

        private IEnumerator StartDownloadAsyn(string _sUrl, callbackWWW _callback, ThreadPriority _threadpriority = ThreadPriority.High)
        {
            if (_callback == null) yield break;
            arrangeUrl(ref _sUrl);
            Stopwatch sw = new Stopwatch();
            WWW www = new WWW(_sUrl);
            www.threadPriority = _threadpriority;
            sw.Start();
            while (!www.isDone) { yield return null; }
            sw.Stop();
            _callback(www);
            yield break;
        }
    }
}
