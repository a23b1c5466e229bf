/*
 * Sends queued message packages one at a time through a lazily created singleton. SendMessage
 * appends a package and tries to start one, Refresh closes the current package and starts the
 * next, and changeSceneCheckNextPackage retries once a scene change ends. CheckNextPackage starts
 * nothing while a package is current or DialogMgr reports a scene change. Otherwise it runs the
 * earliest waiting package whose scene is All or DialogMgr's current scene, and the others stay
 * queued.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// 電文佇列: 要等 server 回覆處理完 (Refresh) 才送下一封的電文, 依序在能執行的場景送出
/// </summary>
public class MsgQueueMgr
{
    private static MsgQueueMgr m_Instance = null;

    private List<IMsgPackage> m_listWaittingPackage = new List<IMsgPackage>();
    private IMsgPackage m_packageCurrent = null;

    private static MsgQueueMgr _Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new MsgQueueMgr();
            return m_Instance;
        }
    }

    /// <summary> 電文排入佇列 </summary>
    public static void SendMessage(byte[] arryPackage, UnityAction unityactionRunEvnet = null, UnityAction unityactionCloseEvent = null, EExcutedScene eExcutedScene = EExcutedScene.All)
    {
        _Instance.m_listWaittingPackage.Add(new MsgPackage(arryPackage, unityactionRunEvnet, unityactionCloseEvent, eExcutedScene));
        _Instance.CheckNextPackage();
    }

    /// <summary> 目前的電文已處理完, 送出下一封 </summary>
    public static void Refresh()
    {
        IMsgPackage package = _Instance.m_packageCurrent;
        // This is cleared before close is called, so a package queued from inside close can start
        // right away.
        _Instance.m_packageCurrent = null;
        if (package != null)
            package.close();
        _Instance.CheckNextPackage();
    }

    /// <summary> 場景切換完成, 送出在新場景能執行的電文 </summary>
    public static void changeSceneCheckNextPackage()
    {
        _Instance.CheckNextPackage();
    }

    public static void doDestroy()
    {
        m_Instance = null;
    }

    private void CheckNextPackage()
    {
        if (m_packageCurrent != null || DialogMgr._bChangingScene)
            return;

        for (int i = 0; i < m_listWaittingPackage.Count; i++)
        {
            IMsgPackage package = m_listWaittingPackage[i];
            if (package._eExcutedScene == EExcutedScene.All || package._eExcutedScene == DialogMgr._eCurrentScene)
            {
                m_listWaittingPackage.RemoveAt(i);
                m_packageCurrent = package;
                package.run();
                break;
            }
        }
    }
}
