using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// GameService005 "Wild Rabbit" (level 3: game 3, service 7005, bet 500) entered from the map: 19 cells on reels of 3, 4,
// 5, 4, 3 (written "123 4567 81234 5678 123", hex digits, a = 10). The spin {21, bet / 500}; the round [21, 1, money(4),
// win(4), 10 bytes: the icons + 1, two a byte]; SlotMachine's own check: ways from the left and from the right (0 wild),
// three or more scatters (9) anywhere, a bonus (10) or wild on every reel asks for the bonus {19}.
public class GameService005Tests
{
    const string Lose = "123 4567 81234 5678 123";
    const string Win = "257 2068 23468 1357 468";                      // the rabbit (2) on reels 1-3, twice on reel 2 with the wild

    /// <summary>A guest with 5,000 logs in, taps level 3 (Level02) and plays it; the game's login reply carries its board.</summary>
    static void Enter()
    {
        GameTests.EnterLevel(3, "GameService005", "09 01 02 03 04 05 06 07 08 01 02 03 04 05 06 07 08 01 02 03", money: 5000, mission: "u1:1 u3:50000 u3:1200");
    }

    /// <summary>The round's icon bytes: each icon + 1, two a byte, the 19th alone in the tenth.</summary>
    static string Icons(string reels)
    {
        // Each hex digit becomes its icon plus one. In Lose, "1 2" packs to (2 << 4) | 3 = 0x23,
        // and the lone 19th cell "3" packs to 0x04 in the tenth byte.
        int[] n = reels.Where(c => c != ' ').Select(c => System.Convert.ToInt32(c.ToString(), 16) + 1).ToArray();
        return string.Join(" ", Enumerable.Range(0, 10).Select(i => (i < 9 ? n[2 * i] << 4 | n[2 * i + 1] : n[18]).ToString("x2")));
    }

    /// <summary>The cells whose flash picture is on ("0,3,7"), or "".</summary>
    static string Flashing()
    {
        Transform t = Host.Find("IconFx(Clone)/FlashImages").transform;
        // Lists the indexes of the FlashImages children whose Image is enabled, joined with
        // commas, so "" means nothing flashes.
        return string.Join(",", Enumerable.Range(0, t.childCount).Where(i => t.GetChild(i).GetComponent<Image>().enabled));
    }

