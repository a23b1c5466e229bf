using System.Linq;
using GameService013;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService013, the scratch card of level 20 (game 10, service 7013), entered from the map as a player does. The opening
// [11, 1, 9 winning codes]; Spin buys a card {21, bet / 100}: [21, 1, 9 winning codes, 25 codes]; after the ticket turns,
// 9 spots are scratched (by click, or by auto), each shows its code, one holding a winning code marks that code and
// LinesManager's lines on the 3x3 of winning codes; {22, 9 spots, line state} gets [22, 1, final money(4), win(4)], which
// the view shows and the bar settles.
public class GameService013Tests
{
    /// <summary>
    /// Places 0-8 of the 3x3, in rows of three. A spot that is none gets 50 + i: above 45 and
    /// distinct, so it never matches a winning code.
    /// </summary>
    static readonly byte[] Codes = { 5, 10, 15, 20, 25, 30, 35, 40, 45 };   // the card's winning codes, places 0-8

    /// <summary>A card's reply: its first spots hold the winning codes of these places (-1: a code that is none), the
    /// others codes that are none.</summary>
    static byte[] Card(params int[] places)
    {
        // Example: Card(0, -1) gives spot 0 the code 5, spot 1 the code 51, and the rest 52 to 74.
        byte[] spots = Enumerable.Range(0, 25).Select(i => i < places.Length && places[i] >= 0 ? Codes[places[i]] : (byte)(50 + i)).ToArray();
        // The reply is [0x15, 1, 9 winning codes, 25 spots].
        return new byte[] { 0x15, 1 }.Concat(Codes).Concat(spots).ToArray();
    }

    /// <summary>A guest with max level 20 logs in (7013 runs), taps the map's button that shows level 20 and plays it.</summary>
    static void EnterGame()
    {
        // The opening [11, 1, 9 winning codes], which differ from Codes so the buy's own codes can
        // be told apart.
        GameTests.EnterLevel(20, "GameService013", "09; 0b 01 u1:7 u1:12 u1:23 u1:31 u1:45 u1:56 u1:64 u1:78 u1:89", services: "u2:7006 u2:7004 u2:7005 u2:7013");
    }

    /// <summary>Spin buys the card; runs until the ticket has turned and the card can be scratched.</summary>
    static void Buy(byte[] card, int finalMoney, int win)
    {
        // Both replies are set before the click; the 16 answers the scratch packet only after nine
        // spots.
        Host.Execute("rule game 15 => " + GameServer.Server.Hex(card));
        Host.Execute("rule game 16 => 16 01 u4:" + finalMoney + " u4:" + win);
        Host.Click("AllButton(Clone)/Spin");
        // Two seconds for the ticket to turn, so the card can be scratched.
        Loop.Run(2f);
    }

    /// <summary>
    /// Button names carry two digits: "ScratchBtn03".
    /// </summary>
    static void Scratch(params int[] spots) { foreach (int s in spots) Host.Click("ScratchBtn" + s.ToString("00")); }

