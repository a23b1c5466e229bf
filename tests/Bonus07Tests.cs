using System.Text.RegularExpressions;
using UnityEngine;
using UnityHost;
using Xunit;

// Bonus07, shooting (bundle prebonus07): the packet's 36 rates over rounds of 10, 12 and 14 boards, given to the boards
// in the order they are shot; a round ends on its first repeated rate: a second 0 levels up, another repeat wins
// bet x rate. The game ends with the server's final and the course "round,board,rate. " of every shot.
public class Bonus07Tests
{
    const string Bonus = "01 02 03 04 05 09 09 09 01 02 03 04 05 06 07";
    // bet 90, final 13,500: rounds 1 and 2 end on a second 0, round 3 on a second 150
    const string ThreeRounds = "13 07 u4:90 u4:13500 0f 1e 00 0a 00 14 19 23 28 2d 3c 00 50 00 41 46 4b 55 5a 5f 64 37 6e 96 c8 96 78 82 8c a0 aa b4 be d2 dc e6";
    // bet 90, final 5,850: round 1 ends on a second 0, round 2 on a second 65; round 3 is not reached
    const string SecondRound = "13 07 u4:90 u4:5850 00 14 00 0a 0f 19 1e 23 28 2d 3c 41 50 41 46 4b 55 5a 5f 64 37 2d 00 00 00 00 00 00 00 00 00 00 00 00 00 00";

    /// <summary>
    /// Filled by the game's end callback. Open resets them to -1 and null, so these values mean the
    /// callback has not run yet.
    /// </summary>
    static int s_score;
    static string s_course;

    /// <summary>The game alone, made from its bundle and started as the selector does; the help is shown first unless
    /// the player's settings say not to.</summary>
    static void Open(string packet, bool help = false)
    {
        Setup.FreshDevice();
        Setup.Boot();
        // Turns the help off for this start only. The help test passes help: true and leaves the
        // setting as it is.
        if (!help) PlayerPrefs.SetInt("LocalSettings.BonusHelp", 0);
        GameObject go = Object.Instantiate(Host.table.Asset("prebonus07"));
        // Instantiate names the copy with "(Clone)". The tests' paths expect the plain name.
        go.name = "prebonus07";
        Bonus07.ShootingGame game = go.GetComponent<Bonus07.ShootingGame>();
        s_score = -1;
        s_course = null;
        // Init comes before InitialGameData, so the callback is in place before the game can end.
        game.Init((score, course) => { s_score = score; s_course = course; });
        game.InitialGameData(GameServer.Server.Parse(packet));
        Loop.Run(1f);
    }

    /// <summary>Shoots the first boards of each round in order ("5 4 4": five of round 1, four of round 2...), waiting
    /// for the next round to come up after each.</summary>
    static void Shoot(string shots)
    {
        string[] rounds = shots.Split(' ');
        for (int r = 0; r < rounds.Length; r++)
        {
            for (int b = 0; b < int.Parse(rounds[r]); b++)
            {
                // Scene paths number the rounds from 1. The course record numbers rounds and
                // boards from 0.
                Host.Click("Round" + (r + 1) + "/Board_" + b);
                Loop.Run(0.5f);
            }
            // Gives the round's ending and the next round's arrival time to finish before the next
            // shots.
            Loop.Run(9f);
        }
    }

    static bool Shot(int round, int board) { return Host.Find("Round" + round + "/Board_" + board).GetComponent<Bonus07.Board>().bShoot; }
    static bool Enabled(string path) { return Host.Find(path).GetComponent<Canvas>().enabled; }

