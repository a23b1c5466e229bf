/*
 * Drives the lobby's wheel, sign-in, festival gift, free-spin and game-trial features end to end
 * through Host commands: "rule" installs a canned server reply, "push" delivers a packet to the
 * client, and "click" taps a UI path. Each test starts with LobbyTests.EnterLobby, often with its
 * rules already installed, because a rule has to exist before the request it answers is sent.
 * Between steps, Loop.Run or Loop.RunUntil advances time so animations and countdowns can
 * progress. Assertions read rendered text, object presence, button state, wheel angles and the
 * packets the client sent, indexed by LobbyTests.Sent(n).
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby's lucky wheel, daily sign-in, festival gifts, free spins and game trial, from a guest's login (test mode off).
public class WheelEventTests
{
    /// <summary>
    /// Shared by the diamond-wheel test and the diamond-spin refusal, each appending its own
    /// trailing fields; the first slot's 500 is what the normal wheel shows at I0.
    /// </summary>
    const string Prizes = "u1:18 01 u4:500 02 u4:5 01 u4:1000 01 u4:2000 02 u4:10 01 u4:3000 01 u4:1000 01 u4:1000 01 u4:1000 01 u4:1000 " +
                          "01 u4:1000 01 u4:1000 01 u4:1000 01 u4:1000 01 u4:1000 01 u4:1000 01 u4:1000 01 u4:1000";   // 251/1: 18 prizes
    /// <summary>
    /// Shared by both sign-in tests; the day-5 test appends a fifth entry after these four.
    /// </summary>
    const string Days = "01 01 u4:1000 01 01 u4:2000 01 02 u4:5 01 01 u4:5000";              // 251/15: days 1-4, a prize each

    /// <summary>
    /// Throws if the path is missing, so use it only on objects the test expects to exist.
    /// </summary>
    static string Words(string path) { return Host.Find(path).GetComponent<UITools.UIModifiedCharGenerator>()._sWords; }
    /// <summary>
    /// Unlike the other helpers, this tolerates a missing object, and it also requires every parent
    /// to be active.
    /// </summary>
    static bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
    static bool Interactable(string path) { return Host.Find(path).GetComponent<Button>().interactable; }
    /// <summary>
    /// Every step is a command followed by simulated time, so the UI can react before the next
    /// assertion.
    /// </summary>
    static void Run(string command, float seconds = 1f) { Host.Execute(command); Loop.Run(seconds); }

    [Fact]
    public void WheelEntranceCountsDownToTheNextWheelAndShowsTheSpeedUp()
    {
        LobbyTests.EnterLobby();
        Run("push 0a 01 01 09 u2:300", 2.5f);                                  // 10/1 type 9: the next wheel in 300 s
        // 300 s reads 05:00, and after about 2.5 s the label shows 04:59 or 04:58, depending on
        // frame timing.
        Assert.Matches("^04:5[89]$", Words("WheelEntrance(Clone)/m_charGenTimer"));
        Run("push 0a 01 01 0d u3:3600", 1.5f);                                 // type 13: sped up for an hour
        Assert.True(Active("WheelEntrance(Clone)/m_charSpeedupTimer"));
        Run("push 0a 01 01 09 u2:0", 1.5f);                                    // ready
        Assert.True(Active("WheelEntrance(Clone)/m_imageGo"));
    }

    [Fact]
    public void WheelStopsOnTheServersPrizeThenTheDiamondWheelOnItsIndexPayingValueTimesOdds()
    {
        LobbyTests.EnterLobby(commands: "rule fb 01 => fb 01 01 " + Prizes + " u1:3 u1:2 \"3 diamonds\" \"Lucky Wheel\"");
        Run("click WheelEntrance(Clone)/Btn", 2f);
        Assert.Equal("500", Words("WheelGame/Body/Normal/Wheel/I0/Value"));
        Host.Click("WheelGame/Body/BtnSpin");
        // The diamond spin becomes clickable only after the normal wheel stops, so this poll waits
        // for the spin to finish.
        Assert.True(Loop.RunUntil(() => Interactable("WheelGame/Body/BtnDiamondSpin"), 10f));
        // The final argument is decimal precision, so small float error in the rest angle still
        // passes.
        Assert.Equal(0f, Host.Find("WheelGame/Body/Normal/Wheel").transform.localEulerAngles.z, 1);   // the first prize up
        Assert.Equal("0a ff", LobbyTests.Sent(1));                             // its 500 washed into the toolbar
        Assert.Equal("6K", Words("WheelGame/Body/Diamond/Wheel/I5/Value"));   // 3,000 x 2
        // Installed only now, so this reply answers the diamond spin and not an earlier request.
        Host.Execute("rule fb 15 => fb 15 01 05");
        Run("click WheelGame/Body/BtnDiamondSpin", 4f);
        Assert.Equal("fb 15", LobbyTests.Sent(2));
        // 20 degrees per slot: index 5 gives -100, and localEulerAngles reports it in 0–360 as
        // 260.
        Assert.Equal(260f, Host.Find("WheelGame/Body/Diamond/Wheel").transform.localEulerAngles.z, 1);  // index 5: -5 x 20
        Assert.True(Loop.RunUntil(() => Host.Find("WheelGame") == null, 10f));
        Assert.Equal("0a ff", LobbyTests.Sent(3));                             // its 6,000 washed, the wheel gone
    }

    [Fact]
    public void SpeedUpOffersComeFromTheServerAndBuyingOneSendsItsDays()
    {
        LobbyTests.EnterLobby(commands: "rule fb 0a 00 => fb 0a 03 01 03 07 u2:10 u2:25 u2:50 00 0a 14");
        Run("push 0a 01 01 09 u2:300");
        Run("click WheelEntrance(Clone)/Btn", 2f);
        // Sorting by descending local y puts the offers in on-screen order, top to bottom,
        // whatever order the lookup returns them in.
        Lobby.CSpeedUpBuyItem[] offers = Object.FindObjectsOfType<Lobby.CSpeedUpBuyItem>().OrderBy(o => -o.transform.localPosition.y).ToArray();
        Assert.Equal(new[] { "1/10", "3/25", "7/50" }, offers.Select(o => o.m_buyDay._sWords + "/" + o.m_buyDiamond._sWords));
        offers[1].m_btnBuy.onClick.Invoke();                                    // the second offer's Buy
        Loop.Run(0.5f);
        Assert.Equal("Speed up the lucky wheel for 3 days with 25 diamonds?", LobbyTests.Text("XMain/UIMsgBox/Body/Message"));
        Run("click XMain/UIMsgBox/Body/BtnOK");
        // The 3 is the days of the chosen second offer, matching the confirmation text.
        Assert.Equal("fb 0b 03", LobbyTests.Sent(1));
        Run("push 0a 01 01 0d u3:259200", 2.5f);                              // the speed-up's end: three days
        // 259200 s is exactly three days, so a second or two later the d:hh:mm display reads
        // 2d:23:59.
        Assert.Equal("2d:23:59", Words("WheelSpeedUp/Body/EndTime"));
    }

    [Fact]
    public void SignInOnDayThreeMarksTheDaysBeforeAndCollectWashesTodaysPrize()
    {
        LobbyTests.EnterLobby(commands: "rule fb 0f => fb 0f 03 " + Days);
        Run("push 0a 01 01 0f ff", 2f);                                        // 10/1 type 15: a sign-in today
        // The tuple checks both values in one assertion: the request went out first, and day 1's
        // 1000 is shown as $1,000.
        Assert.Equal(("fb 0f", "$1,000"), (LobbyTests.Sent(0), Words("SignReward/Body/Days/PrizeItem1/Value")));
        // Today is day 3, so day 2 carries its Mask while day 4, still ahead, has no Mark.
        Assert.True(Active("SignReward/Body/Days/PrizeItem2/Mask"));
        Assert.False(Active("SignReward/Body/Days/PrizeItem4/Mark"));
        Run("click SignReward/Body/BtnCollect", 3f);
        Assert.Equal(("0a ff", null), (LobbyTests.Sent(1), Host.Find("SignReward")));
    }

    [Fact]
    public void DayFivesMysteryBoxOpensOnATapAndItsTicketsGoToTheRewardBox()
    {
        LobbyTests.EnterLobby(commands: "rule fb 0f => fb 0f 05 " + Days + " 01 04 u4:3");
        // The longer wait covers the day-5 tip before the box arrives.
        Run("push 0a 01 01 0f ff", 4f);                                        // the day-5 tip, then the box comes in
        Assert.True(Active("SignReward/Body/MysteryBox/BoxStandby"));
        Run("click SignReward/BtnBox", 2f);
        // This 3 is the value of the fifth entry appended to Days.
        Assert.Equal("3", Words("SignReward/Body/MysteryBox/Prize/Ticket"));
        Run("click SignReward/Body/BtnCollect", 2f);
        Assert.Equal("3", Words("RewardBox/Page/Rewards/Ticket/Value"));
    }

    [Theory]
    [InlineData("V_0_7", typeof(CValentineDayBannerView), typeof(CValentineGiftMgr), 1, "1,000 5,000 10")]
    [InlineData("E_1_3", typeof(CEasterBannerView), typeof(CEasterGiftMgr), 0, "5,000 1,000 10")]
    public void AFestivalsBannerThenItsGiftGameOpenTheTappedGiftOnThePrize(string number, System.Type banner, System.Type gifts, int index, string shown)
    {
        LobbyTests.EnterLobby();
        Run("push d6 01 u2:3 u2:600 \"" + number + "\"", 2f);                  // 214/1: the event's banner
        Assert.NotNull(Host.Find("EventBanner").GetComponent(banner));
        // The banner's 600 s reads 09:59 after the two-second run.
        Assert.Equal("09:59", Words("EventBanner/Body/Time"));
        Run("click EventBanner/Body/BtnGo");
        Run("push d6 02 01 \"" + number + "\" 01 u4:5000 01 u4:1000 02 u4:10", 2f);       // 214/2: its prizes
        Assert.NotNull(Host.Find("EventGame/Body/Gifts(Clone)").GetComponent(gifts));
        // Gift boxes are named from 1, hence index + 1.
        Run("click EventGame/Body/Gifts(Clone)/giftBox" + (index + 1) + "/Gift", 5f);                // the first prize in it, the others around
        Assert.Equal(shown, string.Join(" ", new[] { 1, 2, 3 }.Select(b => Words("EventGame/Body/Gifts(Clone)/giftBox" + b + "/Value"))));
        Run("click EventGame/Body/BtnAccept", 3f);
        Assert.Equal(("0a ff", null), (LobbyTests.Sent(0), Host.Find("EventGame")));
    }

    [Fact]
    public void LobbyFreeSpinsEnterTheirGameAndEndWithTheCongratulations()
    {
        // A reply list separated by "; " makes the game server answer one request with several
        // packets.
        LobbyTests.EnterLobby(commands: new[] { "rule d6 21 => d6 21 01 u2:1", "rule game open => 19 02 u2:200; 09; 0b 00 01 02 03 04 05 06 07 00 01 02 03 04 05 06",
                                                "rule game 14 => 14 01 u4:5000 u4:0 01 02 03 04 05 06 07 00 01 02 03 04 05 06 07" });
        Run("push d6 1e 01 \"FS01\" u2:1 u3:3600 u1:2 u1:5", 2f);              // 214/30: two free spins in game 1
        Assert.Equal("2", Words("FreeSpinBanner/Body/Count"));
        Host.Click("FreeSpinBanner/Body/BtnPlay");
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == "GameService006", 5f));
        Assert.Equal("d6 21", LobbyTests.Sent(0));
        // Both free spins play automatically; 40 s leaves room for two full spins and the end
        // screen.
        Assert.True(Loop.RunUntil(() => Host.Find("FreeSpinEnd") != null, 40f));
        // Each free spin sends one 0x14 request, the packet the "game 14" rule answers, so the
        // count matches the two spins granted.
        Assert.Equal(2, GameServer.Server.received.Count(p => p[0] == 0x14));
    }

    [Fact]
    public void ReSpinAsksForNewFreeSpinsAndTheServersUpdatesChangeThenEndThem()
    {
        LobbyTests.EnterLobby(commands: "rule d6 1f => d6 1f 01 \"FS01\" u2:1 u3:600 u1:3 u1:5");
        // With zero spins left the banner shows the countdown in hh:mm:ss and hides Play in favour
        // of Re-spin.
        Run("push d6 1e 01 \"FS01\" u2:1 u3:600 u1:0 u1:5", 2f);               // none left: the countdown and Re-spin
        Assert.Equal("00:09:59", Words("FreeSpinBanner/Body/Countdown/Time"));
        Assert.False(Active("FreeSpinBanner/Body/BtnPlay"));
        Run("click FreeSpinBanner/Body/BtnReSpin");
        // The count comes from the re-spin reply's 3, not from the earlier push.
        Assert.Equal(("d6 1f", "3"), (LobbyTests.Sent(0), Words("FreeSpinBanner/Body/Count")));
        Assert.True(Active("FreeSpinBanner/Body/BtnPlay"));
        Run("push d6 20 01 \"FS01\" u2:1 u3:600 u1:4 u1:5");                    // 214/32: updated
        Assert.Equal("4", Words("FreeSpinEntrance(Clone)/Spins/Count"));
        Run("push d6 20 00");                                                   // 214/32: the event is over
        // Because of ??, the assertion passes only when both the banner and the entrance are gone.
        Assert.Null(Host.Find("FreeSpinBanner") ?? Host.Find("FreeSpinEntrance(Clone)"));
    }

    [Fact]
    public void GameTrialPlayAsksForItsGameAndEntersIt()
    {
        LobbyTests.EnterLobby(commands: new[] { "rule d6 0c => d6 0c 01", "rule game open => 09; 0b 00 01 02 03 04 05 06 07 00 01 02 03 04 05 06" });
        Run("push d6 0b u2:1 u3:1800", 2f);                                    // 214/11: game 1 for 30 minutes
        Assert.NotNull(Host.Find("GameExperienceEntrance(Clone)"));
        Host.Click("GameExperience/Body/BtnPlay");
        // Both the scene switch and the dialog manager's scene state must change before the game
        // counts as entered.
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == "GameService006" && DialogMgr._eCurrentScene == EExcutedScene.GAME, 5f));
        Assert.Equal("d6 0c 01", LobbyTests.Sent(0));
    }

    [Theory]
    [InlineData("rule fb 01 => fb 01 00 u3:9601", "click WheelEntrance(Clone)/Btn", "This level can't be played now.")]    // wheel refused
    [InlineData("push 0a 01 01 09 u2:300", "push fb 0b 00 u3:30", "You don't have enough diamonds.")]                         // speed-up refused
    [InlineData("push d6 1e 01 \"FS01\" u2:1 u3:600 u1:2 u1:5; rule d6 21 => d6 21 00 u2:1 u3:9601", "click FreeSpinBanner/Body/BtnPlay", "This level can't be played now.")]
    [InlineData("push d6 0b u2:1 u3:1800; rule d6 0c => d6 0c 00 u3:9601", "click GameExperience/Body/BtnPlay", "This level can't be played now.")]
    [InlineData("push d6 1e 01 \"FS01\" u2:1 u3:600 u1:0 u1:200", "click FreeSpinBanner/Body/BtnReSpin", "You don't have enough diamonds.")]   // 100 of 200
    [InlineData("rule fb 15 => fb 15 00 u3:30; rule fb 01 => fb 01 01 " + Prizes + " u1:3 u1:2 \"\" \"\"; click WheelEntrance(Clone)/Btn; click WheelGame/Body/BtnSpin",
                "click WheelGame/Body/BtnDiamondSpin", "You don't have enough diamonds.")]                                            // diamond spin refused
    public void RefusalsAndTooFewDiamondsShowTheirMessageAndStayInTheLobby(string setup, string action, string message)
    {
        LobbyTests.EnterLobby();
        // Each setup command gets 6 s so that wheel spins and popups triggered by earlier commands
        // settle before the action.
        foreach (string command in setup.Split("; ")) Run(command, 6f);
        Run(action, 2f);
        Assert.Equal(message, LobbyTests.Text("XMain/UIMsgBox/Body/Message"));
        // 214/31 is the d6 1f re-spin request, and no case may send it, including the re-spin that
        // lacks diamonds.
        Assert.DoesNotContain(GameServer.Server.received, p => p[0] == 214 && p[1] == 31);   // no re-spin asked without the diamonds
        // Every refusal leaves the player in the lobby scene rather than entering a game.
        Assert.Equal("preLobby", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("d6 02 01 \"V_0_7\" 01 u4:5000 01 u4:1000")]                   // two prizes of three
    [InlineData("d6 02 01 \"V_0_8\" 01 u4:5000 01 u4:1000 02 u4:10")]          // another event's number
    [InlineData("d6 02 00")]                                                    // no prize
    public void APrizePacketThatDoesNotFitTheEventOpensNoGiftGame(string prizes)
    {
        LobbyTests.EnterLobby();
        Run("push d6 01 u2:3 u2:600 \"V_0_7\"");
        // The banner is closed instead of followed, and none of these prize packets may then open
        // a gift game.
        Run("click EventBanner/Body/BtnClose");
        Run("push " + prizes, 2f);
        Assert.Null(Host.Find("EventGame"));
    }

    [Fact]
    public void NoSignInDayOpensNoSignIn()
    {
        LobbyTests.EnterLobby(commands: "rule fb 0f => fb 0f 00");            // day 0: the server has nothing to sign
        Run("push 0a 01 01 0f ff", 2f);
        // Even with nothing to sign, the client still asks the server for the sign-in days.
        Assert.Equal("fb 0f", LobbyTests.Sent(0));
        Assert.Null(Host.Find("SignReward"));
    }
}
