/*
 * Lazily created singleton that owns the loading overlay and routes global progress calls to
 * whichever monitor panel is showing. Static entry points build the instance from the main
 * object's prefab on first use. Show calls pick a mode that toggles the general, simple and
 * schedule panels and sets the mask's alpha. An optional duration starts a countdown of 30 ticks
 * per second whose expiry cancels the overlay and, for timed shows, invokes OnTimeoutCallback.
 * Progress, count and total writes are dropped when there is no instance or no active panel.
 */
using UITools;
using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour
{
	private static UILoading m_UILoading = null;
	public static UILoading _instance
	{
		get
		{
			// This returns null while XMain.m_instance is missing. Otherwise it builds the overlay
			// once, parents it under the main object and points its canvas at the main camera.
			if (null == m_UILoading && null != XMain.m_instance)
			{
				m_UILoading = Instantiate(XMain.m_instance.m_prefLoading).GetComponent<UILoading>();
				m_UILoading.transform.SetParent(XMain.m_instance.transform);

				m_UILoading.gameObject.GetComponent<Canvas>().worldCamera = XMain.m_instance.m_mainCamera;
			}

			return m_UILoading;
		}
	}
	private static bool _bInstanceExist
	{
		get
		{
			// Reading _instance here may itself create the overlay, so this check has a side
			// effect.
			return null != _instance;
		}
	}

	public static float _fDownloadProgress
	{
		set
		{
			if (_bInstanceExist)
			{
				if (null != _instance)
				{
					// In Transparent mode no panel is active, so the value is discarded.
					ADownloadMonitoring loading = _instance.getNowLoading();
					if (null != loading)
					{
						loading._fDownloadProgress = value;
					}
				}
			}
		}

		get
		{
			float fDownloadProgress = 0;

			if (null != _instance)
			{
				ADownloadMonitoring loading = _instance.getNowLoading();
				if (null != loading)
				{
					fDownloadProgress = loading._fDownloadProgress;
				}
			}

			return fDownloadProgress;
		}
	}

	public static uint _iDownloadCount
	{
		set
		{
			if (_bInstanceExist)
			{
				if (null != _instance)
				{
					ADownloadMonitoring loading = _instance.getNowLoading();
					if (null != loading)
					{
						loading._iDownloadCount = value;
					}
				}
			}
		}

		get
		{
			uint iDownloadCount = 0;

			if (null != _instance)
			{
				ADownloadMonitoring loading = _instance.getNowLoading();
				if (null != loading)
				{
					iDownloadCount = loading._iDownloadCount;
				}
			}

			return iDownloadCount;
		}
	}

	public static uint _iDownloadTotalCount
	{
		set
		{
			if (_bInstanceExist)
			{
				if (null != _instance)
				{
					ADownloadMonitoring loading = _instance.getNowLoading();
					if (null != loading)
					{
						loading._iDownloadTotalCount = value;
					}
				}
			}
		}
	}


    public delegate void OnCallbackFunc();
    public OnCallbackFunc OnTimeoutCallback=null;

    [SerializeField] private Image m_imageMask = null;


    [SerializeField] private ADownloadMonitoring m_prefabeGeneral = null;
	private ADownloadMonitoring m_general = null;

	[SerializeField] private ADownloadMonitoring m_prefabeSimple = null;
	private ADownloadMonitoring m_simple = null;

	[SerializeField] private ADownloadMonitoring m_prefabeSchdule = null;
	private ADownloadMonitoring m_schdule = null;


	/// <summary>
	/// Circle reuses the simple panel with a fully clear mask, Transparent shows no panel at all,
	/// and NONE makes ShowLoad do nothing.
	/// </summary>
	public enum ELoadType
	{
		General = 0,
		Simple,	// 半透明，帶轉圈
		Circle,	// 只有轉圈
		Transparent,
		SCHEDULE,
		NONE
	};

	/// <summary>
	/// Panels are checked in the order general, simple, schedule. If several are active, the last
	/// match wins.
	/// </summary>
	private ADownloadMonitoring getNowLoading()
	{
		ADownloadMonitoring loading = null;

		if (null != m_general)
		{
			if (m_general.getActive())
			{
				loading = m_general;
			}
		}

		if (null != m_simple)
		{
			if (m_simple.getActive())
			{
				loading = m_simple;
			}
		}

		if (null != m_schdule)
		{
			if (m_schdule.getActive())
			{
				loading = m_schdule;
			}
		}

		return loading;
	}

	
	/// <summary>
	/// Remaining countdown ticks, decremented by tick about 30 times a second.
	/// </summary>
	private long m_Ticks = 0;

	private bool m_bActive = false;
	/// <summary>
	/// This is true only for countdowns started through a Show call. A direct DelayCancel clears
	/// it, so that path never fires the timeout callback.
	/// </summary>
	private bool m_bTimeOutCallback = true;


	//-----------------------------------------
	void Awake()
	{
        // The overlay survives scene loads. The three panels are created as children here, with
        // simple and schedule hidden.
        DontDestroyOnLoad(gameObject);
        m_simple = Instantiate(m_prefabeSimple, this.transform, false);
        setSimpleActive(false);

        m_schdule = Instantiate(m_prefabeSchdule, this.transform, false);
        setSchduleActive(false);


        m_general = Instantiate(m_prefabeGeneral, this.transform,false);
        m_bActive = false;
    }


	void OnDestroy ()
    {
		if(null != m_UILoading)
		{
			CloseInvoke ();
			Destroy (m_UILoading);
			m_UILoading = null;
		}
	}

	private void tick()
	{
		if (m_Ticks > 0)
		{
			m_Ticks--;
			if (m_Ticks <= 0)
			{
				// Cancel runs before the callback, so a callback that shows a new overlay is not
				// undone.
				Cancel ();
				if (m_bTimeOutCallback && OnTimeoutCallback != null){
					OnTimeoutCallback();
				}
			}
		}
	}

	// ================== 外部接口 ==========================
	public static bool IsShow()
	{
		bool bReturn = false;
		if (_bInstanceExist)
			bReturn = _instance.m_bActive;

		return bReturn;
	}

	public static void ShowLoad(ELoadType eLoadType)
	{
		switch (eLoadType)
		{
		case ELoadType.General:
			{
				UILoading.Show();
			}
			break;
		case ELoadType.Simple:
			{
				ShowSimple();
			}
			break;
		case ELoadType.Circle:
			{
				ShowCircle();
			}
			break;
		case ELoadType.SCHEDULE:
			{
				ShowSchedule();
			}
			break;
		case ELoadType.Transparent:
			{
				ShowTransparent();
			}
			break;
		case ELoadType.NONE:
			break;
		}
	}

	/// <summary>
	/// Cancel comes first so that ShowThis, which ignores calls while the overlay is visible,
	/// actually switches to the schedule panel. The count then restarts at 0 of iTotalCount.
	/// </summary>
	public static void ShowScheduleSet(int iTotalCount)
	{
		Cancel();

		ShowSchedule();

		_iDownloadTotalCount = (uint)iTotalCount;
		_iDownloadCount = 0;
	}

	public static void Show(float Second = 0f)
	{
		if (_bInstanceExist)
		{
			_instance.ShowThis(Second, ELoadType.General);
		}
	}

	public static void ShowSimple(float Second = 0f)
	{
		if (_bInstanceExist)
		{
			_instance.ShowThis(Second, ELoadType.Simple);
		}
	}

	public static void ShowCircle(float Second = 0f)
	{
		if (_bInstanceExist)
		{
			_instance.ShowThis(Second, ELoadType.Circle);
		}
	}

	public static void ShowTransparent(float Second = 0f)
	{
		if (_bInstanceExist)
		{
			_instance.ShowThis(Second, ELoadType.Transparent);
		}
	}
	public static void ShowSchedule(float Second = 0f)
	{
		if (_bInstanceExist)
		{
			_instance.ShowThis(Second, ELoadType.SCHEDULE);
		}
	}

	
	public static void Cancel()
	{
		if (_bInstanceExist)
		{
			_instance.CancelThis();
		}
	}

	public static void DelayCancel(float DelayTm)
	{
		if (_bInstanceExist)
		{
			_instance.DelayCancelThis(DelayTm);
		}
	}

	/// <summary>
	/// Clears both prefab references so they no longer hold the loading assets, destroys the
	/// schedule panel, then unloads unreferenced assets. Unity's overloaded null comparison lets
	/// setSchduleActive skip the destroyed panel afterwards.
	/// </summary>
	public static void emancipationSchedule()
	{
		ADownloadMonitoring objSchedule = _instance.m_schdule;
		if(null != objSchedule)
		{
			_instance.m_prefabeSchdule = null;

            XMain.m_instance.m_prefLoading = null;

            objSchedule.doDestroy();
			Resources.UnloadUnusedAssets();
		}
	}

	// ================== 內部 ==========================

	private void ShowThis(float Second, ELoadType _eType)
	{
		// A show request while the overlay is already active is ignored, including a change of
		// mode or duration.
		if (!gameObject.activeSelf)
		{
			SetLoadType(Second, _eType);
		}
	}
	
	private void CancelThis()
	{
		CloseInvoke ();
		gameObject.SetActive (false);
		setGeneralActive (false);
		setSimpleActive (false);
		setSchduleActive (false);
		m_bActive = false;
	}
	private void DelayCancelThis(float DelayTm)
	{
		// Seconds become ticks at 30 per second, so 2.5 s becomes 75 ticks. Anything under one
		// tick, including 0, just stops the countdown.
		m_Ticks = (long)(DelayTm * 30f);

		if (0 < m_Ticks)
		{
			RunTick();
		}
		else
		{
			CloseInvoke();
		}
		m_bTimeOutCallback = false;
	}

	private void RunTick()
	{
		CancelInvoke("tick");
		// Any earlier tick schedule is cancelled first so only one countdown runs.
		InvokeRepeating("tick", 0.033f, 0.033f);
	}
	
	private void CloseInvoke()
	{
		CancelInvoke("tick");
	}
	
	private void SetLoadType(float Second, ELoadType _eLoadType)
	{
		// This call clears the timeout flag and the next line turns it back on, so the order
		// matters.
		DelayCancel(Second);
		m_bTimeOutCallback = true;
		
		gameObject.SetActive(true);
		
		m_bActive = true;
		
		if(_eLoadType == ELoadType.General)
		{
			setGeneralActive (true);
			setSimpleActive (false);
			setSchduleActive (false);
			m_imageMask.color = new Color (1f, 1f, 1f, 1f);

            Resources.UnloadUnusedAssets();
        }
		else if (_eLoadType == ELoadType.Simple)
		{
			setGeneralActive (false);
			setSimpleActive (true);
			setSchduleActive (false);
			m_imageMask.color = new Color (1f, 1f, 1f, 0.2f);
		}
		else if (_eLoadType == ELoadType.Circle)
		{
			setGeneralActive (false);
			setSimpleActive (true);
			setSchduleActive (false);
			m_imageMask.color = new Color (1f, 1f, 1f, 0f);
		}
		else if (_eLoadType == ELoadType.Transparent)
		{
			setGeneralActive (false);
			setSimpleActive (false);
			setSchduleActive (false);
			m_imageMask.color = new Color (1f, 1f, 1f, 0f);
		}
		else
		{
			setGeneralActive (false);
			setSimpleActive (false);
			setSchduleActive (true);
		}

	}

	private void setGeneralActive(bool bActive)
	{
		m_general.SetActive (bActive);
	}

	private void setSimpleActive(bool bActive)
	{
		m_simple.SetActive (bActive);
    }

	private void setSchduleActive(bool bActive)
	{
		// emancipationSchedule can destroy the schedule panel, so it is null-checked here, unlike
		// the other two.
		if(null != m_schdule)
		{
			m_schdule.SetActive(bActive);
		}
	}
}