    static void Settled() { Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 30f)); }

    /// <summary>
    /// The last packet of that command, so a later card's packet is read rather than the first.
    /// </summary>
    static byte[] Sent(byte cmd) { return GameServer.Server.received.Last(p => p[0] == cmd); }
    static Image Img(string path) { return Host.Find(path).GetComponent<Image>(); }
    static bool Line(int i) { return Host.Find("GameService013/Game/Canvas/Lines/Line" + i).activeSelf; }
    static string Left() { return GameTests.Words("GameService013/Game/Canvas/Times"); }

    [Fact]
    public void ALosingAndAWinningCardShowTheirCodesMarkTheirLinesAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal(new byte[] { 7, 12, 23, 31, 45, 56, 64, 78, 89 }, NormalGame._Instance.getWiningCode().ToArray());   // the opening's
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        Buy(Card(), 49000, 0);
        Assert.Equal(new byte[] { 0x15, 10 }, GameServer.Server.received[0]);     // bet 1,000 / 100
        Assert.Equal(Codes, NormalGame._Instance.getWiningCode().ToArray());
        Assert.Equal("9", Left());
        Scratch(3);
        Assert.Equal(new[] { "Small3", "Small5" }, new[] { Img("ScratchBtn03/Num0").sprite.name, Img("ScratchBtn03/Num1").sprite.name });  // 53
        Assert.False(Img("ScratchBtn03/Cover").enabled);
        Assert.True(Img("ScratchBtn04/Cover").enabled);
        Assert.Equal("8", Left());
        Scratch(0, 1, 2, 4, 5, 6, 7, 8);
        Settled();
        // The spots go in scratch order, 3 first, and the last byte is the line state: 0 with no
        // code matched.
        Assert.Equal(new byte[] { 0x16, 3, 0, 1, 2, 4, 5, 6, 7, 8, 0 }, Sent(0x16));
        Assert.False(Img("ScratchBtn20/Cover").enabled);                          // the card shown whole, the unscratched dim
        Assert.Equal(Color.gray, Img("ScratchBtn20/Num0").color);
        Assert.Equal(Color.white, Img("ScratchBtn03/Num0").color);
        Assert.Equal(49000u, GameTests.Money);
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        Buy(Card(0, 1, 2, 4, 8), 51000, 3000);                                    // 5 10 15 25 45
        Scratch(0, 1, 2);
        Assert.True(Line(0) && !Line(6));                                         // the top row
        Scratch(3, 4, 5, 6, 7, 8);
        Assert.True(Line(0) && Line(6) && !Line(1) && !Line(3) && !Line(7));      // and 0-4-8
        Assert.Equal(5, ScratchView._Instance._iMatchCount);
        Settled();
        // 0x41 is bit 0 (the top row) plus bit 6 (the diagonal 0-4-8).
        Assert.Equal(0x41, Sent(0x16)[10]);
        Assert.Equal("3,000", GameTests.Words("AirPortWin(Clone)/Score"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));                  // washed into the money
        Assert.Equal(51000u, GameTests.Money);
        Assert.Equal("51,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void ALongPressOnSpinLetsTheGameBuyAndScratchCardsItselfUntilAutoIsTurnedOff()
    {
        EnterGame();
        Host.Execute("rule game 15 => " + GameServer.Server.Hex(Card()));
        Host.Execute("rule game 16 => 16 01 u4:49000 u4:0");
        // Holding Spin for 1.5 s before the release turns auto on.
        Host.Execute("call AllButton(Clone)/Spin UIButtonLongPress.OnPointerDown 0,0");
        Loop.Run(1.5f);
        Host.Execute("call AllButton(Clone)/Spin UIButtonLongPress.OnPointerUp 0,0");
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Any(p => p[0] == 0x16), 10f));
        byte[] spots = Sent(0x16).Skip(1).Take(9).ToArray();
        // Nine different spots, all below 25.
        Assert.Equal(9, spots.Distinct().Count(s => s < 25));                    // nine spots of its own choice
        Assert.True(spots.All(s => !Img("ScratchBtn" + s.ToString("00") + "/Cover").enabled));
        Assert.Equal("0", Left());
        Host.Execute("rule game 16 => 16 01 u4:48000 u4:0");
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Count(p => p[0] == 0x16) == 2, 15f));   // the next card by itself
        Host.Click("AllButton(Clone)/AutoSpin");
        Loop.Run(10f);
        Assert.Equal(2, GameServer.Server.received.Count(p => p[0] == 0x15));     // the card being played was the last
        Assert.Equal(48000u, GameTests.Money);
    }

    [Fact]
    public void ASpotScratchedTwiceCountsOnceAndATenthSpotStaysCovered()
    {
        EnterGame();
        Buy(Card(), 49000, 0);
        // The second click on 12 is not counted, so 8 spots are left, not 7.
        Scratch(12, 12);
        Assert.Equal("8", Left());
        // 7 is the ninth counted scratch; 24 comes after it and stays covered.
        Scratch(0, 1, 2, 3, 4, 5, 6, 7, 24);
        Assert.True(Img("ScratchBtn24/Cover").enabled);
        Settled();
        // 12 first, then 0 to 7; 24 is never sent.
        Assert.Equal(new byte[] { 0x16, 12, 0, 1, 2, 3, 4, 5, 6, 7, 0 }, Sent(0x16));
        Assert.Equal(49000u, GameTests.Money);
    }

    [Fact]
    public void AServerMoneyThatDiffersIsSetToTheServersAndARefusedCardGoesBackToTheLobby()
    {
        EnterGame();
        Buy(Card(0, 1, 2, 4, 8), 52500, 3000);                                    // the client settles 50,000 - 1,000 + 3,000
        Scratch(0, 1, 2, 3, 4, 5, 6, 7, 8);
        Settled();
        Assert.Equal(52500u, GameTests.Money);
        Assert.Equal("52,500", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        // Its money rule for 16 is replaced below by the refusal before any spot is scratched.
        Buy(Card(), 0, 0);
        Host.Execute("rule game 16 => 16 00 07");                                 // the server refuses the card
        Scratch(0, 1, 2, 3, 4, 5, 6, 7, 8);
        Loop.Run(1f);
        Assert.True(Host.Find("XMain/UIMsgBox/Body").activeInHierarchy);
        Host.Click("XMain/UIMsgBox/Body/BtnOK");
        Assert.True(Loop.RunUntil(() => SceneManager.GetActiveScene().name == "preLobby", 5f));
        Assert.False(GameNetworkMgr.Current.connected);
        // 52,500 - 1,000 for the refused card's bet.
        Assert.Equal(51500u, GameTests.Money);                                    // its bet paid, nothing won
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel20Again()
    {
        EnterGame();
        Buy(Card(), 49000, 0);
        Scratch(0, 1, 2, 3, 4, 5, 6, 7, 8);
        Settled();
        GameTests.Home();
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(20) + "/State/Selected").activeSelf);
    }

    /// <summary>The lines of the winning codes' 3x3 (places 0-8, rows of three) as the scratched spots mark them, in turn
    /// (-1: a spot whose code is none): the line state (bits 0-2 rows, 3-5 columns, 6 the diagonal 0-4-8, 7 2-4-6) and the
    /// codes matched.</summary>
    [Theory]
    [InlineData("0 1 2", 0x01)]
    [InlineData("5 3 4", 0x02)]
    [InlineData("6 7 8", 0x04)]
    [InlineData("0 3 6", 0x08)]
    [InlineData("7 1 4", 0x10)]
    [InlineData("2 5 8", 0x20)]
    [InlineData("8 4 0", 0x40)]
    [InlineData("4 2 6", 0x80)]
    [InlineData("0 -1 1 -1 2", 0x01)]
    [InlineData("0 1 3 4 -1 -1 -1 -1 -1", 0)]
    [InlineData("0 1 2 3 6", 0x09)]
    [InlineData("2 4 6 0 8", 0xc0)]
    [InlineData("0 1 2 3 4 5 6 7 8", 0xff)]
    public void TheWinningCodesScratchedMarkTheirLinesOnTheThreeByThree(string places, int state)
    {
        // The theory's rows share one entered game; it is entered again only when the scene or its
        // root is gone.
        if (SceneManager.GetActiveScene().name != "GameService013" || GameRoot._Instance == null) EnterGame();
        int[] p = places.Split(' ').Select(int.Parse).ToArray();
        byte[] card = Card(p);
        // The card makes Codes the winning codes and puts each place's code in spot i.
        GameRoot._Instance.NetworkHandle(ref card);
        GameMainProcess._Instance.ActiveScratchArea(false);                      // lines, marks and matches cleared
        for (int i = 0; i < p.Length; i++)
        {
            UserCode code;
            // Spot i is scratched in turn. Its code's iTablePos is the place given, and -1 for a
            // code that is none.
            Assert.True(NormalGame._Instance.AddNewSelectedPos(i, i, out code));
            Assert.Equal(p[i], code.iTablePos);
        }
        Assert.Equal(state, LinesManager._Instance.GetLineState());
        // Bit i of the state matches whether Line i is shown.
        Assert.Equal(Enumerable.Range(0, 8).Select(i => (state >> i & 1) == 1), Enumerable.Range(0, 8).Select(Line));
        // Only the spots holding a winning code count as matches.
        Assert.Equal(p.Count(x => x >= 0), ScratchView._Instance._iMatchCount);
    }
}
