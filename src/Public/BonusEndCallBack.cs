/*
 * Bonus end delegate carrying a client score int and a bonus record string.
 */
namespace Public
{
  public delegate void BonusEndCallBack(int _iClientScore, string _sBonusRecord);
}
