using System.Linq;
using GameService023;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService023, the 5x4 slot of 40 lines with merged 2x2 to 4x4 symbols of level 27 (game 16, service 7023), entered from
// the map as a player does. The opening [11, 20 icons]; the spin {21, bet / 100}; the reply [21, 1, final money(4), win(4),
// boards of 20 icons (icon + 1, rows of five): the first the round's, each other a free game; bytes of 10 or more are the
// bonus 66's results]. LineCheck: 40 lines from the left, 0 wild, 1 and 2 pay from two, the others from three, 7 bonus and
// 8 free break a line; four 7s on the first board start the bonus (each result a tenth of the bet). Icons show as the
// SpriteGroup's pictures "field_piece" (m_SprIcon_Wild for 0, m_SprIcon_00 to _05 for 1-6, _Bonus, _FreeGame).
public class GameService023Tests
{
    const string Lose = "54545 63456 54345 36563";
    const string Win = "54545 44456 44345 36563";     // a 2x2 of 4s and a 4: nine lines, 6,000

    /// <summary>A guest with max level 27 logs in (7023 runs), taps the map's button that shows level 27 and plays it; the
    /// game's opening is its login, then its board.</summary>
    static void EnterGame()
    {
        GameTests.EnterLevel(27, "GameService023", "09; 0b " + Bytes(Lose), services: "u2:7006 u2:7004 u2:7005 u2:7023");
    }

    /// <summary>Boards in rows of five ("|" between boards) as the packet's bytes: icon + 1.</summary>
    static string Bytes(string boards) { return string.Join(" ", boards.Replace(" ", "").Replace("|", "").Select(c => "0" + (c - '0' + 1))); }
    static string Round(int finalMoney, int win, string boards, string bonus = "") { return "15 01 u4:" + finalMoney + " u4:" + win + " " + Bytes(boards) + " " + bonus; }

    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(string reply)
    {
        Host.Execute("rule game 15 => " + reply);
        Host.Click("AllButton(Clone)/Spin");
        RoundOver();
    }

