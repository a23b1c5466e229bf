using System.Linq;
using GameService003;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService003, the 5x3 ways slot of level 13 (game 4, service 7003), entered from the map as a player does. The spin
// {0x15, bet / 1000}; the reply [0x15, 1, final money(4), win(4), 15 icons a nibble each (rows of five)]; RoundData
// counts the ways from the first reel: rate x ways x bet / 10; 11 is wild (three on a reel expand), three 10s (crowns)
// ask for the bonus {0x13}.
public class GameService003Tests
{
    /// <summary>
    /// 16 nibbles for 15 cells; the last nibble only pads the eighth byte.
    /// </summary>
    const string Board = "01 23 45 67 89 01 23 45";          // rows 0 1 2 3 4 / 5 6 7 8 9 / 0 1 2 3 4
    const string Lose = "01 23 45 67 89 12 34 50";           // no icon of reel 1 on reel 2 and 3
    const string TwoWaysOf2 = "22 25 62 13 47 89 01 30";     // 2 twice on reel 1, once on reels 2 and 3: 2 x 10 x 1000 / 10
    const string WildReel3 = "12 b3 41 1b 67 89 b0 10";      // reel 3 all wild; 1 twice on reel 1, once on reel 2: 6 x 12 x 100
    const string ThreeCrowns = "a1 2a 34 56 78 90 a1 20";    // crowns at cells 0, 3 and 12; no way

