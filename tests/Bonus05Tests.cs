using System.Collections.Generic;
using System.Linq;
using BonusGame05;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// BonusGame05, the rich board (prebonus05): the packet [0x13, 5, bet(4), final(4), map, steps...]; each Spin turns the wheel
// to the next step, the plane flies that many cells, the cell's +N or xN changes the shown points; with the steps used up the
// wheel stops on game over and the game ends with the server's final, whatever the points.
public class Bonus05Tests
{
    /// <summary>
    /// Steps 2, 1, 4 from the start. The points go +2 = 2, +3 = 5, x5 = 25, while the server's
    /// final is 1,500.
    /// </summary>
    const string A = "13 05 u4:90 u4:1500 00 02 01 04";              // map 0: cells 2 (+2), 3 (+3), 7 (x5, an end cell)

    static Button Spin { get { return Host.Find("RichGame/Wheel/Body/Spin").GetComponent<Button>(); } }
    static Vector2 Plane { get { return Host.Find("RichGame/Map/Board/Plane").GetComponent<RectTransform>().anchoredPosition; } }

    /// <summary>The help opens as the game starts (a fresh device); its closing starts the board.</summary>
    static void CloseFirstHelp()
    {
        Assert.True(Host.Find("RichGame/Help").GetComponent<Canvas>().enabled);
        Host.Click("RichGame/Help/Body/Close");
        Assert.True(Loop.RunUntil(() => Spin.interactable, 15f));
    }

    [Fact]
    public void OnSpinClicksTheBoardPlaysToGameOverAndTheSlotSettlesTheServersFinal()
    {
        BonusTests.Enter(A, score: 1500);
        CloseFirstHelp();
        GameObject youWin = Host.Find("RichGame/RichYouWin");
        int clicks = 0;
        // Each pass clicks Spin once, then waits for the wheel or the closing win screen.
        while (!youWin.activeSelf)
        {
            Host.Click("RichGame/Wheel/Body/Spin");
            clicks++;
            Assert.True(Loop.RunUntil(() => Spin.interactable || youWin.activeSelf, 30f));
        }
        Assert.Equal(4, clicks);                                        // three steps, then game over
        Assert.Equal("25", GameTests.Words("RichGame/Score/Value"));
        Assert.True(Loop.RunUntil(() => GameTests.Words("RichGame/RichYouWin/Score") == "1,500", 5f));
        BonusTests.BackToSlot();
        Assert.Equal("", BonusTests.Record());
        Assert.Equal(6410u, GameTests.Money);                           // 5,000 - 90 + 1,500
        Assert.Equal("6,410", GameTests.Words("LobbyToolbar/upBar/imageMoney/Money"));
    }

    [Fact]
    public void WithNoClickTheBoardSpinsItselfToItsEnd()
    {
        BonusTests.Enter(A);
        CloseFirstHelp();
        UITools.UICharGenerator won = Host.Find("RichGame/RichYouWin/Score").GetComponent<UITools.UICharGenerator>();
        // No input is given here, so the whole board must play itself within the limit.
        Assert.True(Loop.RunUntil(() => BonusTests.Record() != null, 120f));
        Assert.Equal("1,500", won.sWork);
        Assert.True(Host.Find("RichGame") == null);                    // the game is gone
    }

