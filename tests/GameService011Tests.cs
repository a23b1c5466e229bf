using System.Linq;
using GameService011;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService011, the 5x3 slot of 15 lines with cascades on level 17 (game 8, service 7011), entered from the map as a
// player does. The spin {0x14, bet / 1000}; the reply [0x14, 1, final money(4), win(4), icons a nibble each (low first):
// 15 in rows of five, the bottom row first, then the refills, ff]. LineCheck pays three to five from the left (6 wild,
// x the bet); a winning line's five cells explode, the cells above fall, the refills come in on top and the board is
// checked again; three 7s anywhere ask for the bonus {0x13}.
public class GameService011Tests
{
    /// <summary>
    /// Nibbles come low first, so 54 gives 4 then 5. The first five make the bottom row 45012, and
    /// the sixteenth nibble before ff is no cell.
    /// </summary>
    const string Lose = "54 10 22 43 05 10 32 04 ff";                       // 01234 / 23450 / 45012 (top to bottom)
    /// <summary>
    /// After the fifteen cells come the refill nibbles for the exploded top row.
    /// </summary>
    const string TopRowOf0s = "54 15 22 43 15 00 30 54 21 43 ff";            // 00034 / 23451 / 45512, refill 5 1 2 3 4
    const string Cascade = "54 32 01 00 54 23 54 21 43 15 15 32 04 ff";      // 32451 / 00045 / 45231, refills 23451 51234
    const string ThreeSevens = "54 21 27 73 51 17 32 54 13 ff";              // 71234 / 23715 / 45127, refill 5 3 1

    /// <summary>A guest with max level 17 and 10,000 coins logs in (7011 runs), taps the map's button that shows level 17
    /// and plays it; the game's opening is answered with its login, then its board [0x0b, 15 icons].</summary>
    static void EnterGame()
    {
        // The opening board after login; the guest starts with 10,000 coins.
        GameTests.EnterLevel(17, "GameService011", "09; 0b 00 01 02 03 04 05 06 07 00 01 02 03 04 05 06", money: 10000, services: "u2:7006 u2:7011");
    }


    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(int finalMoney, int win, string icons)
    {
        // 14 is 0x14, the spin's command, and the reply carries the given money, win and icon
        // nibbles.
        Host.Execute("rule game 14 => 14 01 u4:" + finalMoney + " u4:" + win + " " + icons);
        GameTests.SpinToAcknowledgement(60f);
    }

    /// <summary>The board as the play units show it: three rows of five, top to bottom.</summary>
    static string Shown()
    {
        // One CBarUnit per reel, left to right; getAryPlayUnit[r] is row r from the top.
        CBarUnit[] reels = Object.FindObjectOfType<CBarManager>().AryBarUnit;
        // Substring(4) drops "Icon" and leaves the icon's digit.
        return string.Join(" ", Enumerable.Range(0, 3).Select(r => string.Concat(reels.Select(b => b.getAryPlayUnit[r].GetComponent<Image>().sprite.name.Substring(4)))));
    }