    /// <summary>A guest with max level 13 logs in (7003 runs), taps the map's button that shows level 13 and plays it; the
    /// game's opening is answered with its login and last board ([9, 15 icons]).</summary>
    static void EnterGame()
    {
        // The opening's reply is 09 followed by the board's nibbles.
        GameTests.EnterLevel(13, "GameService003", "09 " + Board, money: 5000, services: "u2:7006 u2:7004 u2:7005 u2:7003");
    }

    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(int finalMoney, int win, string icons)
    {
        // Opcodes in the rule are hex, and the server answers the spin 0x15 with this reply.
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " " + icons);
        GameTests.SpinToAcknowledgement(60f);
    }

    /// <summary>The 15 cells' pictures, rows of five, as the reels show them.</summary>
    static string[] Shown()
    {
        // Cell i is reel i % 5, row i / 5.
        return Enumerable.Range(0, 15).Select(i => GameRoot.Instance.m_SlotBar[i % 5].m_lUnitInfo[i / 5].m_iImage.sprite.name).ToArray();
    }

    static bool On(string path) { GameObject go = Host.Find(path); return go.activeInHierarchy && (go.GetComponent<Image>() == null || go.GetComponent<Image>().enabled); }
    static bool LineFX(int cell) { return On("LineFX/Game003LineFX(Clone)/Fx" + cell.ToString("00")); }
    static bool WildFX(int reel) { return On("Game003WildFX(Clone)/Wild" + reel); }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal("Icon9", Shown()[9]);                                  // the opening's board
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        Spin(4000, 0, Lose);
        // One byte of bet / 1000, so 1000 sends 1.
        Assert.Equal(new byte[] { 0x15, 1 }, GameServer.Server.received[0]); // bet 1000 / 1000
        Assert.Equal(new[] { "Icon0", "Icon1", "Icon2", "Icon3", "Icon4", "Icon5", "Icon6", "Icon7", "Icon8", "Icon9", "Icon1", "Icon2", "Icon3", "Icon4", "Icon5" }, Shown());
        // 5,000 less the 1,000 bet, with no win.
        Assert.Equal(4000u, GameTests.Money);
        Assert.Equal("4,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        Host.Execute("rule game 15 => 15 01 u4:5000 u4:2000 " + TwoWaysOf2);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => LineFX(0), 20f));                   // the way's cells light: 0, 5 (reel 1), 1, 2
        Assert.True(LineFX(5) && LineFX(1) && LineFX(2) && !LineFX(3) && !LineFX(10));
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Last()[0] == 110 && !Public.CGameControlStructure.isPlaying(), 20f));
        Assert.Equal("2,000", GameTests.Words("WinEffect/Money"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));             // washed into the money
        // 4,000 - 1,000 + 2,000.
        Assert.Equal(5000u, GameTests.Money);
        Assert.False(LineFX(0));
    }

    [Fact]
    public void AReelOfThreeWildsExpandsWhileItSpinsAndPaysAsAWildReel()
    {
        EnterGame();
        Host.Execute("rule game 15 => 15 01 u4:11200 u4:7200 " + WildReel3);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => WildFX(2), 2f));
        Assert.False(WildFX(0) || WildFX(1) || WildFX(3) || WildFX(4));
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 30f));
        Assert.False(WildFX(2));                                            // closed once the reels stood
        Assert.Equal(new[] { "Wild2Top", "Wild2Middle", "Wild2Bottom" }, new[] { Shown()[2], Shown()[7], Shown()[12] });
        Assert.Equal("7,200", GameTests.Words("WinEffect/Money"));
        // 5,000 - 1,000 + 7,200 = 11,200.
        Assert.Equal(11200u, GameTests.Money);
    }

    [Fact]
    public void ThreeCrownsAskForTheBonusAndThePokersScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");          // poker, x5: score 5000
        Host.Execute("rule game 15 => 15 01 u4:9000 u4:0 " + ThreeCrowns);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 0x13), 20f));
        Assert.True(LineFX(0) && LineFX(3) && LineFX(12) && !LineFX(1));
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                              // then the poker plays itself
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        BonusTests.BackToSlot();
        Assert.Equal(9000u, GameTests.Money);                               // 5,000 - 1,000 + 5,000
        Assert.Equal("9,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.False(LineFX(0));
    }

    [Fact]
    public void AServerWinThatDiffersIsSettledAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        Spin(7000, 3000, TwoWaysOf2);                                       // the client counts 2,000
        Assert.Equal("2,000", GameTests.Words("WinEffect/Money"));
        // The client counts 5,000 - 1,000 + 2,000 = 6,000 and shows its own 2,000 win, then the
        // money is set to the server's 7,000.
        Assert.Equal(7000u, GameTests.Money);
        Assert.Equal("7,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel13Again()
    {
        EnterGame();
        Spin(4000, 0, Lose);
        GameTests.Home();
        Assert.Equal("4,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        // Back on the map, level 13 is the selected one.
        Assert.True(Host.Find(MapTests.Level(13) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of a board (15 hex icons, rows of five) on the bet of 1000: each way's win (/ 10
    /// already) and its cells, then "bonus" for three crowns or more.</summary>
    [Theory]
    [InlineData("00034 56789 12345", "1400:0,1,2")]                       // three 0s: rate 14
    [InlineData("00004 56789 12345", "2800:0,1,2,3")]                     // four: 28
    [InlineData("00000 56789 12345", "5600:0,1,2,3,4")]                   // five: 56
    [InlineData("00034 00789 12345", "5600:0,5,1,6,2")]                   // two x two x one: four ways
    [InlineData("90034 56789 12345", "")]                                 // no 0 on reel 1: reels 2-5 pay nothing
    [InlineData("0b034 56789 12345", "1400:0,1,2")]                       // a wild stands in
    [InlineData("5b034 56789 12345", "")]                                 // ... for reel 1's icons only
    [InlineData("9b934 5b789 1b345", "300:0,1,6,11,2")]                   // a wild reel: 9 x 3 ways (rate 1)
    [InlineData("b1134 b5678 b9012", "7200:0,5,10,1,2,13")]               // a wild reel first: 1 on reels 2-4, 3 ways x 24
    [InlineData("a0a00 00a89 12345", "bonus")]                            // three crowns; those of reel 3 bridge no way
    [InlineData("a0034 00789 a2a45", "2800:5,1,6,2 bonus")]               // a way and the bonus; a crown on reel 1 starts none
    [InlineData("a1234 56789 12a45", "")]                                 // two crowns: no bonus
    public void TheWaysCheckCountsFromTheFirstReelWithWildsAndFindsTheCrowns(string rows, string expected)
    {
        // Each theory row enters the game only if no earlier row left it open.
        if (SceneManager.GetActiveScene().name != "GameService003" || GameRoot.Instance == null) EnterGame();
        // A 16th nibble pads the 15 cells to eight bytes.
        string cells = rows.Replace(" ", "") + "0";
        // Ten header bytes, 0x15 and 1, then the final money and the win as zero, then the icons.
        byte[] packet = new byte[] { 0x15, 1, 0, 0, 0, 0, 0, 0, 0, 0 }
            .Concat(Enumerable.Range(0, 8).Select(i => System.Convert.ToByte(cells.Substring(2 * i, 2), 16))).ToArray();
        // RoundData below counts the board that this packet sets.
        GameRoot.Instance.NetworkHandle(ref packet);
        GameRoot.Instance._bFinish = false;
        RoundData round = new RoundData();
        string found = string.Join(" ", round.listReturnAllLine.Select(l => l.m_lineEarn + ":" + string.Join(",", l.m_linePos)));
        // The bonus needs three crowns or more.
        Assert.Equal(expected, (found + (round.m_listBonusPos.Count >= 3 ? " bonus" : "")).Trim());
    }
}
