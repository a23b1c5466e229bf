using UnityEngine;
using Utility;

public class CPublicUseResource : MonoBehaviour
{

    /// <summary>
    /// 获取公共资源 只能取asset_bundle_common 包中的资源
    /// </summary>
    /// <param name="sSpriteName"></param>
    /// <returns></returns>
    public static Sprite getSprite(string sSpriteName)
    {
        return ResourceManager.getInstance().GetObject("UITOOL_BAR", sSpriteName) as Sprite;
    }


    /// <summary>
    /// 获取公共音效资源 只能取asset_bundle_common 包中的资源
    /// </summary>
    /// <param name="sAudioName"></param>
    /// <returns></returns>
    public static AudioClip getAudioClip(string sAudioName)
    {
        return ResourceManager.getInstance().GetObject("UITOOL_BAR", sAudioName) as AudioClip;
    }

    /// <summary>
    /// 获取默认头像图片
    /// </summary>
    /// <returns></returns>
    public static Sprite getDefaultHead()
    {
        return getSprite("icon_friend");
    }
   
}
