using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby a player sees after the login (test mode off): the toolbar, its counters and buttons, and the screens it opens.
public class LobbyTests
{
    /// <summary>A guest logs in (money, diamonds and the login packet's tail as given, after the commands given) and reaches
    /// the lobby's map; the packets sent so far are cleared.</summary>
    internal static void EnterLobby(int money = 5000, int diamonds = 100, params string[] commands)
    {
        Setup.FreshDevice();
        Setup.Boot();
        // The caller's commands run before the login rules are set, and null entries are skipped.
        foreach (string command in commands) if (command != null) Host.Execute(command);
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        Host.Execute("rule 01 00 => 01 00 01");
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:" + diamonds + " u4:" + money +
                     " u2:3 u2:0 u1:0 u2:2 u3:23 u2:1 u2:1 u1:0 u2:6 u1:0 u1:0; 0d 02 03 u2:7006 u2:7004 u2:7005");
        Host.Click("Login/BtnGuest");
        Assert.True(Loop.RunUntil(() => LobbyMap.MapMgr._Instance != null && LobbyMap.MapMgr._Instance._LobbyMapWork, 5f));
        GameServer.Server.received.Clear();
    }

    internal static string Sent(int i) { return GameServer.Server.Hex(GameServer.Server.received[i]); }
    internal static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// The jackpot counters are read from the char generator's words, not from a Text.
    /// </summary>
    static string JP(string name) { return Host.Find("LobbyToolbar/JP/" + name).GetComponent<UITools.UIModifiedCharGenerator>()._sWords; }
    static bool Dot(string button) { return Host.Find("LobbyToolbar/downBar/" + button + "/Dot").activeSelf; }
    /// <summary>
    /// Each push waits half a second for the lobby to handle it.
    /// </summary>
    static void Push(string packet) { Host.Execute("push " + packet); Loop.Run(0.5f); }

    [Fact]
    public void ToolbarShowsTheLoginsMoneyAndDiamondsAndTheServersUpdates()
    {
        EnterLobby(money: 5000, diamonds: 100);
        Assert.Equal("5,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.Equal("100", GameTests.Words("LobbyToolbar/upBar/imageGamePoint/GamePoint"));

        Push("0a 01 02 03 u4:7777 02 u4:55");                 // 10/1: two updates, money (3) and diamonds (2)
        Assert.Equal("7,777", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.Equal("55", GameTests.Words("LobbyToolbar/upBar/imageGamePoint/GamePoint"));
    }

    [Fact]
    public void RedDotsLightAsMailMissionsAndFriendRequestsArriveAndTheMissionsButtonPutsItsOut()
    {
        EnterLobby();
        Assert.False(Dot("BtnMail") || Dot("BtnDaily") || Dot("BtnSocial"));

        Push("fc 00 u2:2 u2:1");                              // 252/0: two reward mails, one request
        Assert.True(Dot("BtnMail"));
        Push("0e 0a u3:3600 01");                             // 14/10: a daily mission to collect
        Assert.True(Dot("BtnDaily"));
        Push("0c 0d 01 \"p7\" \"p7acc\" \"Pal\" u1:1 u1:1 u1:1 \"TW\" u4:5 u2:0 u2:5 u4:1000 u4:10 u2:0 u2:0 u2:0 u2:0");  // 12/13: a friend request
        Assert.True(Dot("BtnSocial"));

        Host.Click("LobbyToolbar/downBar/BtnDaily");
        // The Daily button puts out only its own dot, so mail's stays lit.
        Assert.False(Dot("BtnDaily"));
        Assert.True(Dot("BtnMail"));
    }

    [Fact]
    public void JackpotStartsAtNineTenthsAndCountsUpToTheServersOverAMinute()
    {
        EnterLobby();
        Push("fd 63 01 00 00 00 0f 42 40 00 00 00 01 86 a0"); // 253/99: weekly 1,000,000, daily 100,000
        // The counters start at nine tenths of the server's values: 0.9 × 1,000,000 = 900,000.
        Assert.Equal("900,000", JP("Weekly"));
        Assert.Equal("90,000", JP("Daily"));
        // Halfway through the minute, the weekly counter lies strictly between its start and its
        // target.
        Loop.Run(30f);
        Assert.InRange(long.Parse(JP("Weekly").Replace(",", "")), 900001, 999999);
        // 30 + 31 = 61 s is past the minute, so both counters reach the server's values exactly.
        Loop.Run(31f);
        Assert.Equal("1,000,000", JP("Weekly"));
        Assert.Equal("100,000", JP("Daily"));

        Push("fd 63 00");                                     // no jackpot: "statistics" shown
        Assert.Equal("s", JP("Weekly"));
    }

    [Theory]
    [InlineData("09 u2:0 0a 06", "fb 03")]                    // six plays today: the lotto-ticket collect
    [InlineData("09 u2:0 0a 00", "fb 01")]                    // ready: the wheel game
    [InlineData("09 u2:300 0a 00", "fb 0a 00")]               // cooling down: the speed-up offer
    public void WheelButtonAsksForWhatTheWheelsStateAllows(string update, string request)
    {
        EnterLobby();
        // The same two-value 10/1 update as the toolbar test, with each row giving fields 09 and
        // 0a.
        Push("0a 01 02 " + update);
        Host.Click("WheelEntrance(Clone)/Btn");
        Assert.Equal(request, Sent(0));
    }
}
