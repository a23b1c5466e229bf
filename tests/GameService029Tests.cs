using System.Linq;
using GameService029;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService029, the double-bet 5x3 of level 28 (game 17, service 7029), entered from the map as a player does. The bar
// (UIGameControlDoubleBetting) splits the bet in a left and a right bet; the spin {21, left / 100, right / 100}; the reply
// [0x15, 1, final money(4), win(4), 7 bytes of nibbles: 14 icons, rows of five, then a byte: the 15th]; the model hands the
// board and left<<16|right to CGameService029Checker: 15 lines, the left bet's read from the left reel, the right bet's
// from the right reel, 3-5 alike pay bet x odds / 10, 10-13 wild, 14 (bonus) on reels 2, 3 and 4 asks for the bonus {19}.
public class GameService029Tests
{
    /// <summary>
    /// The spin reply's icons are seven bytes of two icons each, then the fifteenth icon as a whole
    /// byte ("05" is 5). The login's board differs: there it sits in the last byte's high nibble
    /// ("50" is 5).
    /// </summary>
    const string Lose = "42 92 34 29 04 18 88 05";          // 42923 42904 18885: the model's own sample round
    const string Win = "01 23 43 33 65 12 34 05";           // 01234 33365 12345: 3 3 3 on lines 0 and 13
    const string Sides = "2e 5e 67 7c 72 03 b4 04";         // 2e5e6 77c72 03b44: 14s on reels 2 and 4, lines both sides
    const string Bonus = "2e 53 67 1e 20 13 9e 08";         // 2e536 71e20 139e8: a 14 on reels 2, 3 and 4

    /// <summary>A guest with max level 28 and 50,000 logs in (7029 runs), taps the map's button that shows level 28 and
    /// plays it; the game's login reply carries its board (01234 56789 12345; the 15th icon the last byte's high nibble).</summary>
    static void EnterGame()
    {
        GameTests.EnterLevel(28, "GameService029", "09 01 23 45 67 89 12 34 50", services: "u2:7006 u2:7004 u2:7005 u2:7003 u2:7029");
    }


