/*
 * Exposes local client settings as properties backed by Unity PlayerPrefs. Each getter returns the
 * stored value, or a fixed default when the key is absent, and each setter writes through
 * PlayerPrefs; Save calls PlayerPrefs.Save. The object holds none of this state, so LoadSettings
 * only returns a new instance, and all instances read the same values. Instant Play data is kept
 * both under PlayerPrefs keys and in the file didbase.txt, whose decrypted content is a
 * tab-separated record read by index. ClearInstantPlayAccountData removes both.
 */
using UnityEngine;
using ValneVik;

public class CSysSettingsMgr
{
    private static string AUTO_LOGIN;

    public enum EAutoLogin
    {
        NOT = 0,
        AUTO_FB = 1,
        AUTO_InstantPlay = 2,
    }
    /// <summary>
    /// Stored as the enum's int value; a stored number is cast back without checking that it
    /// matches a member.
    /// </summary>
    public EAutoLogin eAutoLogin { get { return PlayerPrefs.HasKey("LocalSettings.AutoLogin") ? (EAutoLogin)PlayerPrefs.GetInt("LocalSettings.AutoLogin") : EAutoLogin.NOT; } set { PlayerPrefs.SetInt("LocalSettings.AutoLogin", (int)value); } }

    /// <summary>
    /// 背景音樂左右位置(暫時不用
    /// </summary>
    public int musicIndex { get { return PlayerPrefs.HasKey("LocalSettings.musicIndex") ? PlayerPrefs.GetInt("LocalSettings.musicIndex") : 0; } set { PlayerPrefs.SetInt("LocalSettings.musicIndex", value); } }
    /// <summary>
    /// 背景音樂大小聲大小
    /// </summary>
    public float musicVolume    { get { return PlayerPrefs.HasKey("LocalSettings.musicVolume") ? PlayerPrefs.GetFloat("LocalSettings.musicVolume") : 0.5f; } set { PlayerPrefs.SetFloat("LocalSettings.musicVolume", value); } }
    /// <summary>
    /// 背景音樂開關
    /// </summary>
    public bool _musicSwitch    { get { return PlayerPrefs.HasKey("LocalSettings._musicSwitch") ? PlayerPrefs.GetInt("LocalSettings._musicSwitch") == 1 : true; } set { PlayerPrefs.SetInt("LocalSettings._musicSwitch", value ? 1 : 0); } }
    /// <summary>
    /// 音效 大小聲
    /// </summary>
    public float soundVolume    { get { return PlayerPrefs.HasKey("LocalSettings.soundVolume") ? PlayerPrefs.GetFloat("LocalSettings.soundVolume") : 0.5f; } set { PlayerPrefs.SetFloat("LocalSettings.soundVolume", value); } }
    /// <summary>
    /// 音效 開關
    /// </summary>
    public bool _soundSwitch    { get { return PlayerPrefs.HasKey("LocalSettings._soundSwitch") ? PlayerPrefs.GetInt("LocalSettings._soundSwitch") == 1 : true; } set { PlayerPrefs.SetInt("LocalSettings._soundSwitch", value ? 1 : 0); } }

    /// <summary>
    /// 遊戲畫面抖動開關
    /// </summary>
    public bool gameShake { get { return PlayerPrefs.HasKey("LocalSettings.gameShake") ? PlayerPrefs.GetInt("LocalSettings.gameShake") == 1 : false; } set { PlayerPrefs.SetInt("LocalSettings.gameShake", value ? 1 : 0); } }
    /// <summary>
    /// 一鍵下注開關
    /// </summary>
    public bool handShake { get { return PlayerPrefs.HasKey("LocalSettings.handShake") ? PlayerPrefs.GetInt("LocalSettings.handShake") == 1 : false; } set { PlayerPrefs.SetInt("LocalSettings.handShake", value ? 1 : 0); } }

