/*
 * Implements the Facebook login callbacks. On success it registers the main service, then sends
 * one request built from the two header bytes, the Facebook user ID and token, and the device user
 * ID and token. Failure and receive results go to an optional UI handler.
 */
using UnityEngine;
using Login;
using A;

public class CFBBinding : Login.IFBLogin
{
	public IRevFbUIProcess m_uiProcess = null;
    #region ILogin implementation
    public void LoginSuccess()
    {
        XMain.m_instance.m_mainController.sendAddMainService();

        byte[] reqbuff = new byte[2] { 0x0, 0x65 }; //0:主要種類為登入，65:次密碼為FB登入
        byte[] fbID = be.se(FBLoginMgr.m_sUserID);
        byte[] fbToken = be.se(FBLoginMgr.m_sAccessToken);
        byte[] userID = be.se(CGameMgr._instacne._sysSettingMgr._UserID); // 裝置ID也一併送出 Client 直接提供 反正遊戲裡一定有
        byte[] userToken = be.se(CGameMgr._instacne._sysSettingMgr._UserToken); // 裝置密碼

        reqbuff = be.sd(reqbuff, fbID, fbToken, userID, userToken);
        bool bo = XMain.sendMessage(reqbuff);
    }

    public void LoginFail(string sMsg)
    {
        // With no UI handler assigned, a failure is dropped silently, and sMsg is never used.
        if (m_uiProcess != null)
        {
            m_uiProcess.RevSuccessUIProcess(false);
        }
    }

    public void RevSuccess(bool bSuccess)
    {
        if (m_uiProcess != null)
        {
            m_uiProcess.RevSuccessUIProcess(bSuccess);
        }
    }
    #endregion
}
