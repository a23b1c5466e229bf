using System.Linq;
using GameService007;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService007, the 4x4 coin cascade of level 14 (game 5, service 7007), entered from the map as a player does. The spin
// {21, bet / 100}; the reply [21, 1, final money(4), win(4), a byte the client skips, icons]: the 16 cells (columns top
// to bottom), then the icons that refill the exploded cells cascade after cascade, and the free rounds' boards (GameData
// hands them out in turn). LineCheck pays four in a line (columns, rows, two diagonals) at rate x bet / 10: 1 x20, 2 x10,
// 3 x5, 4 x2, four wilds (0) x30 and three free rounds with the corners wild; four bonus coins (5) ask for the bonus {19}.
public class GameService007Tests
{
    const string Lose = "01 02 03 04 02 03 04 01 03 04 01 02 01 02 03 04";                              // no line
    // row 2 of 4s (line 5: 200), refilled 2 2 2 2: row 1 of 2s (line 4: 1,000), refilled 1 3 4 1
    const string Cascade = "01 04 02 03 02 04 03 01 03 04 01 02 01 04 02 03 02 02 02 02 01 03 04 01";
    static readonly string[] AfterCascade = Icons("1 1 2 3 3 2 3 1 4 3 1 2 1 1 2 3");

    /// <summary>
    /// int.Parse drops the leading zero, so "01" and "1" both give "Icon1".
    /// </summary>
    static string[] Icons(string cells) { return cells.Split(' ').Select(c => "Icon" + int.Parse(c)).ToArray(); }

    /// <summary>A guest with max level 14 logs in (7007 runs), taps the map's button that shows level 14 and plays it; the
    /// game's opening is answered with its login and its board ([11, 16 icons]).</summary>
    static void EnterGame()
    {
        GameTests.EnterLevel(14, "GameService007", "09; 0b 01 02 03 04 05 00 01 02 03 04 05 00 01 02 03 04", money: 5000, services: "u2:7006 u2:7004 u2:7005 u2:7003 u2:7007");
    }

