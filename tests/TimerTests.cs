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
        Assert.True(timer.DelayTimeToDo(1f, () => calls++));
        Assert.False(timer.DelayTimeToDo(0.1f, () => calls += 10));   // busy: refused
        Loop.Run(0.9f);
        Assert.Equal(0, calls);
        Assert.True(timer.bTimerActive);
        Loop.Run(0.2f);
        Assert.Equal(1, calls);
        Assert.False(timer.bTimerActive);

        string got = null;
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
        timer.AllPause();
        Loop.Run(1f);
        Assert.Equal(0, first);
        timer.CancelAllPause();
        Loop.Run(0.6f);
        Assert.Equal(1, first);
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
        Loop.Run(1.9f);
        Assert.Equal(0f, tube.localPosition.y);          // the first half interval: still
        Loop.Run(0.2f);
        Assert.True(tube.localPosition.y > 0f);          // shaking
        Loop.Run(1f);
        Assert.Equal(0f, tube.localPosition.y, 3);       // two shakes done: at rest
        Assert.False(Host.Find("Pipe").GetComponent<Game004.ExhaustPipeAni>().isPlaying);
    }
}
