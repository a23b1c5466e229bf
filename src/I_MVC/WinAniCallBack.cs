/*
 * Parameterless void delegate that types IView's win animation event.
 */
namespace I_MVC
{
  public delegate void WinAniCallBack();
}
