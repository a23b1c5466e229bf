namespace GameService013
{
    /// <summary>
    /// 自動刮卡的步驟 (GameMainProcess)
    /// </summary>
    public enum eScratchGameState
    {
        NONE,
        CHOICE_CODE,            //選出要刮的9格
        SLECTECT_ONE_CODES,     //取一格
        MATCH_ONE_NUMBER,       //刮開那一格
        FINISH_GAMING,          //9格刮完
        WAIT_FOR_SOMETIME,      //等一段時間再到下一步
    }
}
