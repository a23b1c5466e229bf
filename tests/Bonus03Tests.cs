using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// Bonus03, poker (bundle prebonus03): big or small against 7. The bonus packet [0x13, 3, bet(4), score(4), odds]: the odds
// byte (x1 2 5 8 10 15 20 25 50) gives the number of wins (none to eight); the guesses win that many times, then one loses
// (eight wins end on the top odds); the score is odds x bet. The record: "guess:suit point" a guess (0 big, 1 small).
public class Bonus03Tests
{
    static bool Offered() { return Host.Find("Bonus03/Big").GetComponent<Button>().interactable; }
    static string Shown(string path) { GameObject go = Host.Find(path); return go == null ? null : go.GetComponent<UITools.UICharGenerator>().sWork; }

    /// <summary>Closes the help that opens first, guesses (B big, S small) each time Big and Small are offered, and runs
    /// until the record is sent; returns the score the game's win showed last.</summary>
    static string Play(string guesses)
    {
        Host.Click("Bonus03/Help/Page/Close");
        foreach (char g in guesses)
        {
            Assert.True(Loop.RunUntil(Offered, 30f));
            Host.Click(g == 'B' ? "Bonus03/Big" : "Bonus03/Small");
        }
        string score = null;
        // The win board may be gone by the time the record is sent, so the last score shown is
        // kept.
        Assert.True(Loop.RunUntil(() => { score = Shown("Bonus03/Win/Board/Score") ?? score; return BonusTests.Record() != null; }, 30f));
        return score;
    }

    /// <summary>The record's guesses ("BS..."); each card is on the guessed side of 7 for the wins, on the other for the
    /// loss that follows (none after eight); no 7 and no card twice.</summary>
    static string Guesses(string record, int wins)
    {
        // Empty pieces are dropped, such as after a trailing comma. Each remaining piece is
        // "g:sp", with the guess at 0, the suit at 2 and the point at 3.
        string[] g = record.Split(',').Where(s => s.Length > 0).ToArray();
        // After eight wins the top odds end the game, so no losing card follows.
        Assert.Equal(wins == 8 ? 8 : wins + 1, g.Length);
        // Substring(2) is the suit and point, so a card dealt twice would shrink the distinct
        // count.
        Assert.Equal(g.Length, g.Select(s => s.Substring(2)).Distinct().Count());
        for (int i = 0; i < g.Length; i++)
        {
            // A is 1, T is 10 and K is 13; Q gives 11 + 1 = 12.
            int point = "A23456789TJQK".IndexOf(g[i][3]) + 1;
            Assert.InRange(g[i][2], '0', '3');                                 // the suit
            Assert.NotEqual(7, point);
            // A winning guess needs the card on its own side of 7. The losing one that follows
            // needs the card on the other side.
            Assert.Equal(i < wins, g[i][0] == '0' ? point > 7 : point < 7);
        }
        return new string(g.Select(s => s[0] == '0' ? 'B' : 'S').ToArray());
    }

    [Fact]
    public void ClickedGuessesWinTwiceThenLoseAndTheScoreReachesTheSlot()
    {
        BonusTests.Enter("13 03 u4:90 u4:450 05", score: 450);              // x5: two wins
        Assert.Equal("90", GameTests.Words("Bonus03/Bet"));
        Assert.Equal("450", Play("BSB"));
        Assert.Equal("BSB", Guesses(BonusTests.Record(), 2));
        Assert.Equal("450", GameTests.Words("Win(Clone)/Money"));          // the slot's bar
        BonusTests.BackToSlot();
        Assert.Equal(5360u, GameTests.Money);                               // 5,000 - 90 + 450
    }

    [Fact]
    public void ABonusWithNothingToPlayAfterThePokerScoresNothing()
    {
        BonusTests.Enter("13 03 u4:90 u4:450 05", score: 450);
        Play("BSB");
        BonusTests.BackToSlot();
        Host.Execute("rule game 13 => 13 00 00 00 00 00 u4:0");            // type 0: nothing to play
        Host.Execute("rule game 14 => 14 01 u4:5270 u4:0 01 02 03 04 05 09 09 09 01 02 03 04 05 06 07");
        int sent = GameServer.Server.received.Count;
        string shown = "0";
        Host.Click("AllButton(Clone)/Spin");
        // Any non-zero win the bar shows, even briefly, is caught here.
        Assert.True(Loop.RunUntil(() => { if (GameTests.Words("Win(Clone)/Money") != "0") shown = GameTests.Words("Win(Clone)/Money"); return GameTests.Acknowledged(sent); }, 30f));
        Assert.Equal("0", shown);                                           // the bar's win stays 0
        Assert.Equal(5270u, GameTests.Money);
    }

