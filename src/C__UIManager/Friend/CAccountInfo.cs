namespace Friend
{
    /// <summary>
    /// 玩家帳號資訊: 帳號格式為 "登入類型@第三方ID" (0:直接登入 1:Facebook登入)
    /// </summary>
    public class CAccountInfo
    {
        private string m_sAccount;

        public CAccountInfo(string sAccount)
        {
            m_sAccount = sAccount;
        }

        public string _sAccount         { get { return m_sAccount; } set { m_sAccount = value; } }

        /// <summary>
        /// 第三方ID (Facebook 登入時為 Facebook 大頭貼的 ID)
        /// </summary>
        public string _sPictureID
        {
            get
            {
                int iIdx = m_sAccount.IndexOf('@');
                return iIdx < 0 ? m_sAccount : m_sAccount.Substring(iIdx + 1);
            }
        }

        public bool _bFacebookLogin     { get { return m_sAccount.StartsWith("1@"); } }
    }
}
