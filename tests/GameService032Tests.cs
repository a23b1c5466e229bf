using System.Linq;
using GameService032;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService032, the 5x3 slot of level 29 (game 18, service 7032) whose 9 lines pay both ways, entered from the map. The
// spin {21, bet / 90}; the reply [21, 1, final money(4), win(4), 15 icon nibbles in rows of five]; LineCheck: runs of 3-5
// from either end (0 wild) x bet / 9, a board all of 3-5 or 6-8, three blanks (0) from a line's end: the bonus {19}. A win
// offers the double-up: Big {23} or Small {24} -> [23|24, result]: doubled (1) or lost (0); Take Win {22} -> [22, money(4)].
public class GameService032Tests
{
    const string Lose = "12345 67812 34567";
    const string Win = "12345 55567 81234";                    // line 0 from the left: three 5s, 4 x 900 / 9 = 400
    const string BothWays = "16283 55077 38412";               // line 0: 5 5 0 from the left (400), 0 7 7 from the right (200)
    const string Blanks = "00056 81771 85426";                 // line 1: 0 0 0 5 (1,000), line 5: 0 0 7 (200), the bonus

    /// <summary>A guest with max level 29 logs in (7032 runs), taps the map's button that shows level 29 and plays it; the
    /// game's opening is its login, then its board [11, 15 icon nibbles reel by reel].</summary>
    static void EnterGame()
    {
        // The board after the login runs reel by reel, three icons to a reel. The fourth nibble,
        // 5, is the second reel's top, which the first test reads from Reel1/0.
        GameTests.EnterLevel(29, "GameService032", "09; 0b 87 65 43 21 87 65 43 20", services: "u2:7006 u2:7004 u2:7005 u2:7032");
    }

    static string Round(int finalMoney, int win, string rows)
    {
        // Fifteen nibbles plus a padding 0 fill eight bytes, taken two digits at a time row by
        // row: "12345 67812 34567" goes out as "12 34 56 78 12 34 56 70".
        string cells = rows.Replace(" ", "") + "0";
        return "15 01 u4:" + finalMoney + " u4:" + win + " " + string.Join(" ", Enumerable.Range(0, 8).Select(i => cells.Substring(2 * i, 2)));
    }

    /// <summary>Spins and runs until the round offers the double-up (a win) or is over (its acknowledgement 110).</summary>
    static void Spin(string reply)
    {
        Host.Execute("rule game 15 => " + reply);
        // Only packets sent after this count, so an earlier round's 110 cannot end the wait.
        int sent = GameServer.Server.received.Count;
        Host.Click("AllButton(Clone)/Spin");
        // A win stops at the double-up's choice before any 110 is sent, so either one ends the
        // wait.
        Assert.True(Loop.RunUntil(() => Choice() || GameTests.Acknowledged(sent), 40f));
    }

