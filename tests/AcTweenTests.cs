/*
 * Drives the reel column and the Y move tween frame by frame. Host.Start builds the scene from its
 * text and Loop advances the clock. The tests then check how many times the stop callback ran,
 * which icons the visible rows hold and where the tweened objects are. The Loop.Run spans are sums
 * of the tween durations, so changing a duration means changing those spans too.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class AcTweenTests
{
    const string Reel =
        "scene Reel\n" +
        "Column GameService004.CSlotColumn(m_prefabUnit=prefab:Unit; m_prefabBonusFX=prefab:Fx)\n" +
        "Icons GameService004.CSlotIcon(m_SlotIcon=[6])\n" +
        "FxRoot\n" +
        "prefab Unit\n" +
        "Unit GameService004.CSlotUnit(m_rtfUnit=@Unit)\n" +
        "prefab Fx\n" +
        "Fx CBonusFx\n";

    /// <summary>
    /// Both curves are cubic Hermite pairs. Tangents of 1 at both ends give f(s) = s. Tangents of 0
    /// then 2 give 3s²−2s³ + 2(s³−s²) = s², so EaseIn at 0.5 is 0.25.
    /// </summary>
    static readonly AnimationCurve Linear = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    static readonly AnimationCurve EaseIn = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 2f));   // s*s

    // the three visible rows of the column, top to bottom: their icons, and every unit's height
    static string[] Rows(GameObject column)
    {
        // The four units sit 100 apart, at 200, 100, 0 and −100, as the first test asserts.
        // Sorting by height and skipping the first drops the unit at 200, leaving the icons at
        // 100, 0 and −100.
        return column.GetComponentsInChildren<GameService004.CSlotUnit>().OrderByDescending(u => u.getPositionY()).Skip(1)
            .Select(u => u.transform.Find("m_imgIcon").GetComponent<Image>().sprite.name).ToArray();
    }

    [Fact]
    public void ReelColumnSpeedsUpSpinsItsMinimumTimeAndStopsOnTheServerIcons()
    {
        Host.Start(Reel);
        SceneManager.LoadScene("Reel");
        Loop.Frame();
        GameObject go = Host.Find("Column");
        GameService004.CSlotColumn column = go.GetComponent<GameService004.CSlotColumn>();
        column.init(3, 100f, Host.Find("Icons").GetComponent<GameService004.CSlotIcon>(), EaseIn, Linear, Linear, Host.Find("FxRoot").transform, Linear);
        column.setInitColumnIcon(new[] { 1, 2, 3 });
        int stops = 0;

        column.spinSlotRow(0.5f, 1f);                                         // speed-up tween 0.5 s, then the 1 s timer
        column.setSlotResult(new[] { 4, 5, 1 }, 0.6f, () => stops++);
        // The earliest stop can start at 1.5 s (0.5 s speed-up plus the 1 s minimum), so nothing
        // has stopped at 1.4 s. The 0.6 s stop tween ends near 2.1 s, before the 2.6 s the clock
        // reaches next.
        Loop.Run(1.4f);
        Assert.Equal(0, stops);
        Loop.Run(1.2f);                                                       // the stop tween: about 0.6 s
        Assert.Equal(1, stops);
        Assert.Equal(new[] { "m_SlotIcon_4", "m_SlotIcon_5", "m_SlotIcon_1" }, Rows(go));
        Assert.Equal(new[] { 200f, 100f, 0f, -100f }, go.GetComponentsInChildren<GameService004.CSlotUnit>().Select(u => u.getPositionY()).OrderByDescending(y => y));

        // the same tweens again; the long minimum time is cut short by stopSpin (the timer stopped while active)
        column.spinSlotRow(0.5f, 10f);
        column.setSlotResult(new[] { 2, 2, 3 }, 0.6f, () => stops++);
        Loop.Run(1f);
        column.stopSpin();
        Loop.Run(1.2f);
        Assert.Equal(2, stops);
        Assert.Equal(new[] { "m_SlotIcon_2", "m_SlotIcon_2", "m_SlotIcon_3" }, Rows(go));
        // This span passes the 10 s minimum, and the count stays at 2, so the timer cut short by
        // stopSpin fires no second stop.
        Loop.Run(10f);
        Assert.Equal(2, stops);
    }

    [Fact]
    public void LocalMoveYFallsAfterItsDelayThroughItsCurveThenBouncesFromItsEndCallback()
    {
        Host.Start("");
        Transform unit = new GameObject("Unit").transform;
        unit.localPosition = new Vector3(5f, 300f, 0f);
        CLocalMoveY move = new CLocalMoveY();
        Loop.onUpdate += () => move.UpdateTween();                            // as its owner's Update calls it each frame
        int ends = 0;

        move.setLocalMoveYTween(unit, 100f, 0.4f)                             // the fall (CGameService015Unit.showFall)
            .setDelay(0.29f)
            .setAnimationCurve(EaseIn)
            .setAniEndCallBack(() => move.setLocalMoveYTween(unit, 150f, 0.2f).setAniEndCallBack(() => ends++).playTween())
            .playTween();
        Loop.Frames(8);
        Assert.Equal(300f, unit.localPosition.y);                             // still waiting its delay
        // The asserts fit frames of 1/30 s. After 8 frames (0.267 s) the 0.29 s delay is still
        // running. After 15 frames (0.5 s) the tween has moved for 0.21 s, so s = 0.525, and
        // EaseIn gives 0.275625 of the 200 drop, which puts y at 244.875.
        Loop.Frames(7);                                                       // 0.21 s of 0.4: the curve gives 0.525 squared
        Assert.Equal(300f - 200f * 0.525f * 0.525f, unit.localPosition.y, 2);
        Assert.Equal(5f, unit.localPosition.x);
        Loop.Frames(6);
        Assert.Equal(100f, unit.localPosition.y, 3);                          // landed; the bounce starts without the delay
        Loop.Frames(3);
        // After 3 frames (0.1 s) of the 0.2 s bounce, y is half way at 125, so the new tween moves
        // evenly. The fall's EaseIn is not kept, or y would be 112.5.
        Assert.Equal(125f, unit.localPosition.y, 2);
        Loop.Frames(5);
        Assert.Equal(150f, unit.localPosition.y, 3);
        Assert.Equal(1, ends);
        Loop.Run(1f);
        Assert.Equal(150f, unit.localPosition.y, 3);
        Assert.Equal(1, ends);
    }
}
