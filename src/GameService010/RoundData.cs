/*
 * Evaluates one spin locally from the 15-cell grid in ServerData. Cells are indexed column + 5 *
 * row. The constructor runs four steps in order on m_arrResult, which share scratch flags and
 * counters: scatter-style counting of symbol 12, a count of symbol 13, line scoring from each
 * row's first cell, and highlight marking. It packs the outcome into a FinalResult, then repeats
 * the same steps for every free-game grid in ServerData, adding each round to m_iTotalWin.
 * checkMoney, checkTotalWin and checkDesk compare these local results with the server values and
 * the displayed reels.
 */
namespace GameService010
{
    using System;
    using System.Collections.Generic;

    public class RoundData
    {
        /// <summary>
        /// Per-cell scratch flags for the 15 cells. The check methods fill them, and they are
        /// copied into FinalResult after each evaluation.
        /// </summary>
        private bool[] m_arrExpectPos = new bool[0xf];
        private bool[] m_arrFreeGamePos = new bool[0xf];
        private bool[] m_arrTempPos = new bool[15];
        /// <summary>
        /// Becomes true only once the constructor has evaluated the base grid and every free-game
        /// grid.
        /// </summary>
        public bool m_bFinifshCount;
        private bool m_bFreeGameExpect;
        private bool m_bEnterFreeGame;
        public FinalResult m_FinalResult;
        private int[] m_arrResult = new int[15];
        /// <summary>
        /// This initializer runs before the constructor body, so Instance.m_GameControlMgr must
        /// already be set. It uses integer division: a bet of 1000 gives 50, and any bet under 20
        /// gives 0, which zeroes every win.
        /// </summary>
        private int m_iBetMoney = (GameService010Main.Instance.m_GameControlMgr._iBetMoney / 20);
        private int m_iBonusGame;
        private int m_iExpectCount;
        /// <summary>
        /// 99 means no line has been chosen yet. checkExcept replaces it with the chosen line
        /// index.
        /// </summary>
        private int m_iLineExpect = 99;
        private int m_iTempMoney;
        private int m_iTotalWin;
        public List<FinalResult> m_listFreeGameResult = new List<FinalResult>();
        private List<int> m_listCorrectLine = new List<int>();

        /// <summary>
        /// The order of steps matters. checkFreeGame may set the expectation, checkScore can
        /// overwrite it through checkExcept, and checkExpectPos then reads whichever is left. Win
        /// money is m_iTempMoney / 10 truncated, so 125 becomes 12. Free-game cell flags are copied
        /// only when m_iBonusGame is at least 3.
        /// </summary>
        public RoundData()
        {
            this.m_bFinifshCount = false;
            this.m_arrResult = GameService010Main.Instance.m_serverData.m_arrServerData;
            this.checkFreeGame();
            this.checkTreasure();
            this.checkScore();
            this.checkExpectPos();
            this.m_FinalResult = new FinalResult();
            Array.Copy(this.m_arrTempPos, this.m_FinalResult.m_arrIconIndex, this.m_arrTempPos.Length);
            this.m_FinalResult.m_listWinLin.AddRange(this.m_listCorrectLine);
            if (this.m_iBonusGame >= 3)
            {
                Array.Copy(this.m_arrFreeGamePos, this.m_FinalResult.m_arrFreeGamePos, this.m_arrFreeGamePos.Length);
            }
            Array.Copy(this.m_arrExpectPos, this.m_FinalResult.m_arrExpectPos, this.m_arrExpectPos.Length);
            this.m_FinalResult.m_FreeGameCount = this.m_iBonusGame;
            this.m_FinalResult.m_iExceptLine = this.m_iExpectCount;
            this.m_FinalResult.m_iWinMoney = this.m_iTempMoney / 10;
            this.m_iTotalWin += this.m_iTempMoney / 10;
            this.analysisFreeGameData();
            this.m_bFinifshCount = true;
        }

        /// <summary>
        /// Row i, column j on screen is compared with server cell i * 5 + j, the same layout
        /// initSlot drew. Returns false at the first mismatch.
        /// </summary>
        public bool checkDesk()
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    if (GameService010Main.Instance.m_arrSlotBar[j].m_listSlotUnit[i].m_iSpriteIndex != GameService010Main.Instance.m_serverData.m_arrServerData[(i * 5) + j])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool checkMoney()
        {
            // m_iTotalWin includes the base grid plus every free-game round, so this is true only
            // when the summed local evaluation equals the server's _iWinMoney.
            return ((GameService010Main.Instance.m_serverData._iWinMoney == this.m_iTotalWin) ? true : false);
        }

