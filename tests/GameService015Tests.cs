using System.Collections.Generic;
using System.Linq;
using GameService015;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService015, the 5x5 sushi cluster cascade of level 22 (game 12, service 7015), entered from the map as a player does.
// The spin {21, bet / 1000}; the reply [0x15, 1, final money(4), win(4), cells(2): 25 + the fillers, nibbles: the board
// in columns of five, then the fillers that drop in]; CGameService015Checker links 4+ alike (6 wild joins any, 7 bonus
// none), pays count x the icon's odds x bet, eliminates, lets the cells above fall and the fillers in, and checks again with
// the combo x1, x1.5, x2, x3, x4, x6; four bonus icons on the last board ask for the bonus {19}.
public class GameService015Tests
{
    /// <summary>
    /// The u2 is the number of cells: 25 board cells plus the fillers. Win has 29 (four fillers)
    /// and Cascade 38 (thirteen). The nibbles fill 13, 15 and 19 bytes.
    /// </summary>
    const string Lose = "u2:25 13 51 32 40 24 35 13 54 02 40 01 30 10";                          // 12340 34501 50123 12340 34501
    const string Win = "u2:29 32 40 23 15 13 34 02 43 51 35 40 24 00 50 50";                      // 3333 on top: 4 x 0.4
    const string Cascade = "u2:38 14 04 12 40 43 35 62 44 00 35 51 24 31 51 20 26 04 35 04";     // 0.3, 3.2 x 1.5, 0.4 x 2
    const string Bonus = "u2:25 72 40 71 35 13 24 72 43 51 35 70 24 00";                          // 7s at cells 0, 4, 12, 20

    /// <summary>A guest with max level 22 and 50,000 logs in (7015 runs), taps the map's button that shows level 22 and
    /// plays it; the game's login reply carries its board (12340 / 34501 / ... shifted: 01234 23450 45012 01234 23450).</summary>
    static void EnterGame()
    {
        // Of the services listed, 7015 is this game's.
        GameTests.EnterLevel(22, "GameService015", "09 02 40 21 35 13 24 02 43 51 35 40 24 00", services: "u2:7006 u2:7004 u2:7005 u2:7003 u2:7015");
    }

