namespace GameService013
{
	/// <summary>
	/// SoundMgr.m_audioSound 的索引
	/// </summary>
	public enum eSoundKind
	{
		BGM = 0,        //背景音樂 (BACKGROUND)
		WIN = 1,        //中獎
		OPEN = 3,       //9格刮完 (小音量)
	}
}
