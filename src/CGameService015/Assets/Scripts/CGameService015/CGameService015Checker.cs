/*
 * Evaluates a grid spin in rounds. Each round flood-fills groups of connected matching icons,
 * where wild units join any group and bonus units block it. Groups of MIN_LINK_NUM or more are
 * scored. Each round's board, linked positions and odds are appended to the spin data. When
 * anything linked, the data object is asked to eliminate the linked units and the checker runs
 * again on the refilled board. A combo counter and a running total odds carry across these rounds.
 * m_listLinkedSushi and m_iNowCheckerIcon are shared by checkUnit, checkLinkedSushi and
 * clearWildCheckedFlag during each group search.
 */
using UnityEngine;
using System.Collections.Generic;

using ISlot;
using ExtendLib;

namespace GameService015
{
    /// <summary>
    /// CGameService015Checker
    /// </summary>
    public class CGameService015Checker : ISlotChecker<CGameService015Data, CGameService015SpinData, CGameService015RewardData>
    {
        /// <summary>
        /// Smallest group size that scores and is marked as linked.
        /// </summary>
        public static int MIN_LINK_NUM = 4;
        public static int MIN_ENTER_BONUS_NUM = 4;
        public static int BONUS_ICON = 7;
        public static int WILD_ICON = 6;

        private CGameService015SpinData m_spinData;
        private CGameService015RewardData m_rewardData;
        private CGameService015UnitData[][] m_arySushiUnitData;

        /// <summary>
        /// Multiplier indexed by m_iCombo. The combo is capped at 5, so the index stays within
        /// these six entries.
        /// </summary>
        private readonly float[] m_fAryComboAddition = { 1f, 1.5f, 2f, 3f, 4f, 6f };
        /// <summary>
        /// Odds per unit, indexed by icon number. Entries 6 (wild) and 7 (bonus) are zero.
        /// </summary>
        private readonly float[] m_fAryIconOdds = { 0.06f, 0.1f, 0.2f, 0.4f, 0.8f, 1.6f, 0f, 0f };

        /// <summary>
        /// Unit list of the group currently being filled. A fresh list is made for each seed, so
        /// lists already stored in a reward pool are not changed later.
        /// </summary>
        private List<CGameService015UnitData> m_listLinkedSushi = new List<CGameService015UnitData>();
        private int m_iCombo;
        private int m_iSafeCounter;
        private int m_iNowCheckerIcon;
        private float m_fTotalOdds;

        public CGameService015Checker()
        {

        }

        /// <summary>
        /// check slot mode1 data
        /// </summary>
        /// <param name="_slotData"></param>
        /// <param name="_spinData"></param>
        /// <param name="_rewardData"></param>
        public void checkSlotData(CGameService015Data _slotData, out CGameService015SpinData _spinData, out CGameService015RewardData _rewardData)
        {
            // Each call starts a new spin result, with combo, round counter and total odds reset,
            // so nothing carries over between spins.
            m_spinData = new CGameService015SpinData();
            m_spinData.m_iBonusIndex = BONUS_ICON;
            m_spinData.m_iEnterBonusMinNum = MIN_ENTER_BONUS_NUM;
            m_spinData.m_iWildIndex = WILD_ICON;
            m_spinData.m_fAryComboAddition = m_fAryComboAddition;

            m_rewardData = new CGameService015RewardData();

            m_iCombo = 0;
            m_iSafeCounter = 0;
            m_fTotalOdds = 0;

            checkSushiData(_slotData);

            m_rewardData.m_fTotalWinOdds = m_fTotalOdds;

            _spinData = m_spinData;
            _rewardData = m_rewardData;
        }

