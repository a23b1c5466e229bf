using System.Linq;
using GameService018;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService018, the 7x7 ball elimination of level 26 (service 7018), entered from the map as a player does. The spin
// {0x15, bet / 1000}; the reply [0x15, 1, final money(4), win(4), u2, n(2), n nibbles (an odd last one a whole byte)]: the
// 49 balls (bar after bar, top down), then the balls that refill the burst cells in turn. LineCheck pays a run of four to
// seven of a kind down a bar or along a row (6 wild; 8-13 are balls 0-5 with a bonus); a run's balls burst with their
// neighbours, the refill is checked again; a bonus ball in a run asks for the bonus {0x13} first.
public class GameService018Tests
{
    // cells as hex digits, bar after bar: (bar + 2 x row) % 6 has no run of four
    const string Lose = "0240240" + "1351351" + "2402402" + "3513513" + "4024024" + "5135135" + "0240240";
    /// <summary>
    /// Cells are numbered bar * 7 + row. Win's four 1s in cells 0-3 burst with cell 4 below them
    /// and cells 7-10 beside them, nine cells, hence nine refill balls.
    /// </summary>
    const string Refill = "02402" + "1351";                                 // cells 0-4 and 7-10 as Lose has them
    const string Win = "1111240" + "1351351" + "2402402" + "3513513" + "4024024" + "5135135" + "0240240";

    /// <summary>A guest with max level 26 logs in (7018 runs), taps the map's button that shows level 26 and plays it; the
    /// game's opening is answered with its login, then its board [0x0b, 49 nibbles, the last a whole byte].</summary>
    static void EnterGame()
    {
        // 48 cells of 0-5 in turn and a last 5 make the 49 balls, 25 bytes with the last a whole
        // byte, so cells 0, 1 and 48 show Icon0, Icon1 and Icon5. The money starts at 5,000, so a
        // losing round leaves 4,000.
        GameTests.EnterLevel(26, "GameService018", "09; 0b " + Bytes(string.Concat(Enumerable.Range(0, 48).Select(i => (i % 6).ToString())) + "5"), money: 5000, services: "u2:7006 u2:7004 u2:7005 u2:7003 u2:7018");
    }

    /// <summary>Hex digits as the packet's nibbles: two a byte, an odd last one a whole byte.</summary>
    static string Bytes(string cells)
    {
        // Each pair of digits makes one byte, and an odd last digit is sent as "0" plus itself:
        // "02402" becomes "02 40 02".
        return string.Join(" ", Enumerable.Range(0, (cells.Length + 1) / 2).Select(i => 2 * i + 1 < cells.Length ? cells.Substring(2 * i, 2) : "0" + cells[2 * i]));
    }

