using UnityEngine;

/// <summary>
/// AppsFlyer 追蹤事件: 沒有 AppsFlyer SDK, 事件只記錄在 log
/// </summary>
public class CAppsFlyer
{
    private static void sendEvent(string sEvent, string sValue)
    {
        Debug.Log("[AppsFlyer] " + sEvent + " " + sValue);
    }

    /// <summary> 設定玩家 ID </summary>
    public static void setCustomerUserID(string sID)
    {
        sendEvent("setCustomerUserID", sID);
    }

    /// <summary> 完成註冊 (Facebook 綁定) </summary>
    public static void sendCompleteTheRegustation(string sID)
    {
        sendEvent("af_complete_registration", sID);
    }

    /// <summary> 升級 </summary>
    public static void sendToUpgrade(int iLevel)
    {
        sendEvent("af_level_achieved", iLevel.ToString());
    }

    /// <summary> 想購買但沒有完成 </summary>
    public static void sendTheIntentionToBuyButNotRecorded(int iPrice, string sName, string sItemId, string sCurrency)
    {
        sendEvent("af_initiated_checkout", iPrice + "," + sName + "," + sItemId + "," + sCurrency);
    }

    /// <summary> 購買完成 </summary>
    public static void sendThePurchaseHasBeenAccountedFor(int iPrice, string sName, string sItemId, string sCurrency, string sRevenue)
    {
        sendEvent("af_purchase", iPrice + "," + sName + "," + sItemId + "," + sCurrency + "," + sRevenue);
    }
}
