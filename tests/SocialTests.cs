/*
 * Exercises the lobby's social windows (friends, world ranking and lotto) against a fake server,
 * checking both what is shown and which requests go out. Friend rows are built by Friend from a
 * fixed stats tail, while the ranking reply and the lotto draw are whole packets held in
 * constants. Sent indexes skip the 12/10 suggestions request, so index 0 is the first request a
 * test's own clicks cause. Most tests start from LobbyTests.EnterLobby. The invite test instead
 * wipes the device, boots and logs in through the login scene, so it can choose a guest or
 * Facebook login.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby's friends, world ranking and lotto, from the toolbar's buttons (test mode off).
public class SocialTests
{
    const string Friends = "Social/Body/Pages/Friends(Clone)/Scroll/Content/";
    const string RequestPage = "Social/Body/Pages/Request(Clone)/Scroll/Content/";
    const string Suggestions = "Social/Body/Pages/Suggest(Clone)/Scroll/Content/";
    const string Invite = "Social/Body/Pages/Invite(Clone)/";
    const string Rank = "WorldRanking/Body/";
    const string Lotto = "Lotto/Body/";
    const string Stats = "u4:1 u2:0 u2:5 u4:1000 u4:10 u2:0 u2:0 u2:0 u2:0";    // VIP, head, level 5, money, diamonds, counts
    /// <summary>
    /// Four ranked rows, then the player's own rank 9 with its score and prize. u3:3600 is the time
    /// left, 3600 s, which is shown as 01:00:00.
    /// </summary>
    const string RankReply = "fd 64 01 u3:3600 u1:4 u1:1 \"p1\" \"p1acc\" \"Ace\" 00 00 00 00 00 0f 42 40 u4:50000 u1:2 \"p2\" \"p2acc\" \"Bee\" 00 00 00 00 00 07 a1 20 u4:30000 " +
                             "u1:3 \"p3\" \"p3acc\" \"Cat\" 00 00 00 00 00 03 d0 90 u4:10000 u1:4 \"p4\" \"p4acc\" \"Dan\" 00 00 00 00 00 01 86 a0 u4:5000 u1:9 00 00 00 00 27 10 u4:100";
    // 251/2: money, six numbers (the ticket), [again: six more], six numbers (the draw, shuffled), the next draw's diamonds, the ticket's number
    const string Draw = "fb 02 01 01 u4:250000 u1:3 u1:12 u1:25 u1:31 u1:40 u1:44 u1:7 u1:12 u1:19 u1:31 u1:38 u1:44 u1:5 \"LT-0001\"";

    static string Sent(int i) { return Requests(i); }
    /// <summary>The i-th request sent, leaving out the suggestions' {12,10} that opening the window sends until they came.</summary>
    static string Requests(int i) { return GameServer.Server.received.Select(GameServer.Server.Hex).Where(p => p != "0c 0a").ElementAt(i); }
    static string Text(string path) { return LobbyTests.Text(path); }
    /// <summary>
    /// The id's expected bytes, in the same hex text as the received packets.
    /// </summary>
    static string Hex(string id) { return GameServer.Server.Hex(A.be.se(id)); }
    static void Run(string command, float seconds = 0.5f) { Host.Execute(command); Loop.Run(seconds); }
    static void Click(string path, float seconds = 0.5f) { Host.Click(path); Loop.Run(seconds); }
    /// <summary>
    /// Online "ff" puts a friend among the online ones, while a number is days since last online.
    /// Gift "00" leaves the gift button off.
    /// </summary>
    static string Friend(string id, string name, string online, string gift) { return "\"" + id + "\" \"" + id + "acc\" \"" + name + "\" u1:0 " + online + " " + gift + " \"TW\" " + Stats; }
    /// <summary>
    /// Sorted, so the check does not depend on the order in which the balls are shown.
    /// </summary>
    static int[] Balls(string path) { return Host.Find(path).GetComponentsInChildren<Lobby.CLottoViewUnitBall>().Select(b => b.iNumber).OrderBy(n => n).ToArray(); }

    [Fact]
    public void FriendsListOnlineFirstAndTheirGiftAndHeadSendTheirRequests()
    {
        LobbyTests.EnterLobby();
        Run("push 0c 0b 03 " + Friend("f1", "Amy", "u1:3", "ff") + " " + Friend("f2", "Bob", "ff", "00") + " " + Friend("f3", "Cid", "ff", "00"));
        Click("LobbyToolbar/downBar/BtnSocial", 1f);
        // The two online friends fill page 0 in an order the test does not fix, hence the sort.
        // Amy, away three days, is on page 1.
        Assert.Equal(new[] { "Bob", "Cid" }, new[] { Text(Friends + "0/friendItem_0/Name"), Text(Friends + "0/friendItem_1/Name") }.OrderBy(n => n));
        Assert.Equal("Amy", Text(Friends + "1/friendItem_0/Name"));
        Assert.Equal("Online 3 days ago", Text(Friends + "1/friendItem_0/LastTime"));
        Assert.False(Host.Find(Friends + "0/friendItem_0/BtnGift").GetComponent<Button>().interactable);   // no gift left today

        Click(Friends + "1/friendItem_0/BtnGift");
        Click(Friends + "1/friendItem_0/Head");
        // Gift sends 12/6 and the head sends 12/15, each followed by Amy's id.
        Assert.Equal(new[] { "0c 06 " + Hex("f1"), "0c 0f " + Hex("f1") }, new[] { Sent(0), Sent(1) });
    }

    [Fact]
    public void ARequestIsAcceptedOrRejectedAfterTheQuestion()
    {
        LobbyTests.EnterLobby();
        Run("push 0c 0d 01 " + Friend("p7", "Pal", "u1:1", "ff"));
        Click("LobbyToolbar/downBar/BtnSocial");
        Click("Social/Body/TabRequest");
        Assert.Equal("Pal wants to be your friend.", Text(RequestPage + "0/Msg"));
        Assert.False(Host.Find("LobbyToolbar/downBar/BtnSocial/Dot").activeSelf);          // the requests tab puts the red dot out

        // OK accepts at once with 12/1. NO asks first, and only the confirm sends the rejection,
        // 12/3.
        Click(RequestPage + "0/BtnOK");
        Click(RequestPage + "0/BtnNO");
        Assert.Equal("Cancel this friend request?", Text("XMain/UIMsgBox/Body/Message"));
        Click("XMain/UIMsgBox/Body/BtnOK");
        Assert.Equal(new[] { "0c 01 " + Hex("p7"), "0c 03 " + Hex("p7") }, new[] { Sent(0), Sent(1) });
    }

    [Fact]
    public void OpeningAsksForSuggestionsOnceAndAddFriendAsksThePlayer()
    {
        LobbyTests.EnterLobby();
        Host.Execute("rule 0c 0a => 0c 0a 01 " + Friend("s1", "Sue", "u1:1", "00"));
        Click("LobbyToolbar/downBar/BtnSocial");
        Click("Social/Body/TabAll");
        Assert.Equal("Sue", Text(Suggestions + "0/Item_0/Name"));
        Click(Suggestions + "0/Item_0/BtnAddMe");
        Click("Social/Body/BtnClose", 1f);
        Click("LobbyToolbar/downBar/BtnSocial");                                            // the list is kept: not asked again
        // Exactly two requests: a single 12/10 despite two openings, and Sue's add-friend request,
        // 12/2.
        Assert.Equal(new[] { "0c 0a", "0c 02 " + Hex("s1") }, GameServer.Server.received.Select(GameServer.Server.Hex));
    }

    [Theory]
    [InlineData(true, "0c 08 01 " + "00 1a 39 00 30 00 30 00 31 00 30 00 30 00 2c 00 39 00 30 00 30 00 32 00 30 00 30 00")]   // "900100,900200"
    [InlineData(false, null)]                                                               // a guest: Connect Facebook, cancelled
    public void InviteSendsTheFacebookRequestsRecipientsOnlyWithAFacebookUser(bool facebook, string request)
    {
        Setup.FreshDevice();
        // A wiped device boots to the login scene, so the login below runs through its real
        // buttons.
        Setup.Boot();
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        // With Facebook, the host's user has the friends 900100 and 900200 who become the invite's
        // recipients. As a guest, the guest login is answered instead.
        Host.Execute(facebook ? "fbuser 1000123 EAAtoken 900100 900200" : "rule 01 00 => 01 00 01");
        Host.Execute("rule 01 01 => 01 01 01");
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:100 u4:5000 u2:3 u2:0 u1:0 u2:2 u3:23 u2:1 u2:1 u1:0 u2:6 u1:0 u1:0");
        Host.Click(facebook ? "Login/BtnFb" : "Login/BtnGuest");
        Assert.True(Loop.RunUntil(() => LobbyMap.MapMgr._Instance != null && LobbyMap.MapMgr._Instance._LobbyMapWork, 5f));
        Click("LobbyToolbar/downBar/BtnSocial");
        Click("Social/Body/TabInvite");
        // Requests from the login are cleared, so only the invite's requests are searched.
        GameServer.Server.received.Clear();
        Assert.Equal(facebook, Host.Find(Invite + "BtnInvite").activeSelf);
        Click(Invite + (facebook ? "BtnInvite" : "BtnConnectFb"));
        // The search finds an invite (12/8) or a bind (0/101). The guest's cancelled Facebook
        // connect sends neither, which gives null.
        Assert.Equal(request, GameServer.Server.received.Select(GameServer.Server.Hex).SingleOrDefault(p => p.StartsWith("0c 08") || p.StartsWith("00 65")));
    }

    [Fact]
    public void WorldRankingShowsTheTopThreeTheListAndThePlayersRowAndItsButtonsSend()
    {
        LobbyTests.EnterLobby();
        // The rule's request is the reply's first five characters, "fd 64".
        Host.Execute("rule " + RankReply.Substring(0, 5) + " => " + RankReply);
        Click("LobbyToolbar/downBar/BtnWorldRanking", 1f);
        Assert.Equal("fd 64", Sent(0));
        Assert.Equal(new[] { "Ace", "Bee", "Cat" }, new[] { 1, 2, 3 }.Select(i => Text(Rank + "Top/No" + i + "/Name")));
        Assert.Equal("1,000,000", Text(Rank + "Top/No1/Score"));
        Assert.Equal(new[] { "4", "Dan", "5,000" }, new[] { "Rank", "Name", "Prize" }.Select(f => Text(Rank + "Scroll/Content/0/" + f)));
        // Only one rank lies below the top three, so the list's second row stays hidden.
        Assert.False(Host.Find(Rank + "Scroll/Content/1").activeSelf);
        Assert.Equal(new[] { "9", "10,000", "100" }, new[] { "Rank", "Score", "Prize" }.Select(f => Text(Rank + "Player/" + f)));
        Assert.Equal("01:00:00", Text(Rank + "Today/EndTime"));

        Click(Rank + "Top/No2/BtnAddFriend");
        Click(Rank + "Scroll/Content/0/Head");
        Click(Rank + "Yesterday");
        // Add friend on second place sends 12/2 with p2's id. The head of list row 0 sends 12/15
        // with p4's id, and Yesterday asks for 253/101.
        Assert.Equal(new[] { "0c 02 " + Hex("p2"), "0c 0f " + Hex("p4"), "fd 65" }, new[] { Sent(1), Sent(2), Sent(3) });
    }

    [Fact]
    public void ARankingStillInStatisticsShowsAnEmptyBoard()
    {
        LobbyTests.EnterLobby();
        // A reply of 00 with no rows: empty names, heads that cannot be tapped and a dash for the
        // player's rank.
        Host.Execute("rule fd 64 => fd 64 00");
        Click("LobbyToolbar/downBar/BtnWorldRanking", 1f);
        Assert.Equal("", Text(Rank + "Top/No1/Name"));
        Assert.False(Host.Find(Rank + "Top/No1/Head").GetComponent<Button>().interactable);
        Assert.Equal("－", Text(Rank + "Player/Rank"));
    }

    [Fact]
    public void LottoDrawsTheServersBallsCountsTheTicketsMatchesAndWashesThePrize()
    {
        LobbyTests.EnterLobby();
        Host.Execute("rule fb 02 01 => " + Draw);
        Host.Execute("rule 0a ff => 0a 01 01 03 u4:255000");
        Click("LottoEntrance(Clone)/Btn", 1f);
        // Two tickets; starting the draw sends 251/2 with 01 and leaves one ticket.
        Assert.Equal("2", GameTests.Words(Lotto + "Buttons/BtnStart/Tickets"));
        Click(Lotto + "Buttons/BtnStart", 3f);
        Assert.Equal("fb 02 01", Sent(0));
        Assert.Equal(1, CGameMgr._instacne._playerMgr._iLotteryTicket);
        // BtnSkip hides when the draw has ended, which the wait uses as its signal.
        Assert.True(Loop.RunUntil(() => !Host.Find(Lotto + "Buttons/BtnSkip").activeSelf, 15f));
        Assert.Equal(new[] { 7, 12, 19, 31, 38, 44 }, Balls(Lotto + "Winning/m_recttfWinningNumberBall"));
        Assert.Equal("3 numbers match", GameTests.Words(Lotto + "Award/Ticket/m_imgStatus/WinningCount(Clone)/m_goContent"));
        Assert.Equal("$ 250,000", GameTests.Words(Lotto + "Award/Ticket/m_imgStatus/WinningCount(Clone)/m_goAmount"));
        Assert.True(Loop.RunUntil(() => GameTests.Words("LobbyToolbar/upBar/imageMoney/Money") == "255,000", 8f));
        Assert.Contains("0a ff", GameServer.Server.received.Select(GameServer.Server.Hex));
    }

    [Fact]
    public void SkipShowsTheDrawAtOnceAndADrawWithoutMatchesOffersTheDiamondRedraw()
    {
        // 20 diamonds are enough for the 5-diamond redraw, leaving the 15 asserted below.
        LobbyTests.EnterLobby(diamonds: 20);
        // The draw 41 to 46 misses every ticket number, so nothing matches, and the redraw is
        // offered for the 5 given before the ticket's number.
        Host.Execute("rule fb 02 01 => fb 02 01 01 u4:0 u1:1 u1:2 u1:3 u1:4 u1:5 u1:6 u1:41 u1:42 u1:43 u1:44 u1:45 u1:46 u1:5 \"LT-0002\"");
        // The redraw's reply carries the extra block of six, all zero here, before the new draw 1
        // 2 3 10 20 30.
        Host.Execute("rule fb 02 02 => fb 02 02 01 u4:0 u1:1 u1:2 u1:3 u1:4 u1:5 u1:6 u1:0 u1:0 u1:0 u1:0 u1:0 u1:0 u1:1 u1:2 u1:3 u1:10 u1:20 u1:30 u1:10 \"LT-0002\"");
        Click("LottoEntrance(Clone)/Btn", 1f);
        Click(Lotto + "Buttons/BtnStart", 2f);
        Click(Lotto + "Buttons/BtnSkip", 3f);
        Assert.Equal(6, Host.Find(Lotto + "Winning/m_recttfWinningNumberBall").GetComponentsInChildren<Lobby.CLottoViewUnitBall>().Length);
        Assert.True(Host.Find(Lotto + "Buttons/BtnAgain").activeSelf);
        Assert.Equal("x5", GameTests.Words(Lotto + "Buttons/BtnAgain/Diamonds"));
        RectTransform table = (RectTransform)Host.Find(Lotto + "Award/Switch/m_recttransformControlDevice").transform;
        Assert.Equal(474f, table.anchoredPosition.y);                                       // the draw opened the prize table
        // The switch button moves the open prize table from 474 back to 0.
        Click(Lotto + "Award/Switch/Btn");
        Assert.Equal(0f, table.anchoredPosition.y);

        Click(Lotto + "Buttons/BtnAgain");
        Assert.Equal("Draw the balls again for 5 diamonds?", Text("XMain/UIMsgBox/Body/Message"));
        Click("XMain/UIMsgBox/Body/BtnOK", 3f);
        Assert.Equal("fb 02 02", Sent(1));
        Assert.Equal(15u, CGameMgr._instacne._playerMgr._iGamePoint);
        Assert.True(Loop.RunUntil(() => !Host.Find(Lotto + "Buttons/BtnSkip").activeSelf, 15f));
        Assert.Equal(new[] { 1, 2, 3, 10, 20, 30 }, Balls(Lotto + "Winning/m_recttfWinningNumberBall"));
        Assert.Equal("$ 250,000", GameTests.Words(Lotto + "Award/Ticket/m_imgStatus/WinningCount(Clone)/m_goAmount"));
    }

    [Fact]
    public void WithoutATicketStartStaysOffAndNothingIsAsked()
    {
        LobbyTests.EnterLobby();
        Run("push 0a 01 01 0b u2:0");                                                        // 10/1: no lottery ticket left
        Click("LottoEntrance(Clone)/Btn", 1f);
        Click(Lotto + "Buttons/BtnStart");
        // Without a ticket the start button cannot be used, so the click sends nothing.
        Assert.False(Host.Find(Lotto + "Buttons/BtnStart").GetComponent<Button>().interactable);
        Assert.Empty(GameServer.Server.received);
    }
}
