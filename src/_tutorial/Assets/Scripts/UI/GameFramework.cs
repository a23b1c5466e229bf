/*
 * A MonoBehaviour that starts a game scene. Awake applies frame rate and camera settings, marks
 * the toolbar as in game, and has the GameInstance run CustomInit with createService registered as
 * its completion callback. createService rebuilds the network handler list and requests initial
 * data unless offline. NetworkHandle dispatches on the first byte, and a successful login
 * initialises the game and finishes the scene change. OnDestroy clears sounds, suspends game-scene
 * tasks and takes the toolbar out of game mode.
 */
using UnityEngine;
using UnityEngine.Events;
using Utility;
using Utility.Data;

public class GameFramework : MonoBehaviour
{
    public GameInstance gameInstance;
    
    /// <summary>
    /// This function is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        XMain.setGameFrameRate();
        XMain.setAllCameraOrthographicCompensation();

        if (CGameMgr._instacne.UIMgr.m_gameToolbar != null)
            CGameMgr._instacne.UIMgr.m_gameToolbar.setEnterGame(true);
        
        // When no instance is assigned in the Inspector, one on the same GameObject is used.
        if(null == gameInstance)
            gameInstance = GetComponent<GameInstance>();

        // The callback is registered before CustomInit, so it is already in place when
        // GameInstance's pending-step list empties and invokes it.
        gameInstance.setInitComplete(createService);
        gameInstance.CustomInit();
    }

    private void OnDestroy()
    {
        SoundPlayer.ClearAllSounds();
        CExcutionStatusManager._Instance.suspendAll(CExcutionStatusManager.ESceneType.GAME);

        if (null != CGameMgr._instacne.UIMgr.m_gameToolbar && Lobby.Lobby.m_lobby.m_bEnterGame)
        {
            CGameMgr._instacne.UIMgr.m_gameToolbar.setEnterGame(false);
        }
    }
    
    /// <summary>
    /// 建立接收電文
    /// </summary>
    private void createService()
    {
        // Handlers left from earlier are cleared first. The game's own two handlers are added
        // next, and this class's NetworkHandle is added after them.
        GameNetworkMgr.OnRcvNetworkData.Clear();
        
        //指派接收資料的處理函數
        gameInstance.setupCommunication();
        GameNetworkMgr.OnRcvNetworkData.Add(NetworkHandle);
   
        if(!GameNetworkMgr._bOffline)
            GameNetworkMgr.InitData();
    }

    /// <summary>
    /// 接收Server電文處理
    /// </summary>
    void NetworkHandle(ref byte[] Data)
    {
        // The first byte is the message tag. Tags not listed here are ignored by this handler.
        switch (Data[0])
        {
            case (byte)DEF_TAG_A.GAME_LOGIN_FAIL:
                RcvGameLoginFail(ref Data);
                break;
            case (byte)DEF_TAG_A.GAME_LOGIN_SUCCESS:
                RcvGameLoginSuccess(ref Data);
                break;
            case (byte)DEF_TAG_A.GAME_LOGOUT_SUCCESS:
                RcvGameLogoutSuccess(ref Data);
                break;
        }

    }


    /// <summary>
    /// 接收電文 GAME_LOGIN_FAIL
    /// </summary>
    private void RcvGameLoginFail(ref byte[] Data)
    {
        string str = CMessageLibrary.GetSystemMsg(2007);

        UIMsgBox.Show(str);
    }

    /// <summary>
    /// 接收電文    GAME_LOGIN_SUCCESS
    /// </summary>
    private void RcvGameLoginSuccess(ref byte[] Data)
    {
        // 遊戲初始化
        gameInstance.gameInitialData(Data);
        // The game data is initialised before DialogMgr.FinishChangingScene and before the loading
        // UI is cancelled.
        gameInstance.m_GameControlStructure.checkFreeSpinAndFreenSpinRun();
        
        DialogMgr.FinishChangingScene();
        Lobby.CCoinAniMgr.Instance.preCreateGameCoin();
        UILoading.Cancel();
    }
    
    /// <summary>
    /// 接收電文    RcvGameLogoutSuccess
    /// </summary>
    void RcvGameLogoutSuccess(ref byte[] Data)
    {
        
    }
}
