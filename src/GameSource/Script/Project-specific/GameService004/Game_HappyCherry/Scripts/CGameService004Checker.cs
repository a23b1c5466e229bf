/*
 * Scores one 3x3 slot result. checkSlotData builds the spin data and an empty reward record from
 * the game data, then runs checkAllSame. Only when that returns true do the per-line check and the
 * seven-count check run, each adding cells and winnings to the same reward record. Cells are
 * numbered 0 to 8 row by row. m_slotData holds the current call's game data so the helpers can
 * look up payouts.
 */
using System.Collections.Generic;
using ISlot;

namespace GameService004
{
    public class CGameService004Checker : ISlotChecker<CGameService004GameData, CGameService004SpinData, CGameService004RewardData>
    {
        private static int CHERRY_NONE, CHERRY_X1, CHERRY_X2;
        private CGameService004GameData m_slotData;

        private readonly int COLUMN_NUM = 3;
        private readonly int ROW_NUM = 3;

        /// <summary>
        /// The eight lines as cell indexes: three rows, three columns, then the two diagonals. The
        /// entry at position k of the line state array refers to rule k.
        /// </summary>
        private readonly int[][] m_iAryCheckerRule = new int[][]{
                new int[] {0,1,2},
                new int[] {3,4,5},
                new int[] {6,7,8},
                new int[] {0,3,6},
                new int[] {1,4,7},
                new int[] {2,5,8},
                new int[] {0,4,8},
                new int[] {6,4,2}
            };

        #region ISlotMachineChecker

        //檢查盤面並產出獎勵列表
        /// <summary>
        /// 檢查盤面並產出獎勵列表
        /// </summary>
        /// <param name="_slotData">賠率表</param>
        /// <param name="_spinData">盤面資料</param>
        /// <param name="_rewardData">獲獎資料</param>
        public void checkSlotData(CGameService004GameData _slotData, out CGameService004SpinData _spinData, out CGameService004RewardData _rewardData)
        {
            m_slotData = _slotData;
            //初始化資料
            _spinData = new CGameService004SpinData(_slotData.m_iArySpinData, COLUMN_NUM, ROW_NUM);
            _rewardData = new CGameService004RewardData();

            //檢查全盤是否全同或全杯
            if (checkAllSame(_slotData.m_iArySpinData, _rewardData))
            {
                //檢查泡面
                checkLine(_slotData.m_iAryLineRewardState, _rewardData);
                //For7測試
                checkSpecial(_slotData.m_iArySpinData, _rewardData);
            }

        }
        #endregion

        #region CheckReward
        /// <summary>
        /// Walks the line states in rule order; a null array adds nothing. Each positive state
        /// other than 11 records its rule index, marks cells and adds getLineReward of the state to
        /// the win.
        /// </summary>
        private void checkLine(int[] _iAryLineRewardState, CGameService004RewardData _rewardData)
        {
            if (_iAryLineRewardState != null)
            {
                for (int iRuleIndex = 0; iRuleIndex < _iAryLineRewardState.Length; iRuleIndex++)
                {
                    if (_iAryLineRewardState[iRuleIndex] > 0 && _iAryLineRewardState[iRuleIndex] != 0x0b)
                    {
                        //標記泡面次數
                        _rewardData.m_iListRewardLine.Add(iRuleIndex);
                        //標記中獎面板
                        if (_iAryLineRewardState[iRuleIndex] != 12 && _iAryLineRewardState[iRuleIndex] != 13)
                        {
                            for (int i = 0; i < m_iAryCheckerRule[iRuleIndex].Length; i++)
                                _rewardData.m_iListRewardUnits.Add(m_iAryCheckerRule[iRuleIndex][i]);
                        }
                        else
                        {
                            // States 12 and 13 mark only the first 1 or 2 cells of the line: state
                            // 13 on rule 3 marks cells 0 and 3 and pays the line bet times 5.
                            for (int i = 0; i < _iAryLineRewardState[iRuleIndex] - 11; i++)
                                _rewardData.m_iListRewardUnits.Add(m_iAryCheckerRule[iRuleIndex][i]);
                        }
                        //獲得泡面獎勵
                        _rewardData.m_iPlayerWin += m_slotData.getLineReward(_iAryLineRewardState[iRuleIndex]);
                    }
                    //標記Bonus
                    else if (_iAryLineRewardState[iRuleIndex] == 11)
                    {
                        // State 11 is excluded from the paying branch above, so it only marks the
                        // whole line as bonus cells.
                        for (int i = 0; i < m_iAryCheckerRule[iRuleIndex].Length; i++)
                            _rewardData.m_iListBonusUnits.Add(m_iAryCheckerRule[iRuleIndex][i]);
                    }
                }
            }
        }