    static void RoundOver()
    {
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 60f));
    }

    static PlayUnit Cell(int row, int reel) { return Object.FindObjectOfType<CBarMachine>().m_AryPlayUnit[reel * 4 + row]; }
    static string Shown(int row, int reel) { Sprite s = Cell(row, reel).GetComponent<Image>().sprite; return s == null ? "" : s.name; }
    /// <summary>The shown board in rows of five, each cell its icon (a merged piece counts as its icon).</summary>
    static string Board()
    {
        string[] fields = { "Wild", "00", "01", "02", "03", "04", "05", "Bonus", "FreeGame" };
        return string.Join(" ", Enumerable.Range(0, 4).Select(row => string.Concat(Enumerable.Range(0, 5).Select(reel =>
            System.Array.FindIndex(fields, f => Shown(row, reel).StartsWith("m_SprIcon_" + f + "_"))))));
    }
    static bool Number(int line) { return Host.Find("Lines(Clone)/Numbers/N" + line.ToString("00")).GetComponent<Image>().enabled; }
    static bool Effect(int row, int reel) { return Cell(row, reel).m_tEffect.GetComponent<Image>().enabled; }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirBoardsAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));
        Spin(Round(49000, 0, Lose));
        Assert.Equal(new byte[] { 21, 10 }, GameServer.Server.received[0]);            // bet 1,000 / 100
        Assert.Equal(Lose, Board());
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        GameServer.Server.received.Clear();
        Host.Execute("rule game 15 => " + Round(54000, 6000, Win));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Effect(1, 0), 10f));                         // line 0's cells play their effect
        Assert.True(Effect(1, 1) && Effect(1, 2) && Effect(2, 0) && !Effect(0, 0) && !Effect(1, 3));
        Assert.Equal(Win, Board());
        Assert.Equal(new[] { "m_SprIcon_03_1", "m_SprIcon_03_2", "m_SprIcon_03_3", "m_SprIcon_03_4" },
            new[] { Shown(1, 0), Shown(1, 1), Shown(2, 0), Shown(2, 1) });              // the 2x2's four pieces
        Assert.True(Loop.RunUntil(() => Number(0), 2f) && !Number(1));                 // and the winning lines' numbers
        RoundOver();
        Assert.Equal("6,000", GameTests.Words("WinEffect/Money"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));
        Assert.Equal(54000u, GameTests.Money);
    }

    [Fact]
    public void AnIconOutOfRangeSpoilsOnlyItsOwnRoundAndTheSpareBoardStays()
    {
        EnterGame();
        string spoilt = Round(49000, 0, Win).Replace("u4:0 06 05", "u4:0 06 0a");        // the second cell is no icon
        Spin(spoilt);
        string spare = Board();
        Spin(Round(54000, 6000, Win));
        Assert.Equal("6,000", GameTests.Words("WinEffect/Money"));                   // the next round's win counts again
        Assert.Equal(54000u, GameTests.Money);
        Spin(spoilt.Replace("u4:49000", "u4:53000"));
        Assert.Equal(spare, Board());                                                 // the spare board, as the first time
    }

    [Fact]
    public void AFreeSymbolTurnsToFreeGamesByTheVideoAndEachFreeBoardPays()
    {
        EnterGame();
        Host.Execute("rule game 15 => " + Round(72200, 23200, "88545 88456 54345 36563|" + Lose + "|44435 44456 44465 36563|66663 66665 66663 66665"));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Shown(0, 0) == "m_SprFreeAni_0", 10f));       // the 2x2 free symbol plays
        RawImage video = Host.Find("GameService023/FreeChange/Video").GetComponent<RawImage>();
        Assert.True(Loop.RunUntil(() => video.enabled && video.texture != null, 5f)); // the video to the free games
        Assert.True(Loop.RunUntil(() => GameTests.Words("AllButton(Clone)/Customize/Count") == "X3", 5f));
        Assert.True(Loop.RunUntil(() => GameTests.Words("AllButton(Clone)/Customize/Count") == "X2", 10f));
        Assert.True(Loop.RunUntil(() => GameTests.Words("WinEffect/Money") == "11,200", 10f));
        Assert.Equal("44435 44456 44465 36563", Board());                             // a 3x3 of 4s
        Assert.Equal("m_SprIcon_03_9", Shown(1, 1));
        Assert.True(Loop.RunUntil(() => GameTests.Words("WinEffect/Money") == "12,000", 15f));
        Assert.Equal("m_SprIcon_05_29", Shown(3, 3));                                  // the 4x4's last piece
        RoundOver();
        Assert.False(Host.Find("AllButton(Clone)/Customize").activeSelf);
        Assert.Equal(72200u, GameTests.Money);
        Assert.Equal("72,200", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void FourBonusIconsPlayTheBonus66AndItsScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 15 => " + Round(68100, 2500, "77545 77456 33345 36563", "22 0b 15 64"));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("GameService023/Bonus").activeSelf, 20f));
        Assert.True(Loop.RunUntil(() => Host.Find("GameService023/Bonus/View/Result").GetComponent<Text>().text == "1,100", 5f));
        Assert.True(Loop.RunUntil(() => Host.Find("GameService023/Bonus/View/Win").GetComponent<Text>().text == "16,600", 5f));
        RoundOver();                                                                   // 2,500 + 3,400 + 1,100 + 2,100 + 10,000
        Assert.False(Host.Find("GameService023/Bonus").activeSelf);
        Assert.Equal(68100u, GameTests.Money);
    }

    [Fact]
    public void AServerWinThatDiffersIsWashedAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        Spin(Round(56000, 7000, Win));                                                // the client counts 6,000
        Assert.Equal("6,000", GameTests.Words("WinEffect/Money"));
        Assert.Equal(56000u, GameTests.Money);
        Assert.Equal("56,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel27Again()
    {
        EnterGame();
        Spin(Round(49000, 0, Lose));
        GameTests.Home();
        Assert.True(Host.Find(MapTests.Level(27) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of a round's packet on the bet of 1,000: the win, each board's lines ("-" none), the
    /// bonus and the first board's free cells; "none" when nothing is left to play.</summary>
    [Theory]
    [InlineData(Lose, "none")]
    [InlineData("11545 63456 54345 36563", "1500 2,4,6,16,22")]                      // two 1s pay (0.3 x bet)
    [InlineData("54545 33356 54345 36563", "3000 0,7,8,10,18,26")]                   // three 3s
    [InlineData("54545 33333 54345 36563", "5500 0,7,8,10,18,26")]                   // five on line 0: 3,000
    [InlineData("54545 30356 54345 36563", "4800 0,7,8,10,18,21,26,34")]             // a wild stands in
    [InlineData("54545 03356 54345 36563", "3000 0,7,8,10,18,26")]                   // a wild leads
    [InlineData("54545 38356 54345 36563", "none")]                                  // 8 breaks a line
    [InlineData("54545 37356 54345 36563", "none")]                                  // so does 7
    [InlineData("77545 77456 33345 36563", "2500 1,11,14,23,33 bonus")]              // four 7s
    [InlineData("77545 77456 54345 36563", "0 - bonus")]                             // four 7s without a line: the bonus alone
    [InlineData("88545 88456 54345 36563|54545 33356 54345 36563", "3000 -/0,7,8,10,18,26 free 0,1,4,5")]
    public void TheLineCheckPaysFortyLinesAndFindsTheBonusAndTheFreeGames(string boards, string expected)
    {
        GameData.Instance.ParseData(GameServer.Server.Parse(Round(0, 0, boards)), null);
        LineCheck check = new LineCheck();
        check.Initial();
        string found = null;
        check.CheckData(1000, GameData.Instance.m_ResultData, all => found = all == null ? "none" : all.AllWinScore + " " +
            string.Join("/", all.m_WinData.m_listSingleWinData.Select(s => s.m_list_iLine.Count == 0 ? "-" : string.Join(",", s.m_list_iLine))) +
            (all.m_WinData.m_listSingleWinData[0].m_bBonus ? " bonus" : "") +
            (all.m_WinData.m_listSingleWinData[0].m_listAryiFreeUnit.Count > 0 ? " free " + string.Join(",", all.m_WinData.m_listSingleWinData[0].m_listAryiFreeUnit) : ""));
        Assert.Equal(expected, found);
    }

    /// <summary>The bar machine's merging of a board (rows of five): each merged cell's piece (hex, row by row), "." a
    /// single icon.</summary>
    [Theory]
    [InlineData(Win, "..... 01... 23... .....")]                                     // 2x2
    [InlineData("44435 44456 44465 36563", "012.. 345.. 678.. .....")]               // 3x3
    [InlineData("66663 66665 66663 66665", "0123. 4567. 89ab. cdef.")]               // 4x4
    [InlineData("33545 63456 54345 36563", "23... ..... ..... .....")]               // the lower half of a 2x2 above the top
    public void TheBarMachineMergesBlocksOfOneIconIntoBigSymbols(string board, string expected)
    {
        int[] rows = board.Replace(" ", "").Select(c => c - '0').ToArray();
        int[] icons = Enumerable.Range(0, 20).Select(i => rows[i % 4 * 5 + i / 4]).ToArray();
        Unit[] units = new Unit[20];
        new GameObject("Bar").AddComponent<CBarMachine>().CombineResult(units, icons);
        Assert.Equal(expected, string.Join(" ", Enumerable.Range(0, 4).Select(row => string.Concat(Enumerable.Range(0, 5).Select(reel =>
            units[reel * 4 + row].m_iSize == 0 ? "." : units[reel * 4 + row].m_iIndex.ToString("x"))))));
    }
}