        #region slotdata
        /// <summary>
        /// check sushi data
        /// </summary>
        /// <param name="_slotData"></param>
        private void checkSushiData(CGameService015Data _slotData)
        {
            // Called first on every round, including the recursive rounds after elimination.
            _slotData.resetCheckData();

            // Positions are numbered row-major: position = row * iColum + column. With 5 columns,
            // row 1 column 2 is position 7.
            m_arySushiUnitData = _slotData.m_arySushiUnitData;

            List<List<CGameService015UnitData>> sushiRewardPool = new List<List<CGameService015UnitData>>();
            List<int> sushiLinkedIconPool = new List<int>();
            int[] linkedSushi = null;

            m_spinData.m_iListBonusUnits.Clear();

            int iRow = _slotData.iRowLength, iColum = _slotData.iColumLength;
            int[] sushiData = new int[iRow * iColum];
            int sushiDataCount = 0;

            for (int iSushiRow = 0; iSushiRow < iRow; iSushiRow++)
            {
                for (int iSushiColum = 0; iSushiColum < iColum; iSushiColum++)
                {
                    m_iNowCheckerIcon = m_arySushiUnitData[iSushiRow][iSushiColum].m_iIconIndex;
                    sushiData[sushiDataCount] = m_iNowCheckerIcon;

                    // Units already taken into a group are not used as seeds again. Wild units are
                    // never seeds, so they only join groups that a regular icon starts.
                    if (!m_arySushiUnitData[iSushiRow][iSushiColum].m_bIsChecked)
                    {
                        //跳過wild
                        if (m_iNowCheckerIcon != WILD_ICON)
                        {
                            // This unit is the seed. Its icon, held in m_iNowCheckerIcon, is the
                            // icon that the whole group must match.
                            m_listLinkedSushi = new List<CGameService015UnitData>();
                            m_listLinkedSushi.Add(m_arySushiUnitData[iSushiRow][iSushiColum]);

                            checkUnit(m_arySushiUnitData[iSushiRow][iSushiColum]);

                            // Keeps the group only if it is large enough.
                            checkLinkedSushi(sushiRewardPool, sushiLinkedIconPool);

                            // Must run after each group. It releases wild units so they can also
                            // join groups of other icons later in the same round, and it marks the
                            // members of a qualifying group as linked.
                            clearWildCheckedFlag();
                        }
                    }

                    // checkUnit sets this flag when a bonus unit is taken as a seed, so the bonus
                    // position is recorded in the same flattened numbering as the board.
                    if (m_arySushiUnitData[iSushiRow][iSushiColum].m_bIsBonus)
                    {
						m_spinData.m_iListBonusUnits.Add(sushiDataCount);
                    }

                    sushiDataCount++;
                }
            }

            // Per-round lists: this round's board, its linked positions and its unmultiplied odds.
            // They share one index per round.
            m_spinData.m_iAryListSushiData.Add(sushiData);
            linkedSushi = getLinkedSushiAry(_slotData);
            m_spinData.m_iAryListRewardUnits.Add(linkedSushi);
            // Odds are computed before the combo increment, so the first round uses multiplier 1.
            // Example: round one has five units of icon 2, so the unit odds are 5 × 0.2 = 1.0 and
            // the total becomes 1.0. Round two has four units of icon 0 with combo 1, so 4 × 0.06
            // × 1.5 = 0.36 is added, giving a total of 1.36.
            m_spinData.m_fListWinOdds.Add(calculateOdds(sushiRewardPool, sushiLinkedIconPool));

            if (linkedSushi.Length > 0)
            {
                //hardCode
                m_iCombo++;
                // The combo is capped at 5, the last index of m_fAryComboAddition.
                if (m_iCombo>=5)
                {
                    m_iCombo = 5;
                }

                //是否可以消掉 可以的話grid補上去 並繼續checker沒有的話則結束
                if (_slotData.tryEliminateLinkedUnit())
                {
                    // Counts eliminations across the recursion. The fall heights of the refilled
                    // board are recorded for every successful elimination.
                    m_iSafeCounter++;

                    m_spinData.m_iAryListFallHeight.Add(_slotData.getUnitsFallHight());

                    //安全勾一個旋轉次數
                    if (m_iSafeCounter < 20)
                    {
                        // At most 20 rounds are checked per spin. The 20th elimination still
                        // records its fall heights, but no further board is checked.
                        checkSushiData(_slotData);
                    }
                }
                else
                {

                }

            }
        }