    /// <summary>Clicks Spin, the server answering with the round, and runs until it is settled; returns each win shown: its
    /// flashing cells and the win effect's amount ("0,3,7:180").</summary>
    static List<string> Spin(int money, int win, string reels)
    {
        Host.Execute("rule game 15 => 15 01 u4:" + money + " u4:" + win + " " + Icons(reels));
        // This is taken before the click, so the packets this round sends come after index sent.
        int sent = GameServer.Server.received.Count;
        List<string> shown = new List<string>();
        string last = "";
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() =>
        {
            string now = Flashing();
            // A win is recorded only when the flashing set changes to a non-empty one. Two wins on
            // the same cells in a row would count once. The amount is read at that moment and is
            // "0" while WinEffect is hidden.
            if (now != last && now != "") shown.Add(now + ":" + (Host.Find("WinEffect").activeSelf ? GameTests.Words("WinEffect/Money") : "0"));
            last = now;
            return GameTests.Acknowledged(sent);
        }, 40f));
        return shown;
    }

    /// <summary>A reel's icons from the top, as its units stand.</summary>
    static string[] Reel(int r)
    {
        GameService005.SlotRoller roller = Object.FindObjectOfType<GameService005.SlotMachine>().roller[r];
        // slotUnitList can hold more units than the reel shows, so the slotUnitCount highest by
        // local y are read from the top down.
        return roller.slotUnitList.OrderByDescending(u => u.transform.localPosition.y).Take(roller.slotUnitCount).Select(u => u.icon.sprite.name).ToArray();
    }

    [Fact]
    public void ALosingAndAWinningRoundStopOnTheirIconsAndSettleIntoTheMoney()
    {
        Enter();
        Assert.Equal("500", GameTests.Words("TotalBet(Clone)/Bet"));
        Assert.Empty(Spin(4500, 0, Lose));
        Assert.Equal(new byte[] { 21, 1 }, GameServer.Server.received[0]);  // 500 / 500
        Assert.Equal(new[] { "Icon8", "Icon1", "Icon2", "Icon3", "Icon4" }, Reel(2));
        Assert.Equal(4500u, GameTests.Money);

        Assert.Equal(new[] { "0,3,4,7:600" }, Spin(4600, 600, Win));      // 2 ways x 6 x 500 / 10
        Assert.Equal(new[] { "Icon2", "Icon0", "Icon6", "Icon8" }, Reel(1));
        Assert.Equal(4600u, GameTests.Money);
        Assert.Equal("4,600", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
        // Win reads "0" once the 600 has been added to the money.
        Assert.Equal("0", GameTests.Words("Win(Clone)/Money"));            // washed into the money
        Assert.Equal(110, GameServer.Server.received.Last()[0]);
    }

    [Fact]
    public void EachWinsCellsGetTheirFlashFramesInTurn()
    {
        Enter();
        // Each win flashes on its own: the rabbits on reels 1-3 give 300, then the three scatters
        // at cells 1, 8 and 17 give 200.
        List<string> shown = Spin(5000, 500, "297 2568 29468 1357 491");     // the rabbit on reels 1-3, then three scatters
        Assert.Equal(new[] { "0,3,7:300", "1,8,17:200" }, shown);
        Transform frames = Host.Find("IconFx(Clone)/Frames").transform;
        Assert.All(Enumerable.Range(0, 19), i => Assert.False(frames.GetChild(i).GetComponent<Image>().enabled));   // closed at the end
        Assert.Equal(5000u, GameTests.Money);
    }

    [Fact]
    public void TheBonusLineAsksForTheBonusAndThePokerScoreReachesTheMoney()
    {
        Enter();
        // The poker reply is registered before the spin, so the bonus request {19} gets it.
        Host.Execute("rule game 13 => 13 03 u4:500 u4:2500 05");           // poker: x5 on 500
        Host.Execute("rule game 15 => 15 01 u4:7000 u4:0 " + Icons("a12 3045 67a84 234a 56a"));
        Host.Click("AllButton(Clone)/Spin");
        Assert.True(Loop.RunUntil(() => Flashing() != "", 10f));
        Assert.Equal("0,4,9,15,18", Flashing());                          // a bonus or a wild on each reel
        Assert.True(Loop.RunUntil(() => Object.FindObjectOfType<Public.BonusGameInstance>() != null, 20f));
        Assert.Contains(GameServer.Server.received, p => p.Length == 1 && p[0] == 19);
        Assert.Equal("500", GameTests.Words("Bonus03/Bet"));
        Host.Click("Bonus03/Help/Page/Close");                             // then it plays itself
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 60f));
        Assert.True(Loop.RunUntil(() => GameTests.Words("Win(Clone)/Money") == "2,500", 5f));
        BonusTests.BackToSlot();
        Assert.Equal(7000u, GameTests.Money);                               // 5,000 - 500 + 2,500
    }

    [Fact]
    public void AServerWinThatDiffersIsCorrectedToTheServersMoney()
    {
        Enter();
        // The server says 700, but the flash shows the client's own count of 600. Only the money
        // follows the server's 5,200.
        Assert.Equal(new[] { "0,3,4,7:600" }, Spin(5200, 700, Win));      // the client shows its own 600
        Assert.Equal(5200u, GameTests.Money);
        Assert.Equal("5,200", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void HomeLeavesTheGameForTheMap()
    {
        Enter();
        Spin(4500, 0, Lose);
        GameTests.Home();
        Assert.Equal("4,500", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Theory]
    [InlineData("257 2068 23468 1357 468", "0,3,4,7:600")]               // the wild (0) counts as the rabbit: 1 x 2 x 1 ways
    [InlineData("227 2568 23468 1357 468", "0,1,3,7:600")]               // two rabbits on reel 1: 2 ways, counted once
    [InlineData("123 2256 22345 1678 156", "1,3,4,7,8:1,200")]           // 1 x 2 x 2 ways
    [InlineData("124 5678 12348 3567 813", "9,12,18:200")]               // from the right: 3 on reels 5, 4, 3 (x4)
    [InlineData("123 1456 17845 1678 156", "0,3,7,12,16:10,000")]        // five bears (x200), not again from the right
    [InlineData("912 9345 91234 5698 129", "0,3,7,14,18:1,000")]         // five scatters anywhere (x20), no way of 9s
    [InlineData("a12 3045 67a84 234a 567", "")]                          // a bonus or wild on four reels only: nothing
    public void TheWaysScattersAndBonusCheck(string reels, string expected)
    {
        Enter();
        // Spin's wins are joined with spaces, so "" means the round showed no win.
        Assert.Equal(expected, string.Join(" ", Spin(5000, 0, reels)));
    }
}