        public bool checkTotalWin()
        {
            // Expected balance = server money + server win − the full bet (not the divided
            // m_iBetMoney). It must equal the player manager's money exactly.
            long num = (GameService010Main.Instance.m_serverData._iMoney + GameService010Main.Instance.m_serverData._iWinMoney) - GameService010Main.Instance.m_GameControlMgr._iBetMoney;
            return ((CGameMgr._instacne._playerMgr._iMoney == num) ? true : false);
        }

        /// <summary>
        /// Runs only when the base grid awarded a bonus. The loop count comes from
        /// m_FreeGameData.Count. Every scratch field is reset per grid, but m_bEnterFreeGame is
        /// not, so divideFreeGameData is not called again for later rounds.
        /// </summary>
        private void analysisFreeGameData()
        {
            if (this.m_iBonusGame != 0)
            {
                for (int i = 0; i < GameService010Main.Instance.m_serverData.m_FreeGameData.Count; i++)
                {
                    for (int j = 0; j < 15; j++)
                    {
                        this.m_arrTempPos[j] = false;
                        this.m_arrFreeGamePos[j] = false;
                        this.m_arrExpectPos[j] = false;
                    }
                    this.m_listCorrectLine.Clear();
                    this.m_iTempMoney = 0;
                    this.m_iBonusGame = 0;
                    this.m_iExpectCount = 0;
                    this.m_iLineExpect = 99;
                    this.m_bFreeGameExpect = false;
                    this.m_arrResult = GameService010Main.Instance.m_serverData.m_FreeGameData[i];
                    this.checkFreeGame();
                    this.checkTreasure();
                    this.checkScore();
                    this.checkExpectPos();
                    FinalResult item = new FinalResult();
                    Array.Copy(this.m_arrTempPos, item.m_arrIconIndex, this.m_arrTempPos.Length);
                    item.m_listWinLin.AddRange(this.m_listCorrectLine);
                    if (this.m_iBonusGame >= 3)
                    {
                        Array.Copy(this.m_arrFreeGamePos, item.m_arrFreeGamePos, this.m_arrFreeGamePos.Length);
                    }
                    Array.Copy(this.m_arrExpectPos, item.m_arrExpectPos, this.m_arrExpectPos.Length);
                    item.m_iExceptLine = this.m_iExpectCount;
                    item.m_iWinMoney = this.m_iTempMoney / 10;
                    item.m_FreeGameCount = this.m_iBonusGame;
                    this.m_listFreeGameResult.Add(item);
                    this.m_iTotalWin += this.m_iTempMoney / 10;
                }
            }
        }

        /// <summary>
        /// Finds the first position among the first count cells holding target, and the first
        /// holding a 9, 10 or 11. The value 4 means not found. When both are found, the value is 4
        /// minus the later of the two, capped at 3 for targets 6–8 and at 2 otherwise. Example:
        /// target at 0 and a 9 at 1 gives 4 − 1 = 3, capped to 2 for a normal symbol. A higher
        /// value, or the first value when none is stored, replaces the stored one and clears the
        /// free-game expectation.
        /// </summary>
        private void checkExcept(int line, int target, int count)
        {
            int num = 0;
            int index = 4;
            int num3 = 4;
            for (int i = 0; i < count; i++)
            {
                if ((this.m_arrResult[GameData.m_arrWinLineData[line][i]] == target) && (index == 4))
                {
                    index = i;
                }
                if (((this.m_arrResult[GameData.m_arrWinLineData[line][i]] != 9) && (this.m_arrResult[GameData.m_arrWinLineData[line][i]] != 10)) && (this.m_arrResult[GameData.m_arrWinLineData[line][i]] != 11))
                {
                    continue;
                }
                if (num3 == 4)
                {
                    num3 = i;
                }
            }
            if ((index != 4) && (num3 != 4))
            {
                int num6 = (index > num3) ? index : num3;
                num = 4 - num6;
            }
            if ((target != 6) && ((target != 7) && (target != 8)))
            {
                if (num > 2)
                {
                    num = 2;
                }
            }
            else if (num > 3)
            {
                num = 3;
            }
            if ((this.m_iExpectCount != 0) && (this.m_iExpectCount < num))
            {
                this.m_iExpectCount = num;
                this.m_iLineExpect = line;
                this.m_bFreeGameExpect = false;
            }
            else if (this.m_iExpectCount == 0)
            {
                this.m_iLineExpect = line;
                this.m_iExpectCount = num;
                this.m_bFreeGameExpect = false;
            }
        }

