/*
 * Holds static string keys for common resources: icon names, a mask name and the audio clip names
 * that CPublicSoundPlayMgr also hard-codes in its switch. MISSION_ICON and DEFAULT_HEAD_ICON share
 * the value that CPublicUseResource.getDefaultHead passes. The fields are not readonly, so any
 * code can reassign them at runtime.
 */
using UnityEngine;
public class CPublicUseResourceConst
{
    public static string CLASS_NAME = "UseResourcesScript";

    /// <summary>
    /// 任务图标
    /// </summary>
    public static string MISSION_ICON = "icon_friend";
    
    /// <summary>
    /// 默认头像图片
    /// </summary>
    public static string DEFAULT_HEAD_ICON = "icon_friend";

    public static string BLACK_MASK = "#cmn_frm_misc7";

    //1. 按钮点击音
    public static string AUDIO_CLICK_BUTTON         = "Clickbutton";
    //2. 功能点击音效
    public static string AUDIO_CLICK_FUNCTION       = "Clickfunction";
    //3. 关闭音效
    public static string AUDIO_CLOSE_BUTTON         = "Closebutton";
    //4. 切换页签
    public static string AUDIO_CLICK_PAG            = "Clickpag";
    //5. 点击关卡按钮
    public static string AUDIO_CLICK_LEVEL          = "Clicklevel";
    //6. 飞船飞行音
    public static string AUDIO_FLY_MAP              = "Flymap";
    //7. 拿金币
    public static string AUDIO_GET_COIN             = "Getcoin";
    //8. 领取钻石时音效
    public static string AUDIO_GET_DIAMOND          = "Getdiamond";

};