    [Theory]
    [InlineData(A, "2:S+2=2 3:S+3=5 7:SX5=25")]
    [InlineData("13 05 u4:90 u4:4000 05 01 06 06 01", "1:S+4=4 7:SX3=12 13:SX3=36 14:S+4=40")]   // map 5
    public void EachLandingShowsItsCellsOddsAndThePointsTheyGive(string packet, string landings)
    {
        BonusTests.Enter(packet);
        CloseFirstHelp();
        Vector2[] cells = Host.Find("RichGame/Map/Board").GetComponent<CGridMgr>().getGridPositions();
        UITools.UICharGenerator points = Host.Find("RichGame/Score/Value").GetComponent<UITools.UICharGenerator>();
        UITools.UICharGenerator target = Host.Find("RichGame/Map/Board/TargetGrid(Clone)/Value").GetComponent<UITools.UICharGenerator>();
        List<string> seen = new List<string>();
        string last = points.sWork;
        Assert.True(Loop.RunUntil(() =>
        {
            // A landing is recorded each time the points change. Array.IndexOf compares exactly,
            // so the plane must sit exactly on a cell's position, or -1 is recorded.
            if (points.sWork != last) seen.Add(System.Array.IndexOf(cells, Plane) + ":" + target.sWork + "=" + (last = points.sWork));
            return BonusTests.Record() != null;
        }, 150f));
        Assert.Equal(landings, string.Join(" ", seen));
    }

    [Fact]
    public void TheHelpPausesTheFlightAndTheAutoSpinUntilItCloses()
    {
        BonusTests.Enter(A);
        CloseFirstHelp();
        Vector2 start = Plane;
        Host.Click("RichGame/Wheel/Body/Spin");
        Assert.True(Loop.RunUntil(() => Plane != start, 10f));          // the plane flies
        Host.Click("RichGame/BtnHelp");
        Vector2 paused = Plane;
        Loop.Run(3f);
        Assert.Equal(paused, Plane);
        Assert.True(Host.Find("RichGame/Help").GetComponent<Canvas>().enabled);
        Host.Click("RichGame/Help/Body/Close");
        Loop.Run(0.5f);
        Assert.NotEqual(paused, Plane);

        // The wheel is interactable again once the plane has landed.
        Assert.True(Loop.RunUntil(() => Spin.interactable, 20f));       // landed on cell 2; the wheel waits for Spin
        Vector2 cell2 = Plane;
        Host.Click("RichGame/BtnHelp");
        // Opening the help takes the Spin away at once.
        Assert.False(Spin.interactable);
        Loop.Run(10f);                                                  // past the 6 s auto spin
        Assert.Equal(cell2, Plane);
        Host.Click("RichGame/BtnHelp");
        Assert.True(Spin.interactable);
        // Spin comes back as soon as the help closes.
        Assert.True(Loop.RunUntil(() => Plane != cell2, 10f));          // the auto spin's countdown runs again
    }

    [Theory]
    [InlineData(0, "15 1", "15:x4 16:E+5 = 5")]                       // a x cell first: nothing to multiply
    [InlineData(2, "2 5 8", "2:+2 7:x5 15:Ex9 = 90")]
    [InlineData(5, "22 1 1", "22:x9 23:+7 24:Ex9 = 63")]
    public void StepsWalkTheMapFromItsStartAndTheCellsAddOrMultiply(int map, string steps, string walk)
    {
        CRichData data = new CRichData();
        // The final bytes 00 00 01 00 make 256. The steps here are decimal bytes, not hex.
        data.unpackData(new byte[] { 0x13, 5, 0, 0, 0, 100, 0, 0, 1, 0, (byte)map }.Concat(steps.Split(' ').Select(byte.Parse)).ToArray());
        CRichMapData board = new CRichMapData();
        board.createMap(data.iMapIndex);
        List<string> cells = new List<string>();
        // The walk ends when the wheel gives 0, that is, when the steps are used up.
        while (data.getNextWheelValue() != 0)
        {
            SGridData cell = board.getGridData()[data.iNowPosition];
            data.updateScore(cell.bIsMultiply, cell.iOdds);
            cells.Add(data.iNowPosition + ":" + (cell.bIsExit ? "E" : "") + (cell.bIsMultiply ? "x" : "+") + cell.iOdds);
        }
        Assert.Equal(walk, string.Join(" ", cells) + " = " + data.iNowScore);
        Assert.Equal(256, data.getTotalScore());                        // the game ends with the packet's final, not these points
    }
}
