/*
 * Maps each E_PUBLIC_SOUND value to a clip name and loads that clip through
 * CPublicUseResource.getAudioClip. It then hands the clip to SoundPlayer.PlaySound. A value with
 * no matching case leaves the name empty, and a clip that fails to load is skipped, so neither
 * case plays anything.
 */
using UnityEngine;

public class CPublicSoundPlayMgr
{
    public enum E_PUBLIC_SOUND
    {
        CLICK_BUTTON     = 0,
        CLICK_FUNCTION,
        CLOSE_BUTTON,
        CLICK_PAG,
        CLICK_LEVEL,
        FLY_MAP,
        GET_COIN,
        GET_DIAMOND
    }

    /// <summary>
    /// 播放公共音效接口
    /// </summary>
    /// <param name="_eSound"></param>
    public static void playSound(E_PUBLIC_SOUND _eSound)
    {
        // Stays empty for any enum value without a case below, such as an integer cast like
        // (E_PUBLIC_SOUND)99. The emptiness check then skips loading.
        string sAudioName = string.Empty;

        switch (_eSound)
        {
            case E_PUBLIC_SOUND.CLICK_BUTTON:
                sAudioName = "Clickbutton";
                break;
            case E_PUBLIC_SOUND.CLICK_FUNCTION:
                sAudioName = "Clickfunction";
                break;
            case E_PUBLIC_SOUND.CLOSE_BUTTON:
                sAudioName = "Closebutton";
                break;
            case E_PUBLIC_SOUND.CLICK_PAG:
                sAudioName = "Clickpag";
                break;
            case E_PUBLIC_SOUND.CLICK_LEVEL:
                sAudioName = "Clicklevel";
                break;
            case E_PUBLIC_SOUND.FLY_MAP:
                sAudioName = "Flymap";
                break;
            case E_PUBLIC_SOUND.GET_COIN:
                sAudioName = "Getcoin";
                break;
            case E_PUBLIC_SOUND.GET_DIAMOND:
                sAudioName = "Getdiamond";
                break;
        }

        if (string.IsNullOrEmpty(sAudioName) == false)
        {
            // The `as AudioClip` cast inside getAudioClip yields null when the loaded object is
            // not an AudioClip, and the null check below skips playback in that case.
            AudioClip cAudioClip = CPublicUseResource.getAudioClip(sAudioName);

            if (null != cAudioClip)
            {
                AudioPlayer api = SoundPlayer.PlaySound(cAudioClip);
            }
            else
            {
            }
        }
    }
}
