/*
 * Checks the settings dialog opened from the lobby toolbar and what its controls change. The music
 * and sound switches must still be off after a new start on the same device. The Facebook bind
 * sends its request, waits behind the simple loading overlay and then logs in again. Logout and
 * the link buttons are also covered, and each opened address is caught on the console. The last
 * test drives GaussBlurMgr directly to blur the lobby camera, then lets the lobby's resume undo
 * the blur.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The player's own screens from the lobby toolbar: the settings (music and sound, Facebook bind, logout, the links), the
// loading overlay the bind waits behind, and the blur view behind dialogs.
public class SettingsTests
{
    const string Body = "Setting/Body/";
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// Returns false rather than throwing when the object is gone, as a closed dialog is no longer
    /// found.
    /// </summary>
    static bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
    /// <summary>
    /// Reads the live settings, so a test sees the switch and auto-login state behind the view.
    /// </summary>
    static CSysSettingsMgr Settings { get { return CGameMgr._instacne._sysSettingMgr; } }

    static void OpenSettings()
    {
        Host.Click("LobbyToolbar/upBar/BtnSystem");
        // One second of play before the dialog's body must be showing.
        Loop.Run(1f);
        Assert.True(Active("Setting/Body"));
    }

    /// <summary>The volume SoundPlayer gives a sound of that kind now.</summary>
    static float Volume(SoundPlayer.SoundType type)
    {
        AudioPlayer player = null;
        // Plays a loop of the given kind and reads the volume its AudioSource got, which reflects
        // the current switches. The player is then stopped so that no sound outlives the check.
        SoundPlayer.PlayLoopSound(new WWW("file:///music01.ogg").GetAudioClip(true, true), ref player, SoundPlayer.FadeType.None, type);
        float volume = player.GetComponent<AudioSource>().volume;
        player.Stop();
        return volume;
    }

    [Fact]
    public void TheSystemButtonOpensTheSettingsWithTheSwitchesOnAndCloseClosesThem()
    {
        LobbyTests.EnterLobby();
        OpenSettings();
        Assert.True(Host.Find(Body + "Music").GetComponent<Toggle>().isOn);
        Assert.True(Active(Body + "Music/On") && !Active(Body + "Music/Off"));
        Assert.True(Active(Body + "BtnBind") && Active(Body + "BtnLogout"));       // a guest: bind and logout
        Assert.True(LobbyMap.GM._Instance.IsPause());           // the dialog queue holds the map while it shows
        Host.Click(Body + "BtnClose");
        Loop.Run(1f);
        Assert.Null(Host.Find("Setting"));
        Assert.False(LobbyMap.GM._Instance.IsPause());
    }

    [Theory]
    [InlineData("BtnGames", "https://slot.example/games")]          // messages 6001-6004
    [InlineData("BtnFeedback", "https://slot.example/feedback")]
    [InlineData("BtnHelp", "https://slot.example/help")]
    [InlineData("BtnFanPage", "https://slot.example/fanpage")]
    public void EachLinkOpensItsMessagesAddress(string button, string address)
    {
        LobbyTests.EnterLobby();
        OpenSettings();
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        // Output is redirected only around the click and restored in finally, so a failing click
        // does not leave later tests writing into this writer.
        Console.SetOut(printed);
        try { Host.Click(Body + button); }
        finally { Console.SetOut(console); }
        // The host prints each opened address as one console line; Trim drops the line end.
        Assert.Equal("[application] open " + address, printed.ToString().Trim());
    }

    [Fact]
    public void MusicAndSoundOffStayOffAfterANewStartOnTheSameDevice()
    {
        LobbyTests.EnterLobby();
        OpenSettings();
        // Each click flips a toggle; both were on, so both go off.
        Host.Click(Body + "Music");
        Host.Click(Body + "Sound");
        Assert.True(Active(Body + "Music/Off") && Active(Body + "Sound/Off"));
        Assert.Equal(0f, Volume(SoundPlayer.SoundType.Music));
        Host.Click(Body + "BtnClose");
        Loop.Run(1f);

        // FreshDevice is not called, so the persistent-data folder and PlayerPrefs remain, and the
        // new start reads the stored switches.
        Host.Start(Setup.Table());                              // the next start: the guest logs in by itself
        Host.Execute("rule 01 00 => 01 00 01");
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:100 u4:5000 u2:3 u2:0 u1:0 u2:2 u3:23 u2:1 u2:1 u1:0 u2:6 u1:0 u1:0");
        // Waits up to 20 s for the automatic guest login to reach a working lobby map.
        Assert.True(Loop.RunUntil(() => LobbyMap.MapMgr._Instance != null && LobbyMap.MapMgr._Instance._LobbyMapWork, 20f));
        Assert.Equal(0f, Volume(SoundPlayer.SoundType.Music));
        Assert.Equal(0f, Volume(SoundPlayer.SoundType.Sound));
        OpenSettings();
        Assert.False(Host.Find(Body + "Music").GetComponent<Toggle>().isOn);
        Assert.False(Host.Find(Body + "Sound").GetComponent<Toggle>().isOn);

        Host.Click(Body + "Music");                             // on again
        Host.Click(Body + "Sound");
        // Switched on again, both kinds play at volume 1, and the manager's switches agree.
        Assert.Equal(1f, Volume(SoundPlayer.SoundType.Music));
        Assert.Equal(1f, Volume(SoundPlayer.SoundType.Sound));
        Assert.True(Settings._musicSwitch && Settings._soundSwitch);
    }

    [Fact]
    public void BindWithAFacebookUserSendsTheBindAndLogsInAgainByFacebook()
    {
        LobbyTests.EnterLobby();
        OpenSettings();
        // Gives the host a logged-in Facebook user and token, so the bind has a user to send.
        Host.Execute("fbuser 1234567890 fbtoken01");
        // The server accepts the bind request, 0/101, at once.
        Host.Execute("rule 00 65 => 00 65 01");
        Host.Click(Body + "BtnBind");
        Assert.True(Loop.RunUntil(() => !Active(Body + "BtnBind"), 1f));     // bound: the bind button goes
        Assert.StartsWith("00 65 00 14 31 00 32 00", LobbyTests.Sent(0));   // the user's id, then its token, the device's id and token
        // After the bind, automatic login uses Facebook.
        Assert.Equal(CSysSettingsMgr.EAutoLogin.AUTO_FB, Settings.eAutoLogin);
        Assert.True(Loop.RunUntil(() => Scene == "preLogin", 3f));
        Loop.Run(0.5f);
        // 01 01 is the Facebook login; the guest's is 01 00.
        Assert.StartsWith("01 01", LobbyTests.Sent(1));         // the login again, by Facebook
        Assert.Null(Host.Find("XMain/UIMsgBox"));               // no "connection ended"
    }

    [Fact]
    public void LogoutReturnsToTheLoginSceneWithAutoLoginOff()
    {
        LobbyTests.EnterLobby();
        // A lobby entered as a guest starts with instant-play automatic login.
        Assert.Equal(CSysSettingsMgr.EAutoLogin.AUTO_InstantPlay, Settings.eAutoLogin);
        OpenSettings();
        Host.Click(Body + "BtnLogout");
        Assert.True(Loop.RunUntil(() => Scene == "preLogin", 3f));
        Loop.Run(0.5f);
        // With automatic login set to NOT, the login scene waits for the player and sends nothing
        // by itself.
        Assert.Equal(CSysSettingsMgr.EAutoLogin.NOT, Settings.eAutoLogin);
        Assert.True(Host.Find("Login/BtnGuest").GetComponent<Button>().interactable);
        Assert.Null(Host.Find("XMain/UIMsgBox"));
        Assert.Empty(GameServer.Server.received);               // no login by itself
    }

    [Fact]
    public void BindWithoutAFacebookUserBindsNothing()
    {
        LobbyTests.EnterLobby();
        OpenSettings();
        // Without an fbuser command, the host's Facebook login is cancelled, so nothing is sent
        // and the bind button stays.
        Host.Click(Body + "BtnBind");
        Loop.Run(1f);
        Assert.Empty(GameServer.Server.received);
        Assert.True(Active(Body + "BtnBind"));
        Assert.False(UILoading.IsShow());                       // the "cancelled" answer took the loading overlay off
        Assert.Equal(CSysSettingsMgr.EAutoLogin.AUTO_InstantPlay, Settings.eAutoLogin);
    }

    [Fact]
    public void TheBindWaitsBehindTheSimpleLoadingUntilTheServerAnswers()
    {
        LobbyTests.EnterLobby();
        OpenSettings();
        Host.Execute("fbuser 1234567890 fbtoken01");
        Host.Click(Body + "BtnBind");
        Loop.Run(1f);                                           // no rule: the server does not answer yet
        Assert.True(UILoading.IsShow());
        Assert.True(Active("XMain/UILoading(Clone)/LoadingSimple(Clone)"));
        Assert.False(Active("XMain/UILoading(Clone)/LoadingGeneral(Clone)"));
        // The pushed bind answer ends the wait, and one frame is enough to take the overlay off.
        Host.Execute("push 00 65 01");
        Loop.Frame();
        Assert.False(UILoading.IsShow());
    }

    [Fact]
    public void TheBlurLoadsItsViewFromTheTableAndTheLobbysResumeTurnsItOff()
    {
        LobbyTests.EnterLobby();
        GameObject world = new GameObject("World Online");      // where GaussBlurMgr puts the view it loads
        LobbyMap.GaussBlurMgr blur = world.AddComponent<LobbyMap.GaussBlurMgr>();
        Camera lobbyCamera = Lobby.Lobby.m_lobby.m_lobyCamera;
        bool blurred = false;
        // The callback sets blurred once the capture is ready; the second of play lets the view
        // load.
        blur.BlurBackground(new[] { lobbyCamera }, () => blurred = true);
        Loop.Run(1f);
        Assert.Equal("World Online", Host.Find("preShaderView").transform.parent.name);
        Assert.True(blurred);
        Assert.True(Active("preShaderView/Canvas"));            // the blurred capture shown
        Assert.NotNull(lobbyCamera.targetTexture);              // the lobby's camera draws into the capture

        // Calls the lobby controller's resume through the host. This hides the blurred canvas and
        // clears the camera's target texture.
        Host.Execute("call Lobby(Clone)/LobbyMapController LobbyMapController.MapResume");
        Loop.Run(1f);
        Assert.False(Active("preShaderView/Canvas"));
        Assert.Null(lobbyCamera.targetTexture);
    }
}
