using System.Collections.Generic;
using System.Linq;
using GameService016;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService016, the 6x6 nesting dolls of level 23 (game 13, service 7016), entered from the map as a player does.
// The spin {21, bet / 100}; the reply [21, 1, final money(4), win(4), plates of 13 bytes: a number, then 12 bytes of three
// base-6 digits: the 36 dolls' colours in rows of six (1-5, 0 the bonus doll)]. Plate after plate LineCheck pays the runs of
// three or more alike on 26 lines (run x colour x bet / 10); the runs' dolls burst and the next plate's colours jump in where
// they stood, the other dolls open one of their four stages; after the last stage they close and jump too, and a closed 0 is
// the bonus doll, which asks for the bonus {19}.
public class GameService016Tests
{
    /// <summary>
    /// Each string is six rows of six colours, the same form that Board returns, so the two compare
    /// directly.
    /// </summary>
    const string Lose = "123451 345123 512345 234512 451234 123451";               // no run of three on any line
    const string Win = "222451 345123 512345 234512 451234 123451";                // three 2s on row 0: 3 x 2 x 100
    const string Win2 = "344451 345123 512345 234512 451234 123451";               // 344 jumped in: three 4s, 1,200
    const string Win3 = "312351 345123 512345 234512 451234 123451";               // 123 jumped in: no run

    /// <summary>A guest with max level 23 and 50,000 logs in (7016 runs), taps the map's button that shows level 23 and plays
    /// it; the game's login reply (09) is all its opening: the dolls change colours until the first spin.</summary>
    static void EnterGame()
    {
        // The login reply (09) is the only opening packet, so Board is only meaningful after a
        // spin.
        GameTests.EnterLevel(23, "GameService016", "09", services: "u2:7016");
    }


    /// <summary>The plates as the server writes them: each its number, then three colours a byte (c0 x 36 + c1 x 6 + c2).</summary>
    static string Plates(params string[] plates)
    {
        // Each plate is prefixed by its number, n in two hex digits. Its 36 colours are packed
        // three to a byte: "222" gives 2 x 36 + 2 x 6 + 2 = 86, written "56". The largest value,
        // "555", is 215 and still fits one byte.
        return string.Join(" ", plates.Select((p, n) =>
        {
            int[] c = p.Replace(" ", "").Select(ch => ch - '0').ToArray();
            return n.ToString("x2") + " " + string.Join(" ", Enumerable.Range(0, 12).Select(i => (c[3 * i] * 36 + c[3 * i + 1] * 6 + c[3 * i + 2]).ToString("x2")));
        }));
    }

    static void Spin(int finalMoney, int win, params string[] plates)
    {
        Host.Execute("rule game 15 => 15 01 u4:" + finalMoney + " u4:" + win + " " + Plates(plates));
        Host.Click("AllButton(Clone)/Spin");
    }

