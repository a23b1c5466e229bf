namespace LobbyMap
{
    /// <summary>
    /// 地圖招牌(IBuildingLogo)的設定資料；招牌的呼叫端沒有讀取任何欄位
    /// </summary>
    public class BuildingData
    {
    }
}