    static bool LineShown(int line) { return Object.FindObjectOfType<LineAniData>().m_imageLineNumber[line].enabled; }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));      // level 17's default bet
        Spin(9000, 0, Lose);
        Assert.Equal(new byte[] { 0x14, 1 }, GameServer.Server.received[0]);  // bet 1,000 / 1000
        Assert.Equal("01234 23450 45012", Shown());
        Assert.Equal(9000u, GameTests.Money);

        Host.Execute("rule game 14 => 14 01 u4:8600 u4:600 " + TopRowOf0s);
        // The count before the spin, so the wait below looks only at packets sent after it.
        int sent = GameServer.Server.received.Count;
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => LineShown(1), 20f));                // three 0s on line 1, the top row
        Assert.Equal("00034 23451 45512", Shown());
        Assert.Equal("600", GameTests.Words("Win(Clone)/Money"));           // 0.6 x 1,000
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(sent), 30f));
        Assert.Equal("51234 23451 45512", Shown());                         // the row exploded, its refill fell in
        Assert.Equal("600", GameTests.Words("Game011WinEffect(Clone)/YouWin/Score"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));             // washed into the money
        Assert.Equal(8600u, GameTests.Money);
        Assert.Equal("8,600", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void TheFallenAndRefilledCellsWinAgainInTheCascade()
    {
        EnterGame();
        Host.Execute("rule game 14 => 14 01 u4:10000 u4:1000 " + Cascade);
        int sent = GameServer.Server.received.Count;
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => LineShown(0), 20f));                // three 0s on the middle row: 600
        Assert.Equal("600", GameTests.Words("Win(Clone)/Money"));
        Assert.True(Loop.RunUntil(() => LineShown(3), 20f));                // the refilled 2, the fallen 2 and the bottom 2
        Assert.Equal("23451 32451 45231", Shown());
        Assert.Equal("1,000", GameTests.Words("Win(Clone)/Money"));         // + 0.4 x 1,000
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(sent), 30f));
        Assert.Equal("51234 33451 45431", Shown());
        Assert.Equal("1,000", GameTests.Words("Game011WinEffect(Clone)/YouWin/Score"));
        Assert.Equal(10000u, GameTests.Money);
    }

    [Fact]
    public void ThreeSevensAskForTheBonusAndThePokersScoreReachesTheMoney()
    {
        EnterGame();
        // The reply to the bonus ask 0x13 is registered before the spin that triggers it.
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");          // poker, x5: score 5,000
        Host.Execute("rule game 14 => 14 01 u4:14000 u4:0 " + ThreeSevens);
        Host.Click("AllButton(Clone)/Spin");
        // The bonus ask is a packet of the single byte 0x13.
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 0x13), 20f));
        Assert.Equal("71234 23715 45127", Shown());                         // the 7s played their bonus effect
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                              // then the poker plays itself
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        // The slot comes back before its board is read.
        BonusTests.BackToSlot();
        Assert.Equal("51331 23214 45125", Shown());                         // the 7s exploded and were refilled
        Assert.Equal("5,000", GameTests.Words("Game011WinEffect(Clone)/YouWin/Score"));
        Assert.Equal(14000u, GameTests.Money);                              // 10,000 - 1,000 + 5,000
        Assert.Equal("14,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void AServerWinThatDiffersIsSettledAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        Spin(9700, 700, TopRowOf0s);                                        // the client counts 600
        Assert.Equal("600", GameTests.Words("Game011WinEffect(Clone)/YouWin/Score"));
        Assert.Equal(9700u, GameTests.Money);
        Assert.Equal("9,700", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel17Again()
    {
        EnterGame();
        Spin(9000, 0, Lose);
        GameTests.Home();
        Assert.Equal("9,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(17) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of a board (three rows of five, top to bottom) on the bet of 1,000: each line's
    /// number and win, then "bonus" for three 7s or more.</summary>
    [Theory]
    [InlineData("01234 00045 45231", "0:600")]                             // three 0s on line 0, the middle row
    [InlineData("12345 00005 23451", "0:2400")]                            // four: 2.4 x the bet
    [InlineData("12345 55555 23401", "0:2000")]                            // five 5s: 2.0
    [InlineData("00034 23451 45512", "1:600")]                             // line 1, the top row
    [InlineData("12045 00045 03451", "0:600 4:600")]                       // and line 4: bottom, middle, top, middle, bottom
    [InlineData("12345 06045 23451", "0:600")]                             // a wild stands in
    [InlineData("12345 61145 23451", "0:500")]                             // a wild first takes the next icon
    [InlineData("12345 66602 23451", "0:2400 11:400 12:300")]              // wilds first: four 0s; they stand in on 11, 12 too
    [InlineData("13524 66666 42135", "3:2000 11:300 12:400")]              // five wilds on line 0 pay nothing there
    [InlineData("12345 00745 23451", "")]                                  // a 7 breaks the line
    [InlineData("71234 23715 45127", "bonus")]                             // three 7s anywhere
    [InlineData("71234 00015 45127", "0:600")]                             // two 7s: no bonus
    [InlineData("71234 00015 45177", "0:600 bonus")]                       // a line and the bonus
    public void TheLineCheckPaysFromTheLeftWithWildsAndFindsTheSevens(string rows, string expected)
    {
        string[] r = rows.Split(' ');
        int[] cells = Enumerable.Range(0, 15).Select(i => r[i % 3][i / 3] - '0').ToArray();    // cell = reel x 3 + row
        string found = null;
        // CheckData reports through its callback. Bonus entries are dropped from the list, and the
        // bonus flag is appended as " bonus".
        new LineCheck().CheckData(cells, 1000, (lines, bonus) =>
            found = string.Join(" ", lines.Where(l => !l.bBonus).Select(l => l.iLine + ":" + l.iScore)) + (bonus ? " bonus" : ""));
        // If the callback never runs, found stays null and Trim throws, which fails the row.
        // Example: three 0s pay 0.6 x 1,000 = 600.
        Assert.Equal(expected, found.Trim());
    }
}
