/*
 * Tests the profile dialogs through the host and scripted server: helpers open the own profile
 * with its history reply, type a nickname after the guest's confirmation, or open level 3's
 * ranking with one friend and one stranger. Sent, Text and EnterLobby come from LobbyTests through
 * the static using. Each helper clears the received packets last, so Sent(0) is the first request
 * the test causes. Replies come either from rules that answer a request or from pushes sent
 * unasked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;
using static LobbyTests;

// The player's own profile from the lobby toolbar (its data, its history, the nickname) and another player's profile.
public class ProfileTests
{
    /// <summary>
    /// Both dialogs hold an instantiated Profile, hence the (Clone) in the paths.
    /// </summary>
    const string Own = "PlayerInfoData/Body/Content/Profile(Clone)/";
    const string Other = "OtherPlayerInfo/Body/Content/Profile(Clone)/";
    /// <summary>
    /// Its u6:2345678 is the total bet that the History page shows as 2,345,678.
    /// </summary>
    const string HistoryReply = "0c 10 u4:250000 u4:30 u6:1234567 u6:2345678 u4:321 u2:9000 u2:8000 u2:700 u2:13 u2:0 u2:0 u2:1 u2:2 u2:3 u1:4 u1:5 u1:6";
    const string Ranking = "LobbyMap/MissionCanvas/Ranking/";

    static void Run(string command) { Host.Execute(command); Loop.Run(1f); }
    /// <summary>
    /// A missing object counts as inactive rather than throwing, which the own profile's absent add
    /// button needs.
    /// </summary>
    static bool Active(string path) { return Host.Find(path) != null && Host.Find(path).activeInHierarchy; }
    static bool Interactable(string path) { return Host.Find(path).GetComponent<Button>().interactable; }
    /// <summary>
    /// A request head followed by the hex of the id as A.be.se gives it, the form the friend and
    /// nickname requests are compared against.
    /// </summary>
    static string Packet(string head, string id) { return head + " " + GameServer.Server.Hex(A.be.se(id)); }

    /// <summary>In the lobby, the own profile opened with its history; the packets sent so far cleared.</summary>
    static void OpenOwnProfile()
    {
        EnterLobby();
        // The rule is set before the toolbar click so the history request is answered and the
        // dialog comes on screen.
        Host.Execute("rule 0c 10 => " + HistoryReply);
        Run("click LobbyToolbar/upBar/BtnPlayerInfo");
        GameServer.Server.received.Clear();
    }

    /// <summary>OK on the nickname (a guest confirms first), then the name typed into the field.</summary>
    static void TypeNickname(string name)
    {
        // A guest's first OK opens a confirmation; only after its OK does the field take typed
        // text.
        Run("click " + Own + "NickName/BtnOk");
        Host.Click("XMain/UIMsgBox/Body/BtnOK");
        Host.Find(Own + "NickName/Field").GetComponent<InputField>().Type(name);
        Loop.Run(1f);
    }

    /// <summary>Level 3's mission and its friends' ranking: Amy (f1) a friend, Bob (s2) a stranger, then the player.</summary>
    static void OpenRanking()
    {
        EnterLobby();
        Host.Execute("rule 0b 01 00 03 => 0b 01 01 u2:3 u1:0 u3:50000 u3:1200 ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        Run("click " + MapTests.Level(3));
        Host.Execute("push 0c 0b u1:1 \"f1\" \"\" \"Amy\" u1:0 ff ff \"TW\" u4:1 u2:0 u2:5 u4:1000 u4:10 u2:0 u2:3 u2:12 u2:0");
        // Amy's record is pushed before the ranking, so f1 is a friend while s2, absent from the
        // list, is a stranger; guest01 comes third.
        Run("push fd 0b u2:3 \"f1\" u4:9000 \"s2\" u4:7000 \"guest01\" u4:5000 u1:2 u4:5000");
        GameServer.Server.received.Clear();
    }

    /// <summary>A player's record as 12/15 gives it (CFriendInfo's fields, then the history).</summary>
    static string PlayerReply(string id, string name, string online, int money) =>
        "0c 0f u1:1 \"" + id + "\" \"\" \"" + name + "\" u1:0 " + online + " ff \"TW\" u4:1 u2:0 u2:5 u4:" + money +
        " u4:10 u2:2 u2:3 u2:12 u2:4 u4:77777 u4:5 u6:500000 u6:600000 u4:42 u2:700 u2:600 u2:500 u2:0 u2:0 u2:0 u2:0 u2:1 u2:0 u1:0 u1:0 u1:1";

    [Fact]
    public void PlayerInfoShowsThePlayersDataAndTheDialogComesWithTheHistorysReply()
    {
        EnterLobby();
        Run("click LobbyToolbar/upBar/BtnPlayerInfo");
        // Opening sends the history request at once, but without a rule the body waits off screen
        // at x 9999.
        Assert.Equal("0c 10", Sent(0));
        Assert.Equal("5,000", Text(Own + "Money"));
        Assert.Equal("ID: guest01", Text(Own + "PlayerId"));
        Assert.Equal("Guest", Text(Own + "NickName/Field/Text"));
        Assert.Equal(9999f, Host.Find("PlayerInfoData/Body").transform.localPosition.x);    // not shown before the history
        Run("push " + HistoryReply);
        Assert.Equal(0f, Host.Find("PlayerInfoData/Body").transform.localPosition.x);
        Run("click PlayerInfoData/Body/Toggle_History");
        Assert.Equal("2,345,678", Text("PlayerInfoData/Body/Content/History(Clone)/TotalBet"));
        // The own profile has no add button.
        Assert.False(Active(Own + "Buttons/BtnAdd"));
    }

    [Theory]
    [InlineData(290, false)]
    [InlineData(310, true)]
    public void TheHistoryIsKept300Seconds(int seconds, bool askedAgain)
    {
        OpenOwnProfile();
        Run("click PlayerInfoData/Body/BtnClose");
        // The opening click's Run and the close's Run each take one second, so seconds minus 2
        // puts the reopening that many seconds after the first request: 290 reuses the history,
        // 310 asks again.
        Loop.Run(seconds - 2);
        GameServer.Server.received.Clear();
        Run("click LobbyToolbar/upBar/BtnPlayerInfo");
        Assert.Equal(askedAgain, GameServer.Server.received.Count == 1);
        // Both cases show the same total bet, from the kept history or the rule's second reply.
        Assert.Equal("2,345,678", Text("PlayerInfoData/Body/Content/History(Clone)/TotalBet"));
    }

    [Fact]
    public void ANicknameTypedAfterOkIsSentAndTheServersReplyShowsIt()
    {
        OpenOwnProfile();
        // The nickname request is answered with an acceptance, then an update carrying the new
        // name, which the field and the player manager take.
        Host.Execute("rule 0a 08 => 0a 08 01; 0a 01 01 08 \"Lucky Star\"");
        Run("click " + Own + "NickName/BtnOk");
        Assert.Equal(CMessageLibrary.GetSystemMsg(1106), Text("XMain/UIMsgBox/Body/Message"));   // a guest is asked first
        Host.Click("XMain/UIMsgBox/Body/BtnOK");
        Run("type " + Own + "NickName/Field Lucky Star");
        Assert.Equal(Packet("0a 08", "Lucky Star"), Sent(0));
        Assert.Equal("Lucky Star", Text(Own + "NickName/Field/Text"));
        Assert.Equal("Lucky Star", CGameMgr._instacne._playerMgr._sNickName);
    }

    [Theory]
    [InlineData("abcdefghijklmnopqrstu", "A nickname has 1 to 20 characters.")]
    [InlineData("   ", "A nickname has 1 to 20 characters.")]
    [InlineData("the CHEAT", "This nickname holds a forbidden word.")]
    [InlineData("Bob!", "A nickname may hold only letters, digits and spaces.")]
    [InlineData("Guest", null)]                                                  // the same name: nothing to send
    public void NicknamesTheClientRefusesSendNothing(string name, string message)
    {
        OpenOwnProfile();
        TypeNickname(name);
        // Every case is refused on the client, so nothing reaches the server and the field keeps
        // Guest.
        Assert.Empty(GameServer.Server.received);
        Assert.Equal(message != null, Active("XMain/UIMsgBox/Body"));
        if (message != null) Assert.Equal(message, Text("XMain/UIMsgBox/Body/Message"));
        Assert.Equal("Guest", Text(Own + "NickName/Field/Text"));
    }

    [Fact]
    public void ANameTheServerRefusesShowsItsMessageAndTheLastNameComesBack()
    {
        OpenOwnProfile();
        Host.Execute("rule 0a 08 => 0a 08 00 u3:1207");
        Host.Find(Own + "NickName/Field").GetComponent<InputField>().Type("Early Bird");    // before OK the field is off
        Loop.Run(1f);
        // Typing before OK left nothing sent.
        Assert.Empty(GameServer.Server.received);
        TypeNickname("Taken Name");
        // The refusal's code is shown as its message and the field returns to the last accepted
        // name.
        Assert.Equal("This nickname is already taken.", Text("XMain/UIMsgBox/Body/Message"));
        Assert.Equal("Guest", Text(Own + "NickName/Field/Text"));
    }

    [Fact]
    public void ATappedRankingHeadAsksForThePlayerAndTheReplyOpensHisProfile()
    {
        OpenRanking();
        Host.Execute("rule 0c 0f => " + PlayerReply("f1", "Amy", "ff", 1000));
        Run("click " + Ranking + "Top1/Head");
        // The tapped head asks for that player's record by id.
        Assert.Equal(Packet("0c 0f", "f1"), Sent(0));
        Assert.Equal("Amy", Text(Other + "NickName/Field/Text"));
        Assert.Equal("77,777", Text("OtherPlayerInfo/Body/Content/History(Clone)/MaxMoney"));
        Assert.False(Active(Other + "Buttons/BtnAdd"));                                    // a friend: remove and gift
        Assert.True(Interactable(Other + "Buttons/BtnGift"));
        Run("click OtherPlayerInfo/Body/BtnClose");
        Run("click " + Ranking + "Top1/Head");                                             // kept 300 s: not asked again
        // Still only the first tap's request.
        Assert.Single(GameServer.Server.received);
        Assert.Equal("Amy", Text(Other + "NickName/Field/Text"));
    }

    [Fact]
    public void AFriendsGiftAndRemovalSendTheirPacketsAndTheRemovedFriendsPageCloses()
    {
        OpenRanking();
        Host.Execute("rule 0c 0f => " + PlayerReply("f1", "Amy", "ff", 1000));
        Host.Execute("rule 0c 06 => 0c 06 01 \"f1\"");
        Host.Execute("rule 0c 03 => 0c 03 \"f1\"");
        // The record request is Sent(0), so gift and removal follow at 1 and 2.
        Run("click " + Ranking + "Top1/Head");
        Run("click " + Other + "Buttons/BtnGift");
        Assert.Equal(Packet("0c 06", "f1"), Sent(1));
        Assert.False(Interactable(Other + "Buttons/BtnGift"));
        // The gift reply clears the friend's gift flag, which greys the button.
        Assert.False(CFriendsMgr.getFriendList()["f1"]._bEnableSendGift);
        Run("click " + Other + "Buttons/BtnRemove");
        Assert.Equal("Remove this player from your friends?", Text("XMain/UIMsgBox/Body/Message"));
        Run("click XMain/UIMsgBox/Body/BtnOK");
        Assert.Equal(Packet("0c 03", "f1"), Sent(2));
        Assert.Equal("This player is no longer your friend.", Text("XMain/UIMsgBox/Body/Message"));
        Assert.False(CFriendsMgr.getFriendList().ContainsKey("f1"));
        // The removal reply drops f1 from the friends list and destroys the other player's dialog,
        // so Find returns null.
        Assert.Null(Host.Find("OtherPlayerInfo"));
    }

    [Fact]
    public void AddingAStrangerSendsTheInviteAndTheServersReplyGreysAdd()
    {
        OpenRanking();
        // Bob's record differs from Amy's in the online byte 03, and he is missing from the
        // friends list.
        Host.Execute("rule 0c 0f => " + PlayerReply("s2", "Bob", "03", 20000));
        Host.Execute("rule 0c 02 => 0c 02 01 \"s2\"");
        Run("click " + Ranking + "Top2/Head");
        Assert.Equal("Offline", Host.Find(Other + "OnlineShow/Mark").GetComponent<Image>().sprite.name);
        Assert.True(Interactable(Other + "Buttons/BtnAdd"));
        Run("click " + Other + "Buttons/BtnAdd");
        Assert.Equal(Packet("0c 02", "s2"), Sent(1));
        // The add reply marks s2 as invited and greys the add button.
        Assert.Equal(Friend.E_FRIEND_INFO_TYPE.TYPE_INVITED, CFriendsMgr.getFriendStatus("s2"));
        Assert.False(Interactable(Other + "Buttons/BtnAdd"));
    }
}
