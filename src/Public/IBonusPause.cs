/*
 * Contract with paired calls to pause and unpause animation.
 */
namespace Public
{
  public interface IBonusPause
  {
    void pauseAnimation();

    void unPauseAnimation();
  }
}