    static void Reply(int finalMoney, int win, string icons)
    {
        // The 00 fills the byte the client skips, between the win and the icons.
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " 00 " + icons);
    }

    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(int finalMoney, int win, string icons)
    {
        Reply(finalMoney, win, icons);
        GameTests.SpinToAcknowledgement(90f);
    }

    /// <summary>The 16 cells' pictures as they stand, columns top to bottom (each bar's four highest units).</summary>
    static string[] Shown()
    {
        // A bar can hold more units than it shows, so each bar's four highest by local y give its
        // column top to bottom.
        return Object.FindObjectOfType<PlayBarManager>().AryBarUnit.SelectMany(b => b.GetComponentsInChildren<PlayUnit>()
            .OrderByDescending(u => u.transform.localPosition.y).Take(4)).Select(u => u.GetComponent<Image>().sprite.name).ToArray();
    }

    static string LineSprite(int line) { return Host.Find("Lines(Clone)/Line/Line" + line).GetComponent<Image>().sprite.name; }
    static string RoundShown()
    {
        // This is null while the round image is hidden; otherwise it is the first digit's sprite
        // ("Num1" for round 1).
        return Host.Find("GameService007/Font/RoundImage").GetComponent<Image>().enabled ? Host.Find("RoundImage/Num").transform.GetChild(0).GetComponent<Image>().sprite.name : null;
    }

    [Fact]
    public void ALosingAndACascadingWinningRoundStopOnTheirIconsAndSettleIntoTheMoney()
    {
        EnterGame();
        // The opening's first column is sent 01 02 03 04 and shows 4 3 2 1 from the top.
        Assert.Equal(Icons("4 3 2 1"), Shown().Take(4));                   // the opening's board: each column given bottom up
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        Spin(4000, 0, Lose);
        Assert.Equal(new byte[] { 21, 10 }, GameServer.Server.received[0]); // bet 1,000 / 100
        Assert.Equal(Icons("1 2 3 4 2 3 4 1 3 4 1 2 1 2 3 4"), Shown());
        Assert.Equal(4000u, GameTests.Money);
        Assert.Equal("4,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        // Cleared so the waits below see only this round's packets.
        GameServer.Server.received.Clear();
        Reply(4200, 1200, Cascade);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("GameService007/Game/Bar2/1/IconEffect").activeSelf, 10f)); // row 2's coins
        Assert.Equal("Line4", LineSprite(5));                               // line 5 in icon 4's colour
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "200", 10f));
        Assert.True(Loop.RunUntil(() => LineSprite(4) == "Line2", 10f));   // the refill's row of 2s
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "1,200", 10f));
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 30f));
        // In each column the burst cell is removed and its refill icon falls in at the top. Column
        // 1 goes 1 4 2 3, then 2 1 2 3, then 1 1 2 3.
        Assert.Equal(AfterCascade, Shown());                                // refilled twice: 2 2 2 2, then 1 3 4 1
        Assert.Equal("1,200", GameTests.Words("GameService007/WinScore/YouWin/Score"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));            // washed into the money
        Assert.Equal(4200u, GameTests.Money);
    }

    [Fact]
    public void AWildLineGivesThreeFreeRoundsWithTheCornersWild()
    {
        EnterGame();
        // column 1 wild (3,000); free round 1: the corners wild and 3 3 between them on row 1 (500), refilled 1 2; rounds 2, 3 lose
        const string Free = "00 01 02 00 02 03 02 01 03 04 01 02 00 01 03 00";
        // This holds the board with column 1 wild (x30: 3,000), free round 1's board, its refill
        // 01 02 for the two burst 3s, then Free for rounds 2 and 3, which has no line.
        Reply(7500, 3500, "00 00 00 00 01 02 03 04 02 03 04 01 04 01 02 03 00 01 02 00 03 04 01 02 03 02 03 01 00 02 01 00 01 02 " + Free + " " + Free);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("FreeParticle(Clone)").activeSelf, 30f));
        Assert.Equal("3,000", GameTests.Words("Win(Clone)/Money"));
        Assert.True(Loop.RunUntil(() => RoundShown() == "Num1", 10f));
        // Free round 1's row of 3s adds x5 on 1,000 / 10 = 500 to the 3,000.
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "3,500", 20f));
        Assert.Equal("Line3", LineSprite(4));
        string[] refilled = Icons("0 1 2 0 1 4 1 2 2 2 3 1 0 2 1 0");      // the corners stay; 1 and 2 fall in
        Assert.True(Loop.RunUntil(() => Shown().SequenceEqual(refilled), 10f));
        Assert.True(Loop.RunUntil(() => RoundShown() == "Num2", 20f));
        Assert.True(Loop.RunUntil(() => RoundShown() == "Num3", 20f));
        Assert.True(Loop.RunUntil(() => Host.Find("GameService007/Font/GameOver").transform.localScale.x > 0.9f, 20f));
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 30f));
        Assert.False(Host.Find("FreeParticle(Clone)").activeSelf);
        Assert.Equal("3,500", GameTests.Words("GameService007/WinScore/YouWin/Score"));
        Assert.Equal(7500u, GameTests.Money);                               // 5,000 - 1,000 + 3,500
    }

    [Fact]
    public void FourBonusCoinsAskForTheBonusAndThePokersScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");          // poker, x5: 5,000
        // Row 2 holds the four bonus coins. The last four bytes refill the burst cells after the
        // bonus.
        Reply(9000, 0, "01 05 02 03 02 05 03 01 03 05 01 02 01 05 02 04 04 01 02 01");
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 19), 20f));
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                              // then the poker plays itself
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        BonusTests.BackToSlot();
        // Each column drops its 5 and takes its refill on top: column 1 goes 1 5 2 3 to 4 1 2 3.
        Assert.Equal(Icons("4 1 2 3 1 2 3 1 2 3 1 2 1 1 2 4"), Shown());   // the bonus coins exploded and were refilled
        Assert.Equal("5,000", GameTests.Words("GameService007/WinScore/YouWin/Score"));
        Assert.Equal(9000u, GameTests.Money);                               // 5,000 - 1,000 + 5,000
    }

    [Fact]
    public void AServerWinThatDiffersIsSettledAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        Spin(5500, 1500, Cascade);                                          // the client counts 1,200
        Assert.Equal("1,200", GameTests.Words("GameService007/WinScore/YouWin/Score"));
        Assert.Equal(5500u, GameTests.Money);
        Assert.Equal("5,500", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void FortyTimesTheBetEndsOnTheBigWin()
    {
        EnterGame();
        // The board of 1s and its refill of 1s each pay all 10 lines at x20: 10 x 2,000 twice =
        // 40,000, which is 40 x the bet of 1,000.
        string ones = string.Join(" ", Enumerable.Repeat("01", 32));       // a board of 1s (10 lines, 20,000) refilled with 1s
        Reply(44000, 40000, ones + " 04 01 02 04 03 04 01 03 02 03 04 02 01 02 03 01");
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("BigWin").activeSelf, 60f));
        Assert.True(Host.Find("BigWin/Big").activeSelf);
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 30f));
        Assert.Equal(Icons("1 2 3 4 2 3 4 1 3 4 1 2 1 2 3 4"), Shown());
        Assert.Equal(44000u, GameTests.Money);
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel14Again()
    {
        EnterGame();
        Spin(4000, 0, Lose);
        GameTests.Home();
        Assert.Equal("4,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(14) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of a board (columns top to bottom) on the bet of 1,000: each line's number, icon and
    /// win, then "bonus" (four 5s: the line -1, no win) and "free" (four wilds).</summary>
    [Theory]
    [InlineData("1111 2342 3413 4124", "0:1:2000")]                       // a column of 1s: x20
    [InlineData("1324 2341 4312 1324", "5:3:500")]                        // row 2 of 3s: x5
    [InlineData("2134 4213 3421 1432", "8:2:1000")]                       // the diagonal of 2s: x10
    [InlineData("1234 2341 3412 4123", "9:4:200")]                        // the other diagonal of 4s: x2
    [InlineData("0124 3241 3412 3124", "4:3:500")]                        // a wild first: 0 3 3 3
    [InlineData("2341 0342 2413 2124", "4:2:1000")]                       // a wild between: 2 0 2 2
    [InlineData("1112 2341 3412 1234", "")]                               // three are not a line
    [InlineData("1111 1111 2342 3413", "0:1:2000 1:1:2000")]              // two lines add up
    [InlineData("0000 1234 2341 4123", "0:0:3000 free")]                  // four wilds: x30 and the free rounds
    [InlineData("1551 2543 3512 1524", "-1:5:0 bonus")]                   // four bonus coins
    [InlineData("0123 5342 5413 5124", "")]                               // no wild stands in for the bonus: 0 5 5 5
    [InlineData("5123 0341 5412 5234", "")]                               // ... nor 5 0 5 5
    public void TheLineCheckPaysFourInALineWithWildsAndFindsTheBonusAndTheFreeRounds(string columns, string expected)
    {
        // Each digit becomes its icon number, cells in column order.
        int[] cells = columns.Replace(" ", "").Select(c => c - '0').ToArray();
        string found = null;
        new LineCheck().CheckData(cells, 1000, (lines, bonus, free) =>
            found = string.Join(" ", lines.Select(l => l.iLine + ":" + l.iIconType + ":" + l.iScore)) + (bonus ? " bonus" : "") + (free ? " free" : ""));
        // Trim drops the leading space that bonus or free leave when there are no lines.
        Assert.Equal(expected, found.Trim());
    }
}
