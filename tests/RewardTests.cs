/*
 * Drives the lobby and a game through host commands: "push" hands the client a server packet, and
 * "rule" makes the fake server answer a request with a fixed reply. Loop.Run advances play time so
 * that slides, bursts and counters can finish. Assertions read the shown text from
 * UICharGenerator's work string, count the CCoinMove sprites in the reward animation's pools, and
 * check the requests sent through LobbyTests.Sent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityHost;
using Xunit;

// The toolbar's notices (NoticeView: the server's 253/2), the reward box and its coin wash into the toolbar, the game's
// coins, and the lotto-ticket collect (251/3).
public class RewardTests
{
    const string Notice = "NoticeView(Clone)";
    const string Money = "LobbyToolbar/upBar/imageMoney/Money";
    const string Diamonds = "LobbyToolbar/upBar/imageGamePoint/GamePoint";

    /// <summary>
    /// One second of play after the command gives a pushed packet's view time to open.
    /// </summary>
    static void Run(string command) { Host.Execute(command); Loop.Run(1f); }
    static string Words(string path) { return Host.Find(path).GetComponent<UITools.UICharGenerator>().sWork; }
    static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
    static string Shown() { return Active(Notice) ? LobbyTests.Text(Notice + "/Main/Message") : null; }
    /// <summary>
    /// Counts the coin sprites alive in one pool: CoinMove for the reward box, GameCoin for a win
    /// in a game.
    /// </summary>
    static int Coins(string pool) { return Host.Find("LobbyToolbar/RewardAni/RewardAni(Clone)/" + pool).GetComponentsInChildren<Lobby.CCoinMove>().Length; }

    [Fact]
    public void TwoNoticesOfTheServerSlideInOneAfterTheOther()
    {
        LobbyTests.EnterLobby();
        Assert.Null(Shown());
        // Two notices in one push, separated by a semicolon. The second waits until the first has
        // gone.
        Run("push fd 02 u3:1301 \"0_guest02\" \"Bob,50000\"; fd 02 u3:1301 \"0_guest03\" \"Ann,120000\"");
        Assert.Equal("Bob just won 50,000 coins!", Shown());
        Assert.True(Host.Find(Notice + "/Main").transform.localPosition.x < 0);            // slid in from the right
        Loop.Run(6.5f);                                                                    // 1 s in, 5 s shown, 1 s out
        Assert.Equal("Ann just won 120,000 coins!", Shown());
        // After 14 s in all, the second notice has also run its 7 s, and the panel is back at x =
        // 0.
        Loop.Run(7.5f);
        Assert.Null(Shown());
        Assert.Equal(0f, Host.Find(Notice + "/Main").transform.localPosition.x);
    }

    [Fact]
    public void AServerRewardOpensTheBoxAndCollectCountsTheCoinsUpInTheToolbar()
    {
        LobbyTests.EnterLobby();
        // Answers the collect's 10/255 request, sent later as 0a ff, with the balance the toolbar
        // must end on: 25,000 coins and 130 diamonds.
        Host.Execute("rule 0a ff => 0a 01 u1:3 u1:3 u4:25000 u1:2 u4:130 u1:11 u2:4");
        Run("push fb 0c 01 u1:3 u1:1 u4:20000 u1:2 u4:30 u1:4 u4:2 u3:0 \"\" u1:0");      // shown at once (1): coins, diamonds, tickets
        Loop.Run(1f);
        Assert.Equal(new[] { "20,000", "30", "2" }, new[] { "Money", "Diamond", "Ticket" }.Select(i => Words("RewardBox/Page/Rewards/" + i + "/Value")));
        Host.Click("RewardBox/Page/BtnCollect");
        // The collect throws 15 coin sprites; none remain once they have all reached the toolbar.
        Assert.Equal(15, Coins("CoinMove"));
        Loop.Run(1.2f);
        Assert.Equal("0a ff", LobbyTests.Sent(0));
        // The wide range only proves that the count has started and not finished; the exact value
        // depends on how many coins have landed.
        Assert.InRange(uint.Parse(Words(Money).Replace(",", "")), 5001u, 24999u);          // counting up, coin by coin
        Loop.Run(2f);
        Assert.Equal("25,000", Words(Money));
        Assert.Equal("130", Words(Diamonds));
        // The box is gone once the wash has ended.
        Assert.Null(Host.Find("RewardBox"));
        Assert.Equal(0, Coins("CoinMove"));
    }

    [Fact]
    public void ADoubledWinTakenInAGameBurstsIntoCoinsThatAreCollectedAsTheBarSettles()
    {
        GameTests.EnterLevel(29, "GameService032", "09; 0b 87 65 43 21 87 65 43 20", services: "u2:7006 u2:7004 u2:7005 u2:7032");
        Host.Execute("rule game 15 => 15 01 u4:49444 u4:444 12 34 55 55 67 81 23 40");     // line 0 wins 444
        Host.Execute("rule game 17 => 17 01");
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("Rate(Clone)/Choose").activeSelf, 40f));
        Host.Click("Rate(Clone)/Choose/DoubleUp");
        Assert.True(Loop.RunUntil(() => Host.Find("Rate(Clone)/Game/Result/Battle").activeSelf, 5f));
        Host.Click("Rate(Clone)/Game/Result/Battle/Big");
        Assert.True(Loop.RunUntil(() => Host.Find("Rate(Clone)/Game/Result/Win").activeSelf, 5f));
        // The take-win reply gives the balance the toolbar must reach, 49,888.
        Host.Execute("rule game 16 => 16 u4:49888");
        Host.Click("Rate(Clone)/Game/Result/Win/TakeWin");
        // Set only around the click, so only that take-win request gets the balance.
        Host.Execute("rule game 16 =>");
        // The coins burst out first and then drain into the toolbar. The money reads 49,888 only
        // after they have gone.
        Assert.True(Loop.RunUntil(() => Coins("GameCoin") == 5, 3f));                      // 888: five coins
        Assert.True(Loop.RunUntil(() => Coins("GameCoin") == 0, 10f));
        Assert.True(Loop.RunUntil(() => Words(Money) == "49,888", 5f));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLottoTicketCollectAcknowledgesOnATapOrAtItsEnd(bool tap)
    {
        LobbyTests.EnterLobby();
        Host.Execute("rule fb 03 => fb 03 01");
        Run("push 0a 01 u1:1 u1:10 u1:6");                                               // the wheel's six plays used
        // With the plays used, the wheel's button asks for the lotto-ticket collect (251/3), and
        // its reply turns the collect mask on.
        Host.Click("WheelEntrance(Clone)/Btn");
        Loop.Run(1.5f);
        Assert.Equal("fb 03", LobbyTests.Sent(0));
        Assert.True(Host.Find("LobbyToolbar/LottoCollect/Mask").GetComponent<UnityEngine.UI.Image>().enabled);
        if (tap) Host.Click("LobbyToolbar/LottoCollect/Mask");
        // A tap ends the collect early, so 1.5 s is enough; without one, it runs to its end within
        // 2 s. Either way it then sends 10/255 and hides the mask.
        Loop.Run(tap ? 1.5f : 2f);
        Assert.Equal("0a ff", LobbyTests.Sent(1));
        Assert.False(Host.Find("LobbyToolbar/LottoCollect/Mask").GetComponent<UnityEngine.UI.Image>().enabled);
    }

    /// <summary>The packets that open the reward box: 251/12 shown at once (1 and 3), a daily mission's reward (14/12) and a
    /// trophy's (14/2); 251/12 of type 2 waits for the map's passed level and opens nothing.</summary>
    [Theory]
    [InlineData("fb 0c 01 u1:1 u1:1 u4:700 u3:0 \"\" u1:0", "Money", "700")]
    [InlineData("fb 0c 03 u1:1 u1:2 u4:40 u3:0 \"\" u1:0", "Diamond", "40")]
    [InlineData("0e 0c 01 u1:1 u1:2 u4:50", "Diamond", "50")]
    [InlineData("0e 02 01 u2:7 u1:1 u1:4 u4:3", "Ticket", "3")]
    [InlineData("fb 0c 02 u1:1 u1:1 u4:500 u3:0 \"\" u1:0", null, null)]
    public void PacketsThatOpenTheRewardBox(string packet, string item, string value)
    {
        LobbyTests.EnterLobby();
        Run("push " + packet);
        Loop.Run(1f);
        // Type 2 of 251/12 opens no box within the second, so RewardBox is not found.
        if (item == null) Assert.Null(Host.Find("RewardBox"));
        else Assert.Equal(value, Words("RewardBox/Page/Rewards/" + item + "/Value"));
    }

    [Fact]
    public void RefusalsAndNoticesThatWaitShowNothingOfTheirs()
    {
        LobbyTests.EnterLobby();
        Run("push fd 02 u3:1301 \"\" \"Bob,50000\"");                                    // no account: no notice
        Run("push fd 02 u3:1301 \"1_1000777\" \"Bob,50000\"");                           // a Facebook friend: waits for the picture
        Assert.Null(Shown());
        Run("push fb 03 00");                                                             // the lotto collect refused
        Assert.False(Host.Find("LobbyToolbar/LottoCollect/Mask").GetComponent<UnityEngine.UI.Image>().enabled);
        Run("push fb 0c 00 u3:1302");                                                     // the reward refused: its message
        Assert.Equal("This reward has already been collected.", LobbyTests.Text("XMain/UIMsgBox/Body/Message"));
        Assert.Null(Host.Find("RewardBox"));
        // None of the four pushes leads the client to send a request.
        Assert.Empty(GameServer.Server.received);
    }

    [Fact]
    public void ATapOnANoticeSlidesItOutAndTheNextComesIn()
    {
        LobbyTests.EnterLobby();
        Run("push fd 02 u3:1301 \"0_guest02\" \"Bob,50000\"; fd 02 u3:1301 \"0_guest03\" \"Ann,120000\"");
        // A tap cuts the shown notice's 5 s short, and half a second later the queued one is in.
        Host.Click(Notice + "/Main");
        Loop.Run(0.5f);
        Assert.Equal("Ann just won 120,000 coins!", Shown());
    }
}
