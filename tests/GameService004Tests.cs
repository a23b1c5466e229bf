using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService004, Happy Cherry (level 2 on the map, 3x3, 8 lines) through GameFramework: the spin {20, bet / 800}, the
// reply [20, 1, final money(4), win(4), 9 icons (rows of three), 8 line states], the reels (CSlotMachine), the client's
// check (CGameService004Checker), the bar's settling; a bonus line (state 11) asks for the bonus {19}.
public class GameService004Tests
{
    /// <summary>
    /// Nine icons in rows of three, then eight line states, where 00 is a line that pays nothing.
    /// </summary>
    const string Lose = "02 03 04 05 06 07 08 02 03 00 00 00 00 00 00 00 00";         // no line, no pair of 7s
    const string Threes = "03 03 03 02 04 05 06 07 08 03 00 00 00 00 00 00 00";       // three 3s on line 1 (the top row)
    const string Bonus = "05 05 0b 01 0b 03 0b 05 06 00 0c 00 00 00 00 00 0b";        // bonus on line 8, a cherry on line 2

    /// <summary>A guest (money 5,000) taps level 2 (game 2, GameService004) and plays it; the game's login carries its board.</summary>
    static void EnterGame()
    {
        GameTests.EnterLevel(2, "GameService004", "09 05 02 08 04 08 02 01 06 05", money: 5000, maxLevel: 3, mission: "u1:1 u3:50000 u3:1200");
    }

    static void Spin(int finalMoney, int win, string round)
    {
        // Opcodes in the rule are hex, so 14 is the spin's 20.
        Host.Execute("rule game 14 => 14 01 u4:" + finalMoney + " u4:" + win + " " + round);
        Host.Click("AllButton(Clone)/Spin");
    }

