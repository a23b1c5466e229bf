/*
 * Tests the cup bonus game in two ways: played through the running slot, and through its data
 * class alone. The UI tests open the game with Start, which sends the packet through the slot's
 * bonus path and closes the help. They then wait on the cups' Button component, the auto panel's
 * Canvas or the animator speeds to follow the game's state. The data tests feed the same packet
 * text to CupGameData and check the odds it deals and the rewards it pays each round.
 */
using System.Linq;
using BonusGame06;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// BonusGame06, the cups (bundle prebonus06): the packet [0x13, 6, bet(4), final(4), rounds(1), rounds x [result, odd, odd,
// odd]]; each round the chosen cup gets the result, the others the three odds; a round pays result x bet.
public class Bonus06Tests
{
    /// <summary>
    /// Three rounds, as result then its three odds: 5 with 2, 3, 10; 0 with 4, 6, 8; 3 with 2, 5,
    /// 0. This gives 450, 0 and 270.
    /// </summary>
    const string A = "13 06 u4:90 u4:720 03 05 02 03 0a 00 04 06 08 03 02 05 00";     // (5 + 0 + 3) x 90
    /// <summary>
    /// Two rounds: 15 with 3, 5, 10, then 2 with 0, 4, 6.
    /// </summary>
    const string B = "13 06 u4:90 u4:1530 02 0f 03 05 0a 02 00 04 06";                // (15 + 2) x 90

    /// <summary>
    /// This reads the Button component's enabled flag, not interactable; the game switches it to
    /// take or refuse a pick.
    /// </summary>
    static bool CupsTakeAPick() { return Host.Find("prebonus06/Cups/Cup0").GetComponent<Button>().enabled; }
    static bool AutoPanel() { return Host.Find("prebonus06/Auto").GetComponent<Canvas>().enabled; }
    static float Speed(string path) { return Host.Find(path).GetComponent<Animator>().speed; }
    /// <summary>
    /// The four odds labels joined with spaces. Callers split them again and sort as strings, so
    /// "x10" comes before "x2".
    /// </summary>
    static string Odds() { return string.Join(" ", Enumerable.Range(0, 4).Select(i => GameTests.Words("prebonus06/Odds/Odd" + i))); }

    /// <summary>The bonus game stands after the cutscene with its help open; closing the help starts it.</summary>
    static void Start(string packet, int score = 0)
    {
        // The help must be open at this point; closing it is what starts the game.
        BonusTests.Enter(packet, score: score);
        Assert.True(Host.Find("prebonus06/Help").GetComponent<Canvas>().enabled);
        Host.Click("prebonus06/Help/Page/BtnClose");
    }

