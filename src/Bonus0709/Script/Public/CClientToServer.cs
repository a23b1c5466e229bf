/// <summary>
/// Static helpers that send raw byte messages to the server. sendMessage goes through XMain's main
/// controller and returns false without sending when the instance or its controller is missing;
/// sendMainServiceOrGameService sends through GameNetworkMgr.Current while the current scene is
/// GAME and through sendMessage otherwise. The remaining methods pass their bytes to one of these
/// two paths.
/// </summary>
public class CClientToServer
{
    public static bool sendMessage(byte[] message)
    {
        if (null == XMain.m_instance)
        {
            return false;
        }
        if (XMain.m_instance.m_mainController == null)
        {
            return false;
        }
        bool b = XMain.m_instance.m_mainController.SendMessage(message);
        return true;
    }

    public static bool sendMainServiceOrGameService(byte[] _aryData)
    {
        // The route is chosen from DialogMgr's scene at call time, so a purchase sent while in a
        // game scene goes through the game service.
        if (DialogMgr._eCurrentScene == EExcutedScene.GAME)
        {
            bool b = GameNetworkMgr.Current.su(_aryData);
        }
        else
        {
            bool b = sendMessage(_aryData);
        }
        return true;
    }

    /// <summary>
    /// 送vip head
    /// </summary>
    public static void sendHeadModify(byte _byteType)
    {
        byte[] ary = new byte[] { 10, 16, _byteType };
        bool b = sendMessage(ary);
    }

    public static void sendRevCouponBonus214_20(byte[] aryData)
    {
        bool b = sendMessage(aryData);
    }

    public static void sendAskCouponCountDown214_22(byte[] aryData)
    {
        bool b = sendMessage(aryData);
    }

    //內購商品,丟goole驗證
    public static void sendIapPurchaseSuccessGooglePlay2_1(byte[] aryData)
    {
        bool b = sendMainServiceOrGameService(aryData);
    }

    //內購商品,丟蘋果驗證
    public static void sendIapPurchaseSuccessAppleAppStore2_3(byte[] aryData)
    {
        bool b = sendMainServiceOrGameService(aryData);
    }
}
