namespace ReadFile
{
    /// <summary>
    /// 關卡任務提示圖示的種類(CMapMissionData._listIconTip 的索引)
    /// </summary>
    public enum EMissionType
    {
        IN_GAME = 0,        // 遊戲中任務列的圖示
    }
}