    /// <summary>
    /// 新手 進來大廳報名最新活動
    /// </summary>
    public bool marquee  { get { return PlayerPrefs.HasKey("LocalSettings.marquee") ? PlayerPrefs.GetInt("LocalSettings.marquee") == 1 : true; } set { PlayerPrefs.SetInt("LocalSettings.marquee", value ? 1 : 0); } }
    /// <summary>
    /// 狂熱 進來大廳報名最新活動
    /// </summary>
    public bool marquee1 { get { return PlayerPrefs.HasKey("LocalSettings.marquee1") ? PlayerPrefs.GetInt("LocalSettings.marquee1") == 1 : true; } set { PlayerPrefs.SetInt("LocalSettings.marquee1", value ? 1 : 0); } }
    /// <summary>
    /// 富豪 進來大廳報名最新活動
    /// </summary>
    public bool marquee2 { get { return PlayerPrefs.HasKey("LocalSettings.marquee2") ? PlayerPrefs.GetInt("LocalSettings.marquee2") == 1 : true; } set { PlayerPrefs.SetInt("LocalSettings.marquee2", value ? 1 : 0); } }
    /// <summary>
    /// 大師 進來大廳報名最新活動
    /// </summary>
    public bool marquee3 { get { return PlayerPrefs.HasKey("LocalSettings.marquee3") ? PlayerPrefs.GetInt("LocalSettings.marquee3") == 1 : true; } set { PlayerPrefs.SetInt("LocalSettings.marquee3", value ? 1 : 0); } }

    /// <summary>
    /// 魔幻斗陣 Bonus 長時間遊戲的寶石提示視窗開關
    /// </summary>
    public bool bShowBonusHelp { get { return PlayerPrefs.HasKey("LocalSettings.BonusHelp") ? PlayerPrefs.GetInt("LocalSettings.BonusHelp") == 1 : true; } set { PlayerPrefs.SetInt("LocalSettings.BonusHelp", value ? 1 : 0); } }

    /// <summary>
    /// 使用者的上次登入的用戶名，最後用來綁電話的時候用的
    /// </summary>
    public string userName { get { return string.Empty; } set { } }
    /// <summary>
    /// 語言設定 0:CHT, 1:CHS, 2:ENU, 3:JPN
    /// </summary>
    public int language { get { return PlayerPrefs.HasKey("LocalSettings.language") ? PlayerPrefs.GetInt("LocalSettings.language") : 0; } set { PlayerPrefs.SetInt("LocalSettings.language", value); } }
    /// <summary>
    /// 綠突聊天選項
    /// </summary>
    public int chatIndex{ get { return PlayerPrefs.HasKey("LocalSettings.chatIndex") ? PlayerPrefs.GetInt("LocalSettings.chatIndex") : 3; } set { PlayerPrefs.SetInt("LocalSettings.chatIndex", value); } }
    /// <summary>
    /// 綠突聊天選項
    /// </summary>
    public int chatValue
    {
        get 
        {
            // Maps chatIndex to an entry in this table, e.g. the default index 3 gives 10 and
            // index 0 gives -1; chatIndex must stay between 0 and 5, or the lookup throws
            // IndexOutOfRangeException.
            int[] aryTime = new int[] {-1, 30, 20, 10, 5, 0};
            return aryTime[ chatIndex ]; 
        }
    }

    /// <summary>
    /// Instant Play 玩家的ID
    /// </summary>
    public string _UserID { get { return PlayerPrefs.HasKey("LocalSettings.UseID") ? PlayerPrefs.GetString("LocalSettings.UseID") : string.Empty; } set { PlayerPrefs.SetString("LocalSettings.UseID", value); } }
    /// <summary>
    /// Instant Play 玩家的Token
    /// </summary>
    public string _UserToken { get { return PlayerPrefs.HasKey("LocalSettings.UserToken") ? PlayerPrefs.GetString("LocalSettings.UserToken") : string.Empty; } set { PlayerPrefs.SetString("LocalSettings.UserToken", value); } }
    /// <summary>
    /// 目前有無記錄过玩家是用Instabt Play註冊
    /// </summary>
    public bool _bExistID_Token { get { if(string.IsNullOrEmpty(_UserID)) return false; if (string.IsNullOrEmpty(_UserToken)) return false; return true; } }


