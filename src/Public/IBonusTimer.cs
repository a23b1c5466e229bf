/*
 * Contract that receives help open and help close notifications.
 */
namespace Public
{
  public interface IBonusTimer
  {
    void onHelpClose();

    void onHelpOpen();
  }
}
