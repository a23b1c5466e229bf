using System.Linq;
using GameService010;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService010, the 5x3 slot of 20 lines on level 16 (game 7, service 7010), entered from the map as a player does. The
// spin {20, bet / 1000}; the reply [20, 1, final money(4), win(4), 15 icons (rows of five), then 15 icons a free game];
// RoundData pays the lines from the first reel at bet / 20 x odds / 10 (6-8 from two icons, the others from three), wilds
// 9, 10, 11 stand in and add x2, x3, x5, two or more treasures (13) pay anywhere, three or more scatters (12) give 10, 15 or
// 20 free games, replayed from the reply's rounds.
public class GameService010Tests
{
    /// <summary>
    /// The opening board after login: icons 0 to 13 once each, then a 0. A reel drawn from the
    /// wrong cell therefore shows a different sprite name.
    /// </summary>
    const string Board = "00 01 02 03 04 05 06 07 08 09 0a 0b 0c 0d 00";
    const string Lose = "00 01 02 03 04 05 06 07 08 00 01 02 03 04 05";      // no line, no treasure, no scatter
    const string FiveFives = "01 02 03 04 06 05 05 05 05 05 02 03 04 00 01"; // line 1 (the middle row): 50 x 800 / 10
    /// <summary>
    /// One scatter on each of the first three reels, at cells 0, 6 and 12. These are the cells the
    /// free-game test expects framed.
    /// </summary>
    const string ThreeScatters = "0c 01 02 03 04 05 0c 07 08 00 01 02 0c 04 05";

    /// <summary>A guest with max level 16 logs in (7010 runs), taps the map's button of level 16 and plays it; the game's
    /// opening is answered with its login, then its board [11, 15 icons].</summary>
    static void EnterGame()
    {
        GameTests.EnterLevel(16, "GameService010", "09; 0b " + Board, services: "u2:7006 u2:7004 u2:7005 u2:7003 u2:7010");
    }


    /// <summary>
    /// Cell i is reel i % 5, unit i / 5, so the names line up with the reply's rows of five.
    /// </summary>
    static string[] Shown()
    {
        return Enumerable.Range(0, 15).Select(i => GameService010Main.Instance.m_arrSlotBar[i % 5].m_listSlotUnit[i / 5].GetComponent<Image>().sprite.name).ToArray();
    }

