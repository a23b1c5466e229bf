/*
 * Checks the timing helpers against simulated frame time: one-shot and queued delay timers, a pipe
 * shake animation configured from a scene table, a whole-second countdown with change events, and
 * a rate updater that reports progress from 0 towards 1. Each test runs Loop just short of and
 * just past a deadline. The asserted counts therefore show exactly when a callback fires and that
 * it stops firing afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityHost;
using Xunit;

public class TimerTests
{
    [Fact]
    public void DelayTimerCallsBackAfterItsTimeOnce()
    {
        Host.Start("");
        UTimer.DelayTimer timer = UTimer.DelayTimer.AddTimerComponent(new GameObject("Timer"));
        int calls = 0;
        // A timer runs one delay at a time. The first request is accepted; the second, made while
        // the timer is busy, returns false and is dropped, since calls never reaches 10.
        Assert.True(timer.DelayTimeToDo(1f, () => calls++));
        Assert.False(timer.DelayTimeToDo(0.1f, () => calls += 10));   // busy: refused
        Loop.Run(0.9f);
        Assert.Equal(0, calls);
        Assert.True(timer.bTimerActive);
        Loop.Run(0.2f);
        Assert.Equal(1, calls);
        Assert.False(timer.bTimerActive);

        string got = null;
        // The cast picks the overload whose callback takes one argument, which is passed here as
        // arg. Cancelling before 0.5 s means the callback never sets got.
        Assert.True(timer.DelayTimeToDo(0.5f, (UTimer.DelayTimer.TimerCallBack<string>)(s => got = s), "arg"));
        timer.CancelDelay();
        Loop.Run(1f);
        Assert.Null(got);
    }

    [Fact]
    public void UpdateDrivenDelayTimerPausesAndCancels()
    {
        Host.Start("");
        UTimer_Test.DelayTimer timer = new GameObject("Timer").AddComponent<UTimer_Test.DelayTimer>();
        int first = 0, second = 0;
        timer.DelayTimeToDo(0.5f, () => first++);
        timer.DelayTimeToDo(2f, () => second++);
        // Paused time does not count. After 1 s paused and 0.6 s running, only 0.6 s has elapsed,
        // which passes the 0.5 s delay but not the 2 s one.
        timer.AllPause();
        Loop.Run(1f);
        Assert.Equal(0, first);
        timer.CancelAllPause();
        Loop.Run(0.6f);
        Assert.Equal(1, first);
        // CancelDelay drops the 2 s delay that is still pending, and the finished delay does not
        // fire again.
        timer.CancelDelay();
        Loop.Run(2f);
        Assert.Equal(0, second);
        Assert.Equal(1, first);
    }

    [Fact]
    public void ExhaustPipeShakesOnItsIntervalThenRests()
    {
        Host.Start("scene Pipe\nPipe Game004.ExhaustPipeAni(m_tfExhaustPipe=@Pipe/Tube; m_fShakeInterval=4; m_fMoveSpeed=1; m_fMoveTop=3; m_nShakeTimes=2)\n  Tube\n");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Pipe");
        Loop.Frame();
        Transform tube = Host.Find("Pipe/Tube").transform;
        // With m_fShakeInterval at 4, the tube stays at 0 until 2 s have passed.
        Loop.Run(1.9f);
        Assert.Equal(0f, tube.localPosition.y);          // the first half interval: still
        Loop.Run(0.2f);
        Assert.True(tube.localPosition.y > 0f);          // shaking
        Loop.Run(1f);
        Assert.Equal(0f, tube.localPosition.y, 3);       // two shakes done: at rest
        Assert.False(Host.Find("Pipe").GetComponent<Game004.ExhaustPipeAni>().isPlaying);
    }

    [Fact]
    public void CountdownCountsWholeSecondsDownToZero()
    {
        Host.Start("");
        CCountdownSec countdown = new CCountdownSec();
        int modified = 0;
        UnityEngine.Events.UnityAction onModify = () => modified++;
        countdown.AddEventMoidfyTime(onModify);
        countdown.AddEventMoidfyTime(onModify);       // added once
        // Setting the seconds raises one modify event. 3725 = 1 h + 2 min + 5 s, which formats as
        // 01:02:05.
        countdown._iCountdownSec = 3725;
        Assert.Equal(1, modified);
        Assert.Equal("01:02:05", countdown.getSecToStrHMS());
        Loop.Run(0.5f);
        Assert.Equal(3725u, countdown._iCountdownSec);
        Assert.False(countdown.isChangeTime);
        // The decrement lands between 0.5 s and 1.2 s, once a full second has passed.
        Loop.Run(0.7f);
        Assert.Equal(3724u, countdown._iCountdownSec);
        Assert.True(countdown.isChangeTime);
        Assert.False(countdown.isChangeTime);          // reported once a change

        countdown._iCountdownSec = 2;
        Assert.False(countdown.isCountdownEnd);
        Loop.Run(2.5f);
        // After 2.5 s the count holds at 0.
        Assert.Equal(0u, countdown._iCountdownSec);
        Assert.True(countdown.isCountdownEnd);
        Assert.Equal("00:00:00", countdown.getSecToStrHMS());
    }

    [Fact]
    public void DeltaTimeUpdateRisesToOneOverItsTimeThenEnds()
    {
        Host.Start("");
        List<float> rates = new List<float>();
        int ends = 0;
        // A fourth argument of true makes the update end after one 0.5 s round. Rates rise from 0,
        // are near 0.8 at 0.4 s, and 1 itself is never reported.
        Utility.CDelatTimeUpdate update = new Utility.CDelatTimeUpdate(0.5f, f => rates.Add(f), () => ends++, true, true);
        update.startUpdate();
        Loop.Run(0.4f);
        Assert.Equal(0, ends);
        Assert.Equal(0f, rates[0]);
        Assert.True(rates[rates.Count - 1] > 0.6f && rates[rates.Count - 1] < 1f);
        Loop.Run(0.2f);
        Assert.Equal(1, ends);
        Assert.False(update._bRunStatus);
        for (int i = 1; i < rates.Count; i++) Assert.True(rates[i] > rates[i - 1] && rates[i] < 1f);
        int count = rates.Count;
        Loop.Run(1f);
        Assert.Equal(count, rates.Count);               // off the update list
        Assert.Equal(1, ends);
    }

    [Fact]
    public void RepeatingDeltaTimeUpdateStartsOverUntilDestroyed()
    {
        Host.Start("");
        List<float> rates = new List<float>();
        int ends = 0;
        Utility.CDelatTimeUpdate update = new Utility.CDelatTimeUpdate(0.5f, f => rates.Add(f), () => ends++, false, true);
        update.startUpdate();
        Loop.Run(1.2f);
        // Over 1.2 s two full 0.5 s rounds complete, each reporting exactly 1 before starting
        // over, and the end callback never runs.
        Assert.Equal(2, rates.FindAll(f => f == 1f).Count);   // a full round reported at each start-over
        Assert.Equal(0, ends);
        Assert.True(update._bRunStatus);
        // doDestroy stops the reports even though the update was still running.
        update.doDestroy();
        int count = rates.Count;
        Loop.Run(1f);
        Assert.Equal(count, rates.Count);
    }
}