    [Fact]
    public void ThreeRoundsPlayedOnClicksScoreTheirResultsTimesTheBetAndTheScoreReachesTheSlot()
    {
        Start(A, 720);
        Assert.True(Loop.RunUntil(() => CupsTakeAPick(), 20f));
        Assert.Equal("90", GameTests.Words("prebonus06/Score/Bet"));
        Host.Click("prebonus06/Cups/Cup2");
        Loop.Run(1f);
        Assert.Equal("x5", GameTests.Words("prebonus06/Odds/Odd2"));                      // the result under the chosen cup
        // The other three cups show round 1's odds 2, 3 and 10 in some order.
        Assert.Equal(new[] { "x10", "x2", "x3", "x5" }, Odds().Split(' ').OrderBy(o => o));
        Assert.True(Loop.RunUntil(() => CupsTakeAPick(), 25f));
        // 5 x 90 after round 1.
        Assert.Equal("450", GameTests.Words("prebonus06/Score/Total"));
        Host.Click("prebonus06/Cups/Cup0");                                                 // result 0: the collect picture
        Loop.Run(1f);
        Assert.True(Host.Find("prebonus06/Odds/Odd0/Collect").GetComponent<Image>().enabled);
        Assert.True(Loop.RunUntil(() => CupsTakeAPick(), 25f));
        Host.Click("prebonus06/Cups/Cup3");
        Assert.True(Loop.RunUntil(() => GameTests.Words("prebonus06/Score/Show") == "720", 15f));
        Assert.Equal("720", GameTests.Words("prebonus06/Score/Total"));
        Assert.False(AutoPanel());
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 5f));
        Assert.Equal("", BonusTests.Record());                                              // GameOver(score, string.Empty)
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "720", 5f)); // the bar takes the server's 720
        BonusTests.BackToSlot();
        Assert.Equal(5630u, GameTests.Money);                                               // 5,000 - 90 + 720
    }

    [Fact]
    public void WithNoCupClickedTheGamePicksItselfAndScoresAsTheRulesSay()
    {
        Start(B);
        // The wait covers the shuffle after the help closes plus the six-second wait before the
        // auto pick.
        Assert.True(Loop.RunUntil(() => AutoPanel(), 30f));                                 // 6 s after the shuffle
        Assert.True(Loop.RunUntil(() => GameTests.Words("prebonus06/Score/Show") == "1,530", 40f));
        Assert.Equal("1,530", GameTests.Words("prebonus06/Score/Total"));
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 5f));
        BonusTests.BackToSlot();
    }

    [Fact]
    public void TheHelpPausesTheShuffleAndTheAutoPickAndClosingResumesThem()
    {
        Start(A);
        // Eight seconds lands inside the shuffle, so the pause hits running animators.
        Loop.Run(8f);                                                                       // the shuffle: 5.6 s to 13.9 s
        Host.Click("prebonus06/BtnHelp");
        Assert.Equal(0f, Speed("prebonus06/Cups/m_ani3DBear"));
        Assert.Equal(0f, Speed("prebonus06/Cups/Cup0/m_aniCup"));
        Loop.Run(20f);
        // With the help open, twenty seconds pass without the cups taking a pick.
        Assert.False(CupsTakeAPick());
        Host.Click("prebonus06/Help/Page/BtnClose");
        Loop.Run(1f);
        Assert.Equal(1f, Speed("prebonus06/Cups/m_ani3DBear"));
        Assert.False(CupsTakeAPick());
        // After closing, the rest of the shuffle finishes within six seconds.
        Assert.True(Loop.RunUntil(() => CupsTakeAPick(), 6f));
        Host.Click("prebonus06/BtnHelp");                                                   // the countdown to the auto pick
        Loop.Run(10f);
        Assert.False(AutoPanel());
        Host.Click("prebonus06/Help/Page/BtnClose");
        // The countdown picks up again after the help closes, so the auto panel shows within seven
        // seconds.
        Assert.True(Loop.RunUntil(() => AutoPanel(), 7f));
    }

    static CupGameData Data(string packet)
    {
        CupGameData data = new CupGameData();
        // The packet text is parsed the same way the server rules in Enter parse it.
        data.unpackData(GameServer.Server.Parse(packet));
        return data;
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void TheChosenCupGetsTheResultAndTheOthersTheThreeOdds(int cup)
    {
        // One round: result 7 under the chosen cup, odds 2, 3, 4 elsewhere.
        CupGameData data = Data("13 06 u4:10 u4:70 01 07 02 03 04");
        // Ten calls, so each call must keep the rule even if the order of the other three changes
        // between calls.
        for (int i = 0; i < 10; i++)
        {
            int[] odds = data.getSelectedCupOddsResult(cup);
            Assert.Equal(7, odds[cup]);
            Assert.Equal(new[] { 2, 3, 4 }, odds.Where((o, j) => j != cup).OrderBy(o => o));
        }
    }

    [Theory]
    [InlineData(A, "450 0 270", 720, true)]
    [InlineData("13 06 u4:250 u4:0 01 00 02 03 04", "0", 0, true)]                        // one round, nothing won
    [InlineData("13 06 u4:40 u4:999 02 0f 03 05 0a 02 00 04 06", "600 80", 680, false)]   // the server's final is 999
    public void EachRoundPaysItsResultTimesTheBetAndTheGameEndsAfterItsRounds(string packet, string rewards, int total, bool agrees)
    {
        CupGameData data = Data(packet);
        foreach (int reward in rewards.Split(' ').Select(int.Parse))
        {
            Assert.True(data.bHasNextRound);
            Assert.Equal(reward, data.getRoundReward());
            // A round counts as good exactly when its reward is above zero, so result 0 is bad.
            Assert.Equal(reward > 0, data.getSelectResultGoodOrBad());
            data.roundOver();
        }
        Assert.False(data.bHasNextRound);
        Assert.Equal(total, data.getNowScore());
        // True only when the summed rewards equal the packet's final. With bet 40, 600 + 80 = 680
        // does not equal 999.
        Assert.Equal(agrees, data.checkFinalScore());
    }
}
