/// <summary>
/// Dialog 的優先度: 由低到高, 佇列中高的先開啟 (NONE: 疊在目前開啟的 Dialog 之上)
/// </summary>
public enum EPriority
{
	NONE = 0,
	LOWEST,
	BELOW_NORMAL,
	NORMAL,
	ABOVE_NORMAL,
	HIGH,
	HIGHEST,		// 插隊: 不等其他 Dialog 關閉就開啟
}
