/*
 * Queues pause, blur and resume requests for lobby map canvases and carries out one per frame,
 * redirecting cameras to a shared render texture and freezing a blurred or plain snapshot in a
 * RawImage. PauseAndBlur, Pause, PauseAndShow and Resume only append BlurData entries; Update
 * hands the oldest one to ProcessMessage, which removes it once handled. A BLUR request goes
 * through the blackboard: PrepareToPauseAndBlurScreen registers StartPause, and StartPause applies
 * the stored parameters and renders. CurrentBlurData, ControlledCameras and the two lazily built
 * textures are shared by these steps.
 */
using UnityEngine;
using System.Collections.Generic;
using Public;
using Public.RecordStatus;
using UnityEngine.Events;
using UnityEngine.UI;
using LobbyMap;

/// <summary>
/// One queued request: the view state to enter, the cameras it affects, a callback, blur settings
/// and whether to capture a snapshot.
/// </summary>
public class BlurData
{
	
	public eLobbyMapCanvasViewState iType;
	public Camera[] otherCamera;
	public UnityAction _event;
	public int iNumIterations = 3;
	public int iDownSample = 2;
	public float fBlurSpreadSize = 3f;
	public bool bHidden = true;
	public object selfObject;

	/// <summary>
	/// The camera array is copied into a new array, so the entry's camera references are kept even
	/// if the source array is later changed; when the source has no cameras, this instance's array
	/// is left as it was.
	/// </summary>
	public void Clone(BlurData data)
	{
		int iLen = data.otherCamera != null ? data.otherCamera.Length : 0;
		if (iLen > 0)
		{
			otherCamera = new Camera[iLen];
			for (int i = 0; i < iLen; i++)
			{
				otherCamera[i] = data.otherCamera[i];
			}
		}
		this.iType = data.iType;
		this._event = data._event;
		this.iNumIterations = data.iNumIterations;
		this.iDownSample = data.iDownSample;
		this.fBlurSpreadSize = data.fBlurSpreadSize;
		this.bHidden = data.bHidden;
		this.selfObject = data.selfObject;
	}

}

public class BlurController : MonoBehaviour 
{
	public Material m_material;
	public GaussBlur m_GaussBlur;
	private Camera[] aryBlurCameras;
	private UnityAction BlurEvent;
	private bool bBlurHidden;
	private int iBlurInterations;
	private int iBlurDownSamples;
	private float fBlurSpreadSize;	

	public GameObject SelfCanvas;
	public Camera SelfCamera;

	[SerializeField] private Canvas m_Canvas;
	public Canvas _Canvas { get{return m_Canvas;}}
	public RawImage m_RawImage;
	private Texture2D m_ScreenTexture;
	/// <summary>
	/// Built on first use at the current screen size without mipmaps; ReadPixels copies the render
	/// texture into it.
	/// </summary>
	private Texture2D _ScreenTexture { 
		get {
			if (m_ScreenTexture == null)
			{
				m_ScreenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
			}

			return m_ScreenTexture;
		}
	}

	private RenderTexture m_RenderTexture;
	/// <summary>
	/// Built on first use with a 24-bit depth buffer and at once shown in the RawImage, so any
	/// caller of this getter also sets the display.
	/// </summary>
	private RenderTexture _RenderTexture { 
		get 
		{
			if (m_RenderTexture == null)
			{
				m_RenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
				m_RenderTexture.name = "Capture Texture";
				m_RawImage.texture = m_RenderTexture;
			}

			return m_RenderTexture;
		}
		
	}
	
	private bool m_bWork;
	private UnityAction m_PauseEvent;
	private UnityAction m_ResumeEvent;

	/// <summary>
	/// FIFO of pending requests; Update handles at most one entry per frame.
	/// </summary>
	private List<BlurData> m_Queue = new List<BlurData>();
	void Awake()
	{
		m_Queue.Clear();
	}

	void Start()
	{
		CBlackBoardMode.setObjectStatus( EBlur.BLUR_CONTROLLER , ERecordStatus.COMPLETED );

		// m_bWork is false unless set earlier, so any controlled cameras start out rendering to
		// the screen.
		SetWorking(m_bWork);
		SelfCamera.targetTexture = _RenderTexture;
		if (SelfCanvas != null)
		{
			SelfCanvas.SetActive(true);
		}
	}

