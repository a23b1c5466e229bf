/*
 * Holds the odds, bet and bonus of a win and computes the payout.
 */
using UnityEngine;

namespace GameService015
{
    public class CGameService015RewardData
    {
        public float m_fTotalWinOdds = 0;
        public int m_iBet;
        public int m_iBonusMoney = 0;

        public int getTotalWinMoney(bool _bIncludeBonus = true)
        {
            if (_bIncludeBonus)
            {
                // Odds times bet is rounded to the nearest integer, halves to even: 1.25 × 10 =
                // 12.5 gives 12, plus a bonus of 100 gives 112.
                return Mathf.RoundToInt(m_fTotalWinOdds * m_iBet) + m_iBonusMoney;
            }

            return Mathf.RoundToInt(m_fTotalWinOdds * m_iBet);
        }
    }
}
