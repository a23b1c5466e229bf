/*
 * Drives the dialog queue on a booted host: a message box asked for with UIMsgBox.Show, and two
 * bundle dialogs of different priority opened with OpenPrefabDialogView. Each test resets the
 * queue after booting. It then advances the loop, because a dialog opens on a later update and not
 * during the call. The first test checks the box's labels and actions, that the single box is used
 * again and that its text is replaced. The second checks that priority and scene decide which
 * dialog is current, and that closing one brings up the next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class DialogTests
{
    // Two dialog bundles (general dialog views), beside the program's own table (XMain, its loading screen, the message box).
    const string Table =
        "bundle preDlgLow\n" +
        "preDlgLow CGenerallyDialogView(m_moveBody=@preDlgLow/Body; m_btnClose=@preDlgLow/Body/BtnClose)\n" +
        "  Body\n" +
        "    BtnClose Image Button\n" +
        "bundle preDlgHigh\n" +
        "preDlgHigh CGenerallyDialogView(m_moveBody=@preDlgHigh/Body; m_btnClose=@preDlgHigh/Body/BtnClose)\n" +
        "  Body\n" +
        "    BtnClose Image Button\n";

    /// <summary>
    /// Reads the text of the Text component on the object found at the path.
    /// </summary>
    static string Shown(string path) { return Host.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void MessageBoxOpensThroughTheDialogQueueAndItsButtonsRunTheirActions()
    {
        Setup.Boot(Table);
        // Reset right after booting so that neither test inherits queued dialogs.
        DialogMgr.DoDestroy();
        int ok = 0, cancel = 0;
        // The last argument replaces the OK label, and the cancel label keeps its default, as the
        // asserts below show.
        UIMsgBox.Show("Leave the game?", "Exit", () => ok++, () => cancel++, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, "Yes");
        Assert.Null(Host.Find("UIMsgBox"));                 // queued: XMain's next update opens it, loaded from its bundle
        Loop.Run(0.2f);
        GameObject box = Host.Find("XMain/UIMsgBox");
        Assert.True(box.activeInHierarchy);
        Assert.Equal("Exit", Shown("UIMsgBox/Body/Title"));
        Assert.Equal("Leave the game?", Shown("UIMsgBox/Body/Message"));
        Assert.Equal("Yes", Shown("UIMsgBox/Body/BtnOK/Label"));
        Assert.Equal("Cancel", Shown("UIMsgBox/Body/BtnCancel/Label"));
        Host.Click("UIMsgBox/Body/BtnOK");
        // Clicking OK ran only the OK action.
        Assert.Equal((1, 0), (ok, cancel));
        Assert.False(Host.Find("UIMsgBox").activeSelf);
        // Once the box has closed, no dialog is left open.
        Assert.True(DialogMgr.DoesCloseAllDialogs());

        // the box is used again; a countdown shown again with the text it replaces changes the open box, no second box opens
        UIMsgBox.Show("Server closes in 30 s", "", () => ok++, () => cancel++, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel);
        Loop.Run(0.2f);
        // With no label argument, the OK button reads "OK".
        Assert.Equal("OK", Shown("UIMsgBox/Body/BtnOK/Label"));
        UIMsgBox.Show("Server closes in 20 s", "", null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, "", "", EPriority.NONE, EExcutedScene.All, true, false, "Server closes in 30 s");
        Loop.Run(0.2f);
        Assert.Equal("Server closes in 20 s", Shown("UIMsgBox/Body/Message"));
        // Cancel still runs the action from the first show: the replacing call passed null
        // actions, yet cancel goes from 0 to 1.
        Host.Click("UIMsgBox/Body/BtnCancel");
        Assert.Equal((1, 1), (ok, cancel));
        Assert.True(DialogMgr.DoesCloseAllDialogs());
        // The same GameObject is shown each time, so the box is reused, not created again.
        Assert.Same(box, Host.Find("UIMsgBox"));

        // an OK-only box without an action closes without one
        UIMsgBox.Show("No coins left");
        Loop.Run(0.2f);
        // The one-argument Show makes an OK-only box, so its cancel button is hidden.
        Assert.False(Host.Find("UIMsgBox/Body/BtnCancel").activeSelf);
        Host.Click("UIMsgBox/Body/BtnOK");
        Assert.Equal((1, 1), (ok, cancel));
        Assert.True(DialogMgr.DoesCloseAllDialogs());
    }

    [Fact]
    public void BundleDialogsOpenHighestPriorityFirstInTheirSceneAndTheNextWhenOneCloses()
    {
        Setup.Boot(Table);
        DialogMgr.DoDestroy();
        // The scene is set to the lobby map before any dialog is opened, so the dialog marked for
        // the game scene below cannot appear.
        DialogMgr.StartChangingScene(EExcutedScene.LOBBYMAP);
        DialogMgr.FinishChangingScene();
        int closedHigh = 0;
        // Runs after a dialog's bundle has loaded and starts its open animation; the scale check
        // below depends on it.
        DlgInfo.delegateOnEndBundleLoad show = go => go.GetComponent<CGenerallyDialogView>().startShowDialog();
        // This dialog has high priority but belongs to the GAME scene, so it stays waiting.
        DlgInfo game = DialogMgr.OpenPrefabDialogView("preDlgGame", show, null, null, null, false, EDialogType.FUNCTION_DIALOG, EPriority.HIGH, false, EExcutedScene.GAME);
        // Uses the default priority, queued before the high one.
        DlgInfo low = DialogMgr.OpenPrefabDialogView("preDlgLow", show);
        DlgInfo high = DialogMgr.OpenPrefabDialogView("preDlgHigh", show, null, null, () => closedHigh++, false, EDialogType.FUNCTION_DIALOG, EPriority.HIGH);
        Loop.Run(0.5f);
        // The high dialog is current even though it was queued after the low one.
        Assert.Same(high, DialogMgr._dlgCurrent);
        Assert.True(Host.Find("preDlgHigh").activeInHierarchy);
        Assert.Equal(Vector3.one, Host.Find("preDlgHigh/Body").transform.localScale);   // its open animation done
        Assert.Null(Host.Find("preDlgLow"));                                            // waits for the higher one
        Assert.False(UILoading.IsShow());

        Host.Click("preDlgHigh/Body/BtnClose");
        Loop.Run(0.5f);
        // The close action ran exactly once.
        Assert.Equal(1, closedHigh);
        Assert.Null(Host.Find("preDlgHigh"));                                           // closed and destroyed
        Assert.Same(low, DialogMgr._dlgCurrent);
        Assert.True(Host.Find("preDlgLow").activeInHierarchy);
        Assert.True(DialogMgr.IsAppearing(game));                                       // still waiting for the game scene
    }
}