    static void Reply(int finalMoney, int win, string cells)
    {
        // The count is of balls, not bytes: Win + Refill is 49 + 9 = 58.
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " u2:0 u2:" + cells.Length + " " + Bytes(cells));
    }


    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(int finalMoney, int win, string cells)
    {
        Reply(finalMoney, win, cells);
        GameTests.SpinToAcknowledgement(60f);
    }

    /// <summary>The 49 balls as they stand (hex digits, bar after bar), read from their pictures.</summary>
    static string Cells()
    {
        // Picture names are "Icon" and the ball's number. The number is written in hex so that
        // bonus balls 10-13 read as a-d, like the cell strings.
        return string.Concat(Object.FindObjectOfType<CBarManager>().AryPlayUnit.Select(u => int.Parse(u.GetComponent<Image>().sprite.name.Substring(4)).ToString("x")));
    }

    static bool Stood() { return Object.FindObjectOfType<CBarManager>().AryPlayUnit[0].gameObject.activeSelf; }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirBallsAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal(new[] { "Icon0", "Icon1", "Icon5" }, new[] { "Bar0/0", "Bar0/1", "Bar6/6" }.Select(p => Host.Find("GameService018/Game/" + p).GetComponent<Image>().sprite.name));
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        Spin(4000, 0, Lose);
        Assert.Equal(new byte[] { 0x15, 1 }, GameServer.Server.received[0]);  // bet 1,000 / 1,000
        Assert.Equal(Lose, Cells());
        Assert.Equal(4000u, GameTests.Money);

        // 4,000 - 1,000 + 150 = 3,150.
        Reply(3150, 150, Win + Refill);                                     // four 1s down bar 0: 0.15 x 1,000
        int sent = GameServer.Server.received.Count;
        Host.Click("AllButton(Clone)/Spin");
        // The balls first stop on Win, before the run bursts.
        Assert.True(Loop.RunUntil(Stood, 10f));
        Assert.Equal(Win, Cells());
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(sent), 30f));
        Assert.Equal(Lose, Cells());                                        // the run and its neighbours burst and refilled
        Assert.Equal("150", GameTests.Words("WinScore/YouWin/Score"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));             // washed into the money
        Assert.Equal(3150u, GameTests.Money);
        Assert.Equal("3,150", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void TheRefillFromTheExtraBallsIsCheckedAgainAndPaysItsRunToo()
    {
        EnterGame();
        // 150, then the refill puts 3 6 3 3 down bar 0: four 3s with a wild, 0.25 x 1,000; the next refill has no run
        Reply(4400, 400, Win + "36332" + "1351" + Refill);
        int sent = GameServer.Server.received.Count;
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Stood() && Cells().StartsWith("3633"), 20f));
        Assert.Equal("3633240" + Lose.Substring(7), Cells());
        // The win shows the first run's 150 before the refill's run raises it to 400.
        Assert.Equal("150", GameTests.Words("Win(Clone)/Money"));
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "400", 10f));
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(sent), 30f));
        Assert.Equal(Lose, Cells());
        Assert.Equal("400", GameTests.Words("WinScore/YouWin/Score"));
        Assert.Equal(4400u, GameTests.Money);
    }

    [Fact]
    public void ABonusBallInARunAsksForThePokerAndItsScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");          // poker, x5: score 5,000
        Reply(9150, 150, "1191240" + Lose.Substring(7) + Refill);          // 9 is a 1 with the bonus
        Host.Click("AllButton(Clone)/Spin");
        // The bonus request is the single byte 0x13, sent before the run bursts.
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 0x13), 20f));
        Assert.Equal("1191240" + Lose.Substring(7), Cells());               // the run flashed, not burst yet
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                              // then the poker plays itself
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        BonusTests.BackToSlot();
        Assert.Equal(Lose, Cells());                                        // the run burst after the bonus
        // The run's 150 plus the poker's 5,000.
        Assert.Equal("5,150", GameTests.Words("WinScore/YouWin/Score"));
        Assert.Equal(9150u, GameTests.Money);                               // 5,000 - 1,000 + 150 + 5,000
    }

    [Fact]
    public void AServerWinThatDiffersIsSettledAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        // The server's 300 differs from the client's 150. The shown win stays 150 while the money
        // becomes the server's 4,300.
        Spin(4300, 300, Win + Refill);                                      // the client counts 150
        Assert.Equal("150", GameTests.Words("WinScore/YouWin/Score"));
        Assert.Equal(4300u, GameTests.Money);
        Assert.Equal("4,300", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel26Again()
    {
        EnterGame();
        Spin(4000, 0, Lose);
        GameTests.Home();
        Assert.Equal("4,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(26) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of a board on the bet of 1,000: seven balls (hex digits) down bar 0 or along row 0 of
    /// the losing board; each run's line, win and cells, then "bonus" when a bonus ball is in a run.</summary>
    [Theory]
    [InlineData("1111240", false, "0:150:0,1,2,3")]                         // four 1s down bar 0: 0.15 x bet
    [InlineData("1111240", true, "7:150:0,7,14,21")]                        // along row 0
    [InlineData("0000024", false, "0:1000:0,1,2,3,4")]                      // five 0s
    [InlineData("0000002", true, "7:6000:0,7,14,21,28,35")]                 // six
    [InlineData("5555555", false, "0:135000:0,1,2,3,4,5,6")]                // seven 5s, the table's top
    [InlineData("3633240", false, "0:250:0,1,2,3")]                         // a wild within the run
    [InlineData("6622135", false, "0:200:0,1,2,3")]                         // wilds first take the next ball's kind
    [InlineData("0126666", false, "0:2000:2,3,4,5,6")]                      // wilds end a run
    [InlineData("0006111", false, "0:100:0,1,2,3 0:150:3,4,5,6")]           // a wild shared by two runs
    [InlineData("6666666", false, "")]                                      // wilds alone have no kind
    [InlineData("1112402", false, "")]                                      // three are not enough
    [InlineData("1191240", false, "0:150:0,1,2,3 bonus")]                   // a bonus ball (9: a 1) in a run
    [InlineData("9240240", false, "")]                                      // a bonus ball out of any run
    public void TheCheckPaysRunsOfFourToSevenWithWildsAndFindsTheBonus(string balls, bool row, string expected)
    {
        int[] cells = Lose.Select(c => System.Convert.ToInt32(c.ToString(), 16)).ToArray();
        // Bar 0 is cells 0-6; row 0 is every seventh cell: 0, 7, ... 42.
        for (int i = 0; i < 7; i++) cells[row ? i * 7 : i] = System.Convert.ToInt32(balls[i].ToString(), 16);
        string found = null;
        new LineCheck().CheckData(cells, 1000, (lines, bonus) => found = string.Join(" ", lines.Select(l => l.iLine + ":" + l.iScore + ":" + string.Join(",", l.iAryUnitData))) + (bonus ? " bonus" : ""));
        // Trim drops the space left before " bonus" when no run is found.
        Assert.Equal(expected, found.Trim());
    }
}