	void Update()
	{
		if (m_Queue.Count > 0)
		{
			ProcessMessage();
		}
	}

	/// <summary>
	/// StartPause reads this copy, since the queue entry is removed as soon as ProcessMessage
	/// returns.
	/// </summary>
	BlurData CurrentBlurData = new BlurData();
	/// <summary>
	/// Fixed room for ten cameras; StartPause copies request cameras into it by index from slot 0.
	/// </summary>
	Camera[] ControlledCameras = new Camera[10]; 

	void ProcessMessage()
	{
		// A PAUSE entry is removed without further action.
		switch (m_Queue[0].iType)
		{
			case eLobbyMapCanvasViewState.WORK:
				m_ResumeEvent = m_Queue[0]._event;
				GaussBlur.m_bBlur = true;
				m_RawImage.texture = _RenderTexture;

				BlurProcess(eLobbyMapCanvasViewState.WORK);
				break;
			case eLobbyMapCanvasViewState.PAUSE_AND_SHOW:
				m_ResumeEvent = m_Queue[0]._event;
				BlurProcess(eLobbyMapCanvasViewState.PAUSE_AND_SHOW);
				break;
			case eLobbyMapCanvasViewState.PAUSE:
				break;
			case eLobbyMapCanvasViewState.BLUR:
				PrepareToPauseAndBlurScreen();
				break;
		}
		m_Queue.RemoveAt(0);
	}

	void BlurProcess(eLobbyMapCanvasViewState behavior, bool bHidden = true)
	{
		switch (behavior)
		{
			case eLobbyMapCanvasViewState.BLUR:
				GaussBlur.m_bBlur = true;
				m_GaussBlur.enabled = true;
				if (bHidden)
				{
					SelfCamera.Render();
					Capture();
					m_GaussBlur.enabled = false;
				}
				DialogMgr.FinishBluring();
				break;
			case eLobbyMapCanvasViewState.WORK:
				// Both resume states reset the blur value and return controlled cameras to the
				// screen before the stored callback runs.
				GaussBlur.ChangeValue3 = 0;
				SetWorking(false);
				if (m_ResumeEvent != null)
				{
					m_ResumeEvent.Invoke();
				}
				DialogMgr.FinishResume();
				break;
			case eLobbyMapCanvasViewState.PAUSE:
				GaussBlur.m_bBlur = false;
				m_GaussBlur.enabled = true;
				SelfCamera.targetTexture = _RenderTexture;
				SelfCamera.Render();
				Capture();
				
				m_GaussBlur.enabled = false;


				if (m_PauseEvent != null) 
					m_PauseEvent.Invoke();
	

				DialogMgr.FinishBluring();
				break;
			case eLobbyMapCanvasViewState.PAUSE_AND_SHOW:
				GaussBlur.ChangeValue3 = 0;
				SetWorking(false);
				m_GaussBlur.enabled = false;
				if (m_ResumeEvent != null)
				{
					m_ResumeEvent.Invoke();
				}
				DialogMgr.FinishResume();
				break;
		}
	}

	/// <summary>
	/// The status is set to WAITING before StartPause is registered and to COMPLETED afterwards, so
	/// StartPause's status check passes only once the render texture exists.
	/// </summary>
	void PrepareToPauseAndBlurScreen()
	{
		CurrentBlurData.Clone(m_Queue[0]);
		CBlackBoardMode.setObjectStatus( EBlur.BLUR_BUFFER_GENERATION, ERecordStatus.WAITING );
		CBlackBoardMode.addDelegate( new CBlackBoardMode.DelegateStatusUpdate( StartPause ) );

		if (m_RenderTexture == null)
		{
			m_RenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
			m_RenderTexture.name = "Capture Texture";
			m_RawImage.texture = m_RenderTexture;
		}
		CBlackBoardMode.setObjectStatus( EBlur.BLUR_BUFFER_GENERATION , ERecordStatus.COMPLETED );
	}

