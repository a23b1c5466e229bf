/*
 * Rate game contract that raises two RateMgr events. Initial sets it up with a sound manager and
 * four choice callbacks. Open, choose, show-result, take-win and close calls then drive it.
 */
using UnityEngine.Events;

namespace GameService032
{
  public interface IRateGame
  {
    event RateMgr.ActionEvent m_RateFixMoney;

    event RateMgr.ActionEvent m_RateGameOver;

    void Initial(SoundMgr _SoundMgr, UnityAction _ChooseBigEvent, UnityAction _ChooseSmallEvent, UnityAction _ChoosemDoubleUpEvent, UnityAction _ChooseTakeWinEvent);

    void InitVideoUrl(Video_Play.VideoSource[] _AryVideoSource);

    void PlayButtonSound();

    void OpenRateGame();

    void ChooseBig();

    void ChooseSmall();

    void CloseRateGame();

    void ShowResult(int _iResult, int _iWinMoney);

    void ShowTakeWin(int _iNowMoney, UnityAction _CallBack);
  }
}
