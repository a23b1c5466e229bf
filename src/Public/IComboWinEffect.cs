/*
 * Extends IWinEffect. Because setCombo returns the interface, calls can chain, as in
 * setCombo(3).showYouWin(...).
 */
namespace Public
{
  public interface IComboWinEffect : IWinEffect
  {
    IComboWinEffect setCombo(int _iCombo);
    void showYouWin(int _iWinScore, YouWin.AniBack _uaEndCallback);
  }
}