    static void RoundOver()
    {
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 60f));
    }

    /// <summary>The board's icons, rows of three: each column's three lowest units (the top one is out of sight).</summary>
    static string Board()
    {
        // The three lowest units sorted by height, reversed to read top-down.
        string[][] columns = Enumerable.Range(0, 3).Select(c => Host.Find("SlotRoot(Clone)/Column" + c).GetComponentsInChildren<GameService004.CSlotUnit>()
            .OrderBy(u => u.getPositionY()).Take(3).Reverse().Select(u => u.transform.Find("Icon").GetComponent<Image>().sprite.name.Substring(4)).ToArray()).ToArray();
        // Cell i is column i % 3, row i / 3.
        return string.Join(" ", Enumerable.Range(0, 9).Select(i => columns[i % 3][i / 3]));
    }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndTheClientsWinIsSettled()
    {
        EnterGame();
        Assert.Equal("5 2 8 4 8 2 1 6 5", Board());                              // the login's board
        Assert.Equal("800", GameTests.Words("TotalBet(Clone)/Bet"));              // level 2's bet
        Spin(4200, 0, Lose);
        RoundOver();
        // 800 / 800 = 1.
        Assert.Equal(new byte[] { 20, 1 }, GameServer.Server.received[0]);        // 800 / 800
        Assert.Equal("2 3 4 5 6 7 8 2 3", Board());
        // 5,000 - 800 = 4,200, with no win.
        Assert.Equal("4,200", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        GameServer.Server.received.Clear();
        Spin(5000, 1600, Threes);                                                 // 16 x the line bet 100 (bet 800 / 8)
        Assert.True(Loop.RunUntil(() => Host.Find("Lines(Clone)/Line0").GetComponent<Image>().enabled, 10f));
        Assert.Equal("3 3 3 2 4 5 6 7 8", Board());
        Assert.False(Host.Find("Lines(Clone)/Line1").GetComponent<Image>().enabled);
        RoundOver();
        Assert.Equal("1,600", GameTests.Words("WinEffect/Money"));
        // 4,200 - 800 + 1,600.
        Assert.Equal(5000u, GameTests.Money);
        Assert.Equal("5,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void ABonusLineLightsItsIconsThenAsksForTheBonus()
    {
        EnterGame();
        // 13 is hex, the bonus request 19, answered with a x5 poker.
        Host.Execute("rule game 13 => 13 03 u4:800 u4:4000 05");
        Spin(8400, 200, Bonus);
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 19), 20f));
        Vector3[] lit = Object.FindObjectsOfType<CBonusFx>().Where(f => f.GetComponent<Image>().enabled).Select(f => f.transform.localPosition).ToArray();
        // Sorted by x, this is the diagonal from bottom-left to top-right.
        Assert.Equal(new[] { new Vector3(-160, -150, 0), new Vector3(0, 0, 0), new Vector3(160, 150, 0) }, lit.OrderBy(v => v.x));   // line 8
        Assert.Equal("200", GameTests.Words("Win(Clone)/Money"));                // the cherry's 2 x 100 first
        Assert.True(Loop.RunUntil(() => Object.FindObjectOfType<Bonus03.PokerGame>() != null, 10f));
        Assert.Equal("Poker", Host.Find("BonusSelector/Cutscenes/MidIcon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheBonusGamesScoreIsAddedToTheRoundsWinAndReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:800 u4:4000 05");                 // poker, x5: 4,000
        Spin(8400, 200, Bonus);
        Assert.True(Loop.RunUntil(() => Object.FindObjectOfType<Bonus03.PokerGame>() != null, 30f));
        Host.Click("Bonus03/Help/Page/Close");                                    // then it plays itself
        // 200 from the cherry plus the poker's 4,000.
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "4,200", 60f));
        Assert.NotNull(BonusTests.Record());
        RoundOver();
        // 5,000 - 800 + 4,200.
        Assert.Equal(8400u, GameTests.Money);
        Assert.DoesNotContain(Object.FindObjectsOfType<CBonusFx>(), f => f.GetComponent<Image>().enabled);
    }

    [Fact]
    public void AServerWinThatDiffersIsShownAsTheClientCountsItAndTheMoneyIsSetToTheServers()
    {
        EnterGame();
        Spin(11000, 6800, Threes);                                                // the client counts 1,600
        RoundOver();
        Assert.Equal("1,600", GameTests.Words("WinEffect/Money"));
        // The client counts 5,000 - 800 + 1,600 = 5,800, then the money is set to the server's
        // 11,000.
        Assert.Equal(11000u, GameTests.Money);
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsAgain()
    {
        EnterGame();
        Spin(4200, 0, Lose);
        RoundOver();
        GameTests.Home();
        Assert.Equal("4,200", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    // The check at a bet of 800 (line bet 100): line states 1-10 three of that icon (odds 10 14 16 18 20 30 50 100 200 300),
    // 12 and 13 one or two cherries from the line's start (2, 5), 11 the bonus (no pay); a board all of one icon pays alone,
    // all fruit (1-4) x15 and its lines, all 7s (9, 10) x200, all bars (6-8) x40; two or more 7s pay by kind.
    [Theory]
    [InlineData("03 03 03 02 04 05 06 07 08", "03 00 00 00 00 00 00 00", "1600 lines 0 units 0,1,2")]
    [InlineData("01 02 03 01 01 05 06 07 08", "0c 0d 00 00 00 00 00 00", "700 lines 0,1 units 0,3,4")]
    [InlineData("05 05 0b 01 0b 03 0b 05 06", "00 0c 00 00 00 00 00 0b", "200 lines 1 units 3 bonus 6,4,2")]
    [InlineData("05 05 05 05 05 05 05 05 05", "05 05 05 05 05 05 05 05", "64000 lines  units 0,1,2,3,4,5,6,7,8")]
    [InlineData("01 02 03 04 01 02 03 04 01", "00 00 00 00 00 00 01 00", "13000 lines 6 units 0,1,2,3,4,5,6,7,8,0,4,8")]
    [InlineData("09 0a 09 0a 09 0a 09 0a 09", "00 00 00 00 00 00 00 00", "160000 lines  units 0,1,2,3,4,5,6,7,8")]
    [InlineData("06 07 08 06 07 08 06 07 08", "00 00 00 00 00 00 00 00", "32000 lines  units 0,1,2,3,4,5,6,7,8")]
    [InlineData("09 02 03 04 0a 05 06 07 08", "00 00 00 00 00 00 00 00", "800 lines  units  7s 0,4")]
    [InlineData("09 09 03 04 05 02 06 07 08", "00 00 00 00 00 00 00 00", "1600 lines  units  7s 0,1")]
    [InlineData("0a 02 0a 04 05 02 06 07 0a", "00 00 00 00 00 00 00 00", "4800 lines  units  7s 0,2,8")]
    [InlineData("09 02 03 04 05 02 06 07 08", "00 00 00 00 00 00 00 00", "0 lines  units ")]
    public void TheCheckPaysLinesBoardsAndSevens(string icons, string lines, string expected)
    {
        GameService004.CGameService004GameData data = new GameService004.CGameService004GameData();
        // Icons and line states are hex: 0b is 11, 0c is 12 and 0d is 13.
        data.m_iArySpinData = icons.Split(' ').Select(x => System.Convert.ToInt32(x, 16)).ToArray();
        data.m_iAryLineRewardState = lines.Split(' ').Select(x => System.Convert.ToInt32(x, 16)).ToArray();
        // A bet of 800 makes the line bet 100, the unit of the odds above.
        data.setBet(800);
        new GameService004.CGameService004Checker().checkSlotData(data, out GameService004.CGameService004SpinData spin, out GameService004.CGameService004RewardData reward);
        string found = reward.m_iPlayerWin + " lines " + string.Join(",", reward.m_iListRewardLine) + " units " + string.Join(",", reward.m_iListRewardUnits)
            + (reward.isEnterBonus() ? " bonus " + string.Join(",", reward.m_iListBonusUnits) : "")
            + (reward.m_iListSpRewardUnits.Count > 0 ? " 7s " + string.Join(",", reward.m_iListSpRewardUnits) : "");
        // A 9 with a 10 pays 8 x 100, two 9s pay 16 x 100, three 10s pay 48 x 100, and a single 7
        // pays nothing.
        Assert.Equal(expected, found);
    }
}
