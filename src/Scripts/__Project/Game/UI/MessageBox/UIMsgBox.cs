/*
 * Queues message boxes through DialogMgr and shows them on a single shared box instance. Show
 * builds a MsgBoxData, places it one layer above dialogs of the same priority and registers it.
 * When DialogMgr runs it, onRunData shows it at once; on first use it instead starts loading the
 * box from an asset bundle and remembers only the latest data, to show when loading ends. A button
 * click records which event applies and asks DialogMgr to close the dialog, after which onStopData
 * clears the current data and hides the box.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility.Data;

// message box.
// Show 將訊息(MsgBoxData)排入 DialogMgr 的佇列, 輪到時顯示; 訊息框由 bundle 載入一次後重複使用.
// 按下確定/取消後關閉訊息框, 關閉時執行該按鈕的事件.
public class UIMsgBox : MonoBehaviour
{
	public enum EMsgBoxType
	{
		MsgBoxType_Ok = 0,		// 只有確定
		MsgBoxType_OkCancel,	// 確定, 取消
	}

	// 按鈕圖 (m_arySpriteButton 的索引)
	public enum EButtonSprite
	{
		OK = 0,
		CANCEL,
	}

	private const string BUNDLE_NAME = "preUIMsgBox";

	private static UIMsgBox m_UIMsgBox = null;
	/// <summary>
	/// Holds only the last data requested during loading; an earlier request made in that time is
	/// overwritten and never shown.
	/// </summary>
	private static MsgBoxData m_dataLoading = null;		// 訊息框載入中, 載入後要顯示的訊息

	[SerializeField] private Transform m_moveBody = null;
	[SerializeField] private Text m_textTitle = null;
	[SerializeField] private Text m_textMessage = null;
	[SerializeField] private Button m_btnOK = null;
	[SerializeField] private Button m_btnCancel = null;
	[SerializeField] private Text m_textOK = null;
	[SerializeField] private Text m_textCancel = null;
	[SerializeField] private Sprite[] m_arySpriteButton = null;

	private MsgBoxData m_data = null;
	/// <summary>
	/// Default button texts read from the prefab in Awake, used whenever a message gives no text of
	/// its own.
	/// </summary>
	private string m_sOkText = string.Empty;
	private string m_sCancelText = string.Empty;

	// ==========================
	// 外部接口

	/// <param name="sReplaceMessage"> 已有含此字串的訊息時, 改為顯示 sMessage, 不另開訊息框 </param>
	public static void Show(string sMessage, string sTitle = "", UnityAction OkEvent = null, UnityAction CancelEvent = null, EMsgBoxType eType = EMsgBoxType.MsgBoxType_Ok,
		EButtonSprite eButtonSpriteOK = EButtonSprite.OK, EButtonSprite eButtonSpriteCancel = EButtonSprite.CANCEL, string sOkText = "", string sCancelText = "",
		EPriority ePriority = EPriority.NONE, EExcutedScene eExcutedScene = EExcutedScene.All, bool bCanForcedClose = true, bool bRunAnimation = false, string sReplaceMessage = "")
	{
		if (!string.IsNullOrEmpty(sReplaceMessage))
		{
			bool bShow;
			IDialog dlg = DialogMgr.ReplaceMessage(sReplaceMessage, sMessage, out bShow);
			if (dlg != null)
			{
				// The on-screen text is updated only when bShow is set and the matched dialog is
				// the one this box currently shows; in every matched case no new box is
				// registered.
				if (bShow && m_UIMsgBox.m_data == dlg)
					m_UIMsgBox.m_textMessage.text = sMessage;
				return;
			}
		}

		MsgBoxData.SMsgBoxInfo info = new MsgBoxData.SMsgBoxInfo();
		info.m_eType = eType;
		info.m_eButtonSpriteOK = eButtonSpriteOK;
		info.m_eButtonSpriteCancel = eButtonSpriteCancel;
		info.m_sTitle = sTitle;
		info.m_sMessage = sMessage;
		info.m_OkEvent = OkEvent;
		info.m_CancelEvent = CancelEvent;
		info.m_sOkText = sOkText;
		info.m_sCancelText = sCancelText;
		info.bRunAnimation = bRunAnimation;
		// -1 means no button event has been chosen yet; onClickButton sets the real value.
		info.m_iClickIndex = -1;

		MsgBoxData data = new MsgBoxData(info, onRunData, onStopData);
		data._eType = EDialogType.MESSAGEBOX;
		// 疊在同優先度的 Dialog 之上 (NONE: 在目前開啟的最上層)
		data._iLayer = DialogMgr.GetTheSamePriorityMaxLayer(ref ePriority) + 1;
		data._ePriority = ePriority;
		data._eExcutedScene = eExcutedScene;
		data._bCanForcedClose = bCanForcedClose;
		DialogMgr.Register(data);
	}

	// ==========================
	// DialogMgr 執行/關閉訊息

	private static void onRunData(MsgBoxData data)
	{
		if (null != m_UIMsgBox)
		{
			m_UIMsgBox.showData(data);
			return;
		}

		// Only the first request starts a bundle load; later ones during loading just replace
		// m_dataLoading.
		if (null == m_dataLoading)
		{
			CDataProcessingChain dataChain = new CDataProcessingChain(UILoading.ELoadType.NONE, false);
			dataChain.addData(new CAssetBundleData(BUNDLE_NAME, CAssetBundleEnum.EDownloadCompleteType.PREFAB, onEndBundleLoad, false, true));
			CExcutionStatusManager._Instance.addData(dataChain, CExcutionStatusManager.ESceneType.OTHER);
		}
		m_dataLoading = data;
	}

	private static void onEndBundleLoad(CAssetBundleData.Data data)
	{
		m_UIMsgBox = data.m_result.GetComponent<UIMsgBox>();
		// Parented under XMain's object, and its canvas renders with XMain's main camera.
		m_UIMsgBox.transform.SetParent(XMain.m_instance.transform);
		m_UIMsgBox.GetComponent<Canvas>().worldCamera = XMain.m_instance.m_mainCamera;

		// The pending data is cleared first, so if the box is later destroyed, the next request
		// sees no load in progress and starts a new one.
		MsgBoxData dataLoading = m_dataLoading;
		m_dataLoading = null;
		m_UIMsgBox.showData(dataLoading);
	}

	private static void onStopData()
	{
		m_UIMsgBox.m_data = null;
		m_UIMsgBox.gameObject.SetActive(false);
	}

	// ==========================

	void Awake()
	{
		// Read before any message overwrites the labels, so the prefab's own texts stay the
		// defaults.
		m_sOkText = m_textOK.text;
		m_sCancelText = m_textCancel.text;
		m_btnOK.onClick.AddListener(() => onClickButton(0));
		m_btnCancel.onClick.AddListener(() => onClickButton(1));
	}

	void OnDestroy()
	{
		// Clearing the static reference makes the next message load the box from the bundle again.
		if (m_UIMsgBox == this)
			m_UIMsgBox = null;
	}

	private void showData(MsgBoxData data)
	{
		MsgBoxData.SMsgBoxInfo info = data._SMsgBoxInfo;
		m_data = data;

		m_textTitle.text = info.m_sTitle;
		m_textMessage.text = info.m_sMessage;
		m_textOK.text = string.IsNullOrEmpty(info.m_sOkText) ? m_sOkText : info.m_sOkText;
		m_textCancel.text = string.IsNullOrEmpty(info.m_sCancelText) ? m_sCancelText : info.m_sCancelText;
		// The enum value indexes m_arySpriteButton, so the array needs an entry for each
		// EButtonSprite value used.
		m_btnOK.image.sprite = m_arySpriteButton[(int)info.m_eButtonSpriteOK];
		m_btnCancel.image.sprite = m_arySpriteButton[(int)info.m_eButtonSpriteCancel];
		// The cancel button appears only on OK/Cancel boxes.
		m_btnCancel.gameObject.SetActive(info.m_eType == EMsgBoxType.MsgBoxType_OkCancel);

		gameObject.SetActive(true);
		// 不播開啟動畫時沒有縮放的物件, 直接開啟完成
		data._tfDialog = info.bRunAnimation ? m_moveBody : null;
		DialogMgr.ShowDlg(data);
	}

	// 0: 確定, 1: 取消 (沒有事件的按鈕關閉時不執行)
	private void onClickButton(int iClickIndex)
	{
		MsgBoxData.SMsgBoxInfo info = m_data._SMsgBoxInfo;
		UnityAction action = (iClickIndex == 0) ? info.m_OkEvent : info.m_CancelEvent;
		// E.g. clicking Cancel with no CancelEvent stores -1 rather than 1.
		m_data.SetClickIndex(null != action ? iClickIndex : -1);
		DialogMgr.CloseDialog(m_data);
	}
}
