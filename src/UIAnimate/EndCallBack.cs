/*
 * Void callback delegate whose only argument is an Animate instance.
 */
namespace UIAnimate
{
  public delegate void EndCallBack(Animate _CallBackAni);
}