    static void Spin(int finalMoney, int win, string round)
    {
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " " + round);
        Host.Click("AllButton(Clone)/Spin");
    }

    static void RoundOver()
    {
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 60f));
    }

    static Image Cell(int i) { return Host.Find("View(Clone)/Units").transform.GetChild(i).Find("Icon").GetComponent<Image>(); }

    /// <summary>The 25 cells' icons, rows of five.</summary>
    static string Board()
    {
        // Cells are read in rows of five, child index r x 5 + c. Substring(4) drops "Icon" from
        // the sprite name, leaving its number.
        return string.Join(" ", Enumerable.Range(0, 5).Select(r => string.Concat(Enumerable.Range(0, 5).Select(c => Cell(r * 5 + c).sprite.name.Substring(4)))));
    }

    [Fact]
    public void ALosingAndAWinningRoundFallOnTheirIconsAndTheClientsWinIsSettled()
    {
        EnterGame();
        Assert.Equal("01234 23450 45012 01234 23450", Board());                 // the login's board
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));          // level 22's bet
        Spin(49000, 0, Lose);
        RoundOver();
        // 1,000 / 1,000 = 1.
        Assert.Equal(new byte[] { 21, 1 }, GameServer.Server.received[0]);      // 1,000 / 1,000
        Assert.Equal("12340 34501 50123 12340 34501", Board());
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        // Cleared so the later checks see only the next round's packets.
        GameServer.Server.received.Clear();
        Spin(49600, 1600, Win);
        // Cell 0 must be enabled as well, so the board is read after the icons have fallen in
        // rather than while they are still empty.
        Assert.True(Loop.RunUntil(() => Cell(0).enabled && Board().StartsWith("33334"), 20f));        // fallen in
        // An exploded cell's icon image is disabled. Cells 4 and 5 stay, as the next line checks.
        Assert.True(Loop.RunUntil(() => Enumerable.Range(0, 4).All(i => !Cell(i).enabled), 10f));    // the four 3s explode
        Assert.True(Cell(4).enabled && Cell(5).enabled);
        RoundOver();
        // The fillers fall into the top row, where the four 3s were.
        Assert.Equal("05054 21450 45012 01234 23450", Board());                 // the fillers 0 5 0 5 fell in
        Assert.Equal("1,600", GameTests.Words("ComboScore(Clone)/YouWin/Score"));
        Assert.Equal(49600u, GameTests.Money);
        Assert.Equal("49,600", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void EachStepOfACascadePaysTimesItsCombo()
    {
        EnterGame();
        Spin(54900, 5900, Cascade);
        List<string> wins = new List<string>();
        bool wild = false;
        Assert.True(Loop.RunUntil(() =>
        {
            string w = GameTests.Words("Win(Clone)/Money");
            // Only a change of the shown win is recorded, so wins holds each distinct step once,
            // in order.
            if (wins.LastOrDefault() != w) wins.Add(w);
            // Latches true if, in any frame, the wild stood at cell 5 with a 2 at cell 0. A single
            // look after the round would miss it.
            wild |= Cell(5).sprite.name == "Icon6" && Cell(0).sprite.name == "Icon2";
            return GameTests.Acknowledged();
        }, 60f));
        // 5,900 = 300 + 3,200 x 1.5 + 400 x 2.
        Assert.Equal(new[] { "0", "300", "5,100", "5,900" }, wins.Take(4));      // 0.3 x1, then + 3.2 x1.5, then + 0.4 x2
        Assert.True(wild);                                                        // step 3: the wild dropped in and linked
        Assert.Equal("30125 54301 05542 42234 23453", Board());
        Assert.Equal("5,900", GameTests.Words("ComboScore(Clone)/YouWin/Score"));
        Assert.Equal(54900u, GameTests.Money);
    }

    [Fact]
    public void FourBonusIconsAskForTheBonusAndThePokersScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");                // poker, x5: 5,000
        Spin(54000, 0, Bonus);
        Assert.True(Loop.RunUntil(() => Host.Find("View(Clone)/Fx").GetComponentsInChildren<SequenceSpriteAni>().Any(f => f.gameObject.activeSelf), 20f));
        Vector3[] lit = Host.Find("View(Clone)/Fx").GetComponentsInChildren<SequenceSpriteAni>().Where(f => f.gameObject.activeSelf).Select(f => f.transform.localPosition).ToArray();
        // Each cell is 240 apart around the centre, with x = (i % 5 - 2) x 240 and y = (2 - i / 5)
        // x 240. For example, cell 12 is (0, 0) and cell 20 is (-240, -240).
        Assert.Equal(new[] { new Vector3(-240, 240, 0), new Vector3(240, 240, 0), new Vector3(0, 0, 0), new Vector3(-240, -240, 0) }, lit);
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 19), 10f));
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                                    // then the poker plays itself
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "5,000", 60f));
        Assert.NotNull(BonusTests.Record());
        RoundOver();
        Assert.Equal("5,000", GameTests.Words("ComboScore(Clone)/YouWin/Score"));
        // The spin's final money already includes the poker's 5,000.
        Assert.Equal(54000u, GameTests.Money);                                   // 50,000 - 1,000 + 5,000
    }

    [Fact]
    public void AServerWinThatDiffersIsShownAsTheClientCountsItAndTheMoneyIsSetToTheServers()
    {
        EnterGame();
        Spin(51000, 2000, Win);                                                  // the client counts 1,600
        RoundOver();
        Assert.Equal("1,600", GameTests.Words("ComboScore(Clone)/YouWin/Score"));
        Assert.Equal(51000u, GameTests.Money);
        Assert.Equal("51,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel22Again()
    {
        EnterGame();
        Spin(49000, 0, Lose);
        RoundOver();
        GameTests.Home();
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(22) + "/State/Selected").activeSelf);
    }

    /// <summary>The check of a board (rows of five) and its fillers at a bet of 1,000 (odds 0: 0.06, 1: 0.1, 2: 0.2, 3: 0.4,
    /// 4: 0.8, 5: 1.6): the win, each step's linked cells, "bonus" for four 7s or more on the last board.</summary>
    [Theory]
    [InlineData("00034 21450 45012 01234 23450", "", "0")]                                   // three alike: no link
    [InlineData("00003 21450 45012 01234 23450", "1313", "240 0,1,2,3")]                     // four 0s: 4 x 0.06
    [InlineData("55534 51450 45012 01234 23450", "2301", "6400 0,1,2,5")]                    // four 5s, bent: 4 x 1.6
    [InlineData("00603 21450 45012 01234 23450", "1313", "240 0,1,2,3")]                     // a wild stands in
    [InlineData("11622 13420 45012 01234 23450", "3501351", "1200 0,1,2,3,4,5,8")]           // one wild in two clusters
    [InlineData("66034 21450 45012 01234 23450", "", "0")]                                   // two wilds and a 0: three
    [InlineData("00703 21450 45012 01234 23450", "", "0")]                                   // a 7 breaks a link
    [InlineData("71237 21450 45712 01234 73450", "", "0 bonus")]                             // four 7s: the bonus
    [InlineData("71234 21450 45712 01234 73450", "", "0")]                                   // three: none
    [InlineData("12345 44501 00602 44234 13453", "15120 2604 3504", "5900 8,10,11,12,13 10,11,15,16 5,10,15,20")] // x1, x1.5, x2
    [InlineData("00004 21450 45012 01234 23450", "0000 0000 0000 0000 0000 0000 1515", "5640 0,1,2,3 0,1,2,3 0,1,2,3 0,1,2,3 0,1,2,3 0,1,2,3 0,1,2,3")] // x6 at most
    public void TheCheckLinksClustersWithWildsCascadesWithTheComboAndFindsTheBonus(string rows, string fillers, string expected)
    {
        CGameService015Data data = new CGameService015Data(5, 5);
        data.setSushiData(rows.Replace(" ", "").Select(c => c - '0').ToArray());
        data.setSushiFiller(fillers.Replace(" ", "").Select(c => c - '0').ToArray());
        new CGameService015Checker().checkSlotData(data, out CGameService015SpinData spin, out CGameService015RewardData reward);
        // The bet is set after the check, so the total depends only on getTotalWinMoney reading
        // m_iBet.
        reward.m_iBet = 1000;
        // Steps without linked cells are dropped. The bonus is reported when the bonus units reach
        // m_iEnterBonusMinNum.
        string found = reward.getTotalWinMoney() + " " + string.Join(" ", spin.m_iAryListRewardUnits.Where(u => u.Length > 0).Select(u => string.Join(",", u)))
            + (spin.m_iListBonusUnits.Count >= spin.m_iEnterBonusMinNum ? " bonus" : "");
        // With no units, "0 " + "" + " bonus" holds a double space, so it is squeezed and trimmed
        // to "0 bonus".
        Assert.Equal(expected, found.Replace("  ", " ").Trim());
    }
}