    [Fact]
    public void WithoutClicksTheGamePlaysItselfSixSecondsAfterTheGuessIsOffered()
    {
        BonusTests.Enter("13 03 u4:90 u4:180 02");                          // x2: one win
        Host.Click("Bonus03/Help/Page/Close");
        Assert.True(Loop.RunUntil(Offered, 30f));
        // After 5.5 s the auto play has not begun; the next check shows it starts within 6.5 s.
        Loop.Run(5.5f);
        Assert.False(Host.Find("Bonus03/Auto").GetComponent<Canvas>().enabled);
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Auto").GetComponent<Canvas>().enabled, 1f));
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 30f));
        Guesses(BonusTests.Record(), 1);
        Assert.Equal("180", GameTests.Words("Win(Clone)/Money"));
    }

    [Theory]
    [InlineData("13 03 u4:90 u4:90 01", "S", 0, "90")]                     // x1: the first guess loses, the bet is kept
    [InlineData("13 03 u4:90 u4:4500 32", "BSBSBSBS", 8, "4,500")]         // x50: eight wins, the top odds end it
    public void TwoPacketsScoreTheirOddsTimesTheBet(string packet, string guesses, int wins, string score)
    {
        BonusTests.Enter(packet);
        Assert.Equal(score, Play(guesses));
        Assert.Equal(guesses, Guesses(BonusTests.Record(), wins));
    }

    [Fact]
    public void TheHelpPausesTheGameAndClosingItResumes()
    {
        BonusTests.Enter("13 03 u4:90 u4:450 05");
        Host.Click("Bonus03/Help/Page/Close");
        Assert.True(Loop.RunUntil(Offered, 30f));
        Host.Click("Bonus03/Big");
        Loop.Run(0.7f);                                                      // the card is being dealt
        Host.Click("Bonus03/BtnHelp");
        Loop.Run(8f);
        Assert.True(Host.Find("Bonus03/Help").GetComponent<Canvas>().enabled);
        Assert.Null(Host.Find("Bonus03/OddsBar/X2").GetComponent<Image>().sprite);
        Assert.Equal("90", GameTests.Words("Bonus03/Score"));
        Host.Click("Bonus03/Help/Page/Close");
        Assert.True(Loop.RunUntil(Offered, 10f));                          // dealt, odds up, the next guess offered
        Assert.Equal("X2lit", Host.Find("Bonus03/OddsBar/X2").GetComponent<Image>().sprite.name);
        Assert.Equal("180", GameTests.Words("Bonus03/Score"));
        Assert.False(Host.Find("Bonus03/Help").GetComponent<Canvas>().enabled);
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 1)]
    [InlineData(5, 2)]
    [InlineData(8, 3)]
    [InlineData(10, 4)]
    [InlineData(15, 5)]
    [InlineData(20, 6)]
    [InlineData(25, 7)]
    [InlineData(50, 8)]
    public void TheOddsByteGivesTheWinsAndTheScoreIsOddsTimesTheBet(int odds, int wins)
    {
        // The largest score, 50 * 250 = 12500, fits in the two low bytes the packet below fills.
        int score = odds * 250;
        Bonus03.PokerGameData data = new Bonus03.PokerGameData();
        // The bet and the score are big-endian: 0 0 0 250 is 250, and odds 50 give 12500 as 0x30
        // 0xD4.
        data.UnpackData(new byte[] { 0x13, 3, 0, 0, 0, 250, 0, 0, (byte)(score >> 8), (byte)score, (byte)odds });
        Assert.Equal(wins, data.getGameTimes());
        for (int i = 0; i < wins; i++)
        {
            Assert.False(data.checkOddsMax());
            // Each win raises the odds one step and adds to the score, until the top odds.
            data.AddOddsAndScore();
        }
        Assert.Equal(score, data.iPlayerScore);
        Assert.True(data.checkScoreSame());                                  // the server's score
        Assert.Equal(wins == 8, data.checkOddsMax());
    }
}
