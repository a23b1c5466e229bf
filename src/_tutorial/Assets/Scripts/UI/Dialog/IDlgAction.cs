/// <summary>
/// Dialog prefab 上的元件: DlgInfo 載入 prefab 後交給它執行與關閉
/// </summary>
public interface IDlgAction
{
	IDialog _DlgInfo { get; set; }

	void run();
	void close();
	bool canBeForcedOff();
	void onCloseDialogByReturnButton();
}
