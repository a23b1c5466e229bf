/*
 * Builds per-game video file names and a language subfolder, queues their downloads in a
 * processing chain, then turns the local file paths into an array of VideoSource objects handed to
 * a delegate. VideoPlay takes that array, points every source at one shared 1280x720 render
 * texture and plays a chosen source onto a RawImage, optionally with a transparency material and a
 * changed canvas sorting order. Initial must run before LoadGameVideo, since it sizes the URL and
 * source arrays from m_iTotalVideos, and InitVideoUrl must run before PlayVideo.
 */
using UnityEngine;
using UnityEngine.UI;
using Utility;
using System;
using Utility.Data;

namespace Video_Play
{
    public class GameVideoMgr : MonoBehaviour
    {
        /// <summary>
        /// Fired once, from CreateVideoSource, after every page has been counted, with the array
        /// indexed from zero (page 1 at index 0).
        /// </summary>
        public delegate void OnVideoLoadComplete(VideoSource[] _AryVideoSource);
        public OnVideoLoadComplete m_LoadVideoComplete;

        #region COMMON_VALUE
        [Header("總影片數")]
        [SerializeField]
        private int m_iTotalVideos;

        private int m_iGameId;
        /// <summary>
        /// Number of file names handled by DownloadCallback in the current LoadGameVideo pass;
        /// reaching m_iTotalVideos triggers CreateVideoSource.
        /// </summary>
        private int m_iDownCount;
        private String [] m_sAryUrl;

        private VideoSource[] m_AryVideoSource;

        private String m_sSubfolders = String.Empty;
        #endregion
        #region SINGLETON
        private static int _iCurrentGameNo
        {
            get
            {
                return LobbyMap.MapInfoMgr._iCurrentGameNo;
            }
        }

        #region 也許用得到
        /// <summary> 影片格式 </summary>
        enum E_VIDEO_FORMAT
        {
            MP4, WMV
        }
        /// <summary> 檔名 定義 </summary>
        private static String FILE_NAME;
        private static String WEBM_TYPE;
        private static String MP4_TYPE;
        #endregion
        #endregion

        /// <summary> 初始化 </summary>
        public GameVideoMgr()
        {
            // Initial reads the game number again, so the value taken here is replaced once
            // Initial runs.
            m_iGameId = _iCurrentGameNo;
        }

        public void Initial()
        {
            m_iGameId = _iCurrentGameNo;

            // For game 7 this gives "gamevideo/game007/" followed by the current language
            // abbreviation.
            m_sSubfolders = RunDownloadSubfolders();
            m_sAryUrl = new String[m_iTotalVideos];
            m_AryVideoSource = new VideoSource[m_iTotalVideos];
        }

        /// <summary>
        /// 取得影片 的 檔名
        /// </summary>
        /// <param name="m_iCurrentPageNumber">此《頁面》的《流水號》</param>
        /// <returns>取得影片 的 檔名</returns>
        private String RunDownloadFileName(int m_iCurrentPageNumber)
        {
            // {0} becomes the three-digit game id and {1} the two-digit page number in the
            // String.Format call below.
            String strFileName = "game{0}video{1}";

            // Games 62 and 66 mix formats: game 62 uses .mp4 except page 3 (.webm), and game 66
            // uses .webm except page 2 (.mp4); every other game uses .mp4.
            if(_iCurrentGameNo == 66 || _iCurrentGameNo == 62)
            {
                if (_iCurrentGameNo == 62 && m_iCurrentPageNumber != 3)
                {
                    strFileName += ".mp4";
                }
                else if (_iCurrentGameNo == 66 && m_iCurrentPageNumber == 2)
                {
                    strFileName += ".mp4";
                }
                else
                {
                    strFileName += ".webm";
                }
            }
            else
            {
                strFileName += ".mp4";
            }

            // The extension is chosen from the live game number but the name uses m_iGameId; for
            // game 62, page 1 this yields "game062video01.mp4".
            String sDownName = String.Format(strFileName, m_iGameId.ToString().PadLeft(3, '0'), m_iCurrentPageNumber.ToString().PadLeft(2, '0'));
            return sDownName;
        }

        /// <summary>
        /// 取得影片 的 子目錄
        /// </summary>
        /// <returns>取得影片 的 子目錄</returns>
        private String RunDownloadSubfolders()
        {
            String Subfolders = "gamevideo/game" + m_iGameId.ToString().PadLeft(3, '0') + "/" + Language.GetLanguageAbbreviation(Language.GameLanguage);

            return Subfolders;
        }

        /// <summary>
        /// 塞入下載 的 鏈
        /// </summary>
        /// <param name="_dataChain">資料鏈 的 記錄器</param>
        public void AddDownloadGameVideoChain(CDataProcessingChain _dataChain , UnityEngine.Events.UnityAction _CallBack)
        {
            Debug.Log(_iCurrentGameNo);
            //1.---------------------
            //下載 影片
            CDataProcessingChain chainDownloadGameVideo = new CDataProcessingChain(UILoading.ELoadType.NONE);
            // Pages run from 1 to m_iTotalVideos inclusive, one CDownloadData each, all sharing
            // the subfolder built freshly here instead of the cached m_sSubfolders.
            for (Int32 i = 1; i <= m_iTotalVideos; i++)
            {
                chainDownloadGameVideo.addData( new CDownloadData(RunDownloadFileName(i), RunDownloadSubfolders()));
            }

            //完成後的事件
            chainDownloadGameVideo._replyResult = _CallBack;

            //塞進《任務連續結構管理中心》
            _dataChain.addData(chainDownloadGameVideo);
        }
        //-----------------------------------------------------------------------------------
        /// <summary> 請求下 ( 下載 ) 影片</summary>
        public void LoadGameVideo()
        {
            String sFileName = String.Empty;
            // Resetting the counter lets the completion check in DownloadCallback fire again on a
            // repeated load.
            m_iDownCount = 0;

            for (int i = 1; i <= m_iTotalVideos; i++)
            {
                sFileName = RunDownloadFileName(i);
                // No WWW object is passed; only the file name is used, so the file is expected to
                // already be on disk in the cached subfolder.
                DownloadCallback(null, sFileName);
            }
        }

