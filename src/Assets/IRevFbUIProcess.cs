/// <summary>
/// Facebook 綁定結果回來後要更新的介面 (CFBBinding 通知)
/// </summary>
public interface IRevFbUIProcess
{
    void RevSuccessUIProcess(bool bSuccess);
}
