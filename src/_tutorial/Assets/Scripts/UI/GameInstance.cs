/*
 * An abstract base for a game's MonoBehaviour. Subclasses supply initialisation, data parsing,
 * network handling and symbol sprites, while the base tracks pending loading steps, attaches the
 * loaded game-control object, registers network handlers, and forwards free-spin and result data
 * to CGameControlStructure. Steps are added with addWaitMatter and removed with completeMatter,
 * and when the list empties the callback from setInitComplete runs. setGameControlMgr handles the
 * loaded game-control bundle and completes the BUNDLE_GAME_CONTORL step.
 */
using System;
using Coin.PlatformAPI;
using UnityEngine;
using UnityEngine.Events;
using Utility;
using Utility.AppGlobalData;
using Public;
using System.Collections.Generic;
using Utility.Data;
using RecordStatus = Public.RecordStatus;

/// <summary>
/// The Base Game instance
/// </summary>
public abstract class GameInstance : MonoBehaviour
{
    /// <summary> 遊戲使用的Camera </summary>
    public UnityEngine.Camera m_GameCamera;

    /// <summary> 遊戲邏輯控制元件實例 </summary>
    [HideInInspector]
	public CGameControlStructure m_GameControlStructure;

    /// <summary> 遊戲裡的Help </summary>
    [SerializeField]
    public GameHelp m_gamehelp;

    public delegate void ObtainGameControlCallback(GameObject _go);

    private UnityAction m_onEventCompleteBundleLoad = null;
    
    protected CGameControlStructure.delegateGetSymbolSprite m_CallbackGetSymbolSprite = null;

    protected abstract void OnObtainGameControlCallback(GameObject go);

    //<summary>遊戲初始化 </summary>
    public abstract void CustomInit();

    //<summary>遊戲初始化 </summary>
    public abstract void gameInitialData(byte[] data);

    //<summary>回到選擇頁面 </summary>
    public abstract void backToSelector();

    //<summary>接收電文處理 </summary>
    public abstract void NetworkHandle(ref byte[] data);

    /// <summary>初始化遊戲中客端客訂製的Sprite</summary>
    public abstract void initEventSymbolSprite();

    /// <summary>
    /// Holds the pending steps. addWaitMatter skips duplicates, so a step registered twice needs
    /// only one completeMatter.
    /// </summary>
    private List<RecordStatus.EDeliveryRelayStation> m_listWaitMatter = new List<RecordStatus.EDeliveryRelayStation>();

    protected void addWaitMatter(RecordStatus.EDeliveryRelayStation eDeliveryRelayStation)
    {
        if (!m_listWaitMatter.Contains(eDeliveryRelayStation))
            m_listWaitMatter.Add(eDeliveryRelayStation);
    }
    
    protected void completeMatter(RecordStatus.EDeliveryRelayStation eDeliveryRelayStation)
    {
        // The callback fires whenever the list is empty after a removal, even if the step was not
        // in the list. Example: with A and B pending, completing A leaves one step; completing B
        // fires it. setInitComplete must have been called first.
        bool bret = m_listWaitMatter.Remove(eDeliveryRelayStation);

        if (m_listWaitMatter.Count == 0)
            m_onEventCompleteBundleLoad();
    }

    /// <summary>
    /// The loaded object is parented under this game and its scale is reset before
    /// CGameControlStructure is read from it.
    /// </summary>
    protected void setGameControlMgr(Utility.Data.ADataConverterPackage<UnityEngine.GameObject, UnityEngine.GameObject>.Data data)
    {
        GameObject gameControlMgr = data.m_result;
        Transform tran = gameControlMgr.transform;
        tran.SetParent(this.transform);
        tran.localScale = new Vector3(1, 1, 1);

        m_GameControlStructure = gameControlMgr.GetComponent(typeof(CGameControlStructure)) as CGameControlStructure;
        // initEventSymbolSprite runs before the check below, so a subclass can set
        // m_CallbackGetSymbolSprite there and have it passed on.
        initEventSymbolSprite();

        if(m_CallbackGetSymbolSprite != null)
            m_GameControlStructure.setCallbackGetSymbolSprite(m_CallbackGetSymbolSprite);

        OnObtainGameControlCallback(gameControlMgr);

        // Completing this step may fire the init-complete callback if nothing else is pending.
        completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
    }

    /// <summary>
    /// 當 [Dailog::FinishChangingScene()] 執行後會執行的Function
    /// </summary>
    public void setInitComplete(UnityAction _onEventCreateService)
    {
        m_onEventCompleteBundleLoad = _onEventCreateService;
    }

    /// <summary>
    /// 設定相關Server遊戲資訊
    /// </summary>
    public void setupCommunication()
    {
        // GameFramework clears the list before calling this, so these two handlers come before its
        // own.
        GameNetworkMgr.OnRcvNetworkData.Add(NetworkHandle);
        GameNetworkMgr.OnRcvNetworkData.Add(NetworkHandleFreeSpin);
    }

    /// <summary>
    /// 若有FreeSpin進來
    /// </summary>
    /// <param name="data"></param>
    protected void NetworkHandleFreeSpin(ref byte[] data)
    {
        //判斷遊戲電文類型

        byte type = data[(int)CByteArray.EIndex.Zero];
        
        switch (type)
        {
            //FreeSpin剩餘次數及總次數
            case (byte)DEF_TAG_A.NOTIFY_FREESPIN_TIMES:
                revFreeSpinData(ref data);
                break;
        }

    }
    
    /// <summary>
    /// 接收推播電文後儲存資訊
    /// </summary>
    protected void revFreeSpinData(ref byte[] data)
    {
        // Layout after the tag byte: byte 1 holds the remaining rounds, and the next two bytes,
        // read by readUInt(2), hold the total.
        ByteArray NpcByteArray = new ByteArray(data);        
        NpcByteArray.position = 1;
        byte remainTimes = NpcByteArray.readUnsignedByte();		// 剩餘回合數
        ushort totalTimes = (ushort)NpcByteArray.readUInt(2);		// 總回合數


        m_GameControlStructure.setFreeSpinInfo(remainTimes, totalTimes);
    }
    
    
    
    /// <summary>
    /// 設定Game是否開啟
    /// </summary>
    /// <param name="_bActuve"></param>
    public void SetGameActive(bool _bActuve)
    {
        this.gameObject.SetActive(_bActuve);
        // The control structure's own active flag is set along with the game object.
        if(m_GameControlStructure != null)
            m_GameControlStructure.gameObject.SetActive(_bActuve);
    }

    /// <summary>
    /// 設定Server的Game結果資訊
    /// </summary>
    public void setServerGameResult(ref byte[] aryByte, uint iServerFinalMoney, uint iServerWin)
    {
        // Results that arrive before the game-control object is attached are dropped.
        if (null != m_GameControlStructure)
            m_GameControlStructure.setGameResultInfo(ref aryByte, iServerFinalMoney, iServerWin);
    }
}
