using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The new-player guide (bundle preguidercanvas): its lessons' steps find their objects, mask the screen, show their
// prompts and wait for their taps; the game lesson enters level 1's game; the progress is saved and resumed.
public class GuideTests
{
    /// <summary>
    /// Prompts shared with the theory's rows, so they must match the guide's text word for word.
    /// </summary>
    const string Welcome = "Welcome to Slot Voyage! Tap anywhere to go on.";
    const string Level1 = "Level 1 is ready for you: let us play it!";

    /// <summary>A guest logs in with the max level and the guide level (10/0's _noviceGuideLevel) given.</summary>
    static void Login(int guideLevel, int maxLevel = 1)
    {
        Setup.FreshDevice();
        Setup.Boot();
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        Host.Execute("rule 01 00 => 01 00 01");
        // The max level and the guide level are fields of the 10/0 reply; the rest of the packet
        // stays fixed so only these two vary between tests.
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:100 u4:5000 u2:" + maxLevel + " u2:0 u1:0 u2:2 u3:0 u2:1 u2:" +
                     guideLevel + " u1:0 u2:0 u1:0 u1:0; 0d 02 03 u2:7006 u2:7004 u2:7005");
        // Answers the game lesson's request to enter level 1's game, the 0b 02 00 01 asserted
        // there.
        Host.Execute("rule 0b 02 00 01 => 0b 02 01 u2:1");
        Host.Execute("rule game open => 09; 0b 00 01 02 03 04 05 06 07 00 01 02 03 04 05 06");
        Host.Click("Login/BtnGuest");
        Assert.True(Loop.RunUntil(() => LobbyMap.MapMgr._Instance != null && LobbyMap.MapMgr._Instance._LobbyMapWork, 5f));
        // One more second lets the guide canvas load; the clear below then makes Sent(0) the first
        // packet after login.
        Loop.Run(1f);
        GameServer.Server.received.Clear();
    }

    static string Prompt() { return LobbyTests.Text("preguidercanvas/Prompt/TextArea/Text"); }
    static uint GuideLevel() { return CGameMgr._instacne._playerMgr._iNoviceGuideLevel; }
    /// <summary>
    /// Each tap waits half a second for the guide to move on to its next step.
    /// </summary>
    static void Tap(string mask) { Host.Click("preguidercanvas/Masks/" + mask); Loop.Run(0.5f); }

    [Fact]
    public void NewPlayersGuideShowsItsPromptsOnTapsAndSavesTheProgress()
    {
        Login(guideLevel: 1);
        Assert.Equal(Welcome, Prompt());
        Tap("BG");
        Assert.Equal("These are your coins: each spin bets some of them.", Prompt());
        Assert.True(Host.Find("preguidercanvas/FocusImage").activeSelf);     // the frame on the coins
        Tap("BG");
        Assert.Equal(Level1, Prompt());
        Assert.Equal(200u, GuideLevel());                                     // lesson 1 saved (course 100, + 100)
    }

    [Fact]
    public void GameLessonEntersLevelOnesGameAndOnlyATapOnSpinPlays()
    {
        Login(guideLevel: 200, maxLevel: 2);                                  // resumes at lesson 1; level 1's game all the same
        Assert.Equal(Level1, Prompt());
        Tap("BG");
        // The lesson's prompt can be read only once the game scene is active and Spin sits on the
        // guide's focus layer; eight seconds covers the scene load.
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == "GameService006" && Host.Find("preguidercanvas/FocusLayer/Spin") != null, 8f));
        Assert.Equal("0b 02 00 01", LobbyTests.Sent(0));
        Loop.Run(1f);
        Assert.Equal("Tap Spin to play.", Prompt());
        Assert.True(Host.Find("preguidercanvas/Arrow").activeSelf);
        // Cleared so the tap outside the focus can be shown to send nothing.
        GameServer.Server.received.Clear();

        Tap("BG");                                                            // outside the focus: nothing
        Assert.Empty(GameServer.Server.received);
        Assert.Equal("Tap Spin to play.", Prompt());

        // The spin's reply must be set before the tap on Spin, which sends 14 01 at once.
        Host.Execute("rule game 14 => 14 01 u4:5910 u4:1000 01 02 03 04 05 00 00 00 01 02 03 04 05 06 07");
        Tap("MaskFront");
        Assert.Equal("14 01", LobbyTests.Sent(0));
        // The reels play out before the prompt changes, hence the long wait.
        Assert.True(Loop.RunUntil(() => Prompt() == "Well done! Wins add to your coins.", 15f));
        Tap("BG");
        Assert.Null(GuideMgr._Instance);                                      // the guide is over
        Assert.Equal(0u, GuideLevel());
        Assert.NotNull(Host.Find("AllButton(Clone)/Spin"));                   // Spin back on its bar
    }

    /// <summary>
    /// Guide level 1 is a new player and 0 a finished guide. Any other level is a course plus 100,
    /// so 200 resumes at lesson 1, and 900 ends the guide and resets the level to 0.
    /// </summary>
    [Theory]
    [InlineData(1, 1, Welcome, 1u)]          // a new player: lesson 0
    [InlineData(200, 1, Level1, 200u)]       // saved at lesson 1 (course = level - 100)
    [InlineData(0, 1, null, 0u)]             // finished: no guide
    [InlineData(900, 1, null, 0u)]           // a course past the lessons ends the guide
    public void LoginStartsTheGuideWhereItsLevelSays(int guideLevel, int maxLevel, string prompt, uint after)
    {
        Login(guideLevel, maxLevel);
        if (prompt == null) Assert.Null(GuideMgr._Instance);
        else Assert.Equal(prompt, Prompt());
        Assert.Equal(after, GuideLevel());
    }

    [Fact]
    public void TheExamplesLoginLoadsNoGuide()
    {
        LobbyTests.EnterLobby();                                              // guide level 1, max level 3
        Loop.Run(1f);
        // Login's packet with guide level 1 starts lesson 0. This login's packet differs in its
        // max level and tail fields and loads no guide canvas at all.
        Assert.Null(GameObject.Find("preguidercanvas"));
    }
}
