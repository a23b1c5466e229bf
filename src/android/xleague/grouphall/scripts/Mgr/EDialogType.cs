/// <summary>
/// Dialog 型態
/// </summary>
public enum EDialogType
{
	FUNCTION_DIALOG = 0,		// 一般功能面板, 返回鍵可關閉
	FUNCTION_DIALOG_CANT_ESC,	// 返回鍵不能關閉
	WHEEL_DIALOG,				// 輪盤, 返回鍵不能關閉
	MESSAGEBOX,					// 訊息框
	ANIMATION,					// 動畫, 沒有轉場動畫, 播完自動關閉
}