        /// <summary>
        /// 檢查是否9個東西一樣
        /// </summary>
        /// <param name="_iArySpinData"></param>
        /// <param name="_rewardData"></param>
        /// <returns></returns>
        private bool checkAllSame(int[] _iArySpinData, CGameService004RewardData _rewardData)
        {
            // Returns whether the line and seven checks should still run: false after an all-same,
            // all-7 or all-bar board, and true after an all-fruit board or no full-board match.
            bool bCanCrossCheckWin = true;

            bool bIsAllSame = true;
            bool bIsAllFruit = true;
            bool bIsAll7 = true;
            bool bIsAllBar = true;
            // The first cell is the reference for the all-same test, so the array needs at least
            // one element.
            int iIcon = _iArySpinData[0];

            for (int i = 0; i < _iArySpinData.Length; i++)
            {
                if (iIcon != _iArySpinData[i])
                    bIsAllSame = false;
                if (_iArySpinData[i] != 0x04 && _iArySpinData[i] != 0x03 && _iArySpinData[i] != 0x02 && _iArySpinData[i] != 0x01)
                    bIsAllFruit = false;
                if (_iArySpinData[i] != 0x0A && _iArySpinData[i] != 0x09)
                    bIsAll7 = false;
                if (_iArySpinData[i] != 0x06 && _iArySpinData[i] != 0x07 && _iArySpinData[i] != 0x08)
                    bIsAllBar = false;
            }

            //—檢查是否全同
            if (bIsAllSame)
            {
                // The branches are exclusive and ordered, so all-same takes precedence: nine cells
                // of 9 pay getAllReward(9), the bet times 500, not the all-7 payout.
                bCanCrossCheckWin = false;

                addAllUnitToRewaed(_rewardData);

                //獲得全盤獎勵
                _rewardData.m_iPlayerWin += m_slotData.getAllReward((int)iIcon);

            }
            //檢查是否全都是水果
            else if (bIsAllFruit)
            {
                // An all-fruit board pays its fixed bonus and still lets the line and seven checks
                // add more.
                bCanCrossCheckWin = true;

                addAllUnitToRewaed(_rewardData);

                //獲得全盤獎勵
                _rewardData.m_iPlayerWin += m_slotData.getAllFruitReward();
                
            }
            //檢查是否全都是7
            else if (bIsAll7)
            {
                bCanCrossCheckWin = false;

                addAllUnitToRewaed(_rewardData);

                //獲得全盤獎勵
                _rewardData.m_iPlayerWin += m_slotData.getAll7Reward();

            }
            //檢查是否全都是bar
            else if (bIsAllBar)
            {
                bCanCrossCheckWin = false;

                addAllUnitToRewaed(_rewardData);

                //獲得全盤獎勵
                _rewardData.m_iPlayerWin += m_slotData.getAllBarReward();
                
            }
            else
            {
                bCanCrossCheckWin = true;
            }

            return bCanCrossCheckWin;
        }


        /// <summary>
        /// 把盤面所有格子都加進獎勵列表
        /// </summary>
        /// <param name="_rewardData"></param>
        private void addAllUnitToRewaed(CGameService004RewardData _rewardData)
        {
            // Always adds the fixed indexes 0 to 8, regardless of COLUMN_NUM and ROW_NUM.
            for (int i = 0; i < 9; i++)
                _rewardData.m_iListRewardUnits.Add(i);
        }
        #endregion

        #region 特殊獎勵 For7
        /// <summary>
        /// Counts cells with code 10 and code 9 and keeps their indexes. Any mix of both pays
        /// get7Reward on the total count; otherwise two or more of one code pays from that code's
        /// table; a single seven or none clears the special cells. For example, two 10s and one 9
        /// pay get7Reward(3), which is the bet times 2.
        /// </summary>
        void checkSpecial(int[] _iArySpinData, CGameService004RewardData _rewardData)
        {
            List<int> listIndex = new List<int>();
            int blue7Num = 0;
            int red7Num = 0;
            for (int i = 0; i < _iArySpinData.Length; i++)
            {
                if (_iArySpinData[i] == 10)
                {
                    blue7Num++;
                    listIndex.Add(i);
                    
                }
                else if (_iArySpinData[i] == 9)
                {
                    red7Num++;
                    listIndex.Add(i);
                }
            }

            if (blue7Num > 0 && red7Num > 0)
            {
                _rewardData.m_iListSpRewardUnits = listIndex;
                // A board made entirely of these codes never reaches this method, so the count is
                // at most 8, the last index of the odds tables.
                _rewardData.m_iPlayerWin += m_slotData.get7Reward(blue7Num + red7Num);
            }
            else if (red7Num > 1)
            {
                _rewardData.m_iListSpRewardUnits = listIndex;
                _rewardData.m_iPlayerWin += m_slotData.getRed7Reward(red7Num);
            }
            else if (blue7Num > 1)
            {
                _rewardData.m_iListSpRewardUnits = listIndex;
                _rewardData.m_iPlayerWin += m_slotData.getBlue7Reward(blue7Num);
            }else
            {
                _rewardData.m_iListSpRewardUnits.Clear();
            }
        }
        #endregion
      
    }
}
