using System.Linq;
using GameService017;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService017 "Dharma", the 3x3 slot of level 25 (game 14, service 7017), entered from the map as a player does. The
// spin {21, bet / 1000}; the reply [21, 1, final money(4), win(4), plates(1), each: respin tag(1), 9 icons (rows of
// three)]; the client's LineCheck: eight lines (rows, columns, diagonals) of three same icons 0-6 (a line of 8s shown, not
// paid), all nine the same, Dharma (four or more icons of 7 and up on a plate without the respin tag), a respin (a tagged
// plate with a 9: its 7s, 8s and 9s locked while the others spin to the next plate), free games (more than 3 plates:
// plates / 10 * 10 games, the middle column locked as 7s, 153).
public class GameService017Tests
{
    const string Lose = "012 345 601";
    const string TopRow = "333 124 560";                     // three 3s on line 0: 0.8 x 1,000
    const string Free = "0w1 2w3 4w5";                       // a free game's plate: the middle column locked

    /// <summary>A guest with max level 25 logs in (7017 runs), taps the map's button that shows level 25 and plays it; the
    /// game's opening is its login, then its board [11, 1, nine icons 1-9].</summary>
    static void EnterGame()
    {
        // The reply to the opening is the login (09), then the board 0b 01 with icons 1-9, which
        // the client shows as Icon0 to Icon8, one below their bytes, as the first test checks.
        GameTests.EnterLevel(25, "GameService017", "09; 0b 01 01 02 03 04 05 06 07 08 09", services: "u2:7006 u2:7004 u2:7005 u2:7017");
    }

    /// <summary>The spin reply: plates of rows of three ("|" between plates, "*" before a plate with the respin tag, "w" for
    /// 153), "xN" after a plate repeats it.</summary>
    static string Round(int finalMoney, int win, string plates)
    {
        // Each "xN" plate is repeated N times before the plates are counted, so "0w1 2w3 4w5 x2"
        // becomes two plates. The text before "x" is trimmed of its separating space.
        string[] all = plates.Split('|').SelectMany(p => p.Contains('x') ? Enumerable.Repeat(p.Split('x')[0].Trim(), int.Parse(p.Split('x')[1])) : new[] { p }).ToArray();
        // The plate count is two hex digits in one byte, so a reply holds at most 255 plates. "w"
        // is sent as hex 99, which is 153, and a digit c as the byte c.
        return "15 01 u4:" + finalMoney + " u4:" + win + " " + all.Length.ToString("x2") + " " + string.Join(" ", all.Select(p =>
            (p.StartsWith("*") ? "01 " : "00 ") + string.Join(" ", p.TrimStart('*').Replace(" ", "").Select(c => c == 'w' ? "99" : "0" + c))));
    }

    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(string reply)
    {
        Host.Execute("rule game 15 => " + reply);
        Host.Click("AllButton(Clone)/Spin");
        RoundOver();
    }

