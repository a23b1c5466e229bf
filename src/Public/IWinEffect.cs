/*
 * Earn-money effect that takes an amount, a completion action and a duration defaulting to 2.
 */
using UnityEngine.Events;

namespace Public
{
  public interface IWinEffect
  {
    void showEarnMoney(int _iMoney, UnityAction _unityaction, float _fDuration = 2f);
  }
}