        /// <summary>
        /// 回傳 數據
        /// </summary>
        /// <param name="_www">數據包</param>
        /// <param name="sFileName">檔名</param>
        private void DownloadCallback(UnityEngine.WWW _www, String sFileName)
        {
            String[] strts;
            // Splitting on runs of non-digits turns "game062video01.mp4" into "", "062", "01",
            // "4", so element 2 is the page number for both .mp4 and .webm names.
            strts = System.Text.RegularExpressions.Regex.Split(sFileName, @"\D+");

            //子目錄
            string sSubfolders = CFileManager.GetInstance().GetSubfolders(m_sSubfolders);
            //釋放數據                  
            int indexVal = 0;
            // Page "01" parses to 1 and fills slot 0; if parsing fails the slot stays unset but
            // the counter below still advances.
            if (Int32.TryParse(strts[2], out indexVal))
            {
                m_sAryUrl[indexVal - 1] = "file://" + CFileManager.GetInstance().GetFilePath(sFileName, sSubfolders);
            }            
                //下載 張數 遞增
            m_iDownCount++;

            // Only the call that brings the count up to the total builds the sources and raises
            // the delegate.
            if (m_iTotalVideos == m_iDownCount)
                CreateVideoSource();
        }

        private void CreateVideoSource()
        {
            for (int i = 0; i < m_iTotalVideos; i++)
            {
                // Each source is created on this component's GameObject from the URL at the same
                // index.
                m_AryVideoSource[i] = new VideoSource(m_sAryUrl[i], base.gameObject);                
            }

            if (m_LoadVideoComplete != null)
                m_LoadVideoComplete(m_AryVideoSource);
        }
    }
//----------------------------------------------------------------------------------------------------------------------
    public class VideoPlay : MonoBehaviour
    {
        [SerializeField]
        private RawImage m_RawImage;

        private RenderTexture m_RenderTexture;

        private VideoSource[] m_AryVideoSource;

        Texture2D texture2dBlack;

        [SerializeField]
        private Material m_Material;

        //增加 直向時 顯示影片在正確層級眼前用
        [SerializeField] private Canvas m_Canvas;
        private int m_iInitLayer;

        /// <summary>
        /// All sources render into the same texture, so whichever played last is what the RawImage
        /// shows.
        /// </summary>
        public void InitVideoUrl (VideoSource[] _AryVideoSource)
        {
            m_AryVideoSource = _AryVideoSource; 
            m_RenderTexture = new RenderTexture(1280, 720, 0);
            m_RenderTexture.name = "Render Texture";

            for (int i = 0; i < m_AryVideoSource.Length; i++)
                m_AryVideoSource[i].targetTexture = m_RenderTexture;
            texture2dBlack = new Texture2D(1, 1);
            texture2dBlack.SetPixel(0, 0, new Color32(0, 150, 0, 255));
            texture2dBlack.Apply();

            // The canvas's starting sorting order is recorded once here.
            if (null != m_Canvas )
                m_iInitLayer = m_Canvas.sortingOrder;
        }

        public void PlayVideo(int _iMovie, UnityEngine.Events.UnityAction _Callback, bool _bLoop = false , bool _isDisplayAfterPlayOver = false, bool bTransparency = false, int _iOrderInLayer = 0)
        {
            // An index outside the array returns without playing, and the callback is not invoked.
            if (_iMovie < 0 || _iMovie >= m_AryVideoSource.Length) return;

                m_AryVideoSource[_iMovie].targetTexture = m_RenderTexture;
                m_AryVideoSource[_iMovie].isLooping = _bLoop;
                m_AryVideoSource[_iMovie].isDisplayAfterPlayOver = _isDisplayAfterPlayOver;

            if (bTransparency)
            {
                m_RawImage.material = m_Material;

            }
            else
            {
                m_RawImage.material = null;
            }

            //增加 直向時 顯示影片在正確層級眼前用
            if (null != m_Canvas)
            {
                // Both branches end with the sorting order equal to _iOrderInLayer, which defaults
                // to 0 when the caller omits it.
                if (m_iInitLayer != _iOrderInLayer)
                    m_Canvas.sortingOrder = _iOrderInLayer;
                else
                    m_Canvas.sortingOrder = m_iInitLayer;
            }

            m_AryVideoSource[_iMovie].Play(m_RawImage, _Callback);
        }

        public long getNowFrame(int _iMovie)
        {
            return m_AryVideoSource[_iMovie].lCurrentFrame;
        }

        public void Stop(int _iMovie)
        {
            // Looping is cleared before stopping the source.
            m_AryVideoSource[_iMovie].isLooping = false;
            m_AryVideoSource[_iMovie].Stop();
        }

        public void Close ()
        {            
            // Hiding the image and resetting every source leaves nothing displayed until PlayVideo
            // is called again.
            m_RawImage.enabled = false;
            Reset();
        }

        public void Reset(int _iMovie)
        {
            m_AryVideoSource[_iMovie].Reset();
        }


        public void Reset()
        {
            for (int i = 0; i < m_AryVideoSource.Length; i++)
            {
                m_AryVideoSource[i].Reset();
            }
        }

        private void OnDestroy()
        { 
            // The render texture created in InitVideoUrl is released when this component is
            // destroyed.
            m_RenderTexture.Release();
            m_RenderTexture = null;
        }
    }
}
