/*
 * Exercises the shared loading framework. CDataProcessingChain loads its CAssetBundleData entries
 * one after another through CExcutionStatusManager and calls each entry back. CBlackBoardMode is a
 * static board of ERecordObject statuses with listeners for all objects and for a single one. A
 * missing bundle does not stop the chain: its entry is called back with a null result and an
 * error, and the entries after it still run before _replyResult.
 */
using System.Collections.Generic;
using Public.RecordStatus;
using UnityEngine;
using UnityHost;
using Utility.Data;
using Xunit;

// The shared framework the lobby and the games load through: bundle load chains and the status board.
public class FrameworkTests
{
    [Fact]
    public void ABundleChainLoadsInOrderAndCallsBackWithAnInstanceOfEach()
    {
        // Bundle preA holds a root A with a Canvas and one child; bundle preB holds a bare B.
        Host.Start("bundle preA\nA Canvas\n  Child\nbundle preB\nB\n");
        List<string> order = new List<string>();
        CDataProcessingChain chain = new CDataProcessingChain(UILoading.ELoadType.NONE, false);
        // Records the name and the child count, so preA gives "A/1".
        chain.addData(new CAssetBundleData("preA", CAssetBundleEnum.EDownloadCompleteType.PREFAB, d => order.Add(d.m_result.name + "/" + d.m_result.transform.childCount)));
        chain.addData(new CAssetBundleData("preMissing", CAssetBundleEnum.EDownloadCompleteType.PREFAB, d => order.Add(d.m_result == null ? "error:" + d.m_sError : "?")));
        chain.addData(new CAssetBundleData("preB", CAssetBundleEnum.EDownloadCompleteType.PREFAB, d => order.Add(d.m_result.name)));
        chain._replyResult = () => order.Add("done");
        // The chain does nothing until the manager is given it.
        CExcutionStatusManager._Instance.addData(chain);
        Assert.Empty(order);                                  // a bundle loads on a later frame
        Loop.Run(0.5f);
        // Entries are called back in the order they were added, the missing one included, and
        // "done" comes last.
        Assert.Equal(new[] { "A/1", "error:AssetBundle [preMissing] has no prefab", "B", "done" }, order);
        Assert.NotNull(Host.Find("A/Child"));                 // an instance in the scene

        // the same bundle loads again (it was unloaded after its prefab was taken); a stopped chain calls nothing back
        CDataProcessingChain again = new CDataProcessingChain(UILoading.ELoadType.NONE);
        again.addData(new CAssetBundleData("preB", CAssetBundleEnum.EDownloadCompleteType.PREFAB, d => order.Add("again")));
        CExcutionStatusManager._Instance.addData(again);
        Loop.Run(0.2f);
        Assert.Equal("again", order[order.Count - 1]);
        CDataProcessingChain stopped = new CDataProcessingChain(UILoading.ELoadType.NONE);
        stopped.addData(new CAssetBundleData("preA", CAssetBundleEnum.EDownloadCompleteType.PREFAB, d => order.Add("stopped")));
        CExcutionStatusManager._Instance.addData(stopped);
        // Suspended before any frame runs, so the chain's bundle never loads and its callback
        // never fires.
        CExcutionStatusManager._Instance.suspendAll();
        Loop.Run(0.2f);
        Assert.DoesNotContain("stopped", order);
    }

    [Fact]
    public void StatusBoardTellsItsListenersAndAnswersWhetherAllAreComplete()
    {
        // Clears the static board so that statuses and listeners from earlier tests don't leak in;
        // afterwards every status reads NONE, as the last assert shows.
        CBlackBoardMode.doDestroy();
        object[] lobby = { ERecordObject.LOBBY_TOOLBAR, ERecordObject.LOBBY_MAP_BUNDLE };
        List<object> heard = new List<object>(), heardMap = new List<object>();
        CBlackBoardMode.DelegateStatusUpdate listener = o => heard.Add(o);
        CBlackBoardMode.addDelegate(listener);
        CBlackBoardMode.addDelegate(listener);                                 // added twice, told once
        CBlackBoardMode.Register(this, ERecordObject.LOBBY_MAP_SET, o => heardMap.Add(o));

        Assert.Equal(ERecordStatus.NONE, CBlackBoardMode.getObjectStatus(ERecordObject.LOBBY_TOOLBAR));
        CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_TOOLBAR, ERecordStatus.COMPLETED);
        // False while LOBBY_MAP_BUNDLE is still NONE; true only once every listed object is
        // COMPLETED.
        Assert.False(CBlackBoardMode.getObjectStatusCOMPLETED(lobby));
        CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_BUNDLE, ERecordStatus.WAITING);
        Assert.False(CBlackBoardMode.getObjectStatusCOMPLETED(lobby));
        CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_BUNDLE, ERecordStatus.COMPLETED);
        Assert.True(CBlackBoardMode.getObjectStatusCOMPLETED(lobby));
        // One notice per setObjectStatus call: the map bundle is heard twice, once for WAITING and
        // once for COMPLETED.
        Assert.Equal(new object[] { ERecordObject.LOBBY_TOOLBAR, ERecordObject.LOBBY_MAP_BUNDLE, ERecordObject.LOBBY_MAP_BUNDLE }, heard);
        Assert.Empty(heardMap);                                                // only its own object

        CBlackBoardMode.removeDelegate(listener);
        CBlackBoardMode.setObjectStatus(ERecordObject.LOBBY_MAP_SET, ERecordStatus.COMPLETED);
        // After removeDelegate, the listener hears nothing more, so its count stays at 3.
        Assert.Equal(3, heard.Count);
        Assert.Equal(new object[] { ERecordObject.LOBBY_MAP_SET }, heardMap);
        CBlackBoardMode.doDestroy();
        Assert.Equal(ERecordStatus.NONE, CBlackBoardMode.getObjectStatus(ERecordObject.LOBBY_MAP_SET));
    }
}
