/// <summary>
/// 訊息編號 (CMessageLibrary.GetSystemMsg)
/// </summary>
public class CMessage
{
    public static class eINFO_CODE
    {
        public const int eFun_1222 = 1222;  // 版本資訊
    }
}
