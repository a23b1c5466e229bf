using System.Linq;
using GameService012;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService012, the 5x3 slot of level 19 (game 9, service 7012) whose winning cells hold while the others re-spin,
// plate by plate, entered from the map as a player does. The spin {21, bet / 1000}; the reply [21, 1, final money(4),
// win(4), plates(1), 15 icons a byte each (rows of five) per plate, free games(1), each: plates(1), its plates]; the
// client's LineCheck: lines from the left (0 wild, 153 a wild on a plate), the free icon 9 held, the win of a run of
// plates is its last plate's lines (x bet).
public class GameService012Tests
{
    /// <summary>
    /// A single plate that holds nothing, so the round ends after it.
    /// </summary>
    const string Lose = "12345 67812 34567";
    /// <summary>
    /// Three plates. Only the last plate's four 1s pay (1,500); the first plate's three 1s (500)
    /// are not added to that.
    /// </summary>
    const string Win = "23456 11145 34567|34567 11116 45678|45678 11117 56782";   // line 0: 1 1 1, then 1 1 1 1: 1,500

    /// <summary>A guest with max level 19 logs in (7012 runs), taps the map's button that shows level 19 and plays it; the
    /// game's opening is its login, then its board [11, 15 icon nibbles].</summary>
    static void EnterGame()
    {
        // The opening board after login, two icons a byte.
        GameTests.EnterLevel(19, "GameService012", "09; 0b 12 34 56 78 12 34 56 07", services: "u2:7006 u2:7004 u2:7005 u2:7012");
    }

    /// <summary>Plates in rows of five ("|" between plates, "w" for 153) as the packet's bytes: their count, then the icons.</summary>
    static string Plates(string plates)
    {
        string[] all = plates.Split('|');
        // The count is written as two hex digits, then each icon is a byte. "w" becomes 99, which
        // is 153, so "2w2" gives 02 99 02.
        return all.Length.ToString("x2") + " " + string.Join(" ", all.SelectMany(p => p.Replace(" ", "")).Select(c => c == 'w' ? "99" : "0" + c));
    }

    /// <summary>The spin reply: the round's plates, then the free games' (each its plates).</summary>
    static string Round(int finalMoney, int win, string plates, params string[] free)
    {
        // 15 is 21, the spin's command. The free-game count follows the round's plates, then each
        // free game's plates.
        return "15 01 u4:" + finalMoney + " u4:" + win + " " + Plates(plates) + " " + free.Length.ToString("x2") + " " + string.Join(" ", free.Select(Plates));
    }

    /// <summary>One round from Spin to its acknowledgement (110).</summary>
    static void Spin(string reply)
    {
        Host.Execute("rule game 15 => " + reply);
        GameTests.SpinToAcknowledgement(60f);
    }

