/*
 * Drives the lobby map end to end through the host: each test boots a fresh device, scripts the
 * server's replies with rules, taps buttons by their scene paths, runs the game loop and then
 * reads scene objects and the packets the client sent. EnterMap is the shared entry that logs a
 * guest in and waits for the map. The small helpers turn a level number into its button's name and
 * read texts, star counts and sent packets by index. Sent indices count from the clear at the end
 * of EnterMap, so a test's first request after the map opens is Sent(0).
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The lobby's level map as a player's device runs it (test mode off): the map, its pages, its levels' dialogs and packets.
public class MapTests
{
    /// <summary>A guest logs in and reaches the map: the login packet gives the max level and its map's stars (a digit a
    /// level, the first level last), then the server tells which game services run (13/2); the guest is past the new-player guide.</summary>
    static void EnterMap(int maxLevel, int stars, int diamonds = 100, string services = "03 u2:7006 u2:7004 u2:7005", string table = "")
    {
        // A fresh device and boot come before any rule, so the rules below are in place when the
        // guest button sends the login; table goes to Boot unchanged and is empty by default.
        Setup.FreshDevice();
        Setup.Boot(table);
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        Host.Execute("rule 01 00 => 01 00 01");
        // maxLevel, stars and diamonds are spliced into this reply; for example stars 23 gives
        // level 1 three stars and level 2 two. services starts with the count of ports after it,
        // 03 for the three defaults and 02 when two are given.
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:" + diamonds + " u4:5000 u2:" + maxLevel + " u2:0 u1:0 u2:2 u3:" + stars +
                     " u2:1 u2:0 u1:0 u2:6 u1:0 u1:0; 0d 02 " + services);
        Host.Click("Login/BtnGuest");
        // Waits up to 5 seconds for the map manager to exist and report its map at work; the test
        // fails here if the login or the map never completes.
        Assert.True(Loop.RunUntil(() => LobbyMap.MapMgr._Instance != null && LobbyMap.MapMgr._Instance._LobbyMapWork, 5f));
        // Cleared so the login's packets don't count and Sent(0) is the test's own first request.
        GameServer.Server.received.Clear();
    }

    /// <summary>The button that shows a level on the map now.</summary>
    internal static string Level(int level) { return Object.FindObjectsOfType<LobbyMap.LevelBtn>().Single(b => b.iGameLevel == level).name; }
    /// <summary>
    /// Fails with a null reference when Host.Find finds nothing, so a missing object fails the test
    /// rather than reading as inactive.
    /// </summary>
    static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
    static string Words(string path) { return Host.Find(path).GetComponent<UITools.UICharGenerator>().sWork; }
    static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// Hex of the i-th packet received since the last clear; an index past the end throws, so a
    /// request that never went out fails the test.
    /// </summary>
    static string Sent(int i) { return GameServer.Server.Hex(GameServer.Server.received[i]); }
    /// <summary>
    /// One second of game loop after the command lets the click or pushed packet take effect before
    /// the next assertion.
    /// </summary>
    static void Run(string command) { Host.Execute(command); Loop.Run(1f); }
    /// <summary>
    /// Paths of the mission dialog's window and the special level's unlock window, with child names
    /// appended in the tests.
    /// </summary>
    const string Enter = "LobbyMap/MissionCanvas/Enter/Window/";
    const string Special = "LobbyMap/MissionCanvas/UnlockSpecial/Window/";

    /// <summary>
    /// Reads the count as the index of the first enabled Image among the Stars node's images, the
    /// node's own included, in hierarchy order; the result depends on that order and is -1 when
    /// none is enabled.
    /// </summary>
    static int StarsShown(int level)
    {
        Image[] stars = Host.Find(Level(level) + "/Stars").GetComponentsInChildren<Image>();
        return System.Array.FindIndex(stars, s => s.enabled);
    }

    [Fact]
    public void MapShowsTheLevelsStatesAndStarsFromTheLogin()
    {
        // Only ports 7006 and 7005 are announced, so level 2 shows the Close mark while level 1
        // stays open; with stars 23, level 1 has three and level 3, the max level, none.
        EnterMap(3, 23, services: "02 u2:7006 u2:7005");       // level 2's game (7004) is not running
        // Eight sector meshes under the scrolled map, index 0 and its sign show the map opened on
        // its first page.
        Assert.Equal(8, Host.Find("LobbyMap/Canvas/ScrolledMap").GetComponentsInChildren<LobbyMap.SectorMesh>().Length);
        Assert.Equal(0, LobbyMap.SectorController._Instance._iCurrentMapIndex);
        Assert.True(Active("LobbyMap/Canvas/Building/Sign1"));

        Assert.Equal(3, StarsShown(1));
        Assert.False(Host.Find(Level(1) + "/State").GetComponentsInChildren<Image>().Any());     // open: no state mark
        Assert.True(Active(Level(2) + "/State/Close"));
        Assert.True(Active(Level(3) + "/State/Selected"));
        Assert.Equal(0, StarsShown(3));
        // Level 4 lies past the max level 3, so it is locked and its stars are hidden.
        Assert.True(Active(Level(4) + "/State/Lock"));
        Assert.False(Active(Level(4) + "/Stars"));
        Assert.True(Active(Level(6) + "/State/Lock"));                                          // the special level
        Assert.True(Active(Level(7) + "/State/Lock"));                                          // the next map's first, at the edge
    }

    [Fact]
    public void DraggingFarEnoughTurnsToTheNextMapAndAShortDragSnapsBack()
    {
        EnterMap(3, 23);
        // A single drag of -150 between begin and end is too short: after 2 seconds the map is
        // back on index 0.
        Host.Execute("call LobbyMap/Canvas/Sensor UserControllSensor.OnBeginDrag 0,0");
        Loop.Frame();
        Host.Execute("call LobbyMap/Canvas/Sensor UserControllSensor.OnDrag -150,0");
        Host.Execute("call LobbyMap/Canvas/Sensor UserControllSensor.OnEndDrag 0,0");
        Loop.Run(2f);
        Assert.Equal(0, LobbyMap.SectorController._Instance._iCurrentMapIndex);

        Host.Execute("call LobbyMap/Canvas/Sensor UserControllSensor.OnBeginDrag 0,0");
        // Three drags of -150, one frame apart, move 450 in all, enough to turn to map index 1
        // with Sign2 shown and level 7's button under the P2 page.
        for (int i = 0; i < 3; i++) { Loop.Frame(); Host.Execute("call LobbyMap/Canvas/Sensor UserControllSensor.OnDrag -150,0"); }
        Host.Execute("call LobbyMap/Canvas/Sensor UserControllSensor.OnEndDrag 0,0");
        Loop.Run(3f);
        Assert.Equal(1, LobbyMap.SectorController._Instance._iCurrentMapIndex);
        Assert.True(Active("LobbyMap/Canvas/Building/Sign2"));
        Assert.Equal("P2", Host.Find(Level(7)).transform.parent.name);
        Assert.True(Active(Level(7) + "/State/Lock"));
    }

    [Fact]
    public void TappingAnOpenLevelShowsItsMissionAndPlayAsksForItsGame()
    {
        // The table handed to Boot lists the GameService005 scene that the play is asserted to
        // load.
        EnterMap(3, 23, table: "scene GameService005\nSlot\n");
        // Scripted mission reply for level 3: 50000 is the goal and 1200 the progress, shown as
        // 1,200/50,000, and the closing string 50000 appears in the content text with group
        // separators.
        Host.Execute("rule 0b 01 00 03 => 0b 01 01 u2:3 u1:0 u3:50000 u3:1200 ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        Host.Execute("rule 0b 02 00 03 => 0b 02 01 u2:3");
        Host.Click(Level(3));
        Loop.Run(1f);
        Assert.Equal(new[] { "0b 01 00 03", "fd 0b 00 03" }, new[] { Sent(0), Sent(1) });     // its mission, its friends' top 3
        Assert.Equal("Win 50,000 coins in this level.", Text(Enter + "Content"));
        Assert.Equal("1,200/50,000", Words(Enter + "Progress"));
        Assert.Equal("05:00", Words(Enter + "Timer/Time"));                                   // not started: the whole time
        Assert.Equal("3", Words(Enter + "MissionLogo/Level"));
        Assert.True(Host.Find(Enter + "BtnPlay").GetComponent<Button>().interactable);

        Host.Click(Enter + "BtnPlay");
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == "GameService005", 3f));   // level 3's game: 7005
        // The play request goes out third, after the tap's mission and friends' requests.
        Assert.Equal("0b 02 00 03", Sent(2));
    }

    [Fact]
    public void APlayTheServerRefusesShowsItsMessageAndStaysOnTheMap()
    {
        EnterMap(3, 23);
        Host.Execute("rule 0b 01 00 03 => 0b 01 01 u2:3 u1:0 u3:50000 u3:1200 ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        // This play reply differs from the accepting 0b 02 01 of the previous test and carries a
        // code; the client shows its message and the scene stays preLobby.
        Host.Execute("rule 0b 02 00 03 => 0b 02 00 u3:9601");
        Host.Click(Level(3));
        Loop.Run(1f);
        Run("click " + Enter + "BtnPlay");
        Assert.Equal("This level can't be played now.", Text("XMain/UIMsgBox/Body/Message"));
        Assert.Equal("preLobby", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FriendsTopThreeFillTheRankingWhicheverReplyComesFirst()
    {
        EnterMap(3, 23);
        // The friends list is pushed first so that f1 in the ranking resolves to Amy's name.
        Run("push 0c 0b u1:1 \"f1\" \"\" \"Amy\" u1:0 ff ff \"TW\" u4:1 u2:0 u2:5 u4:1000 u4:10 u2:0 u2:3 u2:12 u2:0");
        Host.Execute("rule 0b 01 00 03 => 0b 01 01 u2:3 u1:0 u3:50000 u3:1200 ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        Host.Execute("rule fd 0b 00 03 => fd 0b u2:3 \"f1\" u4:9000 \"guest01\" u4:5000 \"\" u4:0 u1:2 u4:5000");   // with the mission
        Run("click " + Level(3));
        const string ranking = "LobbyMap/MissionCanvas/Ranking/";
        Assert.Equal("Amy", Text(ranking + "Top1/Info/Name/Label"));
        Assert.Equal("9,000", Words(ranking + "Top1/Info/Score"));
        Assert.True(Host.Find(ranking + "Top1/Info/BtnGift").GetComponent<Button>().interactable);    // a friend who can get a gift
        Assert.Equal("Guest", Text(ranking + "Top2/Info/Name/Label"));
        Assert.False(Host.Find(ranking + "Top2/Info/BtnGift").GetComponent<Button>().interactable);   // the player
        Assert.False(Active(ranking + "Top3/Info"));                                                   // nobody third
        // Total shows 2, the count carried in the reply, not the three slots.
        Assert.Equal("2", Words(ranking + "Total"));

        Run("click " + Enter + "BtnClose");
        // Level 2 gets only a mission rule; its ranking arrives by push afterwards and still
        // replaces level 3's rows.
        Host.Execute("rule 0b 01 00 02 => 0b 01 01 u2:2 u1:2 u3:50000 u3:1200 ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        Run("click " + Level(2));
        Run("push fd 0b u2:2 \"guest01\" u4:7000 \"\" u4:0 \"\" u4:0 u1:1 u4:7000");                  // after the dialog opened
        Assert.Equal("Guest", Text(ranking + "Top1/Info/Name/Label"));
        Assert.Equal("7,000", Words(ranking + "Top1/Info/Score"));
        Assert.False(Active(ranking + "Top2/Info"));
        Assert.Equal("1", Words(ranking + "Total"));
    }

    [Fact]
    public void TappingALockedLevelShowsHowItUnlocksAndDiamondsUnlockTheSpecialOne()
    {
        // Max level 5 with stars 12333 gives levels 1 to 3 three stars, level 4 two and level 5
        // one, 12 in all.
        EnterMap(5, 12333, diamonds: 50);
        Run("click " + Level(7));                                              // a plain locked level: its stage's text
        Assert.Equal("Clear the level before to open this one.", Text("LobbyMap/MissionCanvas/UnlockNormal/Window/Content"));
        Run("click LobbyMap/MissionCanvas/UnlockNormal/Window/BtnClose");

        Host.Execute("rule 0b 00 00 06 => 0b 00 01 u2:6 u1:10 u2:80 u1:3 u3:0 u1:1 u1:0");
        Run("click " + Level(6));                                              // the special level after an open one with stars
        Assert.Equal("0b 00 00 06", Sent(0));
        // 12 is the sum of the map's stars and 10 the count from the reply, so the star condition
        // reads as met.
        Assert.Equal("12/10", Words(Special + "Stars"));
        Assert.Equal("80", Words(Special + "Diamonds"));
        Assert.Equal("1/3", Words(Special + "Tickets"));
        Run("click " + Special + "BtnDiamonds");
        Assert.Equal("Unlock this level for 80 diamonds?", Text("XMain/UIMsgBox/Body/Message"));
        Run("click XMain/UIMsgBox/Body/BtnOK");
        Assert.Equal("You don't have enough diamonds.", Text("XMain/UIMsgBox/Body/Message"));   // 50 of 80: nothing sent
        // Only the special level's request is on record, so the diamond check ran on the client.
        Assert.Single(GameServer.Server.received);

        // The pushed update sets diamonds to 100; the next OK closes the earlier message before
        // the level is tapped again.
        Run("push 0a 01 u1:1 02 u4:100");                                      // now the player has 100
        Run("click XMain/UIMsgBox/Body/BtnOK");
        Run("click " + Level(6));
        Run("click " + Special + "BtnDiamonds");
        Run("click XMain/UIMsgBox/Body/BtnOK");
        // Index 2, because reopening the special level sent a second 0b 00 00 06 at index 1.
        Assert.Equal("0b 06 00 06", Sent(2));
    }

    [Fact]
    public void FriendsTicketsForASpecialLevelAreAskedOfAsManyFriendsAsItNeeds()
    {
        EnterMap(5, 12333);
        // Two friends for the list; the ticket reply below needs only one, so only one of them can
        // be chosen.
        Host.Execute("push 0c 0b u1:2 \"f1\" \"\" \"Amy\" u1:0 ff ff \"TW\" u4:1 u2:0 u2:5 u4:1000 u4:10 u2:0 u2:3 u2:12 u2:0 " +
                     "\"f2\" \"\" \"Bob\" u1:0 02 00 \"TW\" u4:1 u2:0 u2:3 u4:500 u4:0 u2:0 u2:1 u2:5 u2:0");
        Host.Execute("rule 0b 00 00 06 => 0b 00 01 u2:6 u1:10 u2:80 u1:1 u3:0 u1:0 u1:0");     // one ticket needed, none yet
        Run("click " + Level(6));
        Run("click " + Special + "BtnFriends");
        const string list = "LobbyMap/MissionCanvas/FriendsList/Window/";
        // The reply's one needed ticket caps the choice and appears in the info text.
        Assert.Equal("Choose up to 1 friends.", Text(list + "Info"));
        Assert.Equal("Amy", Text(list + "Content/0/Card1/Name"));              // online first
        Host.Click(list + "Content/0/Card1/Join");
        Host.Click(list + "Content/0/Card2/Join");                             // one too many: not taken
        Assert.False(Host.Find(list + "Content/0/Card2/Join").GetComponent<Toggle>().isOn);
        Run("click " + list + "BtnSend");
        // The ticket request carries the level and the chosen friend's id as A.be.se gives it,
        // after the special level's request at Sent(0).
        Assert.Equal("0b 08 00 06 " + GameServer.Server.Hex(A.be.se("f1")), Sent(1));
        Assert.Equal("Your friends have been asked for tickets.", Text("XMain/UIMsgBox/Body/Message"));
    }

    [Fact]
    public void MapPacketsChangeWhatTheMapShows()
    {
        EnterMap(3, 23);
        Host.Execute("rule 0b 01 00 03 => 0b 01 01 u2:3 u1:0 u3:50000 u3:1200 ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        // Stars 123 read from level 1 give levels 1, 2 and 3 three, two and one stars, so level 3
        // now shows one.
        Run("push 0b 0a u2:1 u3:123");                                         // stars of the map from level 1
        Assert.Equal(1, StarsShown(3));
        Run("push 0b 04 u2:3");                                                // a mission that failed
        Assert.Equal("The mission of level 3 has failed.", Text("XMain/UIMsgBox/Body/Message"));
        Run("click XMain/UIMsgBox/Body/BtnOK");

        // This tap asks for level 3's mission, the only time in this test.
        Run("click " + Level(3));
        Run("push 0b 13 u2:3");                                                // friends' tickets reached: skip, not play
        Assert.False(Host.Find(Enter + "BtnPlay").GetComponent<Button>().interactable);
        Assert.True(Host.Find(Enter + "BtnSkip").GetComponent<Button>().interactable);
        Run("click " + Enter + "BtnClose");
        Run("push 0b 03 u2:3 u3:50000 u3:30000");                              // progress made in the game
        Run("click " + Level(3));                                              // the mission is known: asked no more
        Assert.Equal("30,000/50,000", Words(Enter + "Progress"));
        // 11 is 0x0b, the first byte of the mission request 0b 01 00 03, so the second tap reused
        // the progress pushed above instead of asking again.
        Assert.Single(GameServer.Server.received, p => p[0] == 11);
    }

    [Fact]
    public void SkipOnTheMissionDialogShowsTheServersOfferInItsPlace()
    {
        EnterMap(3, 23);
        Host.Execute("rule 0b 01 00 03 => 0b 01 01 u2:3 u1:0 u3:50000 u3:1200 ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        // The skip reply's 30 becomes the diamonds shown and its 2 and 1 the tickets shown as 1/2.
        Host.Execute("rule 0b 15 00 03 => 0b 15 u2:3 u2:30 u1:2 u3:0 u1:1 u1:0");
        Run("click " + Level(3));
        Run("click " + Enter + "BtnSkip");
        // Index 2 follows the tap's mission and friends' ranking requests.
        Assert.Equal("0b 15 00 03", Sent(2));
        Assert.False(Active("LobbyMap/MissionCanvas/Enter"));                  // the mission dialog gives way
        Assert.True(Active("LobbyMap/MissionCanvas/Skip/Window"));
        Assert.Equal("30", Words("LobbyMap/MissionCanvas/Skip/Window/Diamonds"));
        Assert.Equal("1/2", Words("LobbyMap/MissionCanvas/Skip/Window/Tickets"));
    }

    [Fact]
    public void APassedLevelShowsItsStarsAndRewardThenTheNextLevelOpens()
    {
        EnterMap(3, 23);
        // The pass carries two stars for level 3, the reward 500 coins, and the last packet raises
        // the max level to 4.
        Run("push 0b 05 u2:3 u1:2; fb 0c 02 u1:1 u1:1 u4:500 u3:0 \"\" u1:0; 0a 01 u1:1 u1:6 u2:4");   // pass, its reward, level 4
        Assert.True(Active("m_transEffect/AllStars/Star2"));
        Loop.Run(2f);
        Assert.Equal("500", Words("RewardBox/Page/Rewards/Money/Value"));
        // Level 4 stays locked while the reward box is up; it opens only after the coins are
        // collected.
        Assert.True(Active(Level(4) + "/State/Lock"));
        Run("click RewardBox/Page/BtnCollect");                                   // the coins wash into the toolbar
        Loop.Run(3f);
        // Collecting sends 0a ff as the test's first request.
        Assert.Equal("0a ff", Sent(0));
        Assert.True(Active(Level(4) + "/State/Selected"));
        // Level 3 now shows the pass's two stars instead of the login's none.
        Assert.Equal(2, StarsShown(3));
    }

    [Fact]
    public void AnUnlockedSpecialLevelOpensWithItsAnimation()
    {
        EnterMap(5, 12333);
        Host.Execute("rule 0b 00 00 06 => 0b 00 01 u2:6 u1:10 u2:80 u1:3 u3:0 u1:1 u1:0");
        Host.Execute("rule 0b 06 00 06 => 0a 01 u1:1 u1:6 u2:6; 0b 06 01 u2:6");      // the new max level, then the unlock
        Run("click " + Level(6));
        Run("click " + Special + "BtnDiamonds");
        Run("click XMain/UIMsgBox/Body/BtnOK");
        // The NewLevel effect appears at once while level 6 still shows its lock; after 3 seconds
        // the animation has given it the Selected mark and raised the max stage index to 6.
        Assert.NotNull(Host.Find("m_transEffect/NewLevel"));
        Assert.True(Active(Level(6) + "/State/Lock"));
        Loop.Run(3f);
        Assert.True(Active(Level(6) + "/State/Selected"));
        Assert.Equal(6, LobbyMap.MapInfoMgr._Instance._iMaxStageIndex);
    }

    [Fact]
    public void TestModeListsTheMachinesInsteadOfTheMapAndEntersAGame()
    {
        Setup.FreshDevice();
        // The default table with test mode switched on replaces the map with a list of game
        // machines.
        Setup.Boot(table: Setup.Table().Replace("m_bTestMode=false", "m_bTestMode=true"));
        Host.Execute("rule 01 00 => 01 00 01");
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        // Only ports 7006 and 7004 are announced here, so the entrance for 7005 is not
        // interactable.
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:100 u4:5000 u2:3 u2:0 u1:0 u2:2 u3:23 u2:1 u2:1 u1:0 u2:6 u1:0 u1:0; 0d 02 02 u2:7006 u2:7004");
        Host.Click("Login/BtnGuest");
        Assert.True(Loop.RunUntil(() => Lobby.Lobby.isLobbyRealy(), 5f));
        Loop.Run(1f);
        // received was not cleared, so index 1 counts from boot; GetString reads bytes 5 and 6 as
        // one UTF-16 character.
        Assert.Equal("1", System.Text.Encoding.Unicode.GetString(GameServer.Server.received[1], 5, 2));    // the login's version
        Assert.Null(Host.Find("LobbyMap"));
        const string bar = "TestGameEntrance/Content/0/";
        Assert.Equal("Game002\nGameService004\n[Happy Cherry]", Text(bar + "Game2/Label"));
        Assert.False(Host.Find(bar + "Game3/Label").transform.parent.GetComponent<Button>().interactable);   // 7005 not running
        Host.Click(bar + "Game2");
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == "GameService004", 3f));
    }
}
