/*
 * Message-box entry for the dialog system. It keeps a copy of the box's settings plus the dialog
 * bookkeeping fields that IDialog requires, and hands the real work to two delegates. run passes
 * the object to the display delegate. close calls the stop delegate and then fires the OK or
 * cancel action chosen by the click index.
 */
using LibWeb;
using UnityEngine;
using UnityEngine.Events;

// use message box data.
public class MsgBoxData : IDialog
{
	// ========================================
	public struct SMsgBoxInfo
	{
		public UIMsgBox.EMsgBoxType m_eType;
		public UIMsgBox.EButtonSprite m_eButtonSpriteOK;
		public UIMsgBox.EButtonSprite m_eButtonSpriteCancel;

		public string m_sTitle;
		public string m_sMessage;

		/// <summary>
		/// close invokes these directly, so the action matching the click index must be set.
		/// </summary>
		public UnityAction m_OkEvent;
		public UnityAction m_CancelEvent;

		public string m_sOkText;
		public string m_sCancelText;

		public bool bRunAnimation;		// 預設為 false

		/// <summary>
		/// Selects the action run by close: 0 is OK, 1 is cancel, and anything else runs neither. A
		/// value that is never set defaults to 0.
		/// </summary>
		public int m_iClickIndex;
	}
	// ========================================

	public delegate void delegateRunData(MsgBoxData _obj);
	/// <summary>
	/// Required, because run calls it without a null check.
	/// </summary>
	private delegateRunData m_delegateRunData = null;

	public delegate void delegateStopData();
	private delegateStopData m_delegateStopData = null;

	/// <summary>
	/// Held by value, so the mutators below change this copy and not the struct the caller passed
	/// in.
	/// </summary>
	private SMsgBoxInfo m_objMsg;
	

	// ==========================
	// interface

	private EPriority m_ePriority;
	private int m_iLayer = 0;
	private bool m_bMutualExclusion = false;
	private bool m_bOpenBlurry = false;
	private EDialogType m_eType;
	private Transform m_tfDialog = null;
	private CTweenAnimation m_animationTween = null;
	private UnityAction m_unityActionAnimation_AfterOpen = null;
	private UnityAction m_unityActionAnimation_AfterClose = null;
	private UnityAction m_unityActionAnimation_BeforeOpen = null;
	private UnityAction m_unityActionAnimation_BeforeClose = null;

	private bool m_bOpened = false;
	private GameObject m_goDialog = null;

	private bool m_bSpecialDlg = false;

	public bool _bCanForcedClose
	{
		set{ m_bCanForcedClose = value; }
		get{ return m_bCanForcedClose; }
	}

	public string _sBundlePrefabName
	{
		get { return m_sBundlePrefabName; }
		set { m_sBundlePrefabName = value; }
	}

	private bool m_bCanForcedClose = true;  //是否可以強制刪除

	private string m_sBundlePrefabName = string.Empty;


	// ==========================
	public MsgBoxData(SMsgBoxInfo _obj, delegateRunData _delegateRunData, delegateStopData _delegateStopData = null)
	{
		m_objMsg = _obj;

		m_delegateRunData = _delegateRunData;

		m_delegateStopData = _delegateStopData;
	}
	

	// =========================================
	// get, set.
	public SMsgBoxInfo _SMsgBoxInfo
	{
		// Returns a copy, so changes to it do not reach this object.
		get{ return m_objMsg; }
	}

	public object _objMsg
	{
		// Boxes a copy of the struct as an object.
		get{ return m_objMsg; }
	}

	public bool _bReservedWhenChangeScene
	{
		set; get;
	}

	public EExcutedScene _eExcutedScene
	{
		set; get;
	}

	public EPriority _ePriority
	{
		set{ m_ePriority = value; }
		get{ return m_ePriority; }
	}

	public int _iLayer
	{
		set{ m_iLayer = value; }
		get{ return m_iLayer; }
	}

	public bool _bMutualExclusion
	{  
		set{ m_bMutualExclusion = value; }
		get{ return m_bMutualExclusion; }
	}

	public bool _bOpenBlurry
	{
		set{ m_bOpenBlurry = value; }
		get{ return m_bOpenBlurry; }
	}


	public EDialogType _eType
	{
		set{ m_eType = value; }
		get{ return m_eType; }
	}

	public Transform _tfDialog
	{
		set{ m_tfDialog = value; }
		get{ return m_tfDialog; }
	}

	public CTweenAnimation _animationTween
	{
		set{ m_animationTween = value; }
		get{ return m_animationTween; }
	}

	public UnityAction _unityActionAnimation_AfterOpen
	{
		set{ m_unityActionAnimation_AfterOpen = value; }
		get{ return m_unityActionAnimation_AfterOpen; }
	}

	public UnityAction _unityActionAnimation_AfterClose
	{
		set{ m_unityActionAnimation_AfterClose = value; }
		get{ return m_unityActionAnimation_AfterClose; }
	}

	public UnityAction _unityActionAnimation_BeforeOpen
	{
		set{ m_unityActionAnimation_BeforeOpen = value; }
		get{ return m_unityActionAnimation_BeforeOpen; }
	}

	public UnityAction _unityActionAnimation_BeforeClose
	{
		set{ m_unityActionAnimation_BeforeClose = value; }
		get{ return m_unityActionAnimation_BeforeClose; }
	}

	public bool _bOpened
	{
		set{ m_bOpened = value; }
		get{ return m_bOpened; }
	}

	public GameObject _goDialog
	{
		set{ m_goDialog = value; }
		get{ return m_goDialog; }
	}

	public bool _bSpecialDlg
	{
		set{ m_bSpecialDlg = value; }
		get{ return m_bSpecialDlg; }
	}

	// 更改訊息
	public void ReplaceMessage(string message)
	{
		m_objMsg.m_sMessage = message;
	}

	public void CanRunAnimation(bool bAnimation)
	{
		// bRunAnimation stays false unless it is set here or in the struct passed in.
		m_objMsg.bRunAnimation = bAnimation;
	}

	public void SetClickIndex(int index)
	{
		// Records which button was pressed, for close to read.
		m_objMsg.m_iClickIndex = index;
	}

	// 定義執行的interface.
	// load data.
	public void load()
	{
	}

	public void run()
	{
		m_delegateRunData(this);
	}

	public void close()
	{
		if(null != m_delegateStopData)
		{
			m_delegateStopData();
		}

		// The index is reset to -1 before the action runs, so a repeated or re-entrant close fires
		// nothing more.
		if (m_objMsg.m_iClickIndex == 0)
		{
			m_objMsg.m_iClickIndex = -1;
			m_objMsg.m_OkEvent ();
		}
		else if (m_objMsg.m_iClickIndex == 1)
		{
			m_objMsg.m_iClickIndex = -1;
			m_objMsg.m_CancelEvent();
		}
	}

	public void destroyImmediate()
	{
		// Forced removal goes through close, so the stored button action still fires.
		close ();
	}

	public bool canBeForcedOff()
	{
		// Defaults to true unless _bCanForcedClose is set to false.
		return m_bCanForcedClose;
	}

	/// <summary>
	/// Closing by the return button does nothing for message boxes.
	/// </summary>
	public void onCloseDialogByReturnButton() {}

	public bool CheckMessage(string msg)
	{
		// Exact, case-sensitive comparison with the current text, which ReplaceMessage may have
		// changed.
		return (m_objMsg.m_sMessage == msg);
	}
}
