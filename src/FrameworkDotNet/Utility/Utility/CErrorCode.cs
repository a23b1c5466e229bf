/*
 * Two numeric error constants, each equal to the number in its name.
 */
namespace Utility
{
    /// <summary>
    /// 錯誤代碼: 對應系統訊息(CMessageLibrary)的編號
    /// </summary>
    public static class CErrorCode
    {
        public const int ERROR_CODE_2008_NETWORK_RESPONSE_ERROR = 2008;
        public const int ERROR_CODE_2009_NEED_UPDATE_AP = 2009;
    }
}
