/// <summary>
/// Dialog (與排隊的電文) 能夠執行的場景
/// </summary>
public enum EExcutedScene
{
	All = 0,			// 任何場景
	CHANGING,			// 場景切換中
	INIT_COMPONENT,		// 啟動 (下載資料)
	LOGIN,
	LOBBYMAP,
	GAME,
}
