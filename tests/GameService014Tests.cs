using System.Linq;
using GameService014;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService014, the pyramid of ways on level 21 (game 11, service 7014): six reels of 2 to 7 cells (27, numbered reel by
// reel from the top). The spin {0x15, bet / 500}; the reply [0x15, 1, final money(4), win(4), 14 bytes: 27 cells a nibble
// each, icon + 1]. LineCheck pays ways of 3 to 6 reels from the first reel (any cell of reels 2 and 3 follows, from reel 3 on
// the same row or the one below), 0 wild, three or more scatters (9) anywhere; bonus icons (10) through all six reels send
// {0x13}.
public class GameService014Tests
{
    /// <summary>
    /// Each const is the 14 bytes the reply carries after its money and win, put after the rule's
    /// u4 fields by Spin.
    /// </summary>
    const string Lose = "23 45 67 89 23 45 67 89 23 45 67 89 23 04";           // 1 2 | 3 4 5 | 6 7 8 1 | 2 3 4 5 6 | 7 8 1 2 3 4 | 5 6 7 8 1 2 3
    const string WayOf1s = "23 25 62 89 73 45 67 89 23 45 67 89 23 04";        // 1 at cells 0, 2, 5; not on reel 4's first two cells
    const string Scatters = "23 2a 62 89 73 a5 67 89 2a 45 67 89 a3 04";       // the same way, scatters at cells 3, 10, 17, 24
    const string Bonus = "b3 b5 6b 89 2b 45 67 b9 23 45 b7 89 23 04";          // bonus icons at cells 0, 2, 5, 9, 14, 20

    /// <summary>A guest with max level 21 (50,000 coins) logs in (7014 runs), taps the map's button that shows level 21 and
    /// plays it; the game's opening is answered with its login, then its board ([0x0b, 27 icons]).</summary>
    static void EnterGame()
    {
        // The game's login and its board come as two replies, one on each side of the ';'.
        GameTests.EnterLevel(21, "GameService014", "09; 0b 01 02 01 03 04 05 06 07 08 01 02 03 04 05 06 07 08 01 02 03 04 05 06 07 08 09 0a", services: "u2:7006 u2:7014");
    }

    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(int finalMoney, int win, string cells)
    {
        // The rule makes the server answer the next spin packet (0x15) with this reply, so it must
        // be set before the click.
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " " + cells);
        Host.Click("AllButton(Clone)/Spin");
        // Waiting for the acknowledgement (110) means the round has fully ended before any
        // assertion about money runs.
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 60f));
    }

    /// <summary>
    /// The index into AryPlayUnit is the cell number, so Lit, Dark and Shown use the same numbering
    /// as the reply's cells.
    /// </summary>
    static PlayUnit[] Units { get { return Object.FindObjectOfType<CBarManager>().AryPlayUnit; } }
    /// <summary>The 27 cells' pictures as the machine shows them once the reels stand.</summary>
    static string[] Shown() { return Units.Select(u => u.GetComponent<Image>().sprite.name).ToArray(); }
    /// <summary>
    /// A cell counts as lit while its effect object is active.
    /// </summary>
    static bool Lit(int cell) { return Units[cell].m_tEffect.gameObject.activeSelf; }
    /// <summary>
    /// A cell counts as dark while its "Dark" overlay image is enabled.
    /// </summary>
    static bool Dark(int cell) { return Units[cell].transform.Find("Dark").GetComponent<Image>().enabled; }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));    // level 21's default bet
        // 49,000 = 50,000 - 1,000: a losing round only takes the bet.
        Spin(49000, 0, Lose);
        // received[0] is the spin packet, because nothing else has been sent since entering: 1,000
        // / 500 = 2.
        Assert.Equal(new byte[] { 0x15, 2 }, GameServer.Server.received[0]); // 1,000 / 500
        Assert.Equal("1 2 3 4 5 6 7 8 1 2 3 4 5 6 7 8 1 2 3 4 5 6 7 8 1 2 3".Split(' ').Select(i => "Icon" + i), Shown());
        Assert.Equal(49000u, GameTests.Money);
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        // 50,400 = 50,000 - 1,000 + 2,400. The rule is replaced here, so the second click gets
        // this reply.
        Host.Execute("rule game 15 => 15 01 u4:50400 u4:2400 " + WayOf1s);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => GameTests.Words("WinEffect/Money") == "2,400", 20f));   // 2.4 x the bet
        Assert.True(Lit(0) && Lit(2) && Lit(5) && !Lit(1) && !Lit(9));      // the way's cells light, the others darken
        Assert.True(!Dark(0) && Dark(1) && Dark(26));
        // Both must hold: the last packet is the acknowledgement and the machine is no longer
        // playing, so the money below has settled.
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Last()[0] == 110 && !Public.CGameControlStructure.isPlaying(), 20f));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));             // washed into the money
        Assert.Equal(50400u, GameTests.Money);
    }

    [Fact]
    public void ScattersPayAnywhereFirstThenTheWayAndBothReachTheMoney()
    {
        EnterGame();
        // 53,000 = 50,000 - 1,000 + 4,000, and 4,000 = 1,600 (scatters) + 2,400 (the way).
        Host.Execute("rule game 15 => 15 01 u4:53000 u4:4000 " + Scatters);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => GameTests.Words("WinEffect/Money") == "1,600", 20f));   // four scatters: 1.6 x the bet
        Assert.True(Lit(3) && Lit(10) && Lit(17) && Lit(24) && !Lit(0));
        // The way is shown as a second win after the scatters, and the scatter cell 3 goes out.
        Assert.True(Loop.RunUntil(() => GameTests.Words("WinEffect/Money") == "2,400", 10f));
        Assert.True(Lit(0) && Lit(2) && Lit(5) && !Lit(3));
        Assert.Equal("4,000", GameTests.Words("Win(Clone)/Money"));
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 20f));
        Assert.Equal(53000u, GameTests.Money);
    }

    [Fact]
    public void BonusIconsThroughAllReelsAskForTheBonusAndThePokersScoreReachesTheMoney()
    {
        EnterGame();
        // The poker's reply must be ruled before the spin, because {0x13} goes out without a
        // further click.
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");          // poker, x5: 5,000
        Host.Execute("rule game 15 => 15 01 u4:54000 u4:0 " + Bonus);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Lit(0), 20f));                      // the bonus path shows, then {0x13} goes
        // While the bonus path is lit, {0x13} has not been sent yet. The request only follows the
        // display.
        Assert.True(new[] { 2, 5, 9, 14, 20 }.All(Lit) && !Lit(1) && !GameServer.Server.received.Any(p => p[0] == 0x13));
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 0x13), 10f));
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                              // then the poker plays itself
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        BonusTests.BackToSlot();
        Assert.Equal(54000u, GameTests.Money);                              // 50,000 - 1,000 + 5,000
        Assert.Equal("54,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void AServerWinThatDiffersIsSettledAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        // The server's win (3,000) and the client's count (2,400) differ on purpose: the shown win
        // follows the client, and the money follows the server's final money.
        Spin(52000, 3000, WayOf1s);                                         // the client counts 2,400
        Assert.Equal("2,400", GameTests.Words("WinEffect/Money"));
        Assert.Equal(52000u, GameTests.Money);
        Assert.Equal("52,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel21Again()
    {
        EnterGame();
        Spin(49000, 0, Lose);
        GameTests.Home();
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(21) + "/State/Selected").activeSelf);
    }

    /// <summary>LineCheck on a board (reels of 2 to 7 hex icons) at the bet of 1,000: each win's score (-1 the bonus) and
    /// its cells.</summary>
    [Theory]
    [InlineData("12 145 1786 23456 781234 5678123", "2400:0,2,5")]                     // three reels of 1s: 2.4
    [InlineData("12 145 1786 13456 781234 5678123", "6000:0,2,5,9")]                   // four: 6
    [InlineData("12 145 1786 13456 181234 1678123", "36000:0,2,5,9,14,20")]            // six: 36
    [InlineData("82 845 8716 23456 781234 5678123", "200:0,2,5")]                      // three 8s: 0.2
    [InlineData("12 115 1786 23456 781234 5678123", "4800:0,2,5,3,5")]                 // two ways
    [InlineData("11 145 1786 23456 781234 5678123", "2400:0,2,5 2400:1,2,5")]          // each cell of reel 1 starts its ways
    [InlineData("12 045 1786 23456 781234 5678123", "2400:0,2,5")]                     // a wild stands in
    [InlineData("02 145 1786 23456 781234 5678123", "")]                               // ... but starts nothing
    [InlineData("12 145 1786 23156 781234 5678123", "2400:0,2,5")]                     // from reel 3: not two rows down
    [InlineData("12 145 1786 31456 782234 5678123", "6000:0,2,5,10")]                  // the row below
    [InlineData("92 345 6789 23456 789234 5678123", "800:0,8,16")]                     // three scatters anywhere: 0.8
    [InlineData("92 349 6789 23456 789234 5678129", "3000:0,4,8,16,26")]               // five: 3
    [InlineData("92 345 6789 23456 781234 5678123", "")]                               // two: nothing
    [InlineData("a2 a45 a786 a3456 a81234 a678123", "-1:0,2,5,9,14,20")]               // bonus icons through six reels
    [InlineData("a2 a45 0786 a3456 a81234 a678123", "-1:0,2,5,9,14,20")]               // a wild among them
    [InlineData("a2 a45 a786 a3456 a81234 5678123", "")]                               // five reels: no bonus
    public void TheCheckPaysWaysOfThreeToSixReelsScattersAndFindsTheBonus(string reels, string expected)
    {
        // Each reel is one string of hex digits, so "a" is icon 10 (the bonus icon) and "9" the
        // scatter.
        var board = reels.Split(' ').Select(r => r.Select(c => System.Convert.ToInt32(c.ToString(), 16)).ToArray()).ToList();
        string found = null;
        // The "" cases need the callback to run even with no win: found would stay null and fail
        // the assert.
        new LineCheck().CheckData(1000, board, (cells, scores) =>
            found = string.Join(" ", scores.Select((s, i) => s + ":" + string.Join(",", cells[i]))));
        Assert.Equal(expected, found);
    }
}