    /// <summary>
    /// Answers the next spin (0x15, which is 21) with the given final money, win and icons. The
    /// rule is set before the click so that the spin the click sends finds it.
    /// </summary>
    static void Spin(int finalMoney, int win, string icons)
    {
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " " + icons);
        Host.Click("AllButton(Clone)/Spin");
    }

    /// <summary>
    /// Waits up to 60 seconds, until 110 has gone out and the game no longer counts as playing.
    /// </summary>
    static void RoundOver()
    {
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 60f));
    }

    /// <summary>The shown icons (hex digits), rows of five: each reel's units at y 150, 0, -150.</summary>
    static string Board()
    {
        // Exactly one unit of each reel must sit at each row's height (150, 0, -150), or Single
        // throws; units at any other height are left out. A sprite "Icon14" gives "14" after its
        // first four characters, shown as "e".
        return string.Join(" ", new[] { 150, 0, -150 }.Select(y => string.Concat(Enumerable.Range(0, 5).Select(r =>
            Host.Find("View(Clone)/Machine/Reels(Clone)/Reel" + r).GetComponentsInChildren<CSlotUnit>().Single(u => Mathf.Round(u.transform.localPosition.y) == y)
                .transform.Find("Icon").GetComponent<Image>().sprite.name.Substring(4)).Select(n => int.Parse(n).ToString("x")))));
    }

    /// <summary>The lit line heads: "L0" for the left's line 0, "R2" for the right's line 2.</summary>
    static string Heads()
    {
        // "m_imgLineHead_" is 14 characters long. The side's letter is the 15th character, the
        // next one is skipped, and the rest is the line's index. Only enabled heads count.
        return string.Join(" ", Host.Find("Lines(Clone)").GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("m_imgLineHead_") && i.enabled)
            .Select(i => i.name.Substring(14, 1) + i.name.Substring(16)));
    }

    /// <summary>
    /// The "Wild" images under the effect objects named fx, in hierarchy order. An effect with no
    /// sprite gives "", so the indexes still line up with the effects.
    /// </summary>
    static string[] FxIcons(string fx) { return Host.Find("View(Clone)/Machine/IconFX").GetComponentsInChildren<Image>().Where(i => i.transform.parent.name == fx && i.name == "Wild").Select(i => i.sprite == null ? "" : i.sprite.name).ToArray(); }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndTheClientsWinIsSettled()
    {
        EnterGame();
        Assert.Equal("01234 56789 12345", Board());                          // the login's board
        Assert.Equal("500 / 500", GameTests.Words("TotalDoubleBet(Clone)/Bet"));  // level 28's 1,000 split in two
        Spin(49000, 0, Lose);
        RoundOver();
        // The spin carries each side's bet / 100: 500 and 500 give 5 and 5.
        Assert.Equal(new byte[] { 21, 5, 5 }, GameServer.Server.received[0]);
        Assert.Equal("42923 42904 18885", Board());
        Assert.Equal("", Heads());
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        GameServer.Server.received.Clear();
        Spin(48300, 300, Win);
        // The line heads show only once the reels have stopped, so the wait comes before the
        // check.
        Assert.True(Loop.RunUntil(() => Heads() != "", 20f));
        Assert.Equal("L0 L13", Heads());
        Assert.Equal("300", GameTests.Words("View(Clone)/WinEffect/WinEffect/Money"));
        Assert.True(Host.Find("View(Clone)/Machine/IconFX").GetComponentsInChildren<CIconFX57>().Count(f => f.gameObject.activeSelf) == 2);   // the middle reel's 3s
        RoundOver();
        Assert.Equal("01234 33365 12345", Board());
        // The money is the server's final money, read first from the player's own field and then
        // from the toolbar.
        Assert.Equal(48300u, GameTests.Money);
        Assert.Equal("48,300", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void EachSidesBetPaysItsOwnLinesAndTheMiddleReelRunsOnUnderTheForecast()
    {
        EnterGame();
        Host.Click("TotalDoubleBet(Clone)/BtnBet");                            // the panel of the two bets
        // Five presses of the left's + at the step of 100 take it from 500 to 1,000.
        for (int i = 0; i < 5; i++) Host.Click("BetBtns(Clone)/Left");
        Assert.Equal("1,000 / 500", GameTests.Words("TotalDoubleBet(Clone)/Bet"));
        Spin(54250, 5750, Sides);
        // With 14s on reels 2 and 4, the forecast keeps the middle reel running.
        Assert.True(Loop.RunUntil(() => Host.Find("View(Clone)/Machine/Forecast").activeSelf, 10f));
        Assert.True(Loop.RunUntil(() => FxIcons("FbxIconFX(Clone)")[0] == "Icon14" && FxIcons("FbxIconFX(Clone)")[3] == "Icon14", 5f));   // the 14s on reels 2 and 4
        Assert.True(Host.Find("View(Clone)/Machine/Forecast").activeSelf);     // the middle reel still runs
        Assert.True(Loop.RunUntil(() => !Host.Find("View(Clone)/Machine/Forecast").activeSelf, 5f));
        Assert.True(Loop.RunUntil(() => Heads() != "", 20f));
        Assert.Equal("L0 L13 R2 R6 R7", Heads());                              // 2 x 2,500 at 1,000; 3 x 250 at 500
        Assert.Equal("5,750", GameTests.Words("View(Clone)/WinEffect/WinEffect/Money"));
        RoundOver();
        // 1,000 / 100 and 500 / 100.
        Assert.Equal(new byte[] { 21, 10, 5 }, GameServer.Server.received[0]);
        Assert.Equal("2e5e6 77c72 03b44", Board());
        Assert.Equal(54250u, GameTests.Money);                                  // 50,000 - 1,500 + 5,750
    }

    /// <summary>A side's + goes up by the level's step; past the most (5,000 together) it takes from the other side, and at
    /// 5,000 alone it starts again from 0.</summary>
    [Fact]
    public void TheSplitBetsStayWithinTheLevelsLimits()
    {
        EnterGame();
        Host.Click("TotalDoubleBet(Clone)/BtnBet");
        // Forty presses of 100 take the left from 500 to 4,500; with the right's 500 the two make
        // the most, 5,000.
        for (int i = 0; i < 40; i++) Host.Click("BetBtns(Clone)/Left");
        Assert.Equal("4,500 / 500", GameTests.Words("TotalDoubleBet(Clone)/Bet"));
        Host.Click("BetBtns(Clone)/Left");
        // Past the most, the left's step is taken from the right.
        Assert.Equal("4,600 / 400", GameTests.Words("TotalDoubleBet(Clone)/Bet"));
        for (int i = 0; i < 4; i++) Host.Click("BetBtns(Clone)/Left");
        Assert.Equal("5,000 / 0", GameTests.Words("TotalDoubleBet(Clone)/Bet"));
        // At 5,000 alone the left starts again from 0, and the right's + then gives 100.
        Host.Click("BetBtns(Clone)/Left");
        Host.Click("BetBtns(Clone)/Right");
        Assert.Equal("0 / 100", GameTests.Words("TotalDoubleBet(Clone)/Bet"));
        Host.Click("TotalDoubleBet(Clone)/BtnBet");
        Spin(49900, 0, Lose);
        RoundOver();
        // A left bet of 0 is sent as 0; the right's 100 / 100 gives 1.
        Assert.Equal(new byte[] { 21, 0, 1 }, GameServer.Server.received[0]);
        // 50,000 - 100: only the right's bet is taken.
        Assert.Equal(49900u, GameTests.Money);
    }

    [Fact]
    public void ThreeBonusIconsAskForTheBonusAndThePokersScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");              // poker, x5: 5,000
        Spin(54000, 0, Bonus);
        Assert.True(Loop.RunUntil(() => Host.Find("View(Clone)/Machine/Forecast").activeSelf, 10f));
        // The bonus is asked for with a packet of the single byte 19.
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 19), 20f));
        Assert.Equal("2e536 71e20 139e8", Board());
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                                  // then the poker plays itself
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "5,000", 60f));
        Assert.NotNull(BonusTests.Record());
        RoundOver();
        Assert.Equal(54000u, GameTests.Money);                                  // 50,000 - 1,000 + 5,000
    }

    [Fact]
    public void AServerWinThatDiffersIsShownAsTheClientCountsItAndTheMoneyIsSetToTheServers()
    {
        EnterGame();
        Spin(49500, 500, Win);                                                  // the client counts 300
        RoundOver();
        Assert.Equal("300", GameTests.Words("View(Clone)/WinEffect/WinEffect/Money"));
        Assert.Equal(49500u, GameTests.Money);
        Assert.Equal("49,500", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel28Again()
    {
        EnterGame();
        Spin(49000, 0, Lose);
        RoundOver();
        GameTests.Home();
        Assert.Equal("Level03", MapTests.Level(28));                                     // the page of levels 25-30
        Assert.True(Host.Find(MapTests.Level(28) + "/State/Selected").activeSelf);
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    /// <summary>The check of a board (rows of five, hex digits) at a left and a right bet: the win, the paying lines (L from
    /// the left, R from the right), "bonus" for a 14 on reels 2, 3 and 4, "forecast" for one on reels 2 and 4, "big" at 30x.</summary>
    [Theory]
    [InlineData("42923 42904 18885", 500, 500, "0")]                         // nothing
    [InlineData("01234 33365 12345", 500, 500, "300 L0 L13")]                // three 3s from the left: 500 x 0.3 a line
    [InlineData("01234 33365 12345", 0, 500, "0")]                           // no left bet: its lines pay nothing
    [InlineData("01234 56333 12345", 500, 500, "450 R0 R11 R13")]            // three 3s from the right
    [InlineData("01234 44445 12345", 1000, 500, "1000 L0")]                  // four 4s at the left bet 1,000
    [InlineData("01234 7c7a7 12345", 500, 500, "5000 L0 R0")]                // wilds 12 and 10 stand in: five 7s both ways
    [InlineData("01234 c3333 12345", 500, 500, "1650 R0 R11 R13")]           // a wild starts no line, it ends one
    [InlineData("01234 33e33 12345", 500, 500, "1500 L13 R13")]              // a 14 breaks the middle row
    [InlineData("01234 99999 12345", 500, 500, "50000 L0 R0 big")]           // five 9s both ways: 50 x the bet
    [InlineData("2e536 71e20 139e8", 500, 500, "0 bonus forecast")]          // 14 on reels 2, 3, 4
    [InlineData("2e5e6 71234 13908", 500, 500, "0 forecast")]                // on reels 2 and 4: the forecast only
    [InlineData("2e534 71e20 13908", 500, 500, "0")]                         // on reels 2 and 3: none
    public void TheCheckPaysEachSidesLinesWithWildsAndFindsTheBonus(string rows, int left, int right, string expected)
    {
        CGameService029GameData data = new CGameService029GameData();
        // Each hex digit becomes one icon, row by row: "c" is 12 and "e" is 14.
        data.iArySlotData = rows.Replace(" ", "").Select(c => System.Convert.ToInt32(c.ToString(), 16)).ToArray();
        data.m_iBet_L = left;
        data.m_iBet_R = right;
        new CGameService029Checker().checkSlotData(data, out CGameService029SpinData spin, out CGameService029RewardData reward);
        // Left lines go before right ones, each side in the checker's own order, so the expected
        // strings read L before R.
        string found = reward.m_iTotalReward + string.Concat(reward.getRewardLines().OrderBy(l => l.m_bLeftReward ? 0 : 1).Select(l => (l.m_bLeftReward ? " L" : " R") + l.m_iLinkedIndex))
            + (spin.bEnterBonus ? " bonus" : "") + (spin.m_bMiddleExtend ? " forecast" : "") + (reward.isBigWin() ? " big" : "");
        Assert.Equal(expected, found);
    }
}
