using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// BonusGame04, the penguin (bundle prebonus04): the bonus packet [0x13, 4, bet(4), score(4), odds of turns 1-3]; three
// lives, a Stop a turn (or the game's auto mode), each turn's odds x bet added, odds 0 levels the odds table up.
public class Bonus04Tests
{
    /// <summary>
    /// Looked up on every read, so each use sees the view of the bonus game standing at that
    /// moment.
    /// </summary>
    static BonusGame04.CPenguinView View { get { return Host.Find("Bonus04").GetComponent<BonusGame04.CPenguinView>(); } }
    static bool StopReady() { return Host.Find("Bonus04/UI/BtnStop").GetComponent<Button>().interactable; }

    /// <summary>The help opens first; its close starts the game.</summary>
    static void CloseFirstHelp()
    {
        Assert.True(Host.Find("Bonus04/Help").GetComponent<Canvas>().enabled);
        Host.Click("Bonus04/Help/Window/BtnClose");
    }

    [Fact]
    public void ThePenguinPlaysOnStopsAndItsScoreReachesTheMoney()
    {
        // Bet 90, final 2,250. The odds are 5 at level 0, then 0 (a level-up), then 20 at level 1.
        BonusTests.Enter("13 04 u4:90 u4:2250 05 00 14", score: 2250);     // 5 at level 0, 0 levels up, 20 at level 1
        CloseFirstHelp();
        string[] scores = new string[3];
        for (int turn = 0; turn < 3; turn++)
        {
            Assert.True(Loop.RunUntil(StopReady, 30f));
            Assert.Equal("Life" + (3 - turn), Host.Find("Bonus04/UI/Lives").GetComponent<Image>().sprite.name);
            Host.Click("Bonus04/UI/BtnStop");
            // The last turn does not make Stop ready again, so the wait also ends on the sent
            // record or the win picture.
            Assert.True(Loop.RunUntil(() => StopReady() || BonusTests.Record() != null || Host.Find("Bonus04/UI/Win/m_imgWin").GetComponent<Image>().enabled, 30f));
            scores[turn] = GameTests.Words("Bonus04/UI/Score");
        }
        // 5 x 90 = 450. The level-up adds nothing. Then 20 x 90 = 1,800 brings it to 2,250.
        Assert.Equal(new[] { "450", "450", "2,250" }, scores);
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 20f));
        Assert.Equal("", BonusTests.Record());                              // the game's record is empty
        Assert.Equal("2,250", GameTests.Words("Win(Clone)/Money"));        // the bonus on the bar
        BonusTests.BackToSlot();
        // 5,000 - 90 + 2,250.
        Assert.Equal(7160u, GameTests.Money);
        Assert.Equal("7,160", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void WithNoStopTheGameTurnsAutoOnAndPlaysToItsEnd()
    {
        // 250 x 90 = 22,500.
        BonusTests.Enter("13 04 u4:90 u4:22500 00 00 fa");                  // two level-ups, then level 2's top odds 250
        CloseFirstHelp();
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus04/Auto").GetComponent<Canvas>().enabled, 20f));
        Assert.True(Loop.RunUntil(() => GameTests.Words("Bonus04/UI/Score") == "22,500", 90f));
        // The sky's sprite follows the level, which is 2 after the two level-ups.
        Assert.Equal("m_sprAryBGSky_2", Host.Find("Bonus04/Game/Sky/m_imgBGSky").GetComponent<Image>().sprite.name);
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 20f));
        Assert.Equal("22,500", GameTests.Words("Win(Clone)/Money"));
    }

    [Fact]
    public void TheHelpPausesTheGameAndItsAutoWaitAndClosingGoesOn()
    {
        BonusTests.Enter("13 04 u4:90 u4:2250 05 00 14");
        CloseFirstHelp();
        Assert.True(Loop.RunUntil(StopReady, 20f));
        Host.Click("Bonus04/UI/BtnHelp");                                   // while the Stop waits: its auto wait is off
        Loop.Run(10f);
        Assert.False(Host.Find("Bonus04/Auto").GetComponent<Canvas>().enabled);
        Assert.False(StopReady());
        Host.Click("Bonus04/Help/Window/BtnClose");
        // Stop is ready again at once when the help closes, without running the loop.
        Assert.True(StopReady());
        // Called on the view directly rather than through the button's click.
        View.onClickStop();
        Loop.Run(2f);
        Host.Click("Bonus04/UI/BtnHelp");                                   // in the run: odds, penguin and tweens stand
        Loop.Run(0.5f);
        Transform odds = Host.Find("Bonus04/Game/Info/Odds0").transform;
        Vector3 at = odds.localPosition;
        Loop.Run(10f);
        // Ten seconds with the help open and the odds have not moved.
        Assert.Equal(at, odds.localPosition);
        Assert.Equal(0f, Host.Find("Bonus04/Game/Penguin").GetComponent<Animator>().speed);
        // The first turn's 450 is not added while the game stands.
        Assert.Equal("0", GameTests.Words("Bonus04/UI/Score"));
        Host.Click("Bonus04/Help/Window/BtnClose");
        Loop.Run(1f);
        Assert.NotEqual(at, odds.localPosition);
        // Once resumed, the interrupted turn still scores 5 x 90.
        Assert.True(Loop.RunUntil(() => GameTests.Words("Bonus04/UI/Score") == "450", 20f));
        Assert.False(Host.Find("Bonus04/Help").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void AnOddsNotInItsLevelsTableIsReportedAndCountsAsTheTablesFirst()
    {
        System.Collections.Generic.List<string> logs = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += log;
        // The packet is parsed inside Enter. The handler is removed in finally, so it never
        // outlives this test, even when Enter throws.
        try { BonusTests.Enter("13 04 u4:90 u4:990 09 00 01"); }             // 9 is not a level-0 odds, 1 not a level-1 one
        finally { Application.logMessageReceived -= log; }
        Assert.Contains(logs, l => l.Contains("OddsNum:0 Odds:9[Client]") && l.EndsWith("Bonus004封包解析異常"));
        Assert.Contains(logs, l => l.Contains("OddsNum:2 Odds:1[Client] curLevelData:10,15,20,30,45,60,75,0"));   // checked at level 1
        CloseFirstHelp();
        Assert.True(Loop.RunUntil(StopReady, 20f));
        View.onClickStop();
        Assert.True(Loop.RunUntil(StopReady, 30f));
        // The bad 9 is played as odds 1, so 1 x 90.
        Assert.Equal("90", GameTests.Words("Bonus04/UI/Score"));            // 1 x 90: level 0's first odds
    }

    /// <summary>The game's turns as CPenguinGame plays them: a turn's odds 0 levels up, else bet x odds is added; a life
    /// goes each turn; the game ends with the lives.</summary>
    [Theory]
    [InlineData("05 00 14", "500/0 500/1 2500/1")]                         // 5, level up, 20 of level 1
    [InlineData("1e 0f 01", "3000/0 4500/0 4600/0")]                       // level 0 only: 30, 15, 1
    [InlineData("00 00 fa", "0/1 0/2 25000/2")]                            // two level-ups, then 250 of level 2
    [InlineData("00 4b 00", "0/1 7500/1 7500/2")]                          // the last turn's level-up scores nothing
    public void EachTurnAddsBetTimesItsOddsAndZeroLevelsTheTableUp(string odds, string turns)
    {
        BonusGame04.CPenguinData data = new BonusGame04.CPenguinData();
        // The bet bytes 00 00 00 64 are 100, so odds 5 score 500.
        data.unpackData(("13 04 00 00 00 64 00 00 00 00 " + odds).Split(' ').Select(x => System.Convert.ToByte(x, 16)).ToArray());
        string played = "";
        while (data.hasNextTurn())
        {
            // A turn either levels up or scores, never both. A life goes every turn, including a
            // level-up turn.
            if (data.isOddsLevelUp()) data.levelUp(); else data.addScoreByRule();
            data.minusPengineLife();
            played += (played.Length > 0 ? " " : "") + data.iPlayerScore + "/" + data.iNowLevel;
        }
        Assert.Equal(turns, played);
        // The loop runs until the three lives are gone.
        Assert.Equal(0, data.iPengineLife);
    }
}
