/*
 * Connects the network service to game code. A single lazily created instance is registered with
 * XMain under a service number from CGameDataMgr. Every received packet is handed to each delegate
 * in the static OnRcvNetworkData list, in list order. A disconnect acknowledgement clears that
 * list, and unless the reason is "ConnectionError" it loads the "preLobby" scene when the main
 * service is present and has no error message.
 */
using UnityEngine;
using System.Collections.Generic;
using A;


//==============================================================
public class GameNetworkMgr : NetWork
{
    private static GameNetworkMgr m_GameNetworkMgr = null;
    public static List<RcvNetworkData> OnRcvNetworkData = new List<RcvNetworkData>();

    public static GameNetworkMgr Current
    {
        get
        {
            if (m_GameNetworkMgr == null)
            {
                m_GameNetworkMgr = new GameNetworkMgr();
            }
            return m_GameNetworkMgr;
        }
    }

    /// <summary> 本機端建構子 </summary>
    public static void InitData()
    {
        int Localhost = CGameDataMgr.getGameNoToServiceNo();

        bool isService = XMain.m_instance.addService(GameNetworkMgr.Current, Localhost);
    }
    /// <summary> 觸發網路資料接收事件 </summary>
    static void ExcuteOnRcvNetworkData(ref byte[] Data)
    {
        // Handlers run in list order and receive the array by ref, so a handler that reassigns
        // Data changes what the later handlers see.
        for (int i = 0; i < OnRcvNetworkData.Count; i++)
            OnRcvNetworkData[i](ref Data);
    }

    public delegate void RcvNetworkData(ref byte[] Data);

    /// <summary> 接收封包委派 </summary>
    public override void receive(byte[] Data)
    {
        ExcuteOnRcvNetworkData(ref Data);
    }
    /// <summary> 客戶端-斷線 </summary>
    public override void distroiedACK(string Reason)
    {
        // All receive handlers are cleared first, whatever the reason.
        Destroy();

        if (Reason == "ConnectionError")
            return;

        if (isMainServiceExist())
        {
            XMain.m_instance.loadSceneWithLoading("preLobby", 0);
        }
    }

    bool isMainServiceExist()
    {
        if (XMain.m_instance.m_mainController == null)
        {
            return false;
        }

        if (XMain.m_instance.m_mainController.mainService == null)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(XMain.m_instance.m_mainController.mainService.m_sConnectionErrorMsg))
        {
            return false;
        }

        return true;
    }

    public static void Destroy()
    {
        // Also called from distroiedACK, so subscribers must add their delegates again after a
        // disconnect to get packets.
        OnRcvNetworkData.Clear();
    }

    public static bool _bOffline
    {
        get { return false; }
    }

    /// <summary> 比倍選擇(大 23、小 24、收分 22) </summary>
    public bool SendRateChoose(byte[] Data)
    {
        // Passes the payload to the inherited su method and returns its result unchanged.
        return su(Data);
    }

    #region override
    // every tick do
    public override void tick()
    {

    }

    public override void endReconnect() // client
    {

    }

    public override void startReconnect() // client
    {

    }

    public override void graphicThreadTick()
    {

    }
    #endregion
    public override void receiveGroup(byte[] data, GroupInfo group, PlayerInfo player)
    {
    }
}
//==============================================================