        /// <summary>
        /// Marks the cells to highlight in the first 5 − m_iExpectCount columns. In free-game mode
        /// it marks only cells showing 12; otherwise it marks the line's first cells. Example: a
        /// count of 3 marks columns 0 and 1. With a count of 0 nothing is marked.
        /// </summary>
        private void checkExpectPos()
        {
            if (this.m_iExpectCount != 0)
            {
                if (this.m_bFreeGameExpect)
                {
                    for (int i = 0; i < (5 - this.m_iExpectCount); i++)
                    {
                        for (int m = 0; m < 3; m++)
                        {
                            if (this.m_arrResult[i + (m * 5)] == 12)
                            {
                                this.m_arrExpectPos[i + (m * 5)] = true;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < (5 - this.m_iExpectCount); j++)
                    {
                        int num3 = GameData.m_arrWinLineData[this.m_iLineExpect][j];
                        this.m_arrExpectPos[num3] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Walks column by column and counts symbol 12. The first time the count reaches 2, at
        /// column i, it sets the free-game expectation to 4 − i, so a second 12 in column 1 gives
        /// 3. Three or more 12s, capped at 5, select m_arrBonusAmount[count − 3]. The server's
        /// free-game data is split only on the first trigger for this RoundData.
        /// </summary>
        private void checkFreeGame()
        {
            int num = 0;
            bool flag = false;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (this.m_arrResult[i + (5 * j)] == 12)
                    {
                        num++;
                        this.m_arrFreeGamePos[i + (5 * j)] = true;
                    }
                    if ((num == 2) && !flag)
                    {
                        flag = true;
                        this.m_bFreeGameExpect = true;
                        this.m_iExpectCount = 4 - i;
                    }
                }
            }
            if ((num == 3) || ((num == 4) || (num >= 5)))
            {
                if (num >= 5)
                {
                    num = 5;
                }
                this.m_iBonusGame = GameData.m_arrBonusAmount[num - 3];
                if (!this.m_bEnterFreeGame)
                {
                    GameService010Main.Instance.m_serverData.divideFreeGameData();
                    m_bEnterFreeGame = true;
                }
            }
        }

        /// <summary>
        /// Scores lines head through last inclusive. Each line is read left to right and stops at
        /// the first cell that breaks it. With a normal first symbol, that symbol or any 9/10/11
        /// continues the line. With a 9/10/11 first symbol, the first other symbol becomes the
        /// target, and a 12, 13 or a different symbol stops the line. Example: 9,3,3,10,5 gives
        /// target 3 and count 4, with one 9 and one 10. A line made only of 9/10/11 keeps target 99
        /// and pays nothing.
        /// </summary>
        private void checkLatter(int head, int last, int info)
        {
            for (int i = head; i < (last + 1); i++)
            {
                int num2 = 0;
                int target = 99;
                int num5 = 0;
                int num6 = 0;
                int num7 = 0;
                for (int num3 = 0; num3 < 5; num3++)
                {
                    int icon = this.m_arrResult[GameData.m_arrWinLineData[i][num3]];
                    if ((info != 9) && (info != 10) && (info != 11))
                    {
                        target = info;
                        if ((icon == info) || (icon == 9) || (icon == 10) || (icon == 11))
                        {
                            num2++;
                            if (icon == 9)
                            {
                                num5++;
                            }
                            else if (icon == 10)
                            {
                                num6++;
                            }
                            else if (icon == 11)
                            {
                                num7++;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if ((icon != 9) && (icon != 10) && (icon != 11))
                    {
                        if ((icon == 12) || (icon == 13))
                        {
                            break;
                        }
                        if (target == 99)
                        {
                            num2++;
                            target = icon;
                        }
                        else
                        {
                            if (icon != target)
                            {
                                break;
                            }
                            num2++;
                        }
                    }
                    else
                    {
                        if (icon == 9)
                        {
                            num5++;
                        }
                        else if (icon == 10)
                        {
                            num6++;
                        }
                        else if (icon == 11)
                        {
                            num7++;
                        }
                        num2++;
                    }
                }
                this.countScore(i, target, num2, num5, num6, num7);
            }
        }

        /// <summary>
        /// Scores each row from its first cell, at indices 0, 5 and 10.
        /// </summary>
        private void checkScore()
        {
            for (int i = 0; i < 3; i++)
            {
                this.setCheckRange(i * 5, this.m_arrResult[i * 5]);
            }
        }

        /// <summary>
        /// Counts 13s anywhere on the grid. Every 13 after the first is flagged as it is found, and
        /// the first is flagged only once at least two exist, so a lone 13 is never marked. Payout
        /// is m_iBetMoney * m_arrTreasureAmount[min(count, 5) − 2]; three 13s use entry 1.
        /// </summary>
        private void checkTreasure()
        {
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < this.m_arrResult.Length; i++)
            {
                if (this.m_arrResult[i] == 13)
                {
                    num++;
                    if (num == 1)
                    {
                        num2 = i;
                    }
                    else
                    {
                        this.m_arrTempPos[i] = true;
                    }
                }
            }
            if (num >= 2)
            {
                this.m_arrTempPos[num2] = true;
                if (num > 5)
                {
                    num = 5;
                }
                this.m_iTempMoney += this.m_iBetMoney * GameData.m_arrTreasureAmount[num - 2];
            }
        }

        /// <summary>
        /// A line pays only with at least 3 matching cells, or at least 2 for targets 6, 7 and 8.
        /// The multiplier is the sum of 2 per 9, 3 per 10 and 5 per 11, or 1 with none. Example:
        /// target 3, count 4, one 9 and one 10 gives bet * m_arrIconOdds[3][1] * 5. The paying
        /// cells are flagged and the line's m_arrLineInfo entry is recorded.
        /// </summary>
        private void countScore(int line, int target, int count, int wildx2, int wildx3, int wildx5)
        {
            if (target != 99)
            {
                if ((count <= 2) && (((target != 6) && (target != 7)) && (target != 8)))
                {
                    return;
                }
                if ((count <= 1) && ((target == 6) || ((target == 7) || (target == 8))))
                {
                    return;
                }
                int num3;
                int num = 0;
                int num2 = 0;
                if (((wildx2 != 0) || (wildx3 != 0)) || (wildx5 != 0))
                {
                    num = ((wildx2 * 2) + (wildx3 * 3)) + (wildx5 * 5);
                    this.checkExcept(line, target, count);
                }
                else
                {
                    num = 1;
                }
                if ((target == 6) || ((target == 7) || (target == 8)))
                {
                    num2 = count - 2;
                }
                else
                {
                    num2 = count - 3;
                }
                this.m_iTempMoney += (this.m_iBetMoney * GameData.m_arrIconOdds[target][num2]) * num;
                this.m_listCorrectLine.Add(GameData.m_arrLineInfo[line]);
                for (num3 = 0; num3 < count; num3++)
                {
                    if (!this.m_arrTempPos[GameData.m_arrWinLineData[line][num3]])
                    {
                        this.m_arrTempPos[GameData.m_arrWinLineData[line][num3]] = true;
                    }
                }
            }
        }
        private void setCheckRange(int index, int info)
        {
            switch (info)
            {
                case 12:
                    return;

                case 13:
                    return;

                default:
                    if (index == 0)
                    {
                        this.checkLatter(0, 5, info);
                    }
                    else
                    {
                        if (index == 5)
                        {
                            this.checkLatter(6, 13, info);
                            return;
                        }
                        if (index == 10)
                        {
                            this.checkLatter(14, 19, info);
                        }
                    }
                    return;
            }
        }

        /// <summary>
        /// Snapshot of one grid's evaluation. The arrays hold one flag per cell (column + 5 * row),
        /// and m_listWinLin holds the m_arrLineInfo entries of the paying lines.
        /// </summary>
        public class FinalResult
        {
            public bool[] m_arrExpectPos = new bool[15];
            public bool[] m_arrFreeGamePos = new bool[15];
            public bool[] m_arrIconIndex = new bool[15];
            public int m_FreeGameCount;
            public int m_iExceptLine;
            public int m_iWinMoney;
            public List<int> m_listWinLin = new List<int>();
        }
    }
}
