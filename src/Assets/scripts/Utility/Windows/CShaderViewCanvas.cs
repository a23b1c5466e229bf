/*
 * Freezes, blurs and restores the lobby view by sending chosen cameras into a shared RenderTexture
 * shown through a RawImage. Requests are BlurData entries in m_Queue; FixedUpdate takes the head
 * only while m_bWorking is false. WORK and PAUSE_AND_SHOW go straight to the SetParameters
 * coroutine. PAUSE and BLUR first pass through PrepareToPauseAndBlurScreen and the
 * blackboard-triggered StartPause, which takes over the cameras and sets the GaussBlur parameters.
 * SetParameters keeps m_bWorking true until a frame after it finishes, which holds requests
 * strictly one at a time. For a snapshot, RenderImage copies the render texture into a Texture2D.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Public.RecordStatus;
using LobbyMap;

public class CShaderViewCanvas : MonoBehaviour
{
    public Material m_material;                   //模糊前畫布貼圖材質

    public GaussBlur m_GaussBlur;                 //高斯模糊shader
    public GameObject SelfCanvas;                 //自身畫布

    public Camera SelfCamera;                     //製作畫布貼圖的攝影機

    [SerializeField]
    private Canvas m_Canvas;                      //畫布

    public RawImage m_RawImage;                   //貼圖

    Camera[] aryBlurCameras;                      //模糊背景的攝影機群

    UnityAction BlurEvent;                        //模糊後要執行的執行緒

    bool bBlurHidden = false;                     //模糊後要執行的執行緒結束之後，停止模糊效果

    int iBlurInterations = 0;
    int iBlurDownSamples = 0;
    float fBlurSpreadSize = 0;

    public Canvas _Canvas                         //實體化畫布
    {
        get
        {
            return m_Canvas;
        }
    }

    private RenderTexture _RenderTexture
    {
        get
        {
            if (m_RenderTexture == null)
            {
                // Created on first use at the current screen size with a 24-bit depth buffer and
                // bound to the RawImage, so the image shows whatever the redirected cameras draw.
                m_RenderTexture = new RenderTexture(Screen.width,     //製作一個跟eCamera同寬高的RenderTexture
                                          Screen.height, 24);
                m_RenderTexture.name = "Capture Texture";             //設定Texture名稱
                m_RawImage.texture = m_RenderTexture;       //設定QuestionUI圖
            }
            return m_RenderTexture;
        }
    }

    private Texture2D _ScreenTexture
    {
        get
        {
            // CPU-side copy of the screen size, filled by RenderImage to hold a frozen snapshot.
            if (m_ScreenTexture == null)
                m_ScreenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
            return m_ScreenTexture;
        }
    }

    private Texture2D m_ScreenTexture;
    private RenderTexture m_RenderTexture;

    /// <summary>
    /// FIFO of pending requests. CurrentBlurData keeps the PAUSE or BLUR request being handled
    /// between PrepareToPauseAndBlurScreen and StartPause, after it has left the queue.
    /// </summary>
    List<BlurData> m_Queue = new List<BlurData>();
    BlurData CurrentBlurData = new BlurData();

    UnityAction m_PauseEvent;
    UnityAction m_ResumeEvent;
    WaitForSeconds waiting;
    /// <summary>
    /// Fixed ten slots. A request's cameras are copied in from index 0, and slots it does not
    /// overwrite keep earlier cameras until Clear.
    /// </summary>
    Camera[] ControlledCameras = new Camera[10];

    void Awake()
    {
        m_Queue.Clear();
    }

    /// <summary>
    /// m_bWorking is the busy flag set and cleared by SetParameters; m_bWork records the last state
    /// passed to SetWorking.
    /// </summary>
    bool m_bWorking = false;
    bool m_bWork = false;

    void Start()
    {
        // This COMPLETED status is what GaussBlurMgr's deferred callbacks wait for.
        // SetWorking(m_bWork) runs with false here, so the canvas starts hidden.
        CBlackBoardMode.setObjectStatus(EBlur.BLUR_CONTROLLER, ERecordStatus.COMPLETED);

        SetWorking(m_bWork);
    }

    //control blur
    void FixedUpdate()
    {
        // At most one request is started per fixed step, and none while a previous SetParameters
        // run is still busy.
        if (m_bWorking == false)
        {
            if (m_Queue.Count > 0)
            {
                switch ((m_Queue[0].iType))
                {
                    //清除模糊，回覆場景
                    case eLobbyMapCanvasViewState.WORK:
                        // Resume path: blur is enabled and the RawImage goes back to the live
                        // render texture before SetParameters hands the cameras back to the
                        // screen.
                        m_ResumeEvent = m_Queue[0]._event;
                        m_GaussBlur.enabled = true;
                        m_RawImage.texture = _RenderTexture;
                        StartCoroutine(SetParameters(eLobbyMapCanvasViewState.WORK));
                        break;
                    //顯示呈現暫停，顯示場景，啟用模糊
                    case eLobbyMapCanvasViewState.PAUSE_AND_SHOW:
                        m_ResumeEvent = m_Queue[0]._event;
                        StartCoroutine(SetParameters(eLobbyMapCanvasViewState.PAUSE_AND_SHOW));
                        break;
                    //暫停，啟用模糊
                    case eLobbyMapCanvasViewState.PAUSE:
                        // PAUSE and BLUR share one preparation step; their difference is applied
                        // later by SetParameters through the type stored in CurrentBlurData.
                        PrepareToPauseAndBlurScreen();
                        break;
                    //設定模糊參數
                    case eLobbyMapCanvasViewState.BLUR:
                        PrepareToPauseAndBlurScreen();
                        break;
                }
                // Removal comes after the switch because PrepareToPauseAndBlurScreen still reads
                // m_Queue[0].
                m_Queue.RemoveAt(0);
            }
        }
    }

    void PrepareToPauseAndBlurScreen()
    {
        // The head is copied into CurrentBlurData because RemoveAt drops it from the queue before
        // StartPause runs.
        CurrentBlurData.Clone(m_Queue[0]);

        // StartPause is registered between the WAITING and COMPLETED writes for
        // BLUR_BUFFER_GENERATION, and it only proceeds once it sees COMPLETED.
        CBlackBoardMode.setObjectStatus(EBlur.BLUR_BUFFER_GENERATION, ERecordStatus.WAITING);
        CBlackBoardMode.addDelegate(StartPause);

        if (m_RenderTexture == null)
        {
            m_RenderTexture = new RenderTexture(Screen.width,     //製作一個跟eCamera同寬高的RenderTexture
                                          Screen.height, 24);
            m_RenderTexture.name = "Capture Texture";             //設定Texture名稱
            m_RawImage.texture = m_RenderTexture;
        }
        CBlackBoardMode.setObjectStatus(EBlur.BLUR_BUFFER_GENERATION, ERecordStatus.COMPLETED);
    }


    public void StartPause(object _obj)
    {
        EBlur _type = (EBlur)_obj;

        // Ignores blackboard notifications for any other key or status, and stays registered until
        // the right one arrives.
        if (_type != EBlur.BLUR_BUFFER_GENERATION)
        {
            return;
        }

        if (CBlackBoardMode.getObjectStatus(_obj) != ERecordStatus.COMPLETED)
        {
            return;
        }

        CBlackBoardMode.removeDelegate(StartPause);

        m_PauseEvent = CurrentBlurData._event;

        if (CurrentBlurData.otherCamera != null)
        {
            for (int i = 0; i < CurrentBlurData.otherCamera.Length; i++)
            {
                // For example, a request with three cameras fills slots 0 to 2.
                ControlledCameras[i] = CurrentBlurData.otherCamera[i];
            }
        }

        // Redirects the copied cameras into the render texture and shows the canvas, so the live
        // view stops reaching the screen.
        SetWorking(true);

        // Arguments go in the order down-sample, iterations, spread, which differs from the order
        // of the BlurData fields.
        m_GaussBlur.SetParemeters(CurrentBlurData.iDownSample, CurrentBlurData.iNumIterations, CurrentBlurData.fBlurSpreadSize);

        m_RawImage.material = null;
        StartCoroutine(SetParameters(CurrentBlurData.iType, CurrentBlurData.bHidden));
    }

    //--------------------------Setters for another script--------------------------

    //暫停和模糊，需要視角
    public void PauseAndBlur(Camera[] cameras, UnityAction _event = null, bool bHidden = true, int iInterations = 3, int iDownSamples = 2, float fSpreadSize = 3f)
    {
        // All three pause variants enqueue through generateBlurData, so their entry reaches
        // m_Queue one frame after the call.
        StartCoroutine(generateBlurData(cameras, _event, eLobbyMapCanvasViewState.BLUR, bHidden, iInterations, iDownSamples, fSpreadSize));
    }

    //暫停，不需要視角
    public void Pause(Camera[] cameras, UnityAction _event = null)
    {
        StartCoroutine(generateBlurData(cameras, _event, eLobbyMapCanvasViewState.PAUSE));
    }

    //暫停和呈現
    public void PauseAndShow(Camera[] cameras, UnityAction _event = null)
    {
        StartCoroutine(generateBlurData(cameras, _event, eLobbyMapCanvasViewState.PAUSE_AND_SHOW));
    }

    /// <summary>
    /// Resume enqueues synchronously, while the pause variants enqueue after a one-frame yield, so
    /// their queue order depends on when each addition actually happens.
    /// </summary>
    public void Resume(UnityAction _event = null)
    {
        BlurData _data = new BlurData();
        _data._event = _event;
        _data.iType = eLobbyMapCanvasViewState.WORK;

        m_Queue.Add(_data);
    }

    public void Clear()
    {
        // Hands cameras back to the screen before forgetting them, then drops every pending
        // request.
        SetWorking(false);
        for (int i = 0; i < ControlledCameras.Length; i++)
        {
            ControlledCameras[i] = null;
        }
        m_Queue.Clear();
    }

    public void SetWorking(bool bWork)
    {
        m_bWork = bWork;
        // True points each controlled camera at the shared render texture; false restores screen
        // output by setting targetTexture to null. Empty slots are skipped.
        for (int count = 0; count < ControlledCameras.Length; count++)
        {
            if (ControlledCameras[count] != null)
            {
                if (m_bWork)
                {
                    ControlledCameras[count].targetTexture = _RenderTexture;
                }
                else
                {
                    ControlledCameras[count].targetTexture = null;
                }
            }
        }

        if (SelfCanvas != null)
        {
            SelfCanvas.SetActive(m_bWork);
        }
    }

    private void Capture()
    {
        if (_RenderTexture == null)
            return;

        // RenderImage runs synchronously up to its only yield, so the snapshot is already taken
        // when Capture returns.
        StartCoroutine(RenderImage());
    }

    #region Coroutines -- APK
    IEnumerator generateBlurData(Camera[] other, UnityAction _event = null, eLobbyMapCanvasViewState state = eLobbyMapCanvasViewState.WORK, bool bHidden = true, int numIteraions = 3, int downSample = 2, float blurSpreadSize = 3f)
    {
        BlurData _data = new BlurData();
        _data._event = _event;
        if (other != null)
        {
            _data.otherCamera = new Camera[other.Length];
            // Yielding a non-instruction value makes Unity resume next frame, which delays both
            // the camera copy and the enqueue by one frame.
            yield return _data.otherCamera;
            for (int cc = 0; cc < other.Length; cc++)
            {
                _data.otherCamera[cc] = other[cc];
            }
        }
        _data.iNumIterations = numIteraions;
        _data.iDownSample = downSample;
        _data.fBlurSpreadSize = blurSpreadSize;
        _data.iType = state;
        _data.bHidden = bHidden;

        m_Queue.Add(_data);
    }


    IEnumerator SetParameters(eLobbyMapCanvasViewState behavior, bool bHidden = true)
    {
        // Set before the first yield, so FixedUpdate sees the canvas as busy as soon as
        // StartCoroutine returns.
        m_bWorking = true;
        switch (behavior)
        {
            //blur event
            case eLobbyMapCanvasViewState.BLUR:
                // BLUR turns on the static blur flag. With bHidden, it waits a frame, renders
                // SelfCamera into the render texture, takes a snapshot and disables the effect,
                // leaving a still blurred image; without bHidden the effect stays on live.
                GaussBlur.m_bBlur = true;
                m_GaussBlur.enabled = true;

                if (bHidden)
                {
                    yield return waiting;
                    SelfCamera.targetTexture = _RenderTexture;
                    SelfCamera.Render();
                    Capture();
                    m_GaussBlur.enabled = false;
                }
                if (m_PauseEvent != null)
                {
                    m_PauseEvent();
                }
                DialogMgr.FinishBluring();
                break;
            //remove blur
            case eLobbyMapCanvasViewState.WORK:
                // Zeroing the static iteration count is copied into GaussBlur by its Update, so
                // any later blur pass only down-samples until new parameters are set.
                GaussBlur.ChangeValue3 = 0;
                SetWorking(false);
                m_GaussBlur.enabled = false;

                if (m_ResumeEvent != null)
                {
                    m_ResumeEvent();
                }
                DialogMgr.FinishResume();

                break;
            //blur event
            case eLobbyMapCanvasViewState.PAUSE:
                // Same capture sequence as BLUR but with the static blur flag off, so the snapshot
                // is the scene unblurred.
                GaussBlur.m_bBlur = false;
                m_GaussBlur.enabled = true;

                yield return waiting;
                SelfCamera.targetTexture = _RenderTexture;
                SelfCamera.Render();
                Capture();
                m_GaussBlur.enabled = false;

                if (m_PauseEvent != null)
                {
                    m_PauseEvent();
                }
                
                DialogMgr.FinishBluring();
                break;
            //blur event and show blur result
            case eLobbyMapCanvasViewState.PAUSE_AND_SHOW:
                GaussBlur.ChangeValue3 = 0;
                // Unlike WORK, this keeps the cameras redirected and the canvas shown while the
                // blur component is switched off.
                SetWorking(true);
                m_GaussBlur.enabled = false;

                if (m_ResumeEvent != null)
                {
                    m_ResumeEvent();
                }
                DialogMgr.FinishResume();

                break;
            default:
                break;
        }

        // The waiting field is not assigned here, so this yield defers one frame before the busy
        // flag clears and the next queued request can start.
        yield return waiting;
        m_bWorking = false;
        yield return new WaitForSeconds(0f);
    }

    IEnumerator RenderImage()
    {
        // ReadPixels reads from the active render texture, so it must be set first; Apply uploads
        // the copied pixels to the GPU.
        RenderTexture.active = _RenderTexture;    //設定目前主動生成的RenderTexture是screenRender
        _ScreenTexture.ReadPixels               //複製所有像素資訊存在screenTex裡
                (new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        _ScreenTexture.Apply();      //將screenTex貼到Material的主貼圖

        // Detaching SelfCamera after the copy keeps it from rendering further frames over the
        // snapshot.
        SelfCamera.targetTexture = null;

        //當有主貼圖時
        if (m_material.HasProperty("_MainTex"))
            m_RawImage.texture = _ScreenTexture;      //把screenTex的圖貼到經過視覺轉換前的左上QuestionUI
        Canvas.ForceUpdateCanvases();
        yield return new WaitForSeconds(0f);
    }
    #endregion
}
