/*
 * Mail contract: inquiry, receive and ready calls, a uint mail count and three status checks.
 */
namespace Mail
{
  public interface IMail
  {
    void Inquiry();

    void ReceiveData();

    void OnDataReady();

    uint getMailCount();

    bool IsIndexCanAllAccept();

    bool IsNeedNewData();

    bool IsGetData();
  }
}
