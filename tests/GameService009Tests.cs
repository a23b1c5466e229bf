using System.Linq;
using GameService009;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService009, the 19-cell (reels of 4-4-3-4-4) ways cascade of level 15 (game 6, service 7009), entered from the map
// as a player does. The spin {0x15, bet / 1000}; the reply [0x15, 1, final money(4), win(4), boards(1), then per board
// 10 bytes of 19 icon nibbles and the 8 line heads' rates]. LineCheck counts ways from each line head (cells 0-3 to the
// right, 15-18 to the left) over three reels or more: rule x head's rate x ways x bet; a win's cells burst and the next
// board's icons fall in; three bonus icons (7) on the middle reels ask for the bonus {0x13}.
public class GameService009Tests
{
    const string Board = "01 23 45 60 12 34 56 01 23 40";                  // 0 1 2 3 / 4 5 6 0 / 1 2 3 / 4 5 6 0 / 1 2 3 4
    /// <summary>
    /// Eight rates of 1, one per line head, so they do not multiply the win.
    /// </summary>
    const string Ones = " 01 01 01 01 01 01 01 01";
    /// <summary>
    /// There is no "01" board count here; callers add it.
    /// </summary>
    const string Lose = "01 23 45 64 01 24 56 50 12 30" + Ones;            // 0 1 2 3 / 4 5 6 4 / 0 1 2 / 4 5 6 5 / 0 1 2 3
    // 6 1 2 3 / 6 6 5 4 / 6 5 0 / 4 5 0 5 / 4 0 2 3: head 6 (cell 0) 2 x 1 ways 160, head 0 (cell 16) 20; then no win
    const string Win = "02 61 23 66 54 65 04 50 54 02 30" + Ones + " 11 23 06 54 05 24 56 54 12 30" + Ones;