    static void RoundOver(float seconds = 60f)
    {
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), seconds));
    }

    static string Cell(int i) { return "GameService017/View/Bar/Cell" + i; }
    static string[] Shown() { return Enumerable.Range(0, 9).Select(i => Host.Find(Cell(i) + "/PlayUnit(Clone)").GetComponent<Image>().sprite.name).ToArray(); }
    /// <summary>
    /// 153 shows as the picture of 7, so "w" reads as Icon7.
    /// </summary>
    static string[] Icons(string rows) { return rows.Replace(" ", "").Select(c => "Icon" + (c == 'w' ? '7' : c)).ToArray(); }
    static bool Locked(int i) { return Host.Find("GameService017/View/Locks/Lock" + i).GetComponent<Image>().enabled; }
    /// <summary>
    /// Cells 0-8 are single digits, so they concatenate without separators: "048" is cells 0, 4 and
    /// 8, and "" means nothing is locked.
    /// </summary>
    static string Locks() { return string.Concat(Enumerable.Range(0, 9).Where(Locked)); }
    static bool Line(int i) { return Host.Find("GameService017/View/Lines/Line" + i).activeSelf; }
    /// <summary>
    /// Returns "" while the Customize button is hidden, which is how the tests tell that no free
    /// games are running.
    /// </summary>
    static string FreeCount() { return Host.Find("AllButton(Clone)/Customize").activeSelf ? GameTests.Words("AllButton(Clone)/Customize/Count") : ""; }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirPlatesAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal(Icons("012 345 678"), Enumerable.Range(0, 9).Select(i => Host.Find(Cell(i) + "/0").GetComponent<Image>().sprite.name));
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        Spin(Round(49000, 0, Lose));
        Assert.Equal(new byte[] { 21, 1 }, GameServer.Server.received[0]);     // bet 1,000 / 1000
        Assert.Equal(Icons(Lose), Shown());
        Assert.Equal(49000u, GameTests.Money);
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        GameServer.Server.received.Clear();
        Host.Execute("rule game 15 => " + Round(48800, 800, TopRow));
        Host.Click("AllButton(Clone)/Spin");
        // The line shows only while the win plays out and is hidden after the acknowledgement, so
        // it has to be caught before RoundOver.
        Assert.True(Loop.RunUntil(() => Line(0), 10f));                      // the top row's line
        Assert.Equal(Icons(TopRow), Shown());
        Assert.DoesNotContain(Enumerable.Range(1, 7), Line);
        RoundOver();
        Assert.False(Line(0));
        Assert.Equal("800", GameTests.Words("WinEffect/Money"));
        Assert.Equal(48800u, GameTests.Money);
        Assert.Equal("48,800", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void ARespinLocksTheDharmaIconsWhileTheOthersSpinToTheNextPlate()
    {
        EnterGame();
        // The tagged plate has its 9 in cell 0, a 7 in cell 4 and an 8 in cell 8. The next plate
        // has five icons of 7 and up, in cells 0, 1, 2, 4 and 8.
        Host.Execute("rule game 15 => " + Round(51000, 2000, "*912 374 568|977 374 568"));   // then five Dharma icons: 2 x 1,000
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Locks() != "", 10f));
        Assert.Equal("048", Locks());                                        // the 9, 7 and 8 of the tagged plate
        Assert.Equal(Icons("912 374 568"), Shown());
        Assert.True(Loop.RunUntil(() => Shown().SequenceEqual(Icons("977 374 568")), 10f));
        RoundOver();
        Assert.Equal("", Locks());
        Assert.Equal("2,000", GameTests.Words("WinEffect/Money"));
        Assert.Equal(51000u, GameTests.Money);
    }

    [Fact]
    public void MoreThanThreePlatesTurnToFreeGamesOnTheMiddleColumnOfSevens()
    {
        EnterGame();
        // the line of 8s (shown, not paid), then ten free games: a fourth Dharma icon (1,000), columns of 2s and 5s (2,000)
        Host.Execute("rule game 15 => " + Round(53000, 3000, "123 888 456|" + Free + " x2|7w1 2w3 4w5|" + Free + " x2|2w5 2w5 2w5|" + Free + " x4"));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Line(1), 10f));
        // Cells 1, 4 and 7 make the middle column.
        Assert.True(Loop.RunUntil(() => Locks() == "147", 15f));             // the middle column turns to 7s
        Assert.Equal("10", GameTests.Words("GameService017/Bg/FreeCount"));
        Assert.True(Loop.RunUntil(() => FreeCount() == "X10", 5f));
        Assert.True(Loop.RunUntil(() => FreeCount() == "X9", 10f));
        Assert.Equal(Icons(Free), Shown());
        Assert.True(Loop.RunUntil(() => FreeCount() == "X5", 30f));
        Assert.True(Loop.RunUntil(() => Line(3) && Line(5), 10f));          // the 6th game's columns
        // Eleven plates take longer than the default 60 seconds.
        RoundOver(90f);
        Assert.Equal("", FreeCount());
        Assert.Equal("", Locks());
        Assert.Equal("2,000", GameTests.Words("WinEffect/Money"));
        Assert.Equal(53000u, GameTests.Money);
    }

    [Fact]
    public void TheBonusInTheSpinsReplyPlaysThePokerAndItsScoreIsSettledInItsOwnRound()
    {
        EnterGame();
        // a losing round (its reels stop while the bonus's cutscene runs) and the poker, x5: 5,000
        Host.Execute("rule game 15 => " + Round(54000, 0, Lose) + "; 13 03 u4:1000 u4:5000 05");
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        BonusTests.BackToSlot();
        // 18 is the bonus's record and 110 the round's acknowledgement; their indices in the sent
        // packets show which came first.
        int record = GameServer.Server.received.FindIndex(p => p[0] == 18), ack = GameServer.Server.received.FindIndex(p => p[0] == 110);
        Assert.True(record >= 0 && record < ack);                            // the round acknowledged after the poker
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));              // the bonus washed in, nothing left on the bar
        Assert.Equal(54000u, GameTests.Money);                              // 50,000 - 1,000 + 5,000
        Assert.Equal("54,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        // 54,000 - 1,000 + 800 = 53,800. The highest money seen along the way is kept to show that
        // the count never passes it.
        uint most = 0;                                                       // the next round washes in only its own 800
        Host.Execute("rule game 15 => " + Round(53800, 800, TopRow));
        Host.Click("AllButton(Clone)/Spin");
        // Counting from ack + 1 keeps the poker round's own acknowledgement from ending the wait.
        Assert.True(Loop.RunUntil(() => { most = System.Math.Max(most, GameTests.Money); return GameTests.Acknowledged(ack + 1); }, 60f));
        Assert.Equal(53800u, most);                                          // never past the server's: no correction
        Assert.Equal(53800u, GameTests.Money);
    }

    [Fact]
    public void AServerWinThatDiffersIsWashedAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        // The server's 2,000 differs from the 800 the client counts for the top row. The shown win
        // stays 800 while the money becomes the server's 51,000.
        Spin(Round(51000, 2000, TopRow));                                    // the client counts 800
        Assert.Equal("800", GameTests.Words("WinEffect/Money"));
        Assert.Equal(51000u, GameTests.Money);
        Assert.Equal("51,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel25Again()
    {
        EnterGame();
        Spin(Round(49000, 0, Lose));
        GameTests.Home();
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(25) + "/State/Selected").activeSelf);
    }

    /// <summary>
    /// One plate's marks as the theory below spells them. Line and cell numbers are single digits,
    /// so they join without separators, and an unmarked plate shows "-".
    /// </summary>
    static string Marks(GameData.WinData w)
    {
        string s = string.Join(" ", new[] { w.m_iWinScore > 0 ? w.m_iWinScore.ToString() : "",
            w.m_list_iLine.Count > 0 ? "L" + string.Concat(w.m_list_iLine) : "", w.m_list_Dharma.Count > 0 ? "D" + string.Concat(w.m_list_Dharma) : "",
            w.m_bRespin ? "R" + string.Concat(w.m_listAryiLockUnit) : w.m_listAryiLockUnit.Count > 0 ? "K" + string.Concat(w.m_listAryiLockUnit) : "",
            w.m_bAll ? "A" : "" }.Where(m => m != ""));
        return s == "" ? "-" : s;
    }

    /// <summary>The game's own check of a round's plates on the bet of 1,000: the round's win (and its free games), then each
    /// plate: its win, L its lines, D its Dharma cells, R its locked cells for a respin, K its locked 153s, A all nine.</summary>
    [Theory]
    [InlineData(Lose, "0: -")]
    [InlineData(TopRow, "800: 800 L0")]                                           // a row
    [InlineData("312 345 360", "800: 800 L3")]                                    // a column
    [InlineData("612 065 216", "2000: 2000 L6")]                                  // a diagonal
    [InlineData("000 111 234", "500: 500 L01")]                                   // two lines
    [InlineData("555 555 555", "30000: 30000 A")]                                 // all nine: 30 x
    [InlineData("777 777 777", "50000: 50000 D012345678")]                        // all nine 7s: Dharma of nine
    [InlineData("888 123 456", "0: L0")]                                          // 8s: shown, not paid
    [InlineData("777 123 456", "0: -")]                                           // 7s make no line
    [InlineData("787 129 034", "1000: 1000 D0125")]                               // four Dharma icons: 1 x
    [InlineData("797 797 012", "5000: 5000 D012345")]                             // six: 5 x
    [InlineData("*787 129 034", "0: R0125")]                                      // tagged: no Dharma; a 9 locks 7-9
    [InlineData("*787 121 034", "0: -")]                                          // tagged without a 9: no respin
    [InlineData("*912 374 568|977 374 568", "2000: R048|2000 D01248")]            // the respin's plate pays
    [InlineData("123 888 456|0w1 2w3 4w5 x2|7w1 2w3 4w5|0w1 2w3 4w5 x2|2w5 2w5 2w5|0w1 2w3 4w5 x4",
        "3000 F10: L1|K147|K147|1000 D0147 K147|K147|K147|2000 L35 K147|K147|K147|K147|K147")]   // 11 plates: ten free games
    [InlineData("123 456 012|0w1 2w3 4w5 x3", "0 F0: -|K147|K147|K147")]          // 4 plates: free, plates / 10 * 10 games
    public void TheLineCheckPaysLinesAllNineAndDharmaAndMarksRespinsAndFreeGames(string plates, string expected)
    {
        // The plates go through the same bytes a spin's reply carries and are parsed into the
        // shared GameData instance that the check reads.
        GameData.Instance.ParseData(GameServer.Server.Parse(Round(0, 0, plates)), null);
        LineCheck check = new LineCheck();
        check.Initial();
        string found = null;
        // found stays null unless the check calls back, and then the assertion fails. " F" and the
        // game count are added only for a round that turns to free games.
        check.CheckData(1000, GameData.Instance.m_ResultData, all => found = all.AllWinScore + (all.m_bFreeSpin ? " F" + all.m_iFreeGameCount : "") + ": " +
            string.Join("|", all.m_listWinData.Select(Marks)));
        Assert.Equal(expected, found);
    }
}