    public void setLoginStatus(EAutoLogin eType)
    {
        // Equivalent to assigning eAutoLogin directly.
        eAutoLogin = eType;
    }

    /// <summary>
    /// 刪除用戶Instant Play的ID與Token資訊
    /// </summary>
    public void ClearInstantPlayAccountData()
    {
        // Deletes the same keys that _UserID and _UserToken read, so _bExistID_Token becomes
        // false.
        PlayerPrefs.DeleteKey("LocalSettings.UseID");
        PlayerPrefs.DeleteKey("LocalSettings.UserToken");


        try
        {
            string sCode = string.Empty;
            // The file is first overwritten with an empty string through WriteSafety and then
            // deleted; sCode only receives WriteSafety's output.
            Utility.CFileManager.GetInstance().WriteSafety(string.Empty, "didbase.txt", CConfiguration.DEFAULT_SAVE_CLIENT_PATH, ref sCode);
            Utility.CFileManager.GetInstance().DeleteFile("didbase.txt", CConfiguration.DEFAULT_SAVE_CLIENT_PATH);            
        }
        catch (System.Exception e) 
        {
            // File errors are swallowed, so the caller sees no exception, and by this point the
            // PlayerPrefs keys are already deleted.
            e.ToString();
        }
    }

	/// <summary>
	/// GCM辨識碼
	/// </summary>
    public string _GCMID { get { return PlayerPrefs.HasKey("GCMID") ? PlayerPrefs.GetString("GCMID") : string.Empty; } set { PlayerPrefs.SetString("GCMID", value); } }

    /// <summary>
    /// iPhone IMEI碼
    /// </summary>
    public string _IMEI { get { return PlayerPrefs.HasKey("IMEI") ? PlayerPrefs.GetString("IMEI") : string.Empty; } set { PlayerPrefs.SetString("IMEI", value); } }
    
    /// <summary>
    /// 存檔
    /// </summary>
    public void Save() { PlayerPrefs.Save(); }

    /// <summary>
    /// 讀檔
    /// </summary>
    public static CSysSettingsMgr LoadSettings()
    {
        // All settings live in PlayerPrefs, so a fresh instance already reflects the stored values
        // and nothing is read here.
        CSysSettingsMgr result = new CSysSettingsMgr();
        return result;
    }

    public string getUserIDFromFile()
    {
        // The three getters differ only in the field index they pass: 0, 1 and 2.
        string sKey = getDeviceInfoFromFile(0);
        return sKey;
    }

    public string getUserTokenFromFile()
    {
        string sKey = getDeviceInfoFromFile(1);
        return sKey;
    }

    public string getDeviceIdFromFile()
    {
        string sKey = getDeviceInfoFromFile(2);
        return sKey;
    }

    private string getDeviceInfoFromFile()
    {
        string sCode = string.Empty;

        // 讀取文字檔 
        sCode = ValneVik.CIO.ReadFile("didbase.txt", CConfiguration.DEFAULT_SAVE_CLIENT_PATH);

        // 解密
        sCode = Utility.CDES.DecryptDES(sCode);

        return sCode;
    }

    private string getDeviceInfoFromFile(int iIdx)
    {
        string sKey = string.Empty;

        string sCode = getDeviceInfoFromFile();

        // 解析讀取結果
        string[] ary = null;
        // Split never returns null. An index past the last field gives an empty string, e.g. a
        // record with two fields read at index 2.
        ary = sCode.Split(new char[] { '\t' });		// 此頁面檔案，用 \t 隔開
        if (ary != null && iIdx >= 0)
        {
            if (iIdx < ary.Length)
            {
                sKey = ary[iIdx];
            }
        }

        return sKey;
    }



    public void writeDeviceInfoToFile(string sID_Token)
    {
        string sCode = string.Empty;
        // The whole file content is replaced by sID_Token, and the readers split it on tabs, so
        // the fields must be joined with '\t' in the index order used by the three getters.
        Utility.CFileManager.GetInstance().WriteSafety(sID_Token, "didbase.txt", CConfiguration.DEFAULT_SAVE_CLIENT_PATH, ref sCode);
    }
}
