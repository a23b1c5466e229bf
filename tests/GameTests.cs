using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The game frame with GameService006, entered from the map as a player does: the bar, a round, its settling, the bet,
// auto spin, free spins, the big win, the mission bar, the help, the bonus and the way home.
public class GameTests
{
    /// <summary>
    /// The board packet is 11 followed by fifteen icons. GameService006 takes a whole byte per
    /// icon, not a nibble.
    /// </summary>
    const string Board = "0b 00 01 02 03 04 05 06 07 00 01 02 03 04 05 06";
    const string Lose = "01 02 03 04 05 06 07 00 01 02 03 04 05 06 07";          // no line: 15 icons, rows of five
    const string LineOfZeros = "01 02 03 04 05 00 00 00 01 02 03 04 05 06 07";   // the middle row starts 0 0 0

    /// <summary>A guest logs in (money as given), taps level 1 (game 1, GameService006) and plays it; the game's opening is
    /// answered with the game's login, then its board.</summary>
    internal static void EnterGame(string opening = "09; " + Board, int money = 5000, int diamonds = 100, bool fb = false, string round = null)
    {
        // Max level 3 and the mission's 1,200 of 50,000 are what the mission bar test reads. A
        // Facebook user and a spin rule are set before the login only when asked for.
        EnterLevel(1, "GameService006", opening, money, maxLevel: 3, mission: "u1:1 u3:50000 u3:1200", diamonds: diamonds,
                   commands: new[] { fb ? "fbuser 1000123 EAAtoken" : null, round != null ? "rule game 14 => " + round : null });
    }