    [Fact]
    public void TheGamePlaysOnClicksShowsItsScoreSendsItsRecordAndTheSlotCountsIt()
    {
        BonusTests.Enter(ThreeRounds, score: 13500);
        Assert.True(Enabled("prebonus07/Help"));                            // the help first; the game starts as it closes
        Host.Click("prebonus07/Help/Page/BtnClose");
        Loop.Run(1f);
        Shoot("5 4 4");
        Assert.Equal("13,500", GameTests.Words("prebonus07/View/Score/Money"));
        Assert.True(Host.Find("prebonus07/View/YouWin").activeSelf);
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 10f));
        // Round 1 ends on its second 0, round 2 on its second 0, and round 3 on its second 150.
        Assert.Equal("0,0,15. 0,1,30. 0,2,0. 0,3,10. 0,4,0. 1,0,60. 1,1,0. 1,2,80. 1,3,0. 2,0,110. 2,1,150. 2,2,200. 2,3,150. ", BonusTests.Record());
        Assert.Equal("13,500", GameTests.Words("Win(Clone)/Money"));        // the bonus on the bar, then its big win
        Assert.True(Loop.RunUntil(() => Host.Find("BigWin/Money") != null && GameTests.Words("BigWin/Money") == "13,500", 5f));
        BonusTests.BackToSlot();
        Assert.Equal(18410u, GameTests.Money);                              // 5,000 - 90 + 13,500
        Assert.Equal("18,410", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void WithNoClickTheRoundsPlayByThemselvesAfterSixSeconds()
    {
        Open(SecondRound);
        Loop.Run(5f);
        // At 5 s no board has been shot and auto-play has not begun.
        Assert.False(Enabled("prebonus07/Auto"));
        Assert.False(Shot(1, 0) || Shot(1, 5) || Shot(1, 9));
        Loop.Run(1f);
        Assert.True(Enabled("prebonus07/Auto"));                            // auto-play: a random board each half second
        Assert.True(Loop.RunUntil(() => s_course != null, 60f));
        // The auto picks choose random boards, so only the rates are fixed. Round 2 has 12 boards,
        // so its index may have two digits.
        Assert.Matches(new Regex(@"^0,\d,0\. 0,\d,20\. 0,\d,0\. 1,\d+,60\. 1,\d+,65\. 1,\d+,80\. 1,\d+,65\. $"), s_course);
        Assert.Equal(5850, s_score);
        Assert.False(Enabled("prebonus07/Auto"));                           // closed as the score shows
    }

    [Fact]
    public void TheHelpPausesTheGameAndClosingItResumes()
    {
        Open(SecondRound, help: true);
        Loop.Run(10f);
        // Ten seconds pass, but the six-second wait has not started while the first help is open.
        Assert.False(Enabled("prebonus07/Auto"));                           // the help first: no round runs yet
        Host.Click("prebonus07/Help/Page/BtnClose");
        Loop.Run(2f);
        Assert.False(Enabled("prebonus07/Help"));
        Host.Click("prebonus07/View/BtnHelp");
        Loop.Run(1f);
        Assert.True(Enabled("prebonus07/Help"));
        Assert.Equal(0f, Host.Find("prebonus07/View/Ani/Arrow").GetComponent<Animator>().speed);
        Loop.Run(10f);
        Assert.False(Enabled("prebonus07/Auto"));                           // the wait for auto-play is paused
        Host.Click("prebonus07/Help/Page/BtnClose");
        Loop.Run(1f);
        Assert.Equal(1f, Host.Find("prebonus07/View/Ani/Arrow").GetComponent<Animator>().speed);
        // A second after the help closes, auto-play is still off, because the wait is counted from
        // the start again.
        Assert.False(Enabled("prebonus07/Auto"));
        Loop.Run(6f);
        Assert.True(Enabled("prebonus07/Auto"));                            // resumed: the six-second wait starts again
    }

    [Theory]
    // a second 25 at the third shot: a win of 90 x 25 in round 1
    [InlineData("13 07 u4:90 u4:2250 19 32 19 0a 0f 14 1e 23 28 2d 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00", "3",
                "2,250", 2250, "0,0,25. 0,1,50. 0,2,25. ")]
    // a second 0 levels up, then a second 65 wins 90 x 65 in round 2
    [InlineData(SecondRound, "3 4", "5,850", 5850, "0,0,0. 0,1,20. 0,2,0. 1,0,60. 1,1,65. 1,2,80. 1,3,65. ")]
    // the game's own test packet at bet 90: two level-ups, then a second 110 (shown as 21, 90 x 110); the game ends with
    // the server's final 8,000, the client shows its own 9,900
    [InlineData("13 07 u4:90 u4:8000 0f 1e 0a 00 00 1e 28 00 0a 0f 3c 50 41 00 46 37 00 00 4b 00 37 4b 6e 78 8c a0 c8 6e 6e 96 8c a0 b4 c8 c8 78", "5 7 6",
                "9,900", 8000, "0,0,15. 0,1,30. 0,2,10. 0,3,0. 0,4,0. 1,0,60. 1,1,80. 1,2,65. 1,3,0. 1,4,70. 1,5,55. 1,6,0. 2,0,110. 2,1,120. 2,2,140. 2,3,160. 2,4,200. 2,5,110. ")]
    public void TheFirstRepeatEndsARoundWithAWinOrALevelUp(string packet, string shots, string shown, int final, string course)
    {
        Open(packet);
        Shoot(shots);
        // This is the client's own shown total. The callback below gets the server's final.
        Assert.Equal(shown, GameTests.Words("prebonus07/View/Score/Money"));
        Assert.True(Loop.RunUntil(() => s_course != null, 10f));
        Assert.Equal(final, s_score);
        Assert.Equal(course, s_course);
    }
}
