/*
 * Routes blur and pause requests for the lobby map to a CShaderViewCanvas component on a scene
 * object named preShaderView, and loads that object as a prefab when it is not yet present. Each
 * public entry point first stores its cameras, callback and blur settings in fields. If the canvas
 * is found, the call is forwarded at once. If not, a matching blackboard callback is registered
 * and the prefab is requested. That callback waits for BLUR_CONTROLLER to read COMPLETED, replays
 * the stored request, then unregisters itself. The static _Instance lets other code reach the
 * single manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Public.RecordStatus;

/// <summary>
/// 模糊類
/// </summary>

namespace LobbyMap
{
    public class GaussBlurMgr : MonoBehaviour
    {
        static GaussBlurMgr m_GaussBlurMgr = null;

        /// <summary>
        /// 實體化模糊管理器
        /// </summary>
        public static GaussBlurMgr _Instance
        {
            get
            {

                // Awake normally fills the static field. When it is still empty, the getter looks
                // up the scene object named preShaderView and takes its component, so the result
                // stays null if that object or component is absent.
                if (m_GaussBlurMgr == null)
                {
                    GameObject obj = GameObject.Find("preShaderView");
                    if (obj != null)
                    {
                        m_GaussBlurMgr = obj.GetComponent<GaussBlurMgr>();
                    }
                }

                return m_GaussBlurMgr;
            }
            set
            {
                m_GaussBlurMgr = value;
            }
        }

        public CShaderViewCanvas m_ShaderViewCanvas; //模糊背景物件類別
        public BlurController m_BlurController;       //模糊控制器類別

        public GameObject m_goShaderViewCanvas;       //場景物件

        /// <summary>
        /// Caches the preShaderView object. onEndBundleLoad also writes m_goShaderViewCanvas
        /// directly, so after a load the getter returns the loaded instance without searching by
        /// name.
        /// </summary>
        GameObject _goShaderViewCanvas
        {
            get
            {
                if (m_goShaderViewCanvas == null)
                {
                    m_goShaderViewCanvas = GameObject.Find("preShaderView");
                }
                return m_goShaderViewCanvas;
            }
        }


        /// <summary>
        /// Resolves the canvas component lazily. Callers treat a null result as "not loaded yet"
        /// and register a callback instead of forwarding.
        /// </summary>
        CShaderViewCanvas _ShaderViewCanvas
        {
            get
            {
                if (m_ShaderViewCanvas == null)
                {
                    if (_goShaderViewCanvas != null)
                    {
                        m_ShaderViewCanvas = m_goShaderViewCanvas.GetComponent<CShaderViewCanvas>();
                    }
                }

                return m_ShaderViewCanvas;
            }
        }

        /// <summary>
        /// These fields hold the arguments of the latest request so a blackboard callback can
        /// replay them after loading; a second request made before loading ends overwrites them.
        /// </summary>
        Camera[] aryBlurCameras;                      //模糊背景的攝影機群

        UnityAction BlurEvent;                        //模糊後要執行的執行緒

        bool bBlurHidden = false;                     //模糊後要執行的執行緒結束之後，停止模糊效果

        int iBlurInterations = 0;
        int iBlurDownSamples = 0;
        float fBlurSpreadSize = 0;

        object BlurObject = null;

        void Awake()
        {
            m_GaussBlurMgr = this;
        }

        #region Loader固定函數

        /// <summary>
        /// 下載模糊用的背景
        /// </summary>
        private void LoadShaderView()
        {
            // Setting WAITING before the load means the COMPLETED status that
            // CShaderViewCanvas.Start writes on the new instance is what releases the pending
            // callback.
            CBlackBoardMode.setObjectStatus(EBlur.BLUR_CONTROLLER, ERecordStatus.WAITING);
            Utility.Data.CExcutionStatusManager._Instance.addData(new Utility.Data.CAssetBundleData("preShaderView"
                                                                                                            , CAssetBundleEnum.EDownloadCompleteType.PREFAB
                                                                                                            , onEndBundleLoad
                                                                                                            , false
                                                                                                            , true)
                                                                  , Utility.Data.CExcutionStatusManager.ESceneType.OTHER);
        }

        /// <summary>
        /// 下載完成進行背景物件的階層化處理
        /// </summary>
        /// <param name="data">下載完成的回傳物件</param>
        void onEndBundleLoad(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            // Storing the result here lets _goShaderViewCanvas and _ShaderViewCanvas find the
            // loaded instance without a name lookup.
            m_goShaderViewCanvas = data.m_result;

            //指定模糊畫面的物件位置為正在下載的場景最底層	

            GameObject goCurrentWorld = GameObject.Find("World Online");
            // The loaded view is parented under the scene object found by the name World Online.
            data.m_result.transform.SetParent(goCurrentWorld.transform);
        }

        /// <summary>
        /// 來自黑板函數
        ///     可以知道物件是否下載完成
        /// </summary>
        /// <param name="_obj"></param>
        public void StateUpdate(object _obj)
        {
            EBlur _type = (EBlur)_obj;

            //模糊控制
            if (_type == EBlur.BLUR_CONTROLLER)
            {
                // Acts only on a COMPLETED BLUR_CONTROLLER status. It calls UILoading.Cancel,
                // replays the stored blur request on the canvas, and removes itself from the
                // blackboard so it runs once per request.
                if (CBlackBoardMode.getObjectStatus(_obj) == ERecordStatus.COMPLETED)
                {
                    UILoading.Cancel();

                    _ShaderViewCanvas.PauseAndBlur(aryBlurCameras, BlurEvent, bBlurHidden, iBlurInterations, iBlurDownSamples, fBlurSpreadSize);
                    CBlackBoardMode.removeDelegate(StateUpdate);
                }
            }
        }
        #endregion

        /// <summary>
        /// 恢復
        /// </summary>
        public void Clear()
        {
            // Does nothing when the canvas has not been found or loaded.
            if (_ShaderViewCanvas != null)
            {
                _ShaderViewCanvas.Clear();
            }
        }

        public delegate void CallBack_FinishBlur();     //模糊結束事件

        /// <summary>
        /// 來自黑板函數
        ///     暫停鎖住場上攝影機，不顯示畫格
        /// </summary>
        /// <param name="_obj"></param>
        public void PauseMapOnly(object _obj)
        {
            EBlur _type = (EBlur)_obj;

            //模糊控制
            if (_type == EBlur.BLUR_CONTROLLER)
            {
                if (CBlackBoardMode.getObjectStatus(_obj) == ERecordStatus.COMPLETED)
                {
                    // Same one-shot pattern as StateUpdate, but it replays the stored cameras and
                    // callback as a pause without blur settings.
                    _ShaderViewCanvas.Pause(aryBlurCameras, BlurEvent);
                    CBlackBoardMode.removeDelegate(PauseMapOnly);
                }
            }
        }

        /// <summary>
        /// 來自黑板函數
        ///     鎖住場上攝影機，並顯示畫面格子
        /// </summary>
        /// <param name="_obj"></param>
        public void PauseAndShow(object _obj)
        {
            EBlur _type = (EBlur)_obj;

            //模糊控制
            if (_type == EBlur.BLUR_CONTROLLER)
            {
                if (CBlackBoardMode.getObjectStatus(_obj) == ERecordStatus.COMPLETED)
                {
                    // Same one-shot pattern, replaying the stored request as a pause that keeps
                    // the canvas showing.
                    _ShaderViewCanvas.PauseAndShow(aryBlurCameras, BlurEvent);
                    CBlackBoardMode.removeDelegate(PauseAndShow);
                }
            }
        }

        /// <summary>
        /// 來自黑板函數
        ///     恢復模糊
        /// </summary>
        /// <param name="_obj"></param>
        public void BlurResume(object _obj)
        {
            EBlur _type = (EBlur)_obj;

            //模糊控制
            if (_type == EBlur.BLUR_CONTROLLER)
            {
                if (CBlackBoardMode.getObjectStatus(_obj) == ERecordStatus.COMPLETED)
                {
                    // Same one-shot pattern, queuing a resume with the stored callback.
                    _ShaderViewCanvas.Resume(BlurEvent);
                    CBlackBoardMode.removeDelegate(BlurResume);
                }
            }
        }

        void OnDestroy()
        {
            // Clearing the static makes the next _Instance read search the scene again instead of
            // returning a destroyed component.
            _Instance = null;
        }

        /// <summary>
        /// 暫停並模糊
        /// </summary>
        /// <param name="cameras">目標物件的攝影機群</param>
        /// <param name="_event">模糊後執行的執行緒</param>
        /// <param name="bHidden">執行緒結束後，是否停止模糊呈現</param>
        /// <param name="iInterations">模糊程度</param>
        /// <param name="iDownSamples">取樣程度</param>
        /// <param name="fSpreadSize">差值範圍</param>
        public void BlurBackground(Camera[] cameras, UnityAction _event = null, bool bHidden = true, int iInterations = 3, int iDownSamples = 2, float fSpreadSize = 3f)
        {
            // Every argument is stored first, because on the loading path StateUpdate reads these
            // fields later instead of the parameters.
            aryBlurCameras = cameras;
            BlurEvent = _event;
            bBlurHidden = bHidden;
            iBlurInterations = iInterations;
            iBlurDownSamples = iDownSamples;
            fBlurSpreadSize = fSpreadSize;

            // A null canvas means the view is not in the scene, so the request is deferred until
            // loading completes.
            if (_ShaderViewCanvas == null)
            {
                CBlackBoardMode.addDelegate(StateUpdate);
                LoadShaderView();
            }
            else
            {
                _ShaderViewCanvas.PauseAndBlur(aryBlurCameras, BlurEvent, bBlurHidden, iBlurInterations, iBlurDownSamples, fBlurSpreadSize);
            }
        }

        /// <summary>
        /// 暫停物件，鎖住場上攝影機，不顯示畫格
        /// </summary>
        /// <param name="cameras">場上攝影機群</param>
        /// <param name="_event">模糊後執行的執行緒</param>
        public void LockBackground(Camera[] cameras, UnityAction _event = null)
        {
            aryBlurCameras = cameras;
            BlurEvent = _event;

            if (_ShaderViewCanvas == null)
            {
                CBlackBoardMode.addDelegate(PauseMapOnly);
                LoadShaderView();
            }
            else
            {
                _ShaderViewCanvas.Pause(aryBlurCameras, BlurEvent);
            }
        }

        /// <summary>
        /// 暫停物件，並呈現出目前模糊格子
        /// </summary>
        /// <param name="cameras">場上攝影機群</param>
        /// <param name="_event">模糊後執行的執行緒</param>
        public void LockAndShow(Camera[] cameras, UnityAction _event = null)
        {
            aryBlurCameras = cameras;
            BlurEvent = _event;

            if (_ShaderViewCanvas == null)
            {
                CBlackBoardMode.addDelegate(PauseAndShow);
                LoadShaderView();
            }
            else
            {
                _ShaderViewCanvas.PauseAndShow(aryBlurCameras, BlurEvent);
            }
        }

        /// <summary>
        /// 恢復
        /// </summary>
        /// <param name="_event"></param>
        public void ResumeBlur(UnityAction _event = null)
        {
            BlurEvent = _event;

            if (_ShaderViewCanvas == null)
            {
                // Only registers the callback; unlike the other entry points it starts no load, so
                // BlurResume acts the next time BLUR_CONTROLLER is marked COMPLETED.
                CBlackBoardMode.addDelegate(BlurResume);
            }
            else
            {
                _ShaderViewCanvas.Resume(BlurEvent);
            }
        }

        public void ImmedatelyPause()
        {
            // Calls SetWorking(false) directly and skips the canvas queue: controlled cameras
            // render to the screen again at once and the canvas object is hidden.
            _ShaderViewCanvas.SetWorking(false);
        }
    }
}