    static GameObject Cell(int i) { return Host.Find("GameService012/View/Bar/Cell" + i.ToString("00") + "/PlayUnit(Clone)"); }
    static string[] Shown() { return Enumerable.Range(0, 15).Select(i => Cell(i).GetComponent<Image>().sprite.name).ToArray(); }
    static string[] Icons(string rows) { return rows.Replace(" ", "").Select(c => c == 'w' ? "Icon0" : "Icon" + c).ToArray(); }
    static bool Flashing(int i) { return Cell(i).activeInHierarchy && Cell(i).transform.Find("Flash").GetComponent<Image>().enabled; }
    static bool Effect(int i) { return Cell(i).GetComponent<PlayUnit>().m_tEffect.GetComponent<Image>().enabled; }
    static string Frame() { return Host.Find("GameService012/Canvas/Bg/Frame").GetComponent<Image>().sprite.name; }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirPlatesAndSettleIntoTheMoney()
    {
        EnterGame();
        Assert.Equal("Icon8", Host.Find("GameService012/View/Bar/Cell07/0").GetComponent<Image>().sprite.name);   // the opening's board
        Assert.Equal("1,000", GameTests.Words("TotalBet(Clone)/Bet"));

        Spin(Round(49000, 0, Lose));
        Assert.Equal(new byte[] { 21, 1 }, GameServer.Server.received[0]);     // bet 1,000 / 1000
        Assert.Equal(Icons(Lose), Shown());
        Assert.Equal(49000u, GameTests.Money);
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));

        Host.Execute("rule game 15 => " + Round(49500, 1500, Win));
        Host.Click("AllButton(Clone)/Spin");
        // The first plate's three 1s on the middle row are cells 5, 6 and 7.
        Assert.True(Loop.RunUntil(() => Flashing(5), 10f));                  // the first plate's line flashes
        Assert.True(Flashing(6) && Flashing(7) && !Flashing(8));
        Assert.True(Loop.RunUntil(() => Effect(8), 15f));                     // the last plate's line of four
        Assert.True(Effect(5) && Effect(6) && Effect(7) && !Effect(9));
        // Both the 110 being last and play having ended are needed, so the reads below see the
        // settled round.
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Last()[0] == 110 && !Public.CGameControlStructure.isPlaying(), 20f));
        Assert.Equal(Icons(Win.Split('|')[2]), Shown());
        Assert.Equal("1,500", GameTests.Words("WinEffect/Money"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));
        Assert.Equal(49500u, GameTests.Money);
    }

    [Fact]
    public void FiveHeldFreeIconsTurnTheCurtainToFiveFreeGamesThatPayIntoTheRound()
    {
        EnterGame();
        Host.Execute("rule game 15 => " + Round(49400, 400, "91239 45967 98129|92349 56978 91239",
            Lose, "34567 22w56 45678|45678 22w67 56781", Lose, Lose, Lose));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Flashing(0), 10f));
        Assert.True(Flashing(4) && Flashing(7) && Flashing(10) && Flashing(14) && !Flashing(1));
        Assert.True(Loop.RunUntil(() => Frame() == "FrameFree", 15f));       // the curtain
        Assert.Equal("Free5", Host.Find("GameService012/FreeGame(Clone)/Count").GetComponent<Image>().sprite.name);
        Assert.True(Loop.RunUntil(() => GameTests.Words("AllButton(Clone)/Customize/Count") == "X4", 10f));
        Assert.True(Loop.RunUntil(() => Cell(7).activeInHierarchy && Cell(7).GetComponent<Image>().sprite.name == "Icon0", 10f));   // 153: a wild
        Assert.True(Loop.RunUntil(() => GameTests.Acknowledged(), 40f));
        Assert.Equal("FrameNormal", Frame());
        Assert.False(Host.Find("AllButton(Clone)/Customize").activeSelf);
        Assert.Equal("400", GameTests.Words("WinEffect/Money"));
        Assert.Equal(49400u, GameTests.Money);
    }

    [Fact]
    public void TheBonusInTheSpinsReplyPlaysThePokerAndItsScoreReachesTheMoney()
    {
        EnterGame();
        Host.Execute("rule game 15 => " + Round(55500, 1500, Win) + "; 13 03 u4:1000 u4:5000 05");   // poker, x5: 5,000
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Host.Find("Bonus03/Help/Page/Close") != null && Host.Find("Bonus03/Help").activeInHierarchy, 20f));
        Host.Click("Bonus03/Help/Page/Close");
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        // BonusBack ends the round's win animation: the bar washes the 5,000, then the round's own 1,500 when its animation
        // goes on; each time the money is set to the round's final money
        Assert.True(Loop.RunUntil(() => GameServer.Server.received.Count(p => p[0] == 110) == 2, 30f));
        // Lets the second wash finish before the money is read.
        Loop.Run(3f);
        Assert.Equal(55500u, GameTests.Money);
        Assert.Equal("55,500", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));
    }

    [Fact]
    public void AServerWinThatDiffersIsWashedAsCountedThenSetToTheServersMoney()
    {
        EnterGame();
        Spin(Round(51000, 2000, Win));                                       // the client counts 1,500
        Assert.Equal("1,500", GameTests.Words("WinEffect/Money"));
        Assert.Equal(51000u, GameTests.Money);
        Assert.Equal("51,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeClosesTheGameAndTheMapShowsLevel19Again()
    {
        EnterGame();
        Spin(Round(49000, 0, Lose));
        GameTests.Home();
        Assert.Equal("49,000", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        Assert.True(Host.Find(MapTests.Level(19) + "/State/Selected").activeSelf);
    }

    /// <summary>The game's own check of a round's packet on the bet of 1,000: the round's win, the last plate's lines and
    /// each plate's held cells, then each free game's win; "none" when the first plate holds nothing.</summary>
    [Theory]
    [InlineData("23456 11145 34567|23456 11145 34567", "", "500 0 5,6,7/5,6,7")]            // three 1s on line 0
    [InlineData("23456 11114 34567|23456 11114 34567", "", "1500 0 5,6,7,8/5,6,7,8")]        // four
    [InlineData("23456 11111 34567|23456 11111 34567", "", "5000 0 5,6,7,8,9/5,6,7,8,9")]    // five
    [InlineData("23456 10145 34567|23456 10145 34567", "", "500 0 5,6,7/5,6,7")]            // a wild stands in
    [InlineData("23456 01145 34567|29456 00095 39567", "", "1000 0 5,6,7/1,5,6,7,8,11")]   // a wild leads; three wilds pay as 0
    [InlineData("23456 2w245 34567|23456 2w245 34567", "", "400 0 5,6,7/5,6,7")]            // 153 is a wild on a plate
    [InlineData("81234 58671 23845|81234 58671 23845", "", "100 3 0,6,12/0,6,12")]           // the V line
    [InlineData("23456 11945 34567|23456 11945 34567", "", "0  7/7")]                        // 9 breaks the line, and holds
    [InlineData("23456 11145 34567|23456 11115 34567|23456 11115 34567", "", "1500 0 5,6,7/5,6,7,8/5,6,7,8")]   // the last plate pays
    [InlineData("12345 67812 34567", "23456 11145 34567|23456 11145 34567", "none")]         // nothing held: no round to play
    [InlineData("91239 45967 98129|92349 56978 91239", "12345 67812 34567;22234 56781 23456", "400  0,4,7,10,14/0,4,7,10,14 F0 F400")]   // free games add up
    public void TheLineCheckHoldsTheWinningCellsPlateByPlateAndCountsTheFreeGames(string plates, string free, string expected)
    {
        // Free games are split on ";". Plates splits each game's plates on "|".
        string[] games = free == "" ? new string[0] : free.Split(';');
        // Parse turns the hex text into the bytes the reply would carry.
        byte[] packet = GameServer.Server.Parse(Round(0, 0, plates, games));
        GameData.Instance.ParseData(packet, null);
        LineCheck check = new LineCheck();
        // Initial comes before CheckData, on a fresh LineCheck for every row.
        check.Initial();
        string found = null;
        // A null result means the first plate holds nothing: "none". Otherwise the text is the
        // win, the last plate's lines, each plate's held cells in order, then " F" and the win for
        // each free game.
        check.CheckData(1000, GameData.Instance.m_ResultData, all => found = all == null ? "none" :
            all.AllWinScore + " " + string.Join(",", all.m_WinData.m_list_iLine) + " " +
            string.Join("/", all.m_WinData.m_listSingleWinData.Select(s => string.Join(",", s.m_listAryiWinUnit.OrderBy(u => u)))) +
            string.Concat(all.m_AryFreeWinData.Select(w => " F" + w.WinScore)));
        Assert.Equal(expected, found);
    }
}
