namespace GameService018
{
    public class EnumDefine
    {
        /// <summary>
        /// 音效：SoundMgr.m_AryAllSounds 的位置(0 背景音樂、1 連消音樂、2 轉動)
        /// </summary>
        public class SE
        {
            public const int ReelStop = 3;
            public const int WinBallAppear = 4;
            public const int Bomb = 5;
        }
    }
}
