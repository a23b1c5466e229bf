/*
 * Plain container for one spin: the bet, the server-reported win and balance, lists of int arrays
 * for icons, reward units and fall heights, bonus units, win odds, combo additions and raw spin
 * bytes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameService015
{
    public class CGameService015SpinData
    {
        public int m_iBet;
        public uint m_iPlayerWin_Server;
        public uint m_iPlayerMoney_Server;
        public List<int[]> m_iAryListSushiData = new List<int[]>();
        public List<int[]> m_iAryListRewardUnits = new List<int[]>();
        public List<int[]> m_iAryListFallHeight = new List<int[]>();
        public List<int> m_iListBonusUnits = new List<int>();
        public List<float> m_fListWinOdds = new List<float>();
        public float[] m_fAryComboAddition;
        public byte[] m_btArySpinData;
        /// <summary>
        /// Default to 7, 6 and 4 unless they are overwritten.
        /// </summary>
        public int m_iBonusIndex = 7;
        public int m_iWildIndex = 6;
        public int m_iEnterBonusMinNum = 4;
    }
}
