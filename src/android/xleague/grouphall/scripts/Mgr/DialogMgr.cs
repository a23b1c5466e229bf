/*
 * Keeps every dialog in one of two lists: a waiting queue ordered by priority and an opened stack
 * ordered by priority and then layer. It also handles opening, closing, scene changes and the
 * Escape key for them. Callers go through the static members, which forward to one lazily created
 * instance. Register or OpenPrefabDialogView queues a dialog, and each UpdateDlgListData call may
 * start queued ones through StartupDlg. StartupDlg moves a dialog to the opened stack and records
 * its priority, layer and mutual-exclusion flag as the bar the next dialog must pass. Closing runs
 * an optional pooled tween, then recomputes that bar from the dialogs still open.
 * StartChangingScene must come before FinishChangingScene, and no normal-priority dialog opens
 * between the two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class DialogMgr
{
	#region global data ----------------------------------------------------------------------------------------------

	/// <summary>
	/// The dialog last started by StartupDlg; when it is closed it is replaced by the head of the
	/// opened list, or null if that list is empty.
	/// </summary>
	private IDialog					m_dlgCurrent					= null;

    /// <summary>
    /// Ordered by descending priority; dialogs of equal priority keep arrival order, because
    /// _Register inserts after the last entry whose priority is at least as high.
    /// </summary>
    private List<IDialog>			m_listWaittingDialog			= new List<IDialog>();
	/// <summary>
	/// Highest priority first and, within one priority, highest layer first, so index 0 is the top
	/// dialog that Escape tries to close.
	/// </summary>
	private List<IDialog>			m_listOpenedDialog				= new List<IDialog>();

	/// <summary>
	/// True while any open dialog is mutually exclusive; it blocks OpenDlg but not the HIGHEST
	/// path.
	/// </summary>
	private bool					m_bMutualExclusion				= false;
	private bool					m_bChangingScene				= false;

	/// <summary>
	/// Counts HIGHEST dialogs registered but not yet started; while it is positive,
	/// UpdateDlgListData takes only the high-priority path.
	/// </summary>
	private int						m_iInterrupt					= 0;
	/// <summary>
	/// Priority and layer of the top open dialog; a waiting dialog must beat them to open (see
	/// OpenDlg).
	/// </summary>
	private EPriority				m_ePriority						= EPriority.NONE;
	private int						m_iLayer						= 0;
	private float					m_fLoadingMapTime				= 0;

	/// <summary>
	/// Set to CHANGING between StartChangingScene and FinishChangingScene, while m_eMoveToScene
	/// holds the target.
	/// </summary>
	private EExcutedScene			m_eCurrentScene					= EExcutedScene.All;
	private EExcutedScene			m_eMoveToScene					= EExcutedScene.All;

    /// <summary>
    /// Gate checked before opening dialogs and before Escape closes one; if it returns false,
    /// Escape skips closing and the exit action runs.
    /// </summary>
    private delegateCanOpenDialogWindow			m_delegateCanOpenDialogWindow	= null;
	/// <summary>
	/// Invoked once at the start of each scene change that really changes scene.
	/// </summary>
	private delegateCanOpenDialogWindow			m_delegateLeaveGameRoom			= null;

	private UnityAction				m_unityActionLockScreen			= null;
	private UnityAction				m_unityActionUnlockScreen		= null;
    /// <summary>
    /// Multicast Func&lt;bool&gt;: when several handlers are combined, invoking it returns the last
    /// handler's result.
    /// </summary>
    private Func<bool>              m_funcIsMapRolling              = null;

	/// <summary>
	/// While true, MapUnlock will not unlock the screen even after the last dialog closes.
	/// </summary>
	private bool					m_bStronglyLock					= false;
	public static int				FINISH_LESSION = 0;
	#endregion

	#region panel interface  -----------------------------------------------------------------------------------------

	/// <summary>
	/// Created on first access; after DoDestroy the next access builds a fresh instance with empty
	/// lists and no handlers.
	/// </summary>
	public static DialogMgr _Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = new DialogMgr();
			return m_Instance;
		}
	}
	public static IDialog _dlgCurrent
	{
		get { return _Instance.m_dlgCurrent; }
	}
	public static bool _bChangingScene
	{
		get { return _Instance.m_bChangingScene; }
		set { _Instance.m_bChangingScene = value; }
	}
	public static EExcutedScene _eCurrentScene
	{
		get { return _Instance.m_eCurrentScene; }
		set { _Instance.m_eCurrentScene = value; }
	}
	public static EExcutedScene _eMoveToScene
	{
		get { return _Instance.m_eMoveToScene; }
		set { _Instance.m_eMoveToScene = value; }
	}
	private bool _bStronglyLock
	{
		get { return m_bStronglyLock; }
		set { m_bStronglyLock = value; }
	}

	/// <summary>
	/// Handlers are combined, not replaced, so one handler registered twice runs twice and must be
	/// unregistered twice.
	/// </summary>
	public static void RegisterScreenCtrl(UnityAction unityActionLockScreen, UnityAction unityActionUnlockScreen, Func<bool> funcIsMapRolling)
	{
		_Instance._RegisterScreenCtrl(unityActionLockScreen, unityActionUnlockScreen, funcIsMapRolling);
	}
	public static void UnregisterScreenCtrl(UnityAction unityActionLockScreen, UnityAction unityActionUnlockScreen, Func<bool> funcIsMapRolling)
	{
		_Instance._UnregisterScreenCtrl(unityActionLockScreen, unityActionUnlockScreen, funcIsMapRolling);
	}
	/// <summary>
	/// Clears the screen handlers, the rolling check and the open gate, but keeps the
	/// leave-game-room handler.
	/// </summary>
	public static void UnregisterAllEvent()
	{
		_Instance._UnregisterAllEvent();
	}
	public delegate bool delegateCanOpenDialogWindow();
	/// <summary>
	/// Replaces any earlier gate rather than combining with it.
	/// </summary>
	public static void RegisterEvent(delegateCanOpenDialogWindow CanOpenDialogWindow)
	{
        _Instance.m_delegateCanOpenDialogWindow = CanOpenDialogWindow;
	}
	public static void RegisterLeaveGameRoom(delegateCanOpenDialogWindow selfEvent)
	{
		_Instance.m_delegateLeaveGameRoom = selfEvent;
	}

	public static void Register(IDialog dlg)
	{
		_Instance._Register(dlg);
	}

	/// <summary>
	/// Drives opening and Escape handling; Escape is read with Input.GetKeyDown, which is true only
	/// in the frame the key goes down, so this needs a call every frame.
	/// </summary>
	public static void UpdateDlgListData()
	{
		_Instance._UpdateDlgListData();
	}

	private void _RegisterScreenCtrl(UnityAction unityActionLockScreen, UnityAction unityActionUnlockScreen, Func<bool> funcIsMapRolling)
	{
		m_unityActionLockScreen = (UnityAction)Delegate.Combine(m_unityActionLockScreen, unityActionLockScreen);
		m_unityActionUnlockScreen = (UnityAction)Delegate.Combine(m_unityActionUnlockScreen, unityActionUnlockScreen);
        m_funcIsMapRolling += funcIsMapRolling;
	}
	private void _UnregisterScreenCtrl(UnityAction unityActionLockScreen, UnityAction unityActionUnlockScreen, Func<bool> funcIsMapRolling)
	{
		m_unityActionLockScreen = (UnityAction)Delegate.Remove(m_unityActionLockScreen, unityActionLockScreen);
		m_unityActionUnlockScreen = (UnityAction)Delegate.Remove(m_unityActionUnlockScreen, unityActionUnlockScreen);
        m_funcIsMapRolling -= funcIsMapRolling;
	}
	private void _UnregisterAllEvent()
	{
		m_unityActionLockScreen = null;
		m_unityActionUnlockScreen = null;
        m_funcIsMapRolling = null;
        m_delegateCanOpenDialogWindow = null;
	}

	/// <summary>
	/// True when there is no guide manager or test mode is on; closing and Escape treat false as a
	/// guide course in progress.
	/// </summary>
	public static bool NoGuideCourse()
	{
		return _Instance._NoGuideCourse();
	}
    public static bool DoesFinishCourse()
    {
        return _Instance._DoesFinishCourse();
    }

    public static void ShowDlg(IDialog dlg)
	{
		_Instance._ShowDlg(dlg);
	}

	/// <summary>
	/// Returns true only if the dialog is in the opened list and has finished opening (_bOpened).
	/// </summary>
	public static bool CloseDialog(IDialog dlg, bool bAutoCloseBlur = true)
	{
		return _Instance._CloseDialog(dlg, bAutoCloseBlur);
	}

	public static void OpenStronglyMapLock()
	{
		_Instance._bStronglyLock = true;
	}
	public static void CloseStronglyMapLock()
	{
		_Instance._bStronglyLock = false;
	}

	// 背景模糊(BlurController)完成與還原完成的通知: 開啟與關閉 Dialog 不等待模糊, 沒有要接著做的事
	public static void FinishBluring()
	{
	}
	public static void FinishResume()
	{
	}

	public static bool CloseFirstDialogAndExitScene()
	{
		return _Instance._CloseFirstDialogAndExitScene();
	}

	public static bool DoesCloseAllDialogs()
	{
		return _Instance._DoesCloseAllDialogs();
	}

	/// <summary>
	/// While locked, OpenDlg starts only dialogs flagged special for the current scene, whatever
	/// their priority.
	/// </summary>
	public static void LockProcess(bool bLock)
	{
		_Instance.m_bDlgsWaittingForPassLevelDlgs = bLock;
	}

	/// <summary>
	/// Empties both lists without calling close on any dialog; m_dlgCurrent, m_iInterrupt and the
	/// move-to scene keep their values.
	/// </summary>
	public static void Clear()
	{
		_Instance._Clear();
	}

	public static void StartChangingScene(EExcutedScene eCurrentScene)
	{
		_Instance._StartChangingScene(eCurrentScene);
	}

	public static void FinishChangingScene()
	{
		_Instance._FinishChangingScene();
	}

	public static void ScreenLock()
	{
        _Instance._ScreenLock();
	}

	public static void ScreenUnLock()
	{
		_Instance._ScreenUnLock();
	}

	public static DlgInfo OpenPrefabDialogView(string sBundlePrefabName, DlgInfo.delegateOnEndBundleLoad ExecuteBeforeDefaultEndleLoad = null, UnityAction unityactionRunEvnet = null, UnityAction unityactionContinueEvent = null, UnityAction unityactionCloseEvent = null,
		bool bMutualExclusion = false, EDialogType eType = EDialogType.FUNCTION_DIALOG, EPriority ePriority = EPriority.NORMAL, bool bOverLayer = false, EExcutedScene eExcutedScene = EExcutedScene.All, bool bAppearOnce = true, bool bSpecialDlg = false)
	{
		return _Instance._OpenPrefabDialogView(sBundlePrefabName, ExecuteBeforeDefaultEndleLoad, unityactionRunEvnet, unityactionContinueEvent, unityactionCloseEvent, bMutualExclusion, eType, ePriority, bOverLayer, eExcutedScene, bAppearOnce, bSpecialDlg);
	}

	/// <summary>
	/// When ePriority is NONE on entry, it is overwritten with the highest priority among open
	/// dialogs.
	/// </summary>
	public static int GetTheSamePriorityMaxLayer(ref EPriority ePriority)
	{
		return _Instance._GetTheSamePriorityMaxLayer(ref ePriority);
	}
    public static IDialog ReplaceMessage(string strOrigin, string strReplace, out bool bShow)
    {
        return _Instance._ReplaceMessage(strOrigin, strReplace, out bShow);
    }

    public static bool CheckMessage(string msg)
    {
        return _Instance._CheckMessage(msg);
    }

    public static bool IsAppearing(IDialog dlg)
    {
        return _Instance._IsAppearing(dlg);
    }

    #endregion

    #region panel capability -----------------------------------------------------------------------------------------

    private bool m_bClosingDlg = false;
    private bool m_bDlgsWaittingForPassLevelDlgs = false;

    /// <summary>
    /// Example with priorities P2 &gt; P1: waiting [P2, P1, P1] and a new P1 gives [P2, P1, P1,
    /// new], because the backward scan stops at the last P1 and inserts after it. A new dialog
    /// above every entry goes to index 0.
    /// </summary>
    private void _Register(IDialog dlg)
	{
		int i = m_listWaittingDialog.Count;
		int iIndexTarget = -1;

		// api調用是同一帧，這裡加個判斷
		if (dlg._ePriority == EPriority.HIGHEST)
			m_iInterrupt++;

		if (m_listWaittingDialog.Count == 0)
		{
			m_listWaittingDialog.Add(dlg);
			return;
		}

		iIndexTarget = -1;
		for (int idx = (m_listWaittingDialog.Count - 1); idx >= 0; idx--)
		{
			// +1 -> 先後順序
			if (m_listWaittingDialog[idx]._ePriority >= dlg._ePriority)
			{
				m_listWaittingDialog.Insert(idx + 1, dlg);
				iIndexTarget = idx + 1;
				break;
			}
		}
		if (iIndexTarget == -1)
			m_listWaittingDialog.Insert(0, dlg);
	}

	/// <summary>
	/// The gate only stops opening; Escape handling still runs afterwards either way.
	/// </summary>
	private void _UpdateDlgListData()
	{
        bool bCanOpenDialogWindow = true;
		if(m_delegateCanOpenDialogWindow != null)
			bCanOpenDialogWindow = m_delegateCanOpenDialogWindow();
        if (bCanOpenDialogWindow)
		{
			// The HIGHEST path ignores both mutual exclusion and the scene-change flag.
			if (m_iInterrupt > 0)
				OpenDlgByHighPriority();
			else if (!m_bMutualExclusion && !m_bChangingScene)
				OpenDlg();
		}
		ChangeDlgStatusByESC();
	}

	/// <summary>
	/// Starts HIGHEST entries and decrements the counter for each one started. If none is found,
	/// the counter is reset to zero, so a stale count cannot keep normal dialogs blocked.
	/// </summary>
	private void OpenDlgByHighPriority()
	{
		bool bRet = false;
		if (m_listWaittingDialog.Count > 0)
		{
			for (int idx = 0; idx < m_listWaittingDialog.Count; idx++)
			{
				if (m_listWaittingDialog[idx]._ePriority == EPriority.HIGHEST)
				{
					StartupDlg(idx);
					m_iInterrupt--;
					bRet = true;
				}
			}
			if (!bRet)
				m_iInterrupt = 0;
		}
	}

	/// <summary>
	/// Starts at most one dialog per call: the first in queue order that has a higher priority than
	/// the top open dialog, or the same priority and a higher layer, and whose scene is All or the
	/// current one. Example: the top is NORMAL layer 1, so a NORMAL layer 1 dialog waits while a
	/// NORMAL layer 2 dialog opens.
	/// </summary>
	private void OpenDlg()
	{
		if (m_listWaittingDialog.Count > 0)
		{
			IDialog dlg = null;
			for (int idx = 0; idx < m_listWaittingDialog.Count; idx++)
			{
				dlg = m_listWaittingDialog[idx];
				if (m_bDlgsWaittingForPassLevelDlgs == true)
				{
					if (dlg._bSpecialDlg == true)
						if (dlg._eExcutedScene == EExcutedScene.All || dlg._eExcutedScene == m_eCurrentScene)
						{
							StartupDlg(idx);
							break;
						}
				}
				else if (dlg._ePriority > m_ePriority || (dlg._ePriority == m_ePriority && dlg._iLayer > m_iLayer))
				{
					if (dlg._eExcutedScene == EExcutedScene.All ||  dlg._eExcutedScene == m_eCurrentScene)
					{
						StartupDlg(idx);
						break;
					}
				}
			}
		}
	}

	private bool _NoGuideCourse()
	{
        return (GuideMgr._Instance == null || XMain.m_instance.m_bTestMode);
    }
    /// <summary>
    /// True when the novice guide level is 0, the highest reached stage index is above 2, or test
    /// mode is on.
    /// </summary>
    private bool _DoesFinishCourse()
    {
        return (CGameMgr._instacne._playerMgr._iNoviceGuideLevel == 0
            || LobbyMap.MapInfoMgr._Instance._iMaxStageIndex > 2
            || XMain.m_instance.m_bTestMode);
    }

    /// <summary>
    /// Runs the dialog first, then inserts it before the first open dialog with a lower priority,
    /// or with the same priority and a layer at or below its own. Example: opened [(P2,0),(P1,1)]
    /// with a new (P1,1) gives [(P2,0),new,(P1,1)]. The entry is removed from waiting only after
    /// that, and its values become the new bar.
    /// </summary>
    private void StartupDlg(int iIndex)
	{
		bool bFind = false;
		m_dlgCurrent = m_listWaittingDialog[iIndex];
		if (m_dlgCurrent == null)
			return;
		IDialog dlg = null;
		OpenDlgLogic(m_dlgCurrent);

		for (int iWhile = 0; iWhile < m_listOpenedDialog.Count; iWhile++)
		{
			dlg = m_listOpenedDialog[iWhile];
			if (m_dlgCurrent._ePriority > dlg._ePriority)
			{
				m_listOpenedDialog.Insert(iWhile, m_dlgCurrent);
				bFind = true;
				break;
			}
			else if (m_dlgCurrent._ePriority == dlg._ePriority)
			{
				if (m_dlgCurrent._iLayer >= dlg._iLayer)
				{
					m_listOpenedDialog.Insert(iWhile, m_dlgCurrent);
					bFind = true;
					break;
				}
			}
		}
		if (bFind == false)
			m_listOpenedDialog.Add(m_dlgCurrent);
		m_listWaittingDialog.RemoveAt(iIndex);

		m_bMutualExclusion = m_dlgCurrent._bMutualExclusion;
		m_ePriority = m_dlgCurrent._ePriority;
		m_iLayer = m_dlgCurrent._iLayer;
	}

	/// <summary>
	/// Clearing the tween makes _ShowDlg take a fresh one from DlgTweenMgr, and the screen is
	/// locked before run so input stays blocked while the dialog comes up.
	/// </summary>
	private void OpenDlgLogic(IDialog dlg)
	{
		dlg._animationTween = null;
		ScreenLock();
		dlg.run();
	}

	/// <summary>
	/// Hides the loading UI first. For non-ANIMATION dialogs, _bOpened becomes true only when the
	/// open tween finishes, so CloseDialog refuses until then; if the pool returns no tween, no
	/// callbacks run and _bOpened stays false. ANIMATION dialogs run both callbacks at once and
	/// _bOpened is not set here.
	/// </summary>
	private void _ShowDlg(IDialog dlg)
	{
		UILoading.Cancel();

		if (dlg._eType != EDialogType.ANIMATION)
		{
			dlg._animationTween = DlgTweenMgr.Require();
			if (dlg._animationTween != null)
			{
				if (dlg._unityActionAnimation_BeforeOpen != null)
					dlg._unityActionAnimation_BeforeOpen();
				dlg._animationTween.openTweenAnimation(() =>
				{
					if (dlg._unityActionAnimation_AfterOpen != null)
						dlg._unityActionAnimation_AfterOpen();
					dlg._bOpened = true;
				}, dlg._tfDialog);
			}
		}
		else
		{
			dlg._animationTween = null;
			if (dlg._unityActionAnimation_BeforeOpen != null)
				dlg._unityActionAnimation_BeforeOpen();
			if (dlg._unityActionAnimation_AfterOpen != null)
				dlg._unityActionAnimation_AfterOpen();
		}
	}

	private bool _CloseDialog(IDialog dlg, bool bAutoCloseBlur = true)
	{
		bool bRet = false;

		if (m_listOpenedDialog.Contains(dlg))
		{
			if (dlg._bOpened)
			{
				CloseCurrentDialogAndCallback(dlg);

				if (dlg == m_dlgCurrent)
				{
					if (m_listOpenedDialog.Count > 0)
						m_dlgCurrent = m_listOpenedDialog[0];
					else
						m_dlgCurrent = null;
				}
				bRet = true;
			}
		}
		return bRet;
	}

	/// <summary>
	/// m_bClosingDlg stays true until close handling finishes (after the tween if there is one),
	/// and _CloseFirstDialogAndExitScene ignores Escape meanwhile.
	/// </summary>
	private void CloseCurrentDialogAndCallback(IDialog dlg)
	{
		m_bClosingDlg = true;

		if (dlg._unityActionAnimation_BeforeClose != null)
			dlg._unityActionAnimation_BeforeClose();
		if (dlg._animationTween == null)
		{
			CloseAndThenOpenNextDialog(dlg);
			if (dlg._unityActionAnimation_AfterClose != null)
				dlg._unityActionAnimation_AfterClose();
			m_bClosingDlg = false;
		}
		else
		{
			dlg._animationTween.closeTweenAnimation(() =>
			{
				CloseAndThenOpenNextDialog(dlg);
				if (dlg._unityActionAnimation_AfterClose != null)
					dlg._unityActionAnimation_AfterClose();
				m_bClosingDlg = false;
			}, dlg._tfDialog);
		}
	}

	/// <summary>
	/// Returns the tween to the pool, closes and removes the dialog, then rescans the remaining
	/// open dialogs from the end. The scan sets mutual exclusion if any of them has it and takes
	/// the highest priority, with the layer of the first dialog of that priority met from the end.
	/// </summary>
	private void CloseAndThenOpenNextDialog(IDialog dlg)
	{
		if (dlg._animationTween != null)
			DlgTweenMgr.Release(dlg._animationTween);
		dlg.close();

		bool bResult = m_listOpenedDialog.Remove(dlg);
		bool bMutualExclusion = false;
		bool bOpenedLogicDialog = false;

		m_ePriority = EPriority.NONE;
		m_iLayer = 0;

		for (int i = m_listOpenedDialog.Count - 1; i >= 0; i--)
		{
			if (bMutualExclusion == false)
			{
				if (m_listOpenedDialog[i]._bMutualExclusion)
					bMutualExclusion = true;
			}
			if (bOpenedLogicDialog == false)
			{
				// Only the first message box met from the end is considered; if its tween reports
				// OPENED, it is run again through OpenDlgLogic, which also locks the screen.
				if (m_listOpenedDialog[i]._eType == EDialogType.MESSAGEBOX)
				{
					if (m_listOpenedDialog[i]._animationTween != null && m_listOpenedDialog[i]._animationTween.GetTweenAnimationjStatus() == ETweenAnimationStatus.OPENED)
						OpenDlgLogic(m_listOpenedDialog[i]);
					bOpenedLogicDialog = true;
				}
			}

			if (m_ePriority < m_listOpenedDialog[i]._ePriority)
			{
				m_ePriority = m_listOpenedDialog[i]._ePriority;
				m_iLayer = m_listOpenedDialog[i]._iLayer;
			}
		}
		m_bMutualExclusion = bMutualExclusion;

		// The screen is released only when nothing is open or waiting and no guide course is
		// active.
		if (m_listOpenedDialog.Count == 0 && m_listWaittingDialog.Count == 0 && NoGuideCourse())
			MapUnlock();
	}

	private void MapUnlock()
	{
		if (!_bStronglyLock) ScreenUnLock();
	}

	/// <summary>
	/// Returns false while a close is in progress, or when any dialog is open or waiting, even if
	/// the top one could not be closed. Returns true when the gate refuses or both lists are empty,
	/// and the Escape handler takes true as permission to exit. Example: one waiting dialog and
	/// none open gives false with nothing closed.
	/// </summary>
	private bool _CloseFirstDialogAndExitScene()
	{
		bool bRet = true;
		IDialog dlg = null;
		bool bCanOpenDialogWindow = true;

		if (m_bClosingDlg == false)
		{
			if (m_delegateCanOpenDialogWindow != null)
				bCanOpenDialogWindow = m_delegateCanOpenDialogWindow();
			if (bCanOpenDialogWindow)
			{
				if (IsEmptyBuffer() == false)
				{
					if (m_listOpenedDialog.Count > 0)
					{
						dlg = m_listOpenedDialog[0];
						// The top dialog is closed only if it is not an animation, not marked
						// can't-escape, not a wheel dialog, finished opening, and allows forced
						// closing.
						if (dlg._eType != EDialogType.ANIMATION)
							if (dlg._eType != EDialogType.FUNCTION_DIALOG_CANT_ESC)
								if (dlg.canBeForcedOff())
									if (dlg._eType != EDialogType.WHEEL_DIALOG)
										if (dlg._bOpened)
											if (CloseDialog(dlg))
												dlg.onCloseDialogByReturnButton();
					}
					bRet = false;
				}
			}
			else
			{
				bRet = true;
			}
		}
		else
		{
			bRet = false;
		}

		return bRet;
	}
	private bool IsEmptyBuffer()
	{
		int iLength = (m_listOpenedDialog.Count + m_listWaittingDialog.Count);
		return (iLength == 0);
	}

	private bool _DoesCloseAllDialogs()
	{
		bool bRet = (m_listOpenedDialog.Count == 0);
		return bRet;
	}

	private void _Clear()
	{
		m_listWaittingDialog.Clear();
		m_listOpenedDialog.Clear();

		m_ePriority = EPriority.NONE;
		m_iLayer = 0;

		m_eCurrentScene = EExcutedScene.All;
		m_bMutualExclusion = false;
		m_bChangingScene = false;
	}

	/// <summary>
	/// Skips everything when the requested scene is already current, including the leave-room
	/// handler. Otherwise it drops waiting dialogs bound to the current scene, destroys every open
	/// dialog, and drops waiting dialogs bound to the previous move-to target, releasing their
	/// tweens. It then marks the scene as CHANGING with the new target; waiting dialogs for All
	/// survive.
	/// </summary>
	private void _StartChangingScene(EExcutedScene eCurrentScene)
	{
		if (eCurrentScene == m_eCurrentScene)
			return;
		if (m_delegateLeaveGameRoom != null)
			m_delegateLeaveGameRoom();
		m_fLoadingMapTime = Time.realtimeSinceStartup;
        _bChangingScene = true;

		for (int i = m_listWaittingDialog.Count - 1; i >= 0; i--)
		{
			if (m_listWaittingDialog[i]._eExcutedScene == m_eCurrentScene)
			{
				m_listWaittingDialog.RemoveAt(i);
			}
		}
		for (int i = m_listOpenedDialog.Count - 1; i >= 0; i--)
		{
			m_listOpenedDialog[i].destroyImmediate();
		}
		m_listOpenedDialog.Clear();
		for (int i = m_listWaittingDialog.Count - 1; i >= 0; i--)
		{
			if (m_listWaittingDialog[i]._eExcutedScene == _eMoveToScene)
			{
				if (m_listWaittingDialog[i]._animationTween != null)
					DlgTweenMgr.Release(m_listWaittingDialog[i]._animationTween);
				m_listWaittingDialog.RemoveAt(i);
			}
		}

		m_ePriority = EPriority.NONE;
        m_iLayer = 0;

        _eCurrentScene = EExcutedScene.CHANGING;
        _eMoveToScene = eCurrentScene;
    }

    /// <summary>
    /// Arriving at INIT_COMPONENT also clears the pass-level wait set by LockProcess; any other
    /// scene leaves it as it was.
    /// </summary>
    private void _FinishChangingScene()
	{
        _bChangingScene = false;
		_eCurrentScene = _eMoveToScene;

        m_bMutualExclusion = false;

        MsgQueueMgr.changeSceneCheckNextPackage();

		// 改变场景后关闭过关对话框等待标志
		if (_eCurrentScene == EExcutedScene.INIT_COMPONENT)
			m_bDlgsWaittingForPassLevelDlgs = false;
	}

	/// <summary>
	/// Does nothing during a scene change, in INIT_COMPONENT or in test mode, and locks only in
	/// LOBBYMAP.
	/// </summary>
	private void _ScreenLock()
	{
		if (_eCurrentScene == EExcutedScene.CHANGING || m_eCurrentScene == EExcutedScene.INIT_COMPONENT || XMain.m_instance.m_bTestMode)
			return;
		if (_eCurrentScene == EExcutedScene.LOBBYMAP)
		{
			if (m_unityActionLockScreen != null)
				m_unityActionLockScreen();
		}
	}

	/// <summary>
	/// Unlocks only in LOBBYMAP and, unlike locking, has no test-mode or scene-change check.
	/// </summary>
	private void _ScreenUnLock()
	{
		if (_eCurrentScene == EExcutedScene.LOBBYMAP)
		{
			if (m_unityActionUnlockScreen != null)
				m_unityActionUnlockScreen();
		}
	}

	#endregion

	#region panel logic  ---------------------------------------------------------------------------------------------

	private static DialogMgr m_Instance = null;

	/// <summary>
	/// With bAppearOnce, a waiting dialog of the same prefab name is returned as it is, so the new
	/// arguments are ignored; only the waiting list is searched. With bOverLayer, open NORMAL
	/// layers 0 and 2 plus a waiting NORMAL layer 3 give a new layer of 4.
	/// </summary>
	private DlgInfo _OpenPrefabDialogView(string sBundlePrefabName, DlgInfo.delegateOnEndBundleLoad ExecuteBeforeDefaultEndleLoad, UnityAction unityactionRunEvnet, UnityAction unityactionContinueEvent, UnityAction unityactionCloseEvent,
		bool bMutualExclusion, EDialogType eType, EPriority ePriority, bool bOverLayer, EExcutedScene eExcutedScene, bool bAppearOnce, bool bSpecialDlg)
	{
		DlgInfo dlg = null;
		if (bAppearOnce)
			dlg = _FindDlgInfoInList(sBundlePrefabName);
		if (dlg == null)
		{
			int iLayer = 0;
			if (bOverLayer)
				iLayer = _GetTheSamePriorityMaxLayer(ref ePriority) + 1;
			dlg = new DlgInfo(sBundlePrefabName, ExecuteBeforeDefaultEndleLoad, unityactionRunEvnet, unityactionContinueEvent, unityactionCloseEvent, bMutualExclusion, eType, ePriority, iLayer, eExcutedScene, bSpecialDlg);
			_Register(dlg);
		}
		return dlg;
	}

    private DlgInfo _FindDlgInfoInList(string sBundlePrefabName)
    {
		DlgInfo dlg = null;
		for (int iWhile = 0; iWhile < m_listWaittingDialog.Count; iWhile++)
		{
			if (sBundlePrefabName == m_listWaittingDialog[iWhile]._sBundlePrefabName)
			{
				dlg = (DlgInfo)m_listWaittingDialog[iWhile];
				break;
			}
		}
		return dlg;
    }

	/// <summary>
	/// For NONE only open dialogs are searched, and the priority found is written back to the
	/// caller.
	/// </summary>
	private int _GetTheSamePriorityMaxLayer(ref EPriority ePriority)
	{
		int iLayer = 0;
		if (ePriority == EPriority.NONE)
		{
			FindMaxLayer(m_listOpenedDialog, ref ePriority, ref iLayer);
		}
		else
		{
			FindMaxLayer(m_listOpenedDialog, ref ePriority, ref iLayer);
			FindMaxLayer(m_listWaittingDialog, ref ePriority, ref iLayer);
		}
		return iLayer;
	}

	/// <summary>
	/// In NONE mode, priority and layer are maxima taken on their own, so they can come from
	/// different dialogs; otherwise only dialogs of exactly the given priority count.
	/// </summary>
	private void FindMaxLayer(List<IDialog> list, ref EPriority ePriority, ref int iLayer)
	{
		if (ePriority == EPriority.NONE)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (ePriority < list[i]._ePriority)
				{
					ePriority = list[i]._ePriority;
				}
				if (iLayer < list[i]._iLayer)
				{
					iLayer = list[i]._iLayer;
				}
			}
		}
		else
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i]._ePriority == ePriority)
				{
					if (iLayer < list[i]._iLayer)
					{
						iLayer = list[i]._iLayer;
					}
				}
			}
		}
	}

    /// <summary>
    /// Searches opened dialogs first; bShow is true only when the match was an open dialog.
    /// </summary>
    private IDialog _ReplaceMessage(string strOrigin, string strReplace, out bool bShow)
    {
        IDialog dlg = null;
        bShow = false;

        dlg = ReplaceMessage(m_listOpenedDialog, strOrigin, strReplace);

        if (dlg != null)
            bShow = true;
        if (dlg == null)
            dlg = ReplaceMessage(m_listWaittingDialog, strOrigin, strReplace);

        return dlg;
    }

    /// <summary>
    /// Replaces text in at most one message box per list: the first whose message contains
    /// strOrigin, using string.Contains, which is an ordinal, case-sensitive match.
    /// </summary>
    private IDialog ReplaceMessage(List<IDialog> list, string strOrigin, string strReplace)
    {
        IDialog dlg = null;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i]._eType == EDialogType.MESSAGEBOX)
                if (((MsgBoxData)list[i])._SMsgBoxInfo.m_sMessage.Contains(strOrigin))
                {
                    ((MsgBoxData)list[i]).ReplaceMessage(strReplace);
                    dlg = list[i];
                    break;
                }
        }
        return dlg;
    }

    /// <summary>
    /// Asks open message boxes first and waiting ones only if none matched.
    /// </summary>
    private bool _CheckMessage(string msg)
    {
        IDialog dlg = null;
        MsgBoxData data = null;
        bool bMsg = false;
        for (int i = 0; i < m_listOpenedDialog.Count; i++)
        {
            dlg = m_listOpenedDialog[i];
            if (dlg._eType == EDialogType.MESSAGEBOX)
            {
                data = (MsgBoxData)dlg;
                bMsg = data.CheckMessage(msg);
                if (bMsg)
                    break;
            }
        }
        if (!bMsg)
            for (int i = 0; i < m_listWaittingDialog.Count; i++)
            {
                dlg = m_listWaittingDialog[i];
                if (dlg._eType == EDialogType.MESSAGEBOX)
                {
                    data = (MsgBoxData)dlg;
                    bMsg = data.CheckMessage(msg);
                    if (bMsg)
                        break;
                }
            }
        return bMsg;
    }
    private bool _IsAppearing(IDialog dlg)
    {
        bool bRet = false;
        bRet = m_listOpenedDialog.Contains(dlg) || m_listWaittingDialog.Contains(dlg);
        return bRet;
    }

    // Update -----------------------------------------------------

    private void ChangeDlgStatusByESC()
	{
		// Escape does nothing during a scene change, a guide course or a loading screen. In
		// LOBBYMAP outside test mode it acts only when the rolling check exists and returns false.
		// Otherwise the top dialog is closed, and when nothing is left to close, the scene's exit
		// action runs.
		bool bCanOpenDialog = true;
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (_bChangingScene || !NoGuideCourse())
				return;
			if (UILoading.IsShow())
				return;
			if (m_funcIsMapRolling != null)
				bCanOpenDialog = m_funcIsMapRolling();
			if (!XMain.m_instance.m_bTestMode && (_eCurrentScene == EExcutedScene.LOBBYMAP && bCanOpenDialog))
				return;
			if (!CloseFirstDialogAndExitScene())
				return;
			
			if (_eCurrentScene == EExcutedScene.GAME)
				XMain.m_instance.onClickExitGame();
			else if(_eCurrentScene == EExcutedScene.LOBBYMAP)
				XMain.m_instance.onClickLogout();
			else if(_eCurrentScene == EExcutedScene.INIT_COMPONENT)
                XMain.m_instance.onClickExitAPP();
        }
	}
	/// <summary>
	/// Drops the instance reference; the next access builds a new one with empty lists and no
	/// registered handlers.
	/// </summary>
	public static void DoDestroy()
	{
		m_Instance = null;
	}
	#endregion
}
