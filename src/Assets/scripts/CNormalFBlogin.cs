/*
 * Handles Facebook login callbacks: it logs in with empty credentials, resets the login UI on
 * failure and records the login type.
 */
using Login;
using UnityEngine;

public class CNormalFBlogin : IFBLogin
{
    public void LoginSuccess()
    {
        bool flag = XMain.m_instance.Login(string.Empty, string.Empty);
    }

    public void LoginFail(string sMsg)
    {
        UILoading.DelayCancel(0.5f);

        if (CLoginMainProcess.m_logMainProcess != null)
        {
            CLoginMainProcess.m_logMainProcess.InitUI();

        }

    }

    public void RevSuccess(bool bSuccess)
    {
        // bSuccess is ignored, so the login type is set either way.
        CLoginMainProcess.setLoginType(CLoginMainProcess.LoginType.LoginByFB);
    }
}