    static void RoundOver()
    {
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 90f));
    }

    static DollUnit[] Units() { return Host.Find("GameService16Main/Canvas/DollPlate").GetComponentsInChildren<DollUnit>(true); }

    /// <summary>The dolls' colours in rows of six, as their first stage's up body shows them (UpC_S).</summary>
    static string Board()
    {
        // The colour is the third character of the up body's sprite name. The true argument keeps
        // inactive dolls in the list, so all 36 are read in order.
        string[] c = Units().Select(u => u.transform.Find("Stage1Doll/Unit/UpBody").GetComponent<Image>().sprite.name.Substring(2, 1)).ToArray();
        return string.Join(" ", Enumerable.Range(0, 6).Select(r => string.Concat(c.Skip(r * 6).Take(6))));
    }

    /// <summary>The plate with the bonus doll (0) in its last cell.</summary>
    static string BonusDoll(string rows) { return rows.Substring(0, rows.Length - 1) + "0"; }

    static string YouWin() { return GameTests.Words("GameService16Main/Canvas/WinScore/YouWin/Score"); }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirPlatesAndTheClientsWinIsSettled()
    {
        EnterGame();
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));            // level 23's bet
        Spin(49000, 0, Lose);
        RoundOver();
        // 1,000 / 100 = 10.
        Assert.Equal(new byte[] { 21, 10 }, GameServer.Server.received[0]);        // 1,000 / 100
        Assert.Equal(Lose, Board());
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        GameServer.Server.received.Clear();
        // 600 = run 3 x colour 2 x 1,000 / 10. The Lose plate is what jumps in after the burst.
        Spin(48600, 600, Win, Lose);
        Assert.True(Loop.RunUntil(() => Board() == Win, 10f));
        Assert.True(Loop.RunUntil(() => Host.Find("GameService16Main/Canvas/LineShower").transform.childCount == 1, 5f));
        Assert.Equal("Line2_3", Host.Find("GameService16Main/Canvas/LineShower").GetComponentInChildren<Image>().sprite.name);
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "600", 20f));
        RoundOver();
        Assert.Equal(Lose, Board());                                                // 1 2 3 jumped in for the burst 2s
        Assert.Equal("600", YouWin());
        Assert.Equal(48600u, GameTests.Money);
        Assert.Equal("48,600", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void ASpinsPlatesCascadeTheRunsBurstingAndTheOtherDollsOpeningAStageAPlate()
    {
        EnterGame();
        // 50,800 = 50,000 - 1,000 + 600 + 1,200 + 0.
        Spin(50800, 1800, Win, Win2, Win3);
        List<string> boards = new List<string>(), wins = new List<string>();
        Assert.True(Loop.RunUntil(() =>
        {
            string b = Board(), w = GameTests.Words("Win(Clone)/Money");
            if (boards.LastOrDefault() != b) boards.Add(b);
            if (wins.LastOrDefault() != w) wins.Add(w);
            return GameTests.Acknowledged();
        }, 90f));
        // The login's dolls keep changing colours before the spin, so recording is only compared
        // from the first plate on.
        Assert.Equal(new[] { Win, Win2, Win3 }, boards.SkipWhile(b => b != Win).Take(3));
        Assert.Equal(new[] { "0", "600", "1,800" }, wins.Take(3));                 // 600, then + 1,200
        Assert.Equal(new[] { 1, 0, 0, 0, 2, 2 }, Units().Take(6).Select(u => u.iCurrentStage));  // burst on the plates, or opened twice
        Assert.Equal(2, Units()[35].iCurrentStage);
        Assert.Equal("1,800", YouWin());
        Assert.Equal(50800u, GameTests.Money);
    }

    [Fact]
    public void TheBonusDollClosingAfterThreePlatesAsksForThePokerAndItsScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 03 u4:1000 u4:5000 05");                  // poker, x5: 5,000
        string third = "333251 345123 512345 234512 451234 123451";                // three 3s (900) by dolls that burst before
        // 2,700 = 600 + 1,200 + 900, and 56,700 adds the poker's 5,000.
        Spin(56700, 2700, BonusDoll(Win), BonusDoll(Win2), BonusDoll(third), "345223 512345 234512 451234 123451 345123");
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p.Length == 1 && p[0] == 19), 40f));
        Assert.Equal("2,700", GameTests.Words("Win(Clone)/Money"));
        Assert.Equal(new Vector3(-252, -150, 0), Host.Find("GameService16Main/Canvas/DollPlate/BonusDoll").transform.localPosition);
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");                                     // then the poker plays itself
        // 7,700 = 2,700 from the plates + 5,000 from the poker.
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "7,700", 60f));
        Assert.NotNull(BonusTests.Record());
        RoundOver();
        Assert.Equal("345223 512345 234512 451234 123451 345123", Board());        // the burst and the closed dolls' new plate
        Assert.Equal("7,700", YouWin());
        Assert.Equal(56700u, GameTests.Money);                                     // 50,000 - 1,000 + 2,700 + 5,000
    }

    [Fact]
    public void AServerWinThatDiffersIsShownAsTheClientCountsItAndTheMoneyIsSetToTheServers()
    {
        EnterGame();
        // The server claims 1,000 where the client counts 600. Only the money takes the server's
        // value.
        Spin(50000, 1000, Win, Lose);                                              // the client counts 600
        RoundOver();
        Assert.Equal("600", YouWin());
        Assert.Equal(50000u, GameTests.Money);
        Assert.Equal("50,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel23Again()
    {
        EnterGame();
        Spin(49000, 0, Lose);
        RoundOver();
        GameTests.Home();
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(23) + "/State/Selected").activeSelf);
    }

    /// <summary>LineCheck over the 26 lines of LineCheckRule, as DollPlate.JudgeLine runs it, at a bet of 1,000: the lines
    /// (line:first cell:run:colour), the win and the dolls that burst.</summary>
    [Theory]
    [InlineData(Lose, "= 0")]                                                                          // no run
    [InlineData(Win, "0:0:3:2 = 600 0,1,2")]                                                           // a row
    [InlineData("423451 445123 412345 234512 451234 123451", "6:0:3:4 = 1200 0,6,12")]                 // a column
    [InlineData("123451 335123 312345 234512 451234 123451", "12:2:3:3 = 900 2,7,12")]                 // the shortest diagonal
    [InlineData("123451 345123 512345 434512 441234 124451", "19:18:3:4 = 1200 18,25,32")]             // ... the other way
    [InlineData("523451 355123 515345 234512 451254 123455", "22:0:6:5 = 3000 0,7,14,21,28,35")]       // six 5s corner to corner
    [InlineData("123333 345123 512345 234512 451234 123451", "0:2:4:3 = 1200 2,3,4,5")]                // four at the end
    [InlineData("111222 345123 512345 234512 451234 123451", "0:0:3:1 0:3:3:2 = 900 0,1,2,3,4,5")]     // two runs on a line
    [InlineData("112111 345123 512345 234512 451234 123451", "0:3:3:1 = 300 3,4,5")]                   // two, then three
    [InlineData("000451 345123 512345 234512 451234 123451", "= 0")]                                   // 0s are no run
    [InlineData("333451 345123 312345 334512 451234 123451", "0:0:3:3 6:0:4:3 = 2100 0,1,2,6,12,18")]  // a row and a column share a doll
    public void TheLinesPayRunsOfThreeOrMoreAlikeTimesTheirColour(string rows, string expected)
    {
        // The live plate is needed because CheckLine reads the dolls' colours and marks bSplash on
        // the scene's units.
        EnterGame();
        DollPlate plate = Object.FindObjectOfType<DollPlate>();
        LineCheck check = Host.Find("GameService16Main/Canvas/LineShower").GetComponent<LineCheck>();
        int[] colours = rows.Replace(" ", "").Select(c => c - '0').ToArray();
        // The test colours are written into the plate's colour array before any line is checked.
        colours.CopyTo(plate.GetUnitColor, 0);
        check.setBetMoney(1000);
        // Every line of LineCheckRule is run. Each run found adds a Line component, gathered
        // below.
        foreach (int[] line in check.GetComponent<LineCheckRule>().m_LineRule)
            check.CheckLine(line, plate);
        Line[] lines = check.GetComponents<Line>();
        string found = string.Join(" ", lines.Select(l => l.m_iLinePos + ":" + l.m_iStartPos + ":" + l.m_iAmount + ":" + l.m_iColor))
            + " = " + lines.Sum(l => l.m_iScore) + " " + string.Join(",", Enumerable.Range(0, 36).Where(i => Units()[i].bSplash));
        // With no run, found is " = 0 ", so the Trim leaves "= 0".
        Assert.Equal(expected, found.Trim());
    }
}
