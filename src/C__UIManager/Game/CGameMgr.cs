/*
 * Serves as the lazily created global root that owns the settings, player, UI, friend and
 * game-data managers. The _instacne getter builds the root on first use, and its setter can
 * replace it. Each manager property builds its manager on first access through GetTypeObj, and
 * clear() nulls the player, UI and friend managers so the next access creates fresh ones.
 */
using UnityEngine;
using Lobby.GameExperience;

public class CGameMgr
{

    //系統設定
    private CSysSettingsMgr m_sysSettingMgr;

    //玩家資料
    private CPlayerMgr m_playerMgr;

    //ui介面管理
    private CGameUIMgr m_UIMgr;

    //好友資料
    private CFriendsMgr m_friendsMgr;

    //各遊戲參數管理
    private CGameDataMgr m_gameDataMgr;

    public CGameMgr()
    {
    }

    private static CGameMgr m_gameMgr = null;

    public static CGameMgr _instacne
    {
        get {

            if (m_gameMgr == null)
            {
                m_gameMgr = new CGameMgr();

            }
            return m_gameMgr;
        }
        set
        {
            m_gameMgr = value;
        }
    }





    #region " SubClass "
    //僅允許遊戲中new一次
    private T GetTypeObj<T>(ref T obj) where T : new()
    {
        // Creates the object only while the field is null, so repeated access returns the same
        // object until clear() sets the field back to null.
        if (obj == null)
        {
            obj = new T();
        }
        return obj;
    }

    //控制系統參數
    public CSysSettingsMgr _sysSettingMgr
    {
        get
        {
            return GetTypeObj(ref m_sysSettingMgr);
        }
    }

    //玩家的資料從shared prefab 裡面撈 和服務器連線與驗證
    public CPlayerMgr _playerMgr
    {
        get
        {
            return GetTypeObj(ref m_playerMgr);
        }
    }

    //管理遊戲大廳所有介面顯示
    public CGameUIMgr UIMgr
    {
        get
        {
            return GetTypeObj(ref m_UIMgr);
        }
    }

    //只維護好友的資訊
    public CFriendsMgr _friendsMgr
    {
        get
        {
            return GetTypeObj(ref m_friendsMgr);
        }
    }

    //遊戲內容
    public CGameDataMgr _gameDataMgr {
        get {
            return GetTypeObj(ref m_gameDataMgr);
        }
    }
    #endregion


    #region" mathod "

    public void clear()
    {
        // m_sysSettingMgr and m_gameDataMgr are not reset here, so settings and loaded game tables
        // survive clear().
        m_playerMgr = null;
        m_UIMgr = null;
        m_friendsMgr = null;
        // Tears down the other lobby singletons through their own destroy methods.
        Lobby.NotificationLogger.doDestroy();
        Public.RecordStatus.CBlackBoardMode.doDestroy();
        Lobby.Banner.doDestroy();
        CFestivalActivitesDataMgr.doDestroy();
        CSignRewardMgr.doDestroy();
        GuideMgr.doDestroy();
        CMissonIconLoadMgr.doDestroy();
        CIconDownloadMgr.doDestroy();
        

        Lobby.CBannerStoreMgr.doDestroy();

        Mail.CMailMgr.doDestroy();
        Mail.CRequest.doDestroy();
        Mail.CReward.doDestroy();
        PiggyBank.PiggyBankMgr.doDestroy();
        Lobby.Buy.CStoreShowItemList.doDestroy();

        Lobby.CLobbyToolbarPingingTipMgr.doDestroy();

        Lobby.COtherPlayerData.DoDestroy();
        Lobby.CCouponMgr.DoDestroy();
        WorldRanking.CWorldRankMgr.DoDestroy();
        Lobby.FreeSpin.CLobbyFreeSpinMgr.doDestroy();

        GameExperienceMgr.doDestroy();
    }

    #endregion
}