	/// <summary>
	/// Ignores updates for other blackboard keys or statuses; on a match it unregisters itself and
	/// applies the stored request's blur settings before rendering.
	/// </summary>
	public void StartPause( object _obj )
	{
		if( (EBlur)_obj != EBlur.BLUR_BUFFER_GENERATION )
			return;
		if (CBlackBoardMode.getObjectStatus( _obj ) != ERecordStatus.COMPLETED )
			return;

		CBlackBoardMode.removeDelegate( new CBlackBoardMode.DelegateStatusUpdate( StartPause ) );
		m_PauseEvent = CurrentBlurData._event;
		if (CurrentBlurData.otherCamera != null)
		{
			for (int i = 0; i < CurrentBlurData.otherCamera.Length; i++)
			{
				ControlledCameras[i] = CurrentBlurData.otherCamera[i];
			}
		}
		m_GaussBlur.SetParemeters(CurrentBlurData.iDownSample, CurrentBlurData.iNumIterations, CurrentBlurData.fBlurSpreadSize);
		BlurProcess(CurrentBlurData.iType, CurrentBlurData.bHidden);
	}

	/// <summary>
	/// Only queues the request; the blur happens in a later Update, after the blackboard reports
	/// buffer generation complete.
	/// </summary>
	public void PauseAndBlur(Camera[] cameras, UnityAction _event = null,
	                         bool bHidden = true, int iInterations = 3,
	                  int iDownSamples = 2, float fSpreadSize = 3)
	{
		generateBlurData(cameras, _event, eLobbyMapCanvasViewState.BLUR,
		                 bHidden, iInterations,
		                                 iDownSamples, fSpreadSize);
	}

	public void Pause(Camera[] cameras, UnityAction _event = null)
	{
		generateBlurData(cameras, _event, eLobbyMapCanvasViewState.PAUSE);
	}
	
	public void PauseAndShow(Camera[] cameras, UnityAction _event = null)
	{
		generateBlurData(cameras, _event, eLobbyMapCanvasViewState.PAUSE_AND_SHOW);

	}
	
	
	public void Resume(UnityAction _event = null)
	{
		BlurData data = new BlurData();
		data._event = _event;
		data.iType = eLobbyMapCanvasViewState.WORK;
		m_Queue.Add(data);
	}

	/// <summary>
	/// SetWorking runs first, while ControlledCameras is still filled, so each camera's target
	/// texture is reset before its slot is cleared.
	/// </summary>
	public void Clear()
	{
	    SetWorking(false);
        for(int i = 0; i < ControlledCameras.Length; i++)
        {
            ControlledCameras[i] = null;
        }
        m_Queue.Clear ();
	}

	// function of event
	public void SetWorking(bool bWork)
	{
		m_bWork = bWork; 
		m_RawImage.texture = _RenderTexture;
		for (int i = 0; i < ControlledCameras.Length; i++)
		{
			if (ControlledCameras[i] != null)
			{
				if (m_bWork)
				{
					ControlledCameras[i].targetTexture = _RenderTexture;
				}
				else
				{
					ControlledCameras[i].targetTexture = null;
				}
			}
		}              
	}

	void Capture()
	{
		if (_RenderTexture == null)
		{
			return;
		}
		RenderImage();
	}

	/// <summary>
	/// The caller's array is copied, so later edits to it do not change the queued request; PAUSE
	/// and PAUSE_AND_SHOW requests get the default settings of 3 iterations, downsample 2 and
	/// spread 3.
	/// </summary>
	void generateBlurData(Camera[] other, UnityAction _event = null, 
	                      eLobbyMapCanvasViewState state = eLobbyMapCanvasViewState.WORK,
	                      bool bHidden = true,
	                      int numIteraions = 3, int downSample = 2, float blurSpreadSize = 3)
	{
		BlurData data = new BlurData();
		data._event = _event;
		if (other != null)
		{
			data.otherCamera = new Camera[other.Length];
			for (int i = 0; i < other.Length; i++)
			{
				data.otherCamera[i] = other[i];
			}
		}
		data.iNumIterations = numIteraions;
		data.iDownSample = downSample;
		data.fBlurSpreadSize = blurSpreadSize;
		data.iType = state;
		data.bHidden = bHidden;
		m_Queue.Add(data);
	}

	void RenderImage()
	{
		// ReadPixels reads from the active render texture, so it must be set first; Apply uploads
		// the pixels before the image is shown.
		RenderTexture.active = _RenderTexture;
		_ScreenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		_ScreenTexture.Apply();
        // SelfCamera stops writing to the texture, so the snapshot stays fixed.
        SelfCamera.targetTexture = null;
		if (m_material.HasProperty("_MainTex"))
		{
			m_RawImage.texture = _ScreenTexture;
		}
		Canvas.ForceUpdateCanvases();
	}
}
