namespace Login
{
    /// <summary>
    /// Facebook 登入的處理者: FBLoginMgr 登入 Facebook 後通知, 伺服器回覆綁定結果後再通知
    /// </summary>
    public interface IFBLogin
    {
        /// <summary> Facebook 登入成功 (FBLoginMgr.m_sUserID、m_sAccessToken 已取得) </summary>
        void LoginSuccess();

        /// <summary> Facebook 登入失敗或取消 </summary>
        void LoginFail(string sMsg);

        /// <summary> 伺服器回覆 Facebook 登入(綁定)的結果 </summary>
        void RevSuccess(bool bSuccess);
    }
}
