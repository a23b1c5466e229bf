namespace GameService007
{
    /// <summary>
    /// 音效檔(SoundMgr 的背景音樂類型與音效索引)
    /// </summary>
    public enum SOUND_FILE
    {
        BGM = 0,
        BONUSBGM = 1,
        /// <summary>
        /// Values are not contiguous: WIN is 4, and 2 and 3 have no name here.
        /// </summary>
        WIN = 4,
    }
}