    /// <summary>Take Win (on the choice or in the rate game) with the server's final money, until the round is over.</summary>
    static void TakeWin(string path, int finalMoney)
    {
        // 0x16 is 22, Take Win; its reply carries the server's final money.
        Host.Execute("rule game 16 => 16 u4:" + finalMoney);
        Host.Click(path);
        Host.Execute("rule game 16 =>");                        // the round's {22} is answered once (see the double-up test)
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 20f));
        Loop.Run(2f);
    }

    static bool Choice() { return Host.Find("Rate(Clone)/Choose").activeSelf; }
    /// <summary>
    /// The units run reel by reel, three to a reel, while a cell counts in rows of five. Cell 8
    /// (row 1, reel 3) is unit 3 x 3 + 1 = 10.
    /// </summary>
    static PlayUnit Unit(int cell) { return Object.FindObjectOfType<CBarMachine>().m_AryPlayUnit[cell % 5 * 3 + cell / 5]; }
    static string[] Shown() { return Enumerable.Range(0, 15).Select(i => Unit(i).GetComponent<Image>().sprite.name).ToArray(); }
    static string[] Icons(string rows) { return rows.Replace(" ", "").Select(c => "Icon" + c).ToArray(); }
    static bool Lit(int cell) { return Unit(cell).m_tEffect.GetComponent<Image>().enabled; }
    static string Line(int line) { return Host.Find("Lines(Clone)/Manager/Line/Line" + line).GetComponent<Image>().sprite.name; }
    /// <summary>
    /// Every packet sent whose first byte is cmd, in the order sent.
    /// </summary>
    static byte[][] Sent(byte cmd) { return GameServer.Server.received.Where(p => p[0] == cmd).ToArray(); }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndTheTakenWinSettlesIntoTheMoney()
    {
        EnterGame();
        Assert.Equal("Icon5", Host.Find("GameService032/View/Bar/Reel1/0").GetComponent<Image>().sprite.name);   // the opening's board
        Assert.Equal("900", GameTests.Words("TotalBet(Clone)/Bet"));

        Spin(Round(49100, 0, Lose));
        Assert.Equal(new byte[] { 21, 10 }, GameServer.Server.received[0]);      // bet 900 / 90
        Assert.Equal(Icons(Lose), Shown());
        Assert.Equal(49100u, GameTests.Money);

        Host.Execute("rule game 15 => " + Round(48600, 400, Win));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Lit(5), 10f));                          // the middle row's first three cells
        // Only the run's three cells light; the middle row's fourth cell and the top row's first
        // stay dark.
        Assert.True(Lit(6) && Lit(7) && !Lit(8) && !Lit(0));
        Assert.Equal("LeftBody", Line(0));
        Assert.True(Loop.RunUntil(Choice, 10f));                                 // the double-up is offered
        Assert.Equal(Icons(Win), Shown());
        Assert.Equal("400", GameTests.Words("WinEffect/Money"));
        TakeWin("Rate(Clone)/Choose/TakeWin", 48600);
        // The round sent exactly one Take Win.
        Assert.Single(Sent(22));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));                 // washed into the money
        Assert.Equal(48600u, GameTests.Money);
    }

    [Fact]
    public void AnIconOutOfRangeSpoilsOnlyItsOwnRound()
    {
        EnterGame();
        Spin(Round(49100, 0, "92345 67812 34567"));                           // 9 is no icon: the spare board, no win
        Spin(Round(48600, 400, Win));
        Assert.True(Choice());                                                  // the next round's win counts again
        Assert.Equal(Icons(Win), Shown());
    }

    [Fact]
    public void RunsFromTheLeftAndFromTheRightShareTheWildAndDrawTheLineBothWays()
    {
        EnterGame();
        Host.Execute("rule game 15 => " + Round(49700, 600, BothWays));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Lit(5), 10f));
        // The left's 5 5 0 and the right's 0 7 7 share the wild in the middle, so the whole middle
        // row lights and nothing else does.
        Assert.True(Lit(6) && Lit(7) && Lit(8) && Lit(9) && !Lit(2));
        Assert.Equal("LeftBody", Line(0));                                      // line 0 from the left
        Assert.Equal("RightBody", Line(9));                                     // ... and from the right
        Assert.True(Host.Find("Lines(Clone)/Numbers/L1").GetComponent<Image>().enabled && Host.Find("Lines(Clone)/Numbers/R1").GetComponent<Image>().enabled);
        Assert.True(Loop.RunUntil(Choice, 10f));
        Assert.Equal("600", GameTests.Words("WinEffect/Money"));
        TakeWin("Rate(Clone)/Choose/TakeWin", 49700);
        Assert.Equal(49700u, GameTests.Money);
    }

    [Fact]
    public void ThreeBlanksFromALinesEndAskForTheBonusAndThePokersScoreReachesTheBar()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:900 u4:4500 05");              // poker, x5: 4,500
        Host.Execute("rule game 15 => " + Round(54800, 1200, Blanks));
        Host.Click("AllButton(Clone)/Spin");
        // 0x13 is 19; the bonus request is that byte alone.
        Assert.True(Loop.RunUntil(() => Sent(0x13).Length == 1 && Sent(0x13)[0].Length == 1, 20f));   // {19}
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        Assert.True(Loop.RunUntil(Choice, 20f));
        Assert.Equal("5,700", GameTests.Words("Win(Clone)/Money"));             // the lines' 1,200 and the bonus' 4,500
        TakeWin("Rate(Clone)/Choose/TakeWin", 54800);
        Assert.Equal(54800u, GameTests.Money);
    }

    [Fact]
    public void AServerWinThatDiffersIsWashedAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        Spin(Round(49600, 500, Win));                                          // the client counts 400
        Assert.Equal("400", GameTests.Words("WinEffect/Money"));
        TakeWin("Rate(Clone)/Choose/TakeWin", 49600);
        Assert.Equal(49600u, GameTests.Money);
        Assert.Equal("49,600", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel29Again()
    {
        EnterGame();
        Spin(Round(49100, 0, Lose));
        GameTests.Home();
        Assert.Equal("49,100", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(29) + "/State/Selected").activeSelf);
    }

    /// <summary>Double up twice: Big {23} and Small {24} each win (1): 400 -> 800 -> 1,600; Take Win asks {22}. The rate
    /// game's end asks {22} again (RateView -> RateMgr.RateGameOver), and a second answer would start the take-win over.</summary>
    [Fact]
    public void TheDoubleUpTwiceInARowDoublesTheWinTwiceAndTakeWinSettlesTheServersFinalMoney()
    {
        EnterGame();
        Host.Execute("rule game 17 => 17 01");
        Host.Execute("rule game 18 => 18 01");
        Spin(Round(49500, 400, Win));
        Host.Click("Rate(Clone)/Choose/DoubleUp");
        Assert.True(Loop.RunUntil(() => Host.Find("Rate(Clone)/Game/Result/Battle").activeSelf, 5f));   // after the collision video
        Host.Click("Rate(Clone)/Game/Result/Battle/Big");
        Assert.True(Loop.RunUntil(() => Host.Find("Rate(Clone)/Game/Result/Win").activeSelf, 5f));
        Assert.Equal("Big", Host.Find("Rate(Clone)/Game/Result/Pick").GetComponent<Image>().sprite.name);
        Assert.Equal("800", GameTests.Words("Rate(Clone)/Game/Result/Win/Score"));
        Host.Click("Rate(Clone)/Game/Result/Win/DoubleUp");
        Assert.True(Loop.RunUntil(() => GameTests.Words("Rate(Clone)/Game/Round") == "2" && Host.Find("Rate(Clone)/Game/Result/Battle").activeSelf, 5f));
        Host.Click("Rate(Clone)/Game/Result/Battle/Small");
        Assert.True(Loop.RunUntil(() => GameTests.Words("Rate(Clone)/Game/Result/Win/Score") == "1,600", 5f));
        Assert.Equal("1,600", GameTests.Words("Win(Clone)/Money"));
        TakeWin("Rate(Clone)/Game/Result/Win/TakeWin", 50700);
        // The single-byte packets 22-24 in the order sent, as hex: Big (0x17), Small (0x18), then
        // Take Win (0x16) twice. The second Take Win comes from the rate game's end.
        Assert.Equal(new[] { "17", "18", "16", "16" }, GameServer.Server.received.Where(p => p.Length == 1 && p[0] >= 22 && p[0] <= 24).Select(GameServer.Server.Hex).ToArray());
        Assert.Equal(50700u, GameTests.Money);                                  // 49,100 + 1,600
        Assert.Equal("50,700", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void ADoubleUpLostLosesTheWinAndTheRoundSettlesNothing()
    {
        EnterGame();
        Host.Execute("rule game 17 => 17 00");
        // A lost double-up still ends with a Take Win. Its reply carries the money with the bet
        // taken and no win.
        Host.Execute("rule game 16 => 16 u4:49100");
        Spin(Round(49500, 400, Win));
        Host.Click("Rate(Clone)/Choose/DoubleUp");
        Assert.True(Loop.RunUntil(() => Host.Find("Rate(Clone)/Game/Result/Battle").activeSelf, 5f));
        Host.Click("Rate(Clone)/Game/Result/Battle/Big");
        Assert.True(Loop.RunUntil(() => Host.Find("Rate(Clone)/Game/Result/Lose").activeSelf, 8f));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 10f));
        Assert.Single(Sent(22));
        // 50,000 - 900, with the 400 lost.
        Assert.Equal(49100u, GameTests.Money);
    }

    /// <summary>The game's own check of a round's packet on the bet of 1,000: the win, the lines (9-17: from the right),
    /// each win's cells (by reel: 0-2 the first reel's top to bottom), "bonus"; "none" for no win.</summary>
    [Theory]
    [InlineData("12345 55567 81234", "444 0 1,4,7")]                           // three 5s from the left
    [InlineData("12345 55555 81234", "4444 0 1,4,7,10,13")]                    // five: the run from the right is not paid again
    [InlineData("12345 67555 81234", "444 9 7,10,13")]                         // three from the right
    [InlineData("16283 55077 38412", "666 0,9 1,4,7,10,13")]                   // both ways, sharing the wild
    [InlineData("16283 05567 38412", "444 0 1,4,7")]                           // a wild leads
    [InlineData("12345 55005 81234", "4444 0 1,4,7,10,13")]                    // wilds inside
    [InlineData("12345 56785 81234", "none")]                                  // 5 at both ends, no run
    [InlineData("00056 81771 85426", "1333 1,5 0,3,6,9/0,3,7 bonus")]          // three blanks from the left
    [InlineData("65000 81771 85426", "1333 10,15 3,6,9,12/7,9,12 bonus")]      // ... from the right
    [InlineData("00156 81771 85426", "1110 1,5 0,3,6/0,3,7")]                  // two: no bonus
    [InlineData("34534 53453 45345", "6443 3,13 0,1,2,3,4,5,6,7,8,9,10,11,12,13,14/0,4,8/6,10,14")]   // all of 3-5: 5,555 more
    [InlineData("34534 53453 45346", "444 3 0,4,8")]                           // one 6 among them: no board pay
    public void TheLineCheckPaysRunsFromBothEndsWithWildsTheWholeBoardAndFindsTheBlanks(string rows, string expected)
    {
        // The rows go through the same packing and parse as a real spin reply, so the check reads
        // the layout the game reads.
        byte[] packet = GameServer.Server.Parse(Round(0, 0, rows));
        GameData.Instance.ParseData(packet, null);
        // At a bet of 1,000 the pays are truncated: 4 x 1,000 / 9 = 444.
        LineCheck check = new LineCheck();
        check.Initial();
        string found = null;
        // The callback gets null when nothing wins. Each win's cells are deduplicated and sorted,
        // since a cell can appear more than once.
        check.CheckData(1000, GameData.Instance.m_ResultData, all => found = all == null ? "none" :
            all.AllWinScore + " " + string.Join(",", all.m_WinData.m_list_iLine) + " " +
            string.Join("/", all.m_WinData.m_listSingleWinData.Select(s => string.Join(",", s.m_listAryiWinUnit.Distinct().OrderBy(u => u)))) +
            (all.m_WinData.m_bBonus ? " bonus" : ""));
        Assert.Equal(expected, found);
    }
}
