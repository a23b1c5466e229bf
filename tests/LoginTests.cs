/*
 * Drives the game the way a device starts it, through a test host. Each test begins with
 * Setup.FreshDevice and Setup.Boot, except the quoted-name test, which starts the host directly.
 * Next, server replies are scripted with "rule" and "push" commands before the UI is clicked, and
 * Loop runs frames until the scene or state changes. Checks read the active scene, the message box
 * text, the packets recorded in GameServer.Server.received, and the managers under
 * CGameMgr._instacne.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The start as a player's device does it: the boot download, the login scene, both logins, a refused login, a kick.
public class LoginTests
{
    /// <summary>
    /// Scripted reply to the 0a 00 request, shared by the guest and kick tests; the guest test
    /// later expects nickname "Guest" and money 5000 from it.
    /// </summary>
    const string PlayerInfo = "0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:100 u4:5000 u2:3 u2:0 u1:0 u2:2 u3:6 u2:1 u2:1 u1:0 u2:6 u1:0 u1:0";

    /// <summary>
    /// Read anew on each access, so every assert sees the scene active at that moment.
    /// </summary>
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    static string MessageShown { get { return Host.Find("XMain/UIMsgBox/Body/Message").GetComponent<Text>().text; } }

    [Fact]
    public void BootWithTheShippedDataReachesLoginWithTheTablesRead()
    {
        Setup.FreshDevice();
        Setup.Boot();
        Assert.Equal("preLogin", Scene);
        // Game number 3 must map to service 7005, which shows the boot download was parsed into
        // the machine table.
        Assert.Equal(7005, CGameMgr._instacne._gameDataMgr.m_gameMachine._getGameNoToServceNo(3));
        Assert.Equal("Version 1.39.01", Host.Find("Login/Version").GetComponent<Text>().text);
        Assert.True(CLanguageManagement.getInstance()._bInit);
        Assert.True(Host.Find("Login/BtnGuest").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ATablesQuotedStartSceneAndPrefabAreFoundAsOtherQuotedNamesAre()
    {
        // Quotes the start scene and adds a Spark entry whose quoted prefab name holds a space.
        // The asserts then show that quoted names resolve like the others.
        Host.Start(Setup.Table().Replace("start Main", "start \"Main\"").Replace("scene Main\n", "scene Main\nSpark prefab:\"Particle System\"\n"));
        Assert.Equal("Main", Scene);
        Assert.NotNull(Host.Find("Spark"));
    }

    [Fact]
    public void ATamperedDownloadedFileIsRefusedAndTakenAgainFromTheHost()
    {
        Setup.FreshDevice();
        string local = Path.Combine(CConfiguration.ENVIRONMENT_DEFAULT_SAVE_PATH, "readGameMachine.ver");
        Directory.CreateDirectory(Path.GetDirectoryName(local));
        // A local copy with different contents is planted before boot; afterwards it must match
        // the shipped data file byte for byte.
        File.WriteAllText(local, "3\t99\t1\t1\t1\t1\tTampered\n");
        Setup.Boot();
        Assert.Equal("preLogin", Scene);
        Assert.Equal(7005, CGameMgr._instacne._gameDataMgr.m_gameMachine._getGameNoToServceNo(3));
        Assert.Equal(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "readGameMachine.ver")), File.ReadAllText(local));
    }

    [Fact]
    public void GuestLoginGetsAnIdReachesTheLobbyAndLogsInWithItNextTime()
    {
        Setup.FreshDevice();
        Setup.Boot();
        // The guest login (00 00) answers with id and token, and the follow-up login (01 00)
        // succeeds; both must be set before the click.
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        Host.Execute("rule 01 00 => 01 00 01");
        Host.Execute("rule " + PlayerInfo);
        Host.Click("Login/BtnGuest");
        Assert.True(Loop.RunUntil(() => Scene == "preLobby", 3f));
        // The first packet sent must be the guest login, carrying two UTF-16 characters at byte
        // offset 4.
        byte[] first = GameServer.Server.received[0];
        Assert.Equal(new byte[] { 0, 0 }, first.Take(2));
        Assert.Equal("WD", System.Text.Encoding.Unicode.GetString(first, 4, 4));
        Assert.Equal("guest01", CGameMgr._instacne._sysSettingMgr._UserID);
        // The extra second lets the lobby finish loading and apply the 0a 00 reply before its
        // values are read.
        Loop.Run(1f);
        Assert.True(Lobby.Lobby.isLobbyRealy());
        Assert.Equal("Guest", CGameMgr._instacne._playerMgr._sNickName);
        Assert.Equal(5000u, CGameMgr._instacne._playerMgr._iMoney);
        Host.Execute("push 0a 01 02 03 u4:7777 02 u4:250");           // an update of two of the player's values
        Loop.Run(0.2f);
        Assert.Equal(7777u, CGameMgr._instacne._playerMgr._iMoney);
        Assert.Equal(250u, CGameMgr._instacne._playerMgr._iGamePoint);

        // the next start logs in by itself: the device file holds the id and token, the login goes straight to [1,0]
        Host.Start(Setup.Table());
        // Only the [1,0] reply is scripted, because the saved token should skip the guest request;
        // the wait is longer to cover the whole restart.
        Host.Execute("rule 01 00 => 01 00 01");
        Assert.True(Loop.RunUntil(() => Scene == "preLobby", 20f));
        Assert.Equal(new byte[] { 1, 0 }, GameServer.Server.received[0].Take(2));
        Assert.Contains("guest01", System.Text.Encoding.Unicode.GetString(GameServer.Server.received[0]));
    }

    [Fact]
    public void FacebookLoginWithAUserReachesTheLobbyAndWithoutOneStays()
    {
        Setup.FreshDevice();
        Setup.Boot();
        Host.Execute("rule 01 01 => 01 01 01");
        Host.Click("Login/BtnFb");
        Loop.Run(1f);
        // Without a signed-in user, nothing may be sent and the button must stay usable.
        Assert.Equal("preLogin", Scene);                                 // no user: the sign-in is cancelled
        Assert.True(Host.Find("Login/BtnFb").GetComponent<Button>().interactable);
        Assert.Empty(GameServer.Server.received);

        // Supplies a user id and token, which the [1,1] packet then carries as UTF-16 text.
        Host.Execute("fbuser 1000123 EAAtoken");
        Host.Click("Login/BtnFb");
        Assert.True(Loop.RunUntil(() => Scene == "preLobby", 3f));
        byte[] login = GameServer.Server.received[0];
        Assert.Equal(new byte[] { 1, 1 }, login.Take(2));
        Assert.Contains("1000123", System.Text.Encoding.Unicode.GetString(login));
        // A successful sign-in records the sign-in kind for the next automatic login.
        Assert.Equal(CSysSettingsMgr.EAutoLogin.AUTO_FB, CGameMgr._instacne._sysSettingMgr.eAutoLogin);
    }

    [Fact]
    public void ARefusedLoginShowsTheServersMessageAndOkGivesTheButtonsBack()
    {
        Setup.FreshDevice();
        Setup.Boot();
        // Answers the guest login with a zero status and code 3001, and the shown text must match
        // that code.
        Host.Execute("rule 00 00 => 00 00 00 u3:3001");
        Host.Click("Login/BtnGuest");
        Loop.Run(0.5f);
        Assert.Equal("preLogin", Scene);
        Assert.Equal("Login failed: this account is locked.", MessageShown);
        // The buttons stay disabled while the message box is up; OK gives them back.
        Assert.False(Host.Find("Login/BtnGuest").GetComponent<Button>().interactable);
        Host.Click("XMain/UIMsgBox/Body/BtnOK");
        Assert.True(Host.Find("Login/BtnGuest").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AKickFromTheServerShowsItsMessageAndReturnsToLogin()
    {
        Setup.FreshDevice();
        Setup.Boot();
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        Host.Execute("rule 01 00 => 01 00 01");
        Host.Execute("rule " + PlayerInfo);
        Host.Click("Login/BtnGuest");
        Assert.True(Loop.RunUntil(() => Lobby.Lobby.isLobbyRealy(), 3f));
        // A 0d 00 push with 30 produces a warning that contains that number, and the lobby stays
        // open.
        Host.Execute("push 0d 00 u4:30");
        Loop.Run(0.5f);
        Assert.Equal("The server closes for maintenance in 30 seconds.", MessageShown);
        // A 0d 04 push with code 2003, followed by closing the connection, sends the client back
        // to login.
        Host.Execute("push 0d 04 u3:2003 ; close");
        Assert.True(Loop.RunUntil(() => Scene == "preLogin", 3f));
        Loop.Run(0.5f);
        Assert.Equal("The connection to the server has ended.", MessageShown);
        // After a kick the automatic login is off, so the next start waits on the login scene.
        Assert.Equal(CSysSettingsMgr.EAutoLogin.NOT, CGameMgr._instacne._sysSettingMgr.eAutoLogin);
        Assert.True(Host.Find("Login/BtnGuest").GetComponent<Button>().interactable);
    }
}