    /// <summary>
    /// Each hex icon becomes its sprite name in decimal: "0c" gives "Icon12".
    /// </summary>
    static string[] Icons(string hex) { return hex.Split(' ').Select(x => "Icon" + System.Convert.ToInt32(x, 16)).ToArray(); }
    static bool On(string path) { Image image = Host.Find(path).GetComponent<Image>(); return image.gameObject.activeInHierarchy && image.enabled; }
    /// <summary>
    /// Inactive images are counted too, so the array keeps one flag per cell in the same order even
    /// while cells are hidden.
    /// </summary>
    static bool[] Frames() { return Host.Find("GameService010/Game/Display").GetComponentsInChildren<Image>(true).Select(i => i.enabled).ToArray(); }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal(Icons(Board), Shown());                                 // the opening's board
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        // The reply 14 (20) 01, final money 49,000, win 0, then the board.
        Host.Execute("rule game 14 => 14 01 u4:49000 u4:0 " + Lose);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 20f));
        Assert.Equal(new byte[] { 20, 1 }, GameServer.Server.received[0]);  // bet 1,000 / 1,000
        Assert.Equal(Icons(Lose), Shown());
        Assert.Equal(49000u, GameTests.Money);
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        GameServer.Server.received.Clear();
        Host.Execute("rule game 14 => 14 01 u4:52000 u4:4000 " + FiveFives);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Frames()[5], 20f));                  // the line's five cells framed, the others grey
        Assert.Equal(Enumerable.Range(0, 15).Select(i => i >= 5 && i < 10), Frames());
        // A cell off the winning line is tinted to half, so its red is 0.5.
        Assert.Equal(0.5f, GameService010Main.Instance.m_arrSlotBar[0].m_listSlotUnit[0].GetComponent<Image>().color.r);
        Assert.True(On("GameService010/Game/Canvas/LineMgr/Line/Line0") && On("Game010Lines(Clone)/Numbers/N01"));
        Assert.False(On("Game010Lines(Clone)/Numbers/N02"));
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 20f));
        Assert.Equal("4,000", GameTests.Words("WinEffect/Money"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));              // washed into the money
        Assert.Equal(52000u, GameTests.Money);
        Assert.Equal("52,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.DoesNotContain(true, Frames());
    }

    [Fact]
    public void ThreeScattersGiveTenFreeGamesReplayedFromTheReplyWithTheirCountOnTheBar()
    {
        EnterGame();
        // Ten free games follow the scatter round. Only the third is the winning FiveFives; the
        // others lose.
        string free = string.Join(" ", Enumerable.Range(0, 10).Select(i => i == 2 ? FiveFives : Lose));
        Host.Execute("rule game 14 => 14 01 u4:53000 u4:4000 " + ThreeScatters + " " + free);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => On("Particles/P2/Particle(Clone)"), 10f)); // two scatters by reel 2: the near-win on reels 3-5
        Assert.True(On("Particles/P3/Particle(Clone)") && On("Particles/P4/Particle(Clone)") && !On("Particles/P1/Particle(Clone)"));
        Assert.True(Loop.RunUntil(() => Frames()[0], 10f));                  // the three scatters framed, the free games' scroll
        Assert.Equal(Enumerable.Range(0, 15).Select(i => i == 0 || i == 6 || i == 12), Frames());
        Assert.False(On("Particles/P4/Particle(Clone)"));
        Assert.Equal("Free10", Host.Find("FreeGameScroll/Count").GetComponent<Image>().sprite.name);
        Assert.Equal("X10", GameTests.Words("AllButton(Clone)/Customize/Count"));
        Assert.True(Loop.RunUntil(() => GameTests.Words("AllButton(Clone)/Customize/Count") == "X9", 10f));
        Assert.True(On("Background/FreeGameBG") && !On("Background/NormalBG"));
        // X7 means two free games are done and the third is under way.
        Assert.True(Loop.RunUntil(() => GameTests.Words("AllButton(Clone)/Customize/Count") == "X7", 20f));
        Assert.True(Loop.RunUntil(() => Frames()[5], 10f));                  // the third free game's line
        Assert.Equal(Icons(FiveFives), Shown());
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 60f));
        Assert.Single(GameServer.Server.received, p => p[0] == 20);          // one spin for all eleven rounds
        Assert.Single(GameServer.Server.received, p => p[0] == 110);
        Assert.Equal(Icons(Lose), Shown());
        Assert.Equal(53000u, GameTests.Money);                               // 50,000 - 1,000 + 4,000
        Assert.False(Host.Find("AllButton(Clone)/Customize").activeSelf);
        Assert.True(On("Background/NormalBG") && !On("Background/FreeGameBG"));
    }

    [Fact]
    public void AServerWinThatDiffersKeepsTheRoundCountingAsTheCodeDoes()
    {
        EnterGame();
        const string WildFives = "01 02 03 04 06 05 09 05 05 05 02 03 04 00 01"; // line 1 with a wild 9: 4,000 x 2
        Host.Execute("rule game 14 => 14 01 u4:54000 u4:5000 " + WildFives);   // the client counts 8,000
        // The error count before the spin, so the check below shows the round stopped in COUNTING
        // without an exception.
        int errors = Loop.errors;
        Host.Click("AllButton(Clone)/Spin");
        Loop.Run(30f);
        Assert.Equal(errors, Loop.errors);                                   // the line's shine closes on the default material
        Assert.Equal(Icons(WildFives), Shown());                             // the reels stand on the round
        Assert.Equal(NormalGame.ENormalGameState.COUNTING, GameService010Main.Instance.m_normalGame.m_eNormalGaneState);
        Assert.DoesNotContain(GameServer.Server.received, p => p[0] == 110);
        Assert.True(Public.CGameControlStructure.isPlaying());
        Assert.DoesNotContain(true, Frames());
        Assert.Equal(49000u, GameTests.Money);                               // only the bet taken
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel16Again()
    {
        EnterGame();
        Host.Execute("rule game 14 => 14 01 u4:49000 u4:0 " + Lose);
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 20f));
        GameTests.Home();
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(16) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of a board (rows of five) on the bet of 1,000: the win, the lines (their numbers),
    /// the free games, and the near-win's reels (m_iExceptLine).</summary>
    [Theory]
    [InlineData("00 00 00 01 02 03 04 05 06 07 08 01 02 03 04", "50 2 x0 e0")]              // three 0s on line 2 (the top row)
    [InlineData("05 00 00 00 01 02 03 04 05 06 07 08 01 02 03", "0  x0 e0")]               // not from the first reel: nothing
    [InlineData("06 06 01 02 03 04 05 07 08 00 01 02 03 04 05", "180 2,8,18 x0 e0")]        // 6-8 pay from two, on three lines
    [InlineData("00 09 00 01 02 03 04 05 06 07 08 01 02 03 04", "100 2 x0 e2")]             // a wild x2 stands in and doubles
    [InlineData("00 09 0a 01 02 03 04 05 06 07 08 01 02 03 04", "1250 2,6 x0 e2")]          // x2 and x3 on a line: x5
    [InlineData("0b 00 00 01 02 03 04 05 06 07 08 01 02 03 04", "250 2 x0 e2")]             // a line may start with a wild (x5)
    [InlineData("00 00 00 00 00 00 00 00 00 00 00 00 00 00 00", "10000 2,4,8,12,14,18,1,6,7,10,11,16,17,20,3,5,9,13,15,19 x0 e0")]
    [InlineData("0d 01 02 03 04 05 06 07 08 00 01 02 0d 04 05", "100  x0 e0")]              // two treasures anywhere: x20
    [InlineData("0d 01 02 03 04 05 0d 07 08 00 0d 02 03 04 05", "1500  x0 e0")]             // three: x300
    [InlineData("0c 01 02 03 04 05 0c 07 08 00 01 02 0c 04 05", "0  x10 e3")]               // three scatters: 10 free games
    [InlineData("0c 01 02 03 04 05 0c 07 0c 00 01 02 0c 04 05", "0  x15 e3")]               // four: 15
    [InlineData("0c 0c 0c 0c 0c 05 06 07 08 00 01 02 03 04 05", "0  x20 e3")]               // five: 20
    [InlineData("00 01 0c 03 04 05 06 07 0c 00 01 02 03 04 05", "0  x0 e1")]                // two scatters by reel 4: the near-win
    public void TheLineCheckPaysLinesWildsAndTreasuresAndCountsTheScatters(string icons, string expected)
    {
        // The theory's rows share one entered game; it is entered again only when the scene or its
        // main object is gone.
        if (SceneManager.GetActiveScene().name != "GameService010" || GameService010Main.Instance == null) EnterGame();
        // The packet [20, 1, money 0, win 0, 15 icons], with the row's icons as bytes.
        byte[] packet = new byte[] { 20, 1, 0, 0, 0, 0, 0, 0, 0, 0 }.Concat(icons.Split(' ').Select(x => System.Convert.ToByte(x, 16))).ToArray();
        GameService010Main.Instance.NetworkHandle(ref packet);
        GameService010Main.Instance._bServerAlready = false;
        // A new RoundData is made right after the handle, so its result is for the board just
        // parsed.
        RoundData.FinalResult result = new RoundData().m_FinalResult;
        Assert.Equal(expected, result.m_iWinMoney + " " + string.Join(",", result.m_listWinLin) + " x" + result.m_FreeGameCount + " e" + result.m_iExceptLine);
    }
}
