namespace GameService013
{
    /// <summary>
    /// 遊戲流程狀態 (GameMainProcess)
    /// </summary>
    public enum WorkState
    {
        Waiting,                //等待
        SelectWiningCode,       //自動: 買下一張卡 (Spin)
        SelectScratchNumber,    //自動: 刮開9格
        DisplayResult,          //自動: 9格刮完
        FINAL_VERIFY,           //收到Server結果: 顯示結果
        WAITTING_ANIMATION,     //等結果動畫
        WASH_WIN_MONEY,         //洗分
    }
}
