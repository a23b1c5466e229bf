using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 由 DialogMgr 排隊開啟的 Dialog
/// </summary>
public interface IDialog
{
	/// <summary> Dialog 的 bundle prefab 名稱 </summary>
	string _sBundlePrefabName { get; set; }
	EPriority _ePriority { get; set; }
	/// <summary> 同優先度時, 大的在上層 </summary>
	int _iLayer { get; set; }
	/// <summary> 開啟期間不再開啟其他 Dialog </summary>
	bool _bMutualExclusion { get; set; }
	EDialogType _eType { get; set; }
	bool _bReservedWhenChangeScene { get; set; }
	EExcutedScene _eExcutedScene { get; set; }
	/// <summary> 轉場動畫縮放的物件 </summary>
	Transform _tfDialog { get; set; }
	CTweenAnimation _animationTween { get; set; }
	UnityAction _unityActionAnimation_AfterOpen { get; set; }
	UnityAction _unityActionAnimation_AfterClose { get; set; }
	UnityAction _unityActionAnimation_BeforeOpen { get; set; }
	UnityAction _unityActionAnimation_BeforeClose { get; set; }
	/// <summary> 已開啟完成 (才能關閉) </summary>
	bool _bOpened { get; set; }
	GameObject _goDialog { get; set; }
	/// <summary> 過關對話框等待中也能開啟 </summary>
	bool _bSpecialDlg { get; set; }

	void load();
	void run();
	void close();
	void destroyImmediate();
	bool canBeForcedOff();
	void onCloseDialogByReturnButton();
}
