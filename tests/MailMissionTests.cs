/*
 * Checks the mail and daily mission windows against a scripted server. Each test logs a guest into
 * the lobby, pushes the server's count or list packet, and sets a rule that answers the window's
 * request. It then clicks the toolbar button and reads rows, texts and the packets sent. Claims
 * and collects are answered with a 10/1 update whose money and diamond values the toolbar then
 * shows, so the rules set the expected totals outright instead of adding to the login's 5,000.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby's mail and daily missions, opened from the toolbar after a guest's login: the server's packets in, the lists,
// the claims and collects sent out, the rewards washed into the toolbar's money.
public class MailMissionTests
{
    const string Rewards = "MailCanvas/GuiderFrame/RewardscrollPanel/contectItem/";
    const string Missions = "MissionView/Body/Pages/DailyPage(Clone)/Scroll/Content/";
    const string Sys = "u3:40002 u1:1 u1:1 u4:1000 u4:86400 \"SYS\" \"\"";                      // 1,000 coins from the team
    const string Cs = "u3:40003 u1:2 u1:1 u4:500 u1:2 u4:5 u4:86400 \"CS\" \"7\"";             // 500 coins, 5 diamonds
    /// <summary>
    /// A coupon mail with no reward; its "10%" shows up in its message text.
    /// </summary>
    const string Coupon = "u3:40001 u1:0 u4:86400 \"SYS\" \"10%\"";

    static string Sent(int i) { return LobbyTests.Sent(i); }
    static string Text(string path) { return LobbyTests.Text(path); }
    static string Words(string path) { return Host.Find(path).GetComponent<UITools.UICharGenerator>().sWork; }
    static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
    /// <summary>
    /// Steps the loop for the given seconds, two by default, so the window can react before the
    /// checks.
    /// </summary>
    static void Run(string command, float seconds = 2f) { Host.Execute(command); Loop.Run(seconds); }

    /// <summary>The lobby, the server's mail count, and the mail opened on its rewards tab with the given mails.</summary>
    static void OpenMail(int count, string mails)
    {
        LobbyTests.EnterLobby();
        // The pushed 252/0 gives the mail count; the rule answers the window's fc 01 request with
        // that count and the mail bodies.
        Run("push fc 00 u2:" + count + " u2:0", 1f);
        Host.Execute("rule fc 01 => fc 01 u1:" + count + " " + mails);
        Run("click LobbyToolbar/downBar/BtnMail");
    }

    /// <summary>The lobby, the server's daily missions (14/10: reset in 3,600 s, one to collect, the page open, then
    /// number, progress, status a mission), and the mission window opened from the toolbar.</summary>
    static void OpenMissions(string missions)
    {
        LobbyTests.EnterLobby();
        Run("push 0e 0a u3:3600 u1:1 u1:0 " + missions, 1f);
        Run("click LobbyToolbar/downBar/BtnDaily");
    }

    [Fact]
    public void TheMailListsTheRewardsAndAClaimWashesItsCoinsIntoTheMoney()
    {
        // Mail numbers 101 and 102 are 0x65 and 0x66, which the claim packets below carry as
        // eight-byte values.
        OpenMail(2, "u6:101 " + Sys + " u6:102 " + Cs);
        Assert.Equal("fc 01", Sent(0));
        Assert.Equal("A gift from the game team.", Text(Rewards + "0/Msg/Text"));
        Assert.Equal("Your reward for rank 7 in the world ranking.", Text(Rewards + "1/Msg/Text"));
        Assert.Equal(new[] { "500", "5" }, Host.Find(Rewards + "1/Reward").GetComponentsInChildren<Mail.CTrophyRewardItem>()
            .Select(r => r.GetComponentInChildren<Text>().text).ToArray());
        Assert.Equal("1/1", Text("MailCanvas/GuiderFrame/Page"));

        // The claim is answered by a single 10/1 update: money (3) set to 6,000.
        Host.Execute("rule fc 05 => fc 05 01; 0a 01 u1:1 u1:3 u4:6000");
        Run("click " + Rewards + "0/btnGetReward", 4f);
        Assert.Equal("fc 05 00 00 00 00 00 00 00 65", Sent(1));                   // the mail's number as the code sends it
        Assert.Equal("0a ff", Sent(2));                                            // the wash asks for the player's data
        Assert.Equal("6,000", Words("LobbyToolbar/upBar/imageMoney/Money"));
        // The claimed mail has left the list, so the second mail moves up to row 0 and row 1 is
        // hidden.
        Assert.Equal("Your reward for rank 7 in the world ranking.", Text(Rewards + "0/Msg/Text"));
        Assert.False(Active(Rewards + "1"));
    }

    [Fact]
    public void TheDailyMissionsShowTheirProgressAndACollectShowsTheRewardThenTheMoney()
    {
        // Two missions: number 1 at progress 50 with status 1, and number 2 at 2,500 with status
        // 0.
        OpenMissions("u1:2 u2:1 u4:50 u1:1 u2:2 u4:2500 u1:0");
        Assert.Equal("Spin 50 times in any game.", Text(Missions + "0/Summary"));
        Assert.Equal("50/50", Words(Missions + "0/Progress/Value"));
        Assert.Equal("5,000", Words(Missions + "0/Rewards/RewardItem(Clone)/Value"));
        Assert.Equal("Win 10,000 coins in any game.", Text(Missions + "1/Summary"));
        Assert.Equal("2,500/10,000", Words(Missions + "1/Progress/Value"));
        // 2,500 of 10,000 fills a quarter of the bar.
        Assert.Equal(0.25f, Host.Find(Missions + "1/Progress/Bar").GetComponent<Image>().fillAmount);

        Host.Execute("rule 0e 0c => 0e 0c 01 u1:1 u1:1 u4:5000; 0a 01 u1:1 u1:3 u4:10000");
        Run("click " + Missions + "0/BtnCollect");
        Assert.Equal("0e 0c 00 01", Sent(0));
        Assert.Equal("5,000", Words("RewardBox/Page/Rewards/Money/Value"));
        Assert.True(Active(Missions + "0/Complete"));
        // The money reaches the toolbar only after the reward box's own Collect, at the 10,000 the
        // rule's 10/1 update sets.
        Run("click RewardBox/Page/BtnCollect", 3f);
        Assert.Equal("10,000", Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void ClaimAllTakesThePageButItsCouponsAndTheRequestsTabListsAFriendsRequest()
    {
        OpenMail(3, "u6:101 " + Sys + " u6:103 " + Coupon + " u6:102 " + Cs);
        Assert.Equal("A coupon for the store: 10% more coins.", Text(Rewards + "1/Msg/Text"));
        Assert.Equal("btnGetRewardSYS", Host.Find(Rewards + "1").GetComponent<Mail.CMissionRewardItem>().m_btnGetReward.name);
        // The update carries two values: money (3) at 6,500 and diamonds (2) at 105.
        Host.Execute("rule fc 05 => fc 05 01; 0a 01 u1:2 u1:3 u4:6500 u1:2 u4:105");
        Run("click MailCanvas/GuiderFrame/BtnAllReceive", 4f);
        // Claim All sends mails 101 and 102 in one packet and leaves out coupon 103.
        Assert.Equal("fc 05 00 00 00 00 00 00 00 65 00 00 00 00 00 00 00 66", Sent(1));
        Assert.Equal("6,500", Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.Equal("105", Words("LobbyToolbar/upBar/imageGamePoint/GamePoint"));
        Assert.Equal("A coupon for the store: 10% more coins.", Text(Rewards + "0/Msg/Text"));
        Assert.False(Host.Find("MailCanvas/GuiderFrame/BtnAllReceive").GetComponent<Button>().interactable);   // a coupon alone

        Host.Execute("rule fc 0c => fc 0c u1:1 u6:201 u2:4 u4:3600 \"f01\" \"Amy\" \"amy01\"");
        Run("click MailCanvas/GuiderFrame/TabRequest");
        Assert.Equal("fc 0c", Sent(GameServer.Server.received.Count - 1));
        Assert.Equal("Amy", Text("MailCanvas/GuiderFrame/RequestscrollPanel/contectItem/0/Name"));
        Assert.False(Active(Rewards));
        Run("click MailCanvas/GuiderFrame/RequestscrollPanel/contectItem/0/BtnOK");
        // Accepting sends the request's number 201 (0xc9), followed by 01.
        Assert.Equal("fc 03 00 00 00 00 00 00 00 c9 01", Sent(GameServer.Server.received.Count - 1));
    }

    /// <summary>
    /// Status 0 is not reached, 1 is ready to collect and 2 is received; with only one mission, the
    /// second row stays hidden.
    /// </summary>
    [Theory]
    [InlineData(0, 2500, "2,500/10,000", false, false)]       // not yet reached: nothing to collect
    [InlineData(1, 10000, "10,000/10,000", true, false)]      // reached: Collect
    [InlineData(2, 10000, "10,000/10,000", false, true)]      // received: the done mark
    [InlineData(0, 20000, "0/0", false, false)]               // progress beyond the target: the bar shows 0/0
    public void AMissionsStatusAndProgressSetItsRow(int status, int now, string progress, bool collect, bool done)
    {
        OpenMissions("u1:1 u2:2 u4:" + now + " u1:" + status);
        Assert.Equal(progress, Words(Missions + "0/Progress/Value"));
        Assert.Equal(collect, Host.Find(Missions + "0/BtnCollect").GetComponent<Button>().interactable);
        Assert.Equal(done, Active(Missions + "0/Complete"));
        Assert.False(Active(Missions + "1"));
    }

    [Fact]
    public void AFailedCollectShowsTheServersMessageAndALockedPageHidesTheMissions()
    {
        OpenMissions("u1:1 u2:1 u4:50 u1:1");
        // A 00 result byte followed by the server's code; the window shows the matching message,
        // sets no done mark and opens no reward box.
        Host.Execute("rule 0e 0c => 0e 0c 00 u3:9412");
        Run("click " + Missions + "0/BtnCollect");
        Assert.Equal("This mission has nothing to collect.", Text("XMain/UIMsgBox/Body/Message"));
        Assert.False(Active(Missions + "0/Complete"));
        Assert.Null(Host.Find("RewardBox"));

        Run("click XMain/UIMsgBox/Body/BtnOK");
        Run("push 0e 0a u3:3600 u1:0 u1:1 u1:1 u2:1 u4:0 u1:0");                  // the page locked
        Assert.True(Active("MissionView/Body/Pages/DailyPage(Clone)/Lock"));
        // With the page locked (second header byte 1), the mission content's height falls to 0.
        Assert.Equal(0f, ((RectTransform)Host.Find(Missions.TrimEnd('/')).transform).sizeDelta.y);
    }
}
