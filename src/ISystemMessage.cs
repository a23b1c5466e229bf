/// <summary>
/// 系統訊息編號 (CMessageLibrary.GetSystemMsg)
/// </summary>
public interface ISystemMessage
{
    const int SystemMessage1124 = 1124;     // 商品無法購買
}