    /// <summary>A guest with max level 15 logs in (7009 runs), taps the map's button that shows level 15 and plays it; the
    /// game's opening is answered with its login, then its board [0x0b, 19 icon nibbles].</summary>
    static void EnterGame()
    {
        GameTests.EnterLevel(15, "GameService009", "09; 0b " + Board, money: 5000, services: "u2:7006 u2:7004 u2:7005 u2:7003 u2:7009");
    }

    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(int finalMoney, int win, string boards)
    {
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " " + boards);
        GameTests.SpinToAcknowledgement(60f);
    }

    static PlayUnit Unit(int cell) { return Object.FindObjectOfType<CBarMachine>().m_AryPlayUnit[cell]; }
    static string Sprite(int cell, string path) { Sprite s = Unit(cell).transform.Find(path).GetComponent<Image>().sprite; return s == null ? null : s.name; }
    static string Cells() { return string.Concat(Enumerable.Range(0, 19).Select(i => Sprite(i, "Icon").Substring(4))); }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal("Icon0", Host.Find("Game009Bar(Clone)/Bar2/3").GetComponent<Image>().sprite.name);  // cell 7 of the opening
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        // The 01 is the board count.
        Spin(4000, 0, "01 " + Lose);
        Assert.Equal(new byte[] { 0x15, 1 }, GameServer.Server.received[0]);  // bet 1,000 / 1,000
        Assert.Equal("0123456401245650123", Cells());
        Assert.Equal(4000u, GameTests.Money);

        Host.Execute("rule game 15 => 15 01 u4:3180 u4:180 " + Win);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Unit(0).gameObject.activeSelf, 10f));
        Assert.Equal("6123665465045054023", Cells());                     // board 0 stood
        // Waits until the acknowledgement (110) is sent and the round has stopped playing.
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Last()[0] == 110 && !Public.CGameControlStructure.isPlaying(), 30f));
        // The two wins' cells burst together: 0 4 5 8 from the left and 16 13 10 from the right.
        Assert.Equal("1123065405245654123", Cells());                     // cells 0 4 5 8 10 13 16 burst and fell in
        Assert.Equal("180", GameTests.Words("WinScore(Clone)/YouWin/Score"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));             // washed into the money
        Assert.Equal(3180u, GameTests.Money);
        Assert.Equal("3,180", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void TheLineHeadsRatesChangeOnEachCascadeStepAndMultiplyItsWin()
    {
        EnterGame();
        // board 0 (x2 on cell 0): 0.08 x 2 x 2 x 1,000 + 20; board 1 (x3 on cell 0, x2 the others): head 5 over four
        // reels, 1 x 1 x 2 ways: 0.14 x 3 x 2 x 1,000; board 2 (x4 / x3) no win
        Host.Execute("rule game 15 => 15 01 u4:5180 u4:1180 03 61 23 66 54 65 04 50 54 02 30 02 01 01 01 01 01 01 01 " +
                     "51 23 06 54 05 24 56 54 12 30 03 02 02 02 02 02 02 02 31 23 06 54 06 24 06 54 12 30 04 03 03 03 03 03 03 03");
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Unit(0).gameObject.activeSelf, 10f));
        // Cell 0's rate of 2 shows "X" and "2". A rate of 1 leaves Num1 without a sprite, as on
        // cell 1.
        Assert.Equal(new[] { "RateX", "Rate2", null }, new[] { Sprite(0, "Rate/X"), Sprite(0, "Rate/Num1"), Sprite(1, "Rate/Num1") });
        Assert.True(Loop.RunUntil(() => Sprite(0, "Rate/Num1") == "Rate3", 10f));  // step 1: board 1's icons and rates
        // On a head at the right (cell 18), the X and the digit take the opposite slots.
        Assert.Equal(new[] { "Icon5", "Rate2", "RateX", "Rate2" }, new[] { Sprite(0, "Icon"), Sprite(1, "Rate/Num1"), Sprite(18, "Rate/Num1"), Sprite(18, "Rate/Num2") });
        // Board 0 alone: 320 + 20 = 340.
        Assert.Equal("340", GameTests.Words("Win(Clone)/Money"));
        Assert.True(Loop.RunUntil(() => Sprite(0, "Rate/Num1") == "Rate4", 10f));  // step 2
        Assert.Equal("Icon3", Sprite(0, "Icon"));
        // 340 + board 1's 0.14 x 3 x 2 x 1,000 = 840 makes 1,180.
        Assert.Equal("1,180", GameTests.Words("Win(Clone)/Money"));
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Last()[0] == 110 && !Public.CGameControlStructure.isPlaying(), 30f));
        Assert.Equal("3123065406240654123", Cells());
        Assert.Equal(5180u, GameTests.Money);
    }

    [Fact]
    public void ThreeBonusIconsAskForTheBonusAndThePokersScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");          // poker, x5: score 5,000
        // Two boards: the one with the three 7s, then Lose, which falls in once they burst.
        Host.Execute("rule game 15 => 15 01 u4:9000 u4:0 02 01 23 47 64 07 24 76 50 12 30" + Ones + " " + Lose);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 0x13), 20f));
        Assert.Equal("0123476407247650123", Cells());                     // 7s at cells 5, 9 and 12
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                              // then the poker plays itself
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        BonusTests.BackToSlot();
        Assert.Equal("0123456401245650123", Cells());                     // the 7s burst after the bonus
        Assert.Equal("5,000", GameTests.Words("WinScore(Clone)/YouWin/Score"));
        Assert.Equal(9000u, GameTests.Money);                               // 5,000 - 1,000 + 5,000
        Assert.Equal("9,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void AServerWinThatDiffersIsSettledAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        Spin(4300, 300, Win);                                               // the client counts 180
        Assert.Equal("180", GameTests.Words("WinScore(Clone)/YouWin/Score"));
        Assert.Equal(4300u, GameTests.Money);
        Assert.Equal("4,300", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel15Again()
    {
        EnterGame();
        Spin(4000, 0, "01 " + Lose);
        GameTests.Home();
        Assert.Equal("4,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(15) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of one board (19 icons, reels of 4-4-3-4-4) with the heads' rates, on the bet of 1,000:
    /// each head's win and its cells, then "bonus" for three 7s or more on the middle reels.</summary>
    [Theory]
    [InlineData("6123 6654 650 4505 4023", "11111111", "160:0,4,5,8 20:16,13,10")]   // 2 x 1 ways from the left, 1 from the right
    [InlineData("6123 6654 650 4505 4023", "31111211", "480:0,4,5,8 40:16,13,10")]   // the heads' rates multiply
    [InlineData("0123 0456 012 0456 0123", "11111111", "160:0,4,8,11,15 160:15,11,8,4,0")] // five reels, both ways
    [InlineData("0123 0456 012 0456 5123", "11111111", "40:0,4,8,11")]               // four reels: 0.04 x 1,000
    [InlineData("0023 0406 012 4564 5123", "11111111", "40:0,4,6,8 40:1,4,6,8")]     // two heads of 0, 2 ways each
    [InlineData("0123 0456 456 0456 1123", "11111111", "")]                          // broken after two reels
    [InlineData("0123 4756 071 4765 0123", "11111111", "bonus")]                     // three 7s on the middle reels
    [InlineData("0123 4756 012 4765 0123", "11111111", "")]                          // two are not enough
    public void TheCheckCountsWaysFromEachLineHeadTimesItsRateAndFindsTheBonus(string reels, string rates, string expected)
    {
        // The trailing 0 pads the 19 icons to 20 nibbles, which is 10 bytes.
        string cells = reels.Replace(" ", "") + "0";
        // The header is 0x15, 1, a zero money and win of four bytes each, then one board.
        byte[] packet = new byte[] { 0x15, 1, 0, 0, 0, 0, 0, 0, 0, 0, 1 }
            .Concat(Enumerable.Range(0, 10).Select(i => System.Convert.ToByte(cells.Substring(2 * i, 2), 16)))
            .Concat(rates.Select(c => (byte)(c - '0'))).ToArray();
        GameData.Instance.m_iBetMoney = 1000;
        GameData.Instance.ParseData(packet, null);
        GameData.AllWinData all = null;
        new LineCheck().CheckData(1000, GameData.Instance.m_ResultData, w => all = w);
        // Only the first board's wins are read; each is its score cut to an int and its cells in
        // the order counted.
        string found = all == null ? "" : string.Join(" ", all.m_listWinData[0].m_listSingleWinData.Select(s => (int)s.m_fWinScore + ":" + string.Join(",", s.m_listAryiWinUnit)));
        Assert.Equal(expected, (found + (all != null && all.m_listWinData[0].m_bBonus ? " bonus" : "")).Trim());
    }
}
