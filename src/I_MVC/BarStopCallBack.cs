/*
 * Parameterless void delegate that types IView's bar stop event.
 */
namespace I_MVC
{
  public delegate void BarStopCallBack();
}