    /// <summary>A guest (money and diamonds as given, max level the level unless given; the server runs the services given)
    /// logs in after the commands given, taps the level on the map (its mission: stars, target and progress as given) and
    /// plays it in its scene; the game's opening is answered as given. The guest is past the new-player guide (its level 0).</summary>
    internal static void EnterLevel(int level, string scene, string opening, int money = 50000, string services = "u2:7006 u2:7004 u2:7005",
                                    int maxLevel = 0, string mission = "u1:0 u3:50000 u3:0", int diamonds = 100, params string[] commands)
    {
        // A fresh device, so no login or Facebook user from an earlier test carries over.
        Setup.FreshDevice();
        Setup.Boot();
        // Commands run after the boot but before the guest's login, so what they set is in place
        // when the game starts. Nulls stand for options not taken.
        foreach (string command in commands) if (command != null) Host.Execute(command);
        Host.Execute("rule 00 00 => 00 00 01 \"guest01\" \"tok01\"");
        Host.Execute("rule 01 00 => 01 00 01");
        // The count ahead of the services is the number of entries in two hex digits: three give
        // "03", five give "05".
        Host.Execute("rule 0a 00 => 0a 00 \"guest01\" \"Guest\" \"TW\" u4:" + diamonds + " u4:" + money + " u2:" + (maxLevel > 0 ? maxLevel : level) +
                     " u2:0 u1:0 u2:2 u3:23 u2:1 u2:0 u1:0 u2:6 u1:0 u1:0; 0d 02 " + services.Split(' ').Length.ToString("x2") + " " + services);
        // The request is matched on the level in hex (28 is "1c"), while the reply carries it as a
        // u2.
        Host.Execute("rule 0b 01 00 " + level.ToString("x2") + " => 0b 01 01 u2:" + level + " " + mission + " ff ff 2c 01 u1:0 u1:0 u2:9501 \"50000\"");
        Host.Execute("rule 0b 02 00 " + level.ToString("x2") + " => 0b 02 01 u2:" + level);
        Host.Execute("rule game open => " + opening);
        Host.Click("Login/BtnGuest");
        // Waits up to 5 seconds for the map to be ready before its level is tapped.
        Assert.True(Loop.RunUntil(() => LobbyMap.MapMgr._Instance != null && LobbyMap.MapMgr._Instance._LobbyMapWork, 5f));
        Host.Click(MapTests.Level(level));
        Loop.Run(1f);
        Host.Click("LobbyMap/MissionCanvas/Enter/Window/BtnPlay");
        // Both the active scene and the dialog manager's scene must have turned to the game.
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == scene && DialogMgr._eCurrentScene == EExcutedScene.GAME, 5f));
        Loop.Run(0.5f);
        // Cleared so that received[0] in a test is the first packet the test itself causes, not
        // the login's or the opening's.
        GameServer.Server.received.Clear();
    }

    /// <summary>One round: the server's reply to the spin is [0x14, 1, final money(4), win(4), 15 icons]; runs until the
    /// round's acknowledgement (110) is sent.</summary>
    internal static void Spin(int finalMoney, int win, string icons)
    {
        Host.Execute("rule game 14 => 14 01 u4:" + finalMoney + " u4:" + win + " " + icons);
        SpinToAcknowledgement(30f);
    }

    /// <summary>Home in a game: the lobby's scene and its map are back, and the game's connection is closed.</summary>
    internal static void Home()
    {
        Host.Click("LobbyToolbar/upBar/BtnHome");
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == "preLobby" && LobbyMap.MapMgr._Instance._LobbyMapWork, 5f));
        Assert.False(GameNetworkMgr.Current.connected);
    }

    /// <summary>Spin, then the loop runs until the round (as the server's rule gives it) is over and acknowledged (110).</summary>
    internal static void SpinToAcknowledgement(float maxSeconds)
    {
        // The count is taken before the click so that an earlier round's 110 cannot end the wait.
        int sent = GameServer.Server.received.Count;
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Acknowledged(sent), maxSeconds));
    }

    /// <summary>The round is over and acknowledged (110 sent after the first packets given).</summary>
    internal static bool Acknowledged(int since = 0) { return GameServer.Server.received.Skip(since).Any(p => p[0] == 110) && !Public.CGameControlStructure.isPlaying(); }

    /// <summary>
    /// The player's own money field, apart from the toolbar's text; the tests check both.
    /// </summary>
    internal static uint Money { get { return CGameMgr._instacne._playerMgr._iMoney; } }
    internal static string Words(string path) { return Host.Find(path).GetComponent<UITools.UICharGenerator>().sWork; }
    static string Sent(int i) { return GameServer.Server.Hex(GameServer.Server.received[i]); }
    static bool Interactable(string path) { return Host.Find(path).GetComponent<Button>().interactable; }
    static string[] Shown()
    {
        return Object.FindObjectsOfType<GameService006.PlayUnit>().OrderBy(u => u.transform.parent.name).Select(u => u.GetComponent<Image>().sprite.name).ToArray();
    }

    [Fact]
    public void TheGameOpensWithItsBoardTheBetAndTheMoney()
    {
        EnterGame();
        Assert.Equal("Icon7", Host.Find("Game006Bar(Clone)/Cell07/0").GetComponent<Image>().sprite.name);
        Assert.Equal("90", Words("TotalBet(Clone)/Bet"));                  // level 1's default bet
        Assert.Equal("5,000", Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find("LobbyToolbar/upBar/BtnHome").activeSelf);
        Assert.Equal("Win 50,000 coins in this level.", Host.Find("TaskProgress(Clone)/Content").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData("01 02 03 04 05 00 00 00 01 02 03 04 05 06 07", "0:1000")]            // three 0s from the left of line 1
    [InlineData("01 02 03 04 05 00 00 00 00 00 01 02 03 04 05", "0:10000")]           // five 0s: the top score
    [InlineData("01 02 03 04 05 00 00 01 00 00 01 02 03 04 05", "")]                  // broken after two
    [InlineData("03 03 03 04 05 06 07 00 01 02 05 06 07 00 01", "1:500")]             // line 2 (the top row): three 3s
    [InlineData("08 02 03 04 08 06 07 00 01 02 05 06 08 00 01", "-1:100")]            // three scatters anywhere
    [InlineData("01 02 03 04 05 09 09 09 01 02 03 04 05 06 07", "0:0 bonus")]         // three bonus icons on a line
    public void TheLineCheckFindsLinesScattersAndTheBonus(string icons, string expected)
    {
        int[] board = icons.Split(' ').Select(x => int.Parse(x, System.Globalization.NumberStyles.HexNumber)).ToArray();
        string found = null;
        new GameService006.LineCheck().CheckData(board, 90, (lines, bonus) =>
            found = string.Join(" ", lines.Select(l => l.iLine + ":" + l.iScore)) + (bonus ? " bonus" : ""));
        Assert.Equal(expected, found);
    }

    [Fact]
    public void ALosingAndAWinningRoundSettleIntoTheMoney()
    {
        EnterGame();
        Spin(4910, 0, Lose);
        // The spin carries bet / 90: a bet of 90 gives 1.
        Assert.Equal("14 01", Sent(0));                                    // the spin with bet / 90
        Assert.Equal(new[] { "Icon1", "Icon2", "Icon3", "Icon4", "Icon5", "Icon6", "Icon7", "Icon0" }, Shown().Take(8));
        Assert.Equal(4910u, Money);
        Assert.Equal("4,910", Words("LobbyToolbar/upBar/imageMoney/Money"));

        Spin(5910, 1000, LineOfZeros);                                      // 0 0 0 on line 1: 100 x (90 / 9)
        Assert.Equal(5910u, Money);
        Assert.Equal("1,000", Words("WinEffect/Money"));
        Assert.Equal("0", Words("Win(Clone)/Money"));                       // the win washed into the money
        // The last packet is 0x6e, which is 110: the round's acknowledgement.
        Assert.Equal("6e", Sent(GameServer.Server.received.Count - 1));
    }

    [Fact]
    public void AServerWinThatDiffersFromTheClientsIsCorrectedToTheServersMoney()
    {
        EnterGame();
        Spin(6000, 1200, LineOfZeros);                                      // the client counts 1,000
        Assert.Equal(6000u, Money);
    }

    [Fact]
    public void TheBetMovesWithinTheLevelsLimitsAndTheSpinCarriesIt()
    {
        EnterGame();
        // Fifty presses are more than needed. + stops at 450, five steps of 90, and turns off
        // there.
        for (int i = 0; i < 50; i++) Host.Click("TotalBet(Clone)/Plus");
        Assert.Equal("450", Words("TotalBet(Clone)/Bet"));                  // level 1: 90 to 450 by 90
        Assert.False(Interactable("TotalBet(Clone)/Plus"));
        Spin(4550, 0, Lose);
        // 450 / 90 is 5.
        Assert.Equal("14 05", Sent(0));
        // Sixty presses push the bet down past its floor as well.
        for (int i = 0; i < 60; i++) Host.Click("TotalBet(Clone)/Subtract");
        Assert.Equal("90", Words("TotalBet(Clone)/Bet"));
        Assert.False(Interactable("TotalBet(Clone)/Subtract"));
    }

    [Fact]
    public void ALongPressOnSpinSpinsAgainAfterEachRoundUntilAutoIsTurnedOff()
    {
        EnterGame();
        Host.Execute("rule game 14 => 14 01 u4:4910 u4:0 " + Lose);
        // Held down for 1.5 seconds, the press turns on auto spin, whose button shows on release.
        Host.Execute("call AllButton(Clone)/Spin UIButtonLongPress.OnPointerDown 0,0");
        Loop.Run(1.5f);
        Host.Execute("call AllButton(Clone)/Spin UIButtonLongPress.OnPointerUp 0,0");
        Assert.True(Host.Find("AllButton(Clone)/AutoSpin").activeSelf);
        // Auto spin goes on by itself; the rule answers each spin with the same losing round until
        // three have gone.
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Count(p => p[0] == 0x14) == 3, 40f));
        Host.Click("AllButton(Clone)/AutoSpin");
        // For fifteen seconds after auto is turned off, no spin beyond the three is sent.
        Loop.Run(15f);
        Assert.Equal(3, GameServer.Server.received.Count(p => p[0] == 0x14));
        Assert.False(Host.Find("AllButton(Clone)/AutoSpin").activeSelf);
    }

    [Fact]
    public void TooLittleMoneyShowsTheStoresMessageAndSendsNoSpin()
    {
        // 50 is less than the bet of 90.
        EnterGame(money: 50);
        Host.Click("AllButton(Clone)/Spin");
        Loop.Run(1f);
        Assert.Equal("You don't have enough coins for this bet. Visit the store?", Host.Find("XMain/UIMsgBox/Body/Message").GetComponent<Text>().text);
        Assert.Empty(GameServer.Server.received);
        Assert.Equal(50u, Money);
    }

    [Fact]
    public void TheToolbarsBuyInAGameOpensTheStore()
    {
        EnterGame();
        Host.Click("LobbyToolbar/upBar/BtnBuy");
        Loop.Run(2f);
        Assert.NotNull(Host.Find("LobbyBuy"));
    }

    [Fact]
    public void ABigWinShowsItsAmountAndItsShareIsPostedOnlyForAFacebookUser()
    {
        EnterGame(fb: true);
        Host.Execute("rule game 14 => 14 01 u4:14910 u4:10000 01 02 03 04 05 00 00 00 00 00 01 02 03 04 05");   // five 0s
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("BigWin/Share").activeInHierarchy, 20f));
        Assert.Equal("10,000", Words("BigWin/Money"));
        // 10,000 / 90 is 111.
        Assert.True(Host.Find("BigWin/Huge").activeSelf);                  // 111 times the bet
        Host.Click("BigWin/Share/Btn");
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p[0] == 12), 2f));
        byte[] share = GameServer.Server.received.First(p => p[0] == 12);
        Assert.Equal(new byte[] { 12, 14, 1 }, share.Take(3));
        // After its first three bytes, the share's text is UTF-16 and holds the Facebook id given
        // to fbuser.
        Assert.Contains("1000123_", System.Text.Encoding.Unicode.GetString(share, 3, share.Length - 3));
        Assert.True(Loop.RunUntil(() => Acknowledged(), 10f));
        Assert.Equal(14910u, Money);

        // A new device, so there is no Facebook user this time.
        EnterGame();                                                        // no Facebook user: nothing shared, the round ends
        Host.Execute("rule game 14 => 14 01 u4:14910 u4:10000 01 02 03 04 05 00 00 00 00 00 01 02 03 04 05");
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("BigWin/Share").activeInHierarchy, 20f));
        Host.Click("BigWin/Share/Btn");
        Assert.True(Loop.RunUntil(() => Acknowledged(), 10f));
        Assert.DoesNotContain(GameServer.Server.received, p => p[0] == 12);
        Assert.Equal(14910u, Money);
    }

    [Fact]
    public void FreeSpinsLockTheBetSpinByThemselvesAndEndWithTheirDialog()
    {
        // The free spins' packet comes ahead of the game's login and board. Every spin, free ones
        // included, is answered by the round given.
        EnterGame("19 02 u2:200; 09; " + Board, round: "14 01 u4:5000 u4:0 " + Lose);   // two free spins at 200
        Assert.Equal("200", Words("TotalBet(Clone)/Bet"));
        Assert.Equal("X2", Words("FreeSpinTip(Clone)/Count"));
        Assert.False(Interactable("TotalBet(Clone)/Plus"));
        Assert.True(Loop.RunUntil(() => Host.Find("FreeSpinEnd") != null, 30f));
        Assert.Single(GameServer.Server.received, p => p[0] == 0x14);      // the second; the first went as the game opened
        Assert.Equal(5000u, Money);                                         // free: nothing taken
        Assert.Equal("word1", Host.Find("TotalBet(Clone)/Title").GetComponent<Image>().sprite.name);   // the bet's own title again
    }

    [Fact]
    public void TheMissionBarShowsTheLevelsProgressAfterARoundAndTheHelpPages()
    {
        EnterGame();
        Assert.Equal("2%", Words("TaskProgress(Clone)/BarBg/Percent"));    // 1,200 of 50,000
        // The pushed progress, 25,000 of 50,000, is what the bar shows after the round: 50%.
        Host.Execute("push 0b 03 u2:1 u3:50000 u3:25000");
        Spin(4910, 0, Lose);
        Assert.Equal("50%", Words("TaskProgress(Clone)/BarBg/Percent"));
        Assert.NotEqual("05:00", Words("TaskProgress(Clone)/Hourglass/Time"));   // the countdown runs once played

        GameHelp help = Host.Find("GameService006/Help").GetComponent<GameHelp>();
        Host.Click("Info(Clone)/Btn");
        Loop.Run(1f);
        Assert.True(help.gameObject.activeSelf);
        Assert.NotNull(Host.Find("GameService006/Help/Bg/Page").GetComponent<RawImage>().texture);
        Host.Click("GameService006/Help/Bg/Previous");
        Assert.Equal(3, help.iCurrentPageNumber);                          // back from the first is the last
        Host.Click("GameService006/Help/Bg/Exit");
        Loop.Run(1f);
        Assert.False(help.gameObject.activeSelf);
    }

    [Fact]
    public void ABonusLineAsksForTheBonusAndItsReplyReachesTheBonusManager()
    {
        EnterGame();
        Host.Execute("rule game 13 => 13 00 00 00 00 00 u4:0");            // bonus type 0: nothing to play, the round goes on
        Spin(4910, 0, "01 02 03 04 05 09 09 09 01 02 03 04 05 06 07");
        Assert.Contains(GameServer.Server.received, p => p.Length == 1 && p[0] == 0x13);
        Assert.Equal(4910u, Money);
    }

    [Fact]
    public void HomeLeavesTheGameAndTheMapShowsAgain()
    {
        EnterGame();
        Spin(4910, 0, Lose);
        GameTests.Home();
        Assert.Equal("4,910", Words("LobbyToolbar/upBar/imageMoney/Money"));
        // Level 1 is Level00 on the map.
        Assert.True(Host.Find("Level00/State/Close") != null && !Host.Find("Level00/State/Lock").activeSelf);
    }
}
