/*
 * Scores a 5x3 board against 15 lines and adds each hit to the reward data. Each line is checked
 * from reel 1 rightwards when the left bet is positive, and from reel 5 leftwards when the right
 * bet is positive. It then groups BONUS cells by reel to decide bonus entry and the middle-reel
 * forecast, and builds the spin data holding these cell lists.
 */
using System.Collections.Generic;
using ISlot;

namespace GameService029
{
    /// <summary>
    /// 遊戲中獎計算器: 15條線, 左邊押注的線由左往右連, 右邊押注的線由右往左連;
    /// 10~13百搭(只在中間三輪), 14 Bonus(第2、3、4輪都有時進Bonus)
    /// </summary>
    public class CGameService029Checker : ISlotChecker<CGameService029GameData, CGameService029SpinData, CGameService029RewardData>
    {
        /// <summary>
        /// Board indexes are row-major, so a cell's reel is index % SLOT_COLUMN and its row is
        /// index / SLOT_COLUMN.
        /// </summary>
        private static int SLOT_COLUMN = 5;
        private static int SLOT_ROW = 3;
        private static int WILD_MIN = 10;           //百搭 10~13
        private static int BONUS = 14;              //Bonus
        private static int LINK_MIN = 3;            //最少連線數

        //連線規則: 各條線經過的格子(row優先, 每row 5格)
        private readonly int[][] m_iAryLinkRule = new int[][]
        {
            new int[] { 5, 6, 7, 8, 9 },
            new int[] { 0, 1, 2, 3, 4 },
            new int[] { 10, 11, 12, 13, 14 },
            new int[] { 0, 6, 12, 8, 4 },
            new int[] { 10, 6, 2, 8, 14 },
            new int[] { 0, 1, 7, 3, 4 },
            new int[] { 10, 11, 7, 13, 14 },
            new int[] { 0, 1, 7, 13, 14 },
            new int[] { 10, 11, 7, 3, 4 },
            new int[] { 5, 1, 2, 3, 9 },
            new int[] { 5, 11, 12, 13, 9 },
            new int[] { 5, 1, 7, 3, 9 },
            new int[] { 5, 6, 2, 8, 9 },
            new int[] { 5, 6, 12, 8, 9 },
            new int[] { 5, 11, 7, 13, 9 }
        };

        public int[][] getLinkRule()
        {
            return m_iAryLinkRule;
        }

        /// <summary>
        /// 檢查盤面並產出獎勵列表
        /// </summary>
        public void checkSlotData(CGameService029GameData _slotData, out CGameService029SpinData _spinData, out CGameService029RewardData _rewardData)
        {
            int[] iArySlot = _slotData.iArySlotData;

            _rewardData = new CGameService029RewardData();
            // m_iTotalBet is the sum of both sides even when one side is 0, and isBigWin compares
            // winnings against this sum.
            _rewardData.m_iTotalBet = _slotData.m_iBet_L + _slotData.m_iBet_R;

            for (int iLine = 0; iLine < m_iAryLinkRule.Length; iLine++)
            {
                if (_slotData.m_iBet_L > 0)
                {
                    checkLine(_slotData, iLine, true, _rewardData);
                }
                if (_slotData.m_iBet_R > 0)
                {
                    checkLine(_slotData, iLine, false, _rewardData);
                }
            }

            //Bonus: 第2、3、4輪都有14
            List<int>[] iAryListBonus = new List<int>[SLOT_COLUMN];
            for (int i = 0; i < SLOT_COLUMN; i++)
            {
                iAryListBonus[i] = new List<int>();
            }
            for (int i = 0; i < iArySlot.Length; i++)
            {
                if (iArySlot[i] == BONUS)
                {
                    // For example, a 14 at index 8 goes into list 3 (reel 4), since 8 % 5 = 3.
                    iAryListBonus[i % SLOT_COLUMN].Add(i);
                }
            }

            // Lists 0 and 4 (reels 1 and 5) are built but never consulted here; a single 14
            // anywhere in each of lists 1 to 3 is enough.
            bool bEnterBonus = iAryListBonus[1].Count > 0 && iAryListBonus[2].Count > 0 && iAryListBonus[3].Count > 0;
            _spinData = new CGameService029SpinData(bEnterBonus, iArySlot);

            //預告: 第2、4輪都有14時, 中間輪延長轉動, 預告第2、3、4輪的14
            _spinData.m_bMiddleExtend = iAryListBonus[1].Count > 0 && iAryListBonus[3].Count > 0;
            if (_spinData.m_bMiddleExtend)
            {
                for (int i = 1; i <= 3; i++)
                {
                    // Forecast cells include every 14 on reels 2 to 4, even when reel 3 has none,
                    // so this list can be non-empty without a bonus.
                    _spinData.m_iListForecastUnits.AddRange(iAryListBonus[i]);
                }
            }

            if (bEnterBonus)
            {
                for (int i = 1; i <= 3; i++)
                {
                    _spinData.m_iListBonusUnits.AddRange(iAryListBonus[i]);
                }
            }
        }

        /// <summary>
        /// 檢查一條線(左: 由第1輪往右, 右: 由第5輪往左)
        /// </summary>
        private void checkLine(CGameService029GameData _slotData, int _iLine, bool _bLeft, CGameService029RewardData _rewardData)
        {
            int[] iArySlot = _slotData.iArySlotData;
            int[] iAryRule = m_iAryLinkRule[_iLine];
            int iLength = iAryRule.Length;

            // The run's icon is the first cell on the starting side; a wild or bonus there (any
            // value >= WILD_MIN) ends the check with no win.
            int iIcon = iArySlot[iAryRule[_bLeft ? 0 : iLength - 1]];
            if (iIcon >= WILD_MIN)
            {//第1格是百搭或Bonus, 不算
                return;
            }

            int iLinkCount = 1;
            for (int i = 1; i < iLength; i++)
            {
                int iUnitIcon = iArySlot[iAryRule[_bLeft ? i : iLength - 1 - i]];
                // A cell extends the run if it equals the icon or is >= WILD_MIN and not BONUS;
                // for example, 3, 11, 3, 5 read from the left counts 3.
                if (iUnitIcon != iIcon && (iUnitIcon < WILD_MIN || iUnitIcon == BONUS))
                {
                    break;
                }
                iLinkCount++;
            }

            if (iLinkCount >= LINK_MIN)
            {
                // The payout uses only the bet of the side being checked.
                int iReward = _slotData.getLineReward(iIcon, iLinkCount, _bLeft ? _slotData.m_iBet_L : _slotData.m_iBet_R);

                SRewardLine rewardLine = new SRewardLine();
                rewardLine.m_bLeftReward = _bLeft;
                rewardLine.m_iLinkedIndex = _iLine;
                _rewardData.m_listRewardLine.Add(rewardLine);
                _rewardData.m_iTotalReward += iReward;

                // Only the counted cells are marked, deduplicated so that cells shared by several
                // lines or by both sides appear once.
                for (int i = 0; i < iLinkCount; i++)
                {
                    int iUnit = iAryRule[_bLeft ? i : iLength - 1 - i];
                    if (!_rewardData.m_iListRewardUnits.Contains(iUnit))
                    {
                        _rewardData.m_iListRewardUnits.Add(iUnit);
                    }
                }
            }
        }
    }
}
