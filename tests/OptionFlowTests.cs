using System.Collections.Generic;
using UnityEngine;
using UnityHost;
using Xunit;

// The option buttons' flows (OptionFlowMgr, nothing in src/ starts one): each tap runs the current option's next state;
// the last one parks the option's button, runs the end actions (the index reset first) and hides the options.
public class OptionFlowTests
{
    static OptionFlowMgr Flow(List<string> ran, params string[] states)
    {
        GameObject go = new GameObject("OptionFlow");
        OptionFlowMgr flow = go.AddComponent<OptionFlowMgr>();
        flow.m_btnOptionSound = new GameObject("Sound").AddComponent<UIButton>();
        flow.m_btnOptionPiggyBank = new GameObject("PiggyBank").AddComponent<UIButton>();
        flow.m_btnOptionSetting = new GameObject("Setting").AddComponent<UIButton>();
        flow.m_btnStatusActive = new[] { new GameObject("Main0").AddComponent<UIButton>(), new GameObject("Main1").AddComponent<UIButton>() };
        GameObject bottom = new GameObject("bottomUI");
        // In auto mode the flow parks these bottom-bar buttons, found by their names.
        foreach (string name in new[] { "Button_Option_02", "Button_Option_03", "Button_Option_04" })
            new GameObject(name).AddComponent<UIButton>().transform.SetParent(bottom.transform);
        // States and the end action only record their names, so the order they ran in can be
        // checked.
        foreach (string state in states) flow.m_CurStateQueue.Enqueue(() => ran.Add(state));
        flow.m_AccomplishActionQueue.Add(() => ran.Add("end"));
        // The index starts at 5 so its drop after each tap shows.
        flow.OptionButtonIndex = 5;
        return flow;
    }

    [Fact]
    public void EachTapRunsTheNextStateAndTheLastParksTheButtonRunsTheEndActionsAndHides()
    {
        LobbyTests.EnterLobby();
        List<string> ran = new List<string>();
        OptionFlowMgr flow = Flow(ran, "state1", "state2");

        Host.Execute("call OptionFlow OptionFlowMgr.doFlow_Settings");
        Assert.Equal(new[] { "state1" }, ran);
        Assert.Equal(4, flow.OptionButtonIndex);
        Assert.True(flow.gameObject.activeSelf);

        Host.Execute("call OptionFlow OptionFlowMgr.doFlow_Settings");
        // The end actions run before the last state.
        Assert.Equal(new[] { "state1", "end", "state2" }, ran);
        // From 5, a state that isn't the last leaves 4, and the last one leaves 0.
        Assert.Equal(0, flow.OptionButtonIndex);
        Assert.False(flow.gameObject.activeSelf);
        Assert.Equal("Setting", Assert.Single(flow._buttonWaitQueue).name);
        Assert.Single(flow.m_AccomplishActionQueue);                                      // the reset alone, for the next option
    }

    /// <summary>The button a last state parks: the option's own, or in auto mode the bottom bar's; the sound option also the
    /// main mode's active button when it returns there. While auto or chance reading goes on, a tap does nothing.</summary>
    [Theory]
    [InlineData("doFlow_Sound", false, false, false, "Sound")]
    [InlineData("doFlow_Sound", true, false, false, "Button_Option_02")]
    [InlineData("doFlow_Sound", false, true, false, "Sound Main1")]
    [InlineData("doFlow_PiggyBank", false, false, false, "PiggyBank")]
    [InlineData("doFlow_PiggyBank", true, false, false, "Button_Option_03")]
    [InlineData("doFlow_Settings", true, false, false, "Button_Option_04")]
    [InlineData("doFlow_Sound", false, false, true, "")]
    public void TheLastStateParksTheOptionsButton(string option, bool auto, bool toMainMode, bool reading, string parked)
    {
        LobbyTests.EnterLobby();
        List<string> ran = new List<string>();
        OptionFlowMgr flow = Flow(ran, "last");
        flow.m_bCurButtonModeauto = auto;
        flow._bRetButtonNgMode = toMainMode;
        // Index 1 picks Main1 of the two main-mode buttons.
        flow._nMainModeIndex = 1;
        flow.m_bAutoAndChanceReading = reading;

        Host.Execute("call OptionFlow OptionFlowMgr." + option);
        Assert.Equal(parked, string.Join(" ", flow._buttonWaitQueue.ConvertAll(b => b.name)));
        // While reading goes on, a tap runs no state and no end action.
        Assert.Equal(reading ? new string[0] : new[] { "end", "last" }, ran);
    }
}
