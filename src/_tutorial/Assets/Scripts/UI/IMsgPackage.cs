/// <summary>
/// MsgQueueMgr 排隊送出的電文
/// </summary>
public interface IMsgPackage
{
    byte[] _arryByteMsgData { get; set; }
    bool _bPlayingView { get; set; }
    EExcutedScene _eExcutedScene { get; set; }

    /// <summary>
    /// MsgQueueMgr calls run when this package becomes current, and close on the next Refresh.
    /// </summary>
    void run();
    void close();
}
