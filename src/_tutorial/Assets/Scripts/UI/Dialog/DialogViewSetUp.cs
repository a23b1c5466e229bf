/*
 * Static shortcuts that open dialogs by handing a fixed bundle prefab name and a fixed set of
 * options to DialogMgr.OpenPrefabDialogView, returning the DlgInfo it gives back. Callers only
 * control what a method exposes as parameters, such as a callback for the loaded GameObject, a
 * close callback, priority, dialog type or allowed scene. Two prefab names are built by appending
 * CFestivalActivitesDataMgr._getEventIndex. The event banner opens only while
 * CFestivalActivitesDataMgr has unused banner data, and returns null otherwise.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Events;
using Utility;
using Utility.Data;
using Utility.AppGlobalData;
using DG.Tweening;
using Utility.Architecture;

/// <summary>
/// The Dialog setup class
/// </summary>
public class DialogViewSetUp
{
	public DialogViewSetUp(){

	}
	
	
	/// <summary>
    ///  開啟郵件
    /// </summary>
    public static DlgInfo openLobbyMail()
    {
        // InitBundle goes into the second slot, which openRewardBoxBundle fills with a
        // DlgInfo.delegateOnEndBundleLoad, so it must accept the loaded GameObject. Every later
        // option takes OpenPrefabDialogView's defaults.
        return DialogMgr.OpenPrefabDialogView("preLobbyMailCanvas", Mail.CMailMgr._instance.InitBundle);
    }

    /// <summary>
    ///  開啟小豬存錢筒
    /// </summary>
    public static DlgInfo openPiggyBank()
    {
        // Spells out every option, including EExcutedScene.All, so the piggy bank is allowed in
        // any scene at NORMAL priority.
        return DialogMgr.OpenPrefabDialogView("prePiggyBank", PiggyBank.PiggyBankMgr._instance.InitBundle, null, null, null, false, EDialogType.FUNCTION_DIALOG, EPriority.NORMAL, false, EExcutedScene.All);
    }


    /// <summary>
    ///  開啟任務
    /// </summary>
    public static DlgInfo openMission()
    {
        // Same pattern as the mail dialog, with CMissionMgr's onEndBundleLoad as the loaded-object
        // callback.
        return DialogMgr.OpenPrefabDialogView("preLobbyDailyMissionView", CMissionMgr.Instance.onEndBundleLoad);
    }

    /// <summary>
    ///  開啟社群
    /// </summary>
    public static DlgInfo openSocial()
    {
        // Only the prefab name is given, so every option is OpenPrefabDialogView's default.
        return DialogMgr.OpenPrefabDialogView("preLobbySocial");
    }

    /// <summary>
    ///  開啟金幣購買頁面
    /// </summary>
    public static DlgInfo openLobbyBuy(EPriority _ePriority = EPriority.HIGH, UnityEngine.Events.UnityAction _closeEvent = null)
    {
        // Priority defaults to HIGH but the caller may lower it. The optional close event goes in
        // the fifth slot, where the other methods pass their close callbacks.
        return DialogMgr.OpenPrefabDialogView("preLobbyBuyCanvas", null, null, null, _closeEvent, false, EDialogType.FUNCTION_DIALOG, _ePriority, false, EExcutedScene.All);
    }

    /// <summary>
    ///  開啟banner廣告欄
    /// </summary>
    public static DlgInfo openBanner()
    {
        // Uses the type that cannot be closed with escape and BELOW_NORMAL priority. It passes
        // true in the slot that openLobbyPlayerInfoData fills with bOverLayer.
        return DialogMgr.OpenPrefabDialogView("preBanner", null, null, null, null, false, EDialogType.FUNCTION_DIALOG_CANT_ESC, EPriority.BELOW_NORMAL, true);
    }

    /// <summary>
    /// 開啟輪盤遊戲 
    /// </summary>
    /// <param name="eDialogType"> 開啟型態 </param>
    public static DlgInfo openLobbyWheelGame(EDialogType eDialogType = EDialogType.FUNCTION_DIALOG)
    {
        // Only the dialog type can vary; every other option is left at its default.
        return DialogMgr.OpenPrefabDialogView("preLobbyWheelGameCanvas", null, null, null, null, false, eDialogType);
    }

    /// <summary>
	/// 開啟獎箱
	/// </summary>
	/// <param name="unityactionCloseEvent"> Dlg關閉時會執行的Function</param>
    public static DlgInfo openRewardBoxBundle(UnityAction unityactionCloseEvent, DlgInfo.delegateOnEndBundleLoad ExecuteBeforeDefaultEndleLoad, EExcutedScene eExcutedScene, EDialogType dlgType = EDialogType.FUNCTION_DIALOG_CANT_ESC, EPriority _ePriority = EPriority.ABOVE_NORMAL, bool _bOver = false) 
    {
        // Passes twelve arguments ending in true, true, as openGameControlAnimation and
        // openSignReward also do. The caller's callback is passed in the second slot and the close
        // callback in the fifth.
        return DialogMgr.OpenPrefabDialogView("preRewardBoxBundle", ExecuteBeforeDefaultEndleLoad, null, null, unityactionCloseEvent, false, dlgType, _ePriority, _bOver, eExcutedScene, true, true);
    }
    
    /// <summary>
    ///  開啟動畫的Dialog
    /// </summary>
    /// <param name="sBundlePrefabName"> 動畫DLG底下的prefab名稱</param>
    /// <param name="executeBeforeDefaultEndleLoad">動畫原DLG開啟後會執行的自訂Function</param>
    /// <param name="unityactionCancelEvent"> Dlg關閉時會執行的Function</param>
    public static DlgInfo openAnimation(string sBundlePrefabName, DlgInfo.delegateOnEndBundleLoad executeBeforeDefaultEndleLoad, EExcutedScene eExcutedScene, UnityAction unityactionCancelEvent)
    {
        // This is the only call that passes true in the sixth slot. EDialogType.ANIMATION is the
        // value DlgInfo.load checks to pick the animation setup path.
        return DialogMgr.OpenPrefabDialogView(sBundlePrefabName, executeBeforeDefaultEndleLoad, null, null, unityactionCancelEvent, true, EDialogType.ANIMATION, EPriority.NORMAL, false, eExcutedScene);
    }

    /// <summary>
    ///  開啟動畫的Dialog
    /// </summary>
    /// <param name="sBundlePrefabName"> 動畫DLG底下的prefab名稱</param>
    /// <param name="executeBeforeDefaultEndleLoad">動畫原DLG開啟後會執行的自訂Function</param>
    /// <param name="unityactionDetermineEvent">Dlg關閉時會執行的Function</param>
    public static DlgInfo openGameControlAnimation(string sBundlePrefabName, DlgInfo.delegateOnEndBundleLoad executeBeforeDefaultEndleLoad, UnityAction unityactionDetermineEvent, UnityAction unityactionCancelEvent)
    {
        // unityactionDetermineEvent is passed in the fifth slot, the one the other methods use for
        // their close callbacks.
        return DialogMgr.OpenPrefabDialogView(sBundlePrefabName, executeBeforeDefaultEndleLoad, null, null, unityactionDetermineEvent, false, EDialogType.ANIMATION, EPriority.NORMAL, false, EExcutedScene.All, true, true);
    }
	
	
	
	/// <summary> 他人玩家訊息的dlg </summary>
    public static DlgInfo openOtherPlayerInfo(DlgInfo.delegateOnEndBundleLoad ExecuteBeforeDefaultEndleLoad) 
    {
        // Opens at ABOVE_NORMAL priority, one step above most function dialogs in this class.
        return DialogMgr.OpenPrefabDialogView("preUIOtherPlayerInfo", ExecuteBeforeDefaultEndleLoad, null, null, null, false, EDialogType.FUNCTION_DIALOG, EPriority.ABOVE_NORMAL, false, EExcutedScene.All);
    }
	
	/// <summary>
    /// 大廳的排行榜Dialog
    /// </summary>
    public static DlgInfo openLobbyWorldRanking(DlgInfo.delegateOnEndBundleLoad ExecuteBeforeDefaultEndleLoad)
    {
        return DialogMgr.OpenPrefabDialogView("preLobbyWorldRankingCanvas", ExecuteBeforeDefaultEndleLoad);
    }
    
    /// <summary>
    /// 大廳的設定Dialog
    /// </summary>
    public static DlgInfo openLobbySetting()
    {
        // Settings opens at HIGH priority, like the buy page's default.
        return DialogMgr.OpenPrefabDialogView("preLobbyUISettingCanvas", null, null, null, null, false, EDialogType.FUNCTION_DIALOG, EPriority.HIGH, false, EExcutedScene.All);
    }
    
    /// <summary>
    /// 開啟老虎機的Dialog
    /// </summary>
    /// <param name="unityactionCloseEvent"> Dlg關閉時會執行的Function</param>
    public static DlgInfo openLobbyLotto(UnityAction unityactionCloseEvent)
    {
        // The close callback is passed through, and the lotto opens at ABOVE_NORMAL priority.
        return DialogMgr.OpenPrefabDialogView("preLotto", null, null, null, unityactionCloseEvent, false, EDialogType.FUNCTION_DIALOG, EPriority.ABOVE_NORMAL);
    }

    public static DlgInfo openWheelSpeedUp()
    {
        return DialogMgr.OpenPrefabDialogView("preWheelSpeedUp");
    }
    
    /// <summary>
    /// 大廳玩家資訊的Dlg
    /// </summary>
    /// <param name="ePriority">強制置頂模式或時事件模式</param>
    /// <param name="bOverLayer">是否為疊加模式</param>
    public static DlgInfo openLobbyPlayerInfoData(EPriority ePriority, bool bOverLayer = false)
    {
        // Both priority and overlay come from the caller. Overlay defaults to false, the value
        // most methods here pass in that slot.
        return DialogMgr.OpenPrefabDialogView("preLobbyUIPlayerInfoDataBundle", null, null, null, null, false, EDialogType.FUNCTION_DIALOG, ePriority, bOverLayer);
    }

    /// <summary>
    /// 開啟簽到獎勵Dlg
    /// </summary>
    public static DlgInfo openSignReward(UnityAction _event)
    {
        // Restricted to EExcutedScene.LOBBYMAP and cannot be closed with escape, so the reward
        // must be dismissed through its own UI.
        return DialogMgr.OpenPrefabDialogView("preLobbySignReward", null, null, null, _event, false, EDialogType.FUNCTION_DIALOG_CANT_ESC, EPriority.NORMAL, false, EExcutedScene.LOBBYMAP, true, true);
    }

    /** 開啟Banner上方活動按鈕 */
    public static DlgInfo openLobbyEventBanner()
    {
        // Opens the banner only when getNotUseBannerData returns something.
        if(CFestivalActivitesDataMgr._instance.getNotUseBannerData() != null)
        {
            // The prefab name carries the event index; for example, an index of 3 gives
            // "preLobbyEventBanner3". It opens at LOWEST priority.
            return DialogMgr.OpenPrefabDialogView("preLobbyEventBanner" + CFestivalActivitesDataMgr._getEventIndex, null, null, null, null, false, EDialogType.FUNCTION_DIALOG_CANT_ESC, EPriority.LOWEST);
        }
        else
        {
            // Callers of this method must handle a null result.
            return null;
        }
      
    }

    /// <summary>開啟Banner上方活動按鈕的遊戲面板 </summary>
    public static DlgInfo openLobbyEventGame()
    {
        // Builds its name from the same event index as the banner, but does not check for banner
        // data first.
        return DialogMgr.OpenPrefabDialogView("preLobbyEventGame" + CFestivalActivitesDataMgr._getEventIndex, null, null, null, null, false, EDialogType.FUNCTION_DIALOG_CANT_ESC);
    }

    /// <summary> 開啟豪華銀行 </summary>
    public static DlgInfo openLobbyBannerStore()
    {
        // HIGH priority, with true in the same overlay slot openBanner uses.
        return DialogMgr.OpenPrefabDialogView("preLobbyBannerStore", null, null, null, null, false, EDialogType.FUNCTION_DIALOG, EPriority.HIGH, true);
    }

    /// <summary> 開啟領取優惠券 </summary>
    public static DlgInfo openLobbyCoupon()
    {
        return DialogMgr.OpenPrefabDialogView("preLobbyPickCoupon");
    }

    /// <summary> 開啟 Free Spin </summary>
    public static DlgInfo openLobbyFreeSpin()
    {
        return  DialogMgr.OpenPrefabDialogView("preLobbyFreeSpinBanner");
    }

    /// <summary> 開啟 h5 link </summary>
    public static DlgInfo openLobbyGameExperience()
    {
        return DialogMgr.OpenPrefabDialogView("preLobbyGameExperienceBanner");
    }

    /// <summary> 開啟在Game中的FreeSpin</summary>
    public static DlgInfo openFreeSpinCongeratulations()
    {
        // Limited to EExcutedScene.GAME, unlike the lobby dialogs above.
        return DialogMgr.OpenPrefabDialogView("preUIFreeSpinCongeratulations", null, null, null, null, false, EDialogType.FUNCTION_DIALOG, EPriority.NORMAL, false, EExcutedScene.GAME);
    }
}
