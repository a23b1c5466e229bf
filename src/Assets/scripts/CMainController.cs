/// <summary>
/// 大廳連線(MainService)的控制
/// </summary>
public class CMainController
{
    /// <summary>
    /// sendAddMainService creates this when it is missing, and sendExitMainService sets it back to
    /// null, so null means there is no lobby connection.
    /// </summary>
    public MainService mainService = null;

    private string m_sAccount = string.Empty;
    private string m_sPassword = string.Empty;

    /// <summary>建立大廳連線並連上 server</summary>
    public void connect(string sAccount, string sPassword)
    {
        m_sAccount = sAccount;
        m_sPassword = sPassword;
        sendAddMainService();
    }

    /// <summary>大廳連線不存在或已中斷時重新連上</summary>
    public void sendAddMainService()
    {
        // An existing MainService is reused, so the credentials stored by connect only take effect
        // when a new instance is built.
        if (null == mainService)
            mainService = new MainService(m_sAccount, m_sPassword, string.Empty);

        mainService.connect();
    }

    /// <summary>結束大廳連線(主動結束: 登出、綁定後重新登入, 不是斷線, 不顯示斷線訊息)</summary>
    public void sendExitMainService()
    {
        // The flag is cleared even when there is no connection to close.
        XMain._bConnectToServer = false;
        if (null != mainService)
        {
            mainService.close("ExitMainService");
            mainService = null;
        }
    }

    public bool SendMessage(byte[] message)
    {
        // Without a connection this returns false; otherwise it returns the result of
        // mainService.su.
        if (null == mainService)
            return false;

        return mainService.su(message);
    }
}
