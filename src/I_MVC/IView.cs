/*
 * Generic view with two completion events. It is set up with a CGameControlMgr and takes result
 * data, win data and a score.
 */
using Public;

namespace I_MVC
{
  public interface IView<T, A>
  {
    event BarStopCallBack m_BarStopCallBack;

    event WinAniCallBack m_WinAniCallBack;

    void Initial(CGameControlMgr _ControllerMgr);

    void StartRun();

    void SetResult(T ResultData);

    void PlayWinAni(A WinData);

    void SettleScore(int m_iWinScore);
  }
}