        /// <summary>
        /// check sushi unit
        /// </summary>
        /// <param name="_curUnit"></param>
        private void checkUnit(CGameService015UnitData _curUnit)
        {
            // The unit is marked before its neighbours are visited, so connected cycles do not
            // visit it twice.
            _curUnit.m_bIsChecked = true;

            int iNeighborNum = _curUnit.m_listNeighbor.Count;

            if (_curUnit.m_iIconIndex != BONUS_ICON)
            {
                for (int iUnitNeighbor = 0; iUnitNeighbor < iNeighborNum; iUnitNeighbor++)
                {
                    if (!_curUnit.m_listNeighbor[iUnitNeighbor].m_bIsChecked)
                    {
                        if (_curUnit.m_listNeighbor[iUnitNeighbor].m_iIconIndex != BONUS_ICON)
                        {
                            // Neighbours are compared with the seed icon, not with the current
                            // unit. A path through a wild therefore still collects only seed-icon
                            // units and other wilds.
                            if (_curUnit.m_listNeighbor[iUnitNeighbor].m_iIconIndex == WILD_ICON || m_iNowCheckerIcon == _curUnit.m_listNeighbor[iUnitNeighbor].m_iIconIndex)
                            {
                                m_listLinkedSushi.Add(_curUnit.m_listNeighbor[iUnitNeighbor]);
                                checkUnit(_curUnit.m_listNeighbor[iUnitNeighbor]);
                            }
                        }
                    }
                }
            }
            else
            {
                // A bonus seed does not spread, so its group stays at size 1 and never scores.
                _curUnit.m_bIsBonus = true;
            }
        }

        /// <summary>
        /// 取得連到的壽司位置
        /// </summary>
        private int[] getLinkedSushiAry(CGameService015Data _slotData)
        {
            // Uses the same row-major numbering as the board array, so the returned positions can
            // index the round's board directly.
            int iRow = _slotData.iRowLength, iColum = _slotData.iColumLength;
            int iSushiPos = 0;
            List<int> listLinkedSushi = new List<int>();

            for (int iSushiRow = 0; iSushiRow < iRow; iSushiRow++)
            {
                for (int iSushiColum = 0; iSushiColum < iColum; iSushiColum++)
                {
                    if (m_arySushiUnitData[iSushiRow][iSushiColum].m_bIsLinked)
                    {
                        listLinkedSushi.Add(iSushiPos);
                    }
                    iSushiPos++;
                }
            }

            return listLinkedSushi.ToArray();
        }

        /// <summary>
        /// search all chained sushi
        /// </summary>
        private void checkLinkedSushi(List<List<CGameService015UnitData>> _listRewardPool, List<int> _listLinkedIcon)
        {
            // Icon and unit list are added together, so both pools keep matching indices.
            if (m_listLinkedSushi.Count >= MIN_LINK_NUM)
            {
                if (m_iNowCheckerIcon != WILD_ICON)
                {
                    _listLinkedIcon.Add(m_iNowCheckerIcon);
                    _listRewardPool.Add(m_listLinkedSushi);
                }
            }
        }

        /// <summary>
        /// 移除WILD確認過
        /// </summary>
        private void clearWildCheckedFlag()
        {
            // The linked flag is set only on groups of MIN_LINK_NUM or more. Smaller groups leave
            // their units unlinked, and those units cannot be eliminated.
            foreach (CGameService015UnitData linkSushi in m_listLinkedSushi)
            {
                if (linkSushi.m_iIconIndex == WILD_ICON)
                {
                    linkSushi.m_bIsChecked = false;
                }

                if (m_listLinkedSushi.Count >= MIN_LINK_NUM)
                {
                    linkSushi.m_bIsLinked = true;
                }
            }
        }

        /// <summary>
        /// Adds unit count × icon odds over every kept group and returns that value unmultiplied.
        /// It also adds the value scaled by the current combo multiplier to m_fTotalOdds.
        /// </summary>
        private float calculateOdds(List<List<CGameService015UnitData>> _listRewardPool, List<int> _listLinkedIcon)
        {
            float fUnitOdds = 0;

            // The two pools are filled in pairs, so this length check guards the parallel
            // indexing.
            if (_listRewardPool.Count == _listLinkedIcon.Count)
            {
                for (int iRewardPool = 0, iRewardPoolNum = _listRewardPool.Count; iRewardPool < iRewardPoolNum; iRewardPool++)
                {
                    fUnitOdds += _listRewardPool[iRewardPool].Count * m_fAryIconOdds[_listLinkedIcon[iRewardPool]];
                }
            }
            // The total is what checkSlotData copies into the reward data after every round has
            // been processed.
            m_fTotalOdds += fUnitOdds * m_fAryComboAddition[m_iCombo];
            return fUnitOdds;
        }
        #endregion
    }
}
