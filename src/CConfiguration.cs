/*
 * Holds the application's settings as public static fields: version numbers, platform and language
 * selectors, asset bundle names, data file names, tracking identifiers, and download and save
 * paths. Most fields have no initializer, so they hold their type default (0, false, '\0' or null)
 * until some code assigns them. Only the scene list and the three readonly paths get values here.
 * Those paths are built during static initialization from Unity's persistentDataPath. The update
 * URL also reads an environment variable and falls back to a choice made by isSpare, so the first
 * access to the class runs that choice.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// 
/// 伺服器設定
/// 
/// </summary>

public class CConfiguration
{

    #region 修改程式時間、版本

    public static float VERSION_CODE;
    public static float VERSION_CODE_FILE; //用來驗證每個伺服器是否是該版本, 此變數由伺服器讀取該Text檔案的值

    #endregion

    #region 環境設定

    public static string ENVIRONMENT_MAIN_BUILD_FILE;//啟動的場景檔，包含後綴，用來偵測是否是正版和修改
    public static int GAME_MIN_STAGE;//進入場景的最少關卡

    //雲端
    public static int SERVICE_MAIN;//連哪個服務

    /// <summary>
    /// Without an initializer this starts as false, so the default mode is online until something
    /// sets it.
    /// </summary>
    public static bool OFFLINE; //離線設定

    //主要暴走平台字串  0:暴走GameCenter  1:暴走Android  2:暴走IOS  3:暴走非商用
    public static byte PLATFORM_VERSION;

    // 場景多國語 使用的標題檔 外面名子
    public static int LANGUAGE; //0→English, ...

    public static string SERVER_LANGUAGE_CODE;

    // 檔案讀取上限 如果檔案大於此訂定上限 會顯示客服錯誤訊息
    public static int FILE_UPPER_LIMIT;

    // 戳到路徑後面會帶的user_id (test用)
    public static string USER_ID_TOKEN;

    public static float ONE_FPS;

    public static int FRAME_PER_SECOND;

    public static string LOCAL_FOLDER_PATH;


    public static string MAIN_BUILD_FILE_IOS;
    public static string MAIN_BUILD_FILE_ANDROID;
    public static string MAIN_BUILD_FILE_WINDOWS;
    public static string MAIN_BUILD_FILE_WEBGL;
    public static string CURRENT_MAIN_BUILD_FILE;


    //存放零時檔案用的資料夾
    public static string TEST_STORE_FOLDER;

	public static string ASSETBUNDLE_STORE_FOLDER;

    public static string BUNDLE_STORE_FOLDER;

    public static string VERSION;

    public static string MANIFEST;

    public static string PREVIOUSLY_DOWNLOAD;

    public static string READ_DOWNLOAD;

    #endregion

    #region StringParsingType 分割字串理用常數

    /// <summary>
    /// All four separators start as '\0' because none has an initializer, so parsing with them
    /// before they are assigned would split on the null character.
    /// </summary>
    public static char SEGMENTATION_PART;
    public static char CARRIAGE_RETURN_PART;
    public static char SEGMENTATION_KEY_VALUE;
    public static char SEGMENTATION_TAB;


    #endregion

    #region 測試區塊

    //新手暱稱 測試用
    public static string TEST_FACEBOOK_ID;

    //看有哪些場景必須是導入 
    public static string[] m_sArrScenes =
    {
        "Assets/XMain.unity"
    };

    #endregion

    #region APPS FLYER 資訊

    public static string APP_ID;
    public static string APPLE_ID;
    public static string PRODUCT_NAME;
    public static string COMPANY_NAME;
    public static string ICON_PATH;
    public static string LOGO_PATH;
    public static string BUILD_FILE;


    public static string APPS_FLYER_KEY;

    #endregion

    #region 轉輪參數

    //轉輪鑽石購買的比值 sdk訊息[20][7] 是由測試申請
    public static int BET_RATIO;

    //預設轉輪購買鑽石的 iap id
    public static string DEFAULT_WHEEL_DIAMOND_BUY_ID;

    //預設轉輪購買鑽石的banner圖片檔名
    public static string DEFAULT_WHEEL_DIAMAND_BANNER;

    //衝顯
    public static float ORTHOGRAPHIC_SIZE_DEFAULT;

    #endregion

    #region Bundle Name

    public static string BUNDLE_SCENE_LOGIN;
    public static string BUNDLE_SCENE_LOBBY;

    public static string BUNDLE_PREFAB_LOBBY_LOGIN_PRIZE_BUNDLE;
    public static string BUNDLE_PREFAB_LOBBY_WHEEL_GAME_CANVAS;
    public static string BUNDLE_PREFAB_LOBBY_UISETTING_CANVAS;
    public static string BUNDLE_PREFAB_LOBBY_BUY_CANVAS;
    public static string BUNDLE_PREFAB_LOBBY_UIPLAYER_INFO_DATABUNDLE;
    public static string BUNDLE_PREFAB_LOBBY_MAIL;
    public static string BUNDLE_PREFAB_LOBBY_WORLDRANKING;
    public static string BUNDLE_PREFAB_LOBBY_DAILY_REWARD_CANVAS;
    public static string BUNDLE_PREFAB_LOBBY_MISSION_VIEW;
    public static string BUNDLE_PREFAB_LOBBY_MISSION_CANVAS;
    public static string BUNDLE_PREFAB_LOBBY_SOCIAL_CANVAS;
    public static string BUNDLE_PREFAB_PIGGYBANK;
    public static string BUNDLE_PREFAB_LOTTO;
    public static string BUNDLE_PREFAB_BANNER;
    public static string BUNDLE_PREFAB_GAUSS_BLUR_CANVAS;
    public static string BUNDLE_PREFAB_BONUS_SELECTOR;
    public static string BUNDLE_PREFAB_BONUS01;
    public static string BUNDLE_PREFAB_BONUS02;
    public static string BUNDLE_PREFAB_BONUS03;
    public static string BUNDLE_PREFAB_BONUS04;
    public static string BUNDLE_PREFAB_BONUS05;
    public static string BUNDLE_PREFAB_BONUS06;
    public static string BUNDLE_PREFAB_BONUS07;
    public static string BUNDLE_PREFAB_REWARD_BOX;
    public static string BUNDLE_PREFAB_SIGN_REWARD_BOX;
    public static string BUNDLE_PREFAB_OTHER_PLAYERINFO;
    public static string BUNDLE_PREFAB_LOBBY_MAP_TEXTURE;
    public static string BUNDLE_PREFAB_LOBBY_TOOLBAR;
    public static string BBUNDLE_PREFAB_WHEEL_SPEED_UP;
    public static string BUNDLE_PREFAB_PLAYER_COURSE;
    public static string BUNDLE_PREFAB_LOBBY_EVENT_GAME;
    public static string BUNDLE_PREFAB_LOBBY_MAP_EVENT_BANNER;
    public static string BUNDLE_PREFAB_LOBBY_BANNER_STORE;
    public static string BUNDLE_PREFAB_LOBBY_PICK_COUPON;
    public static string BUNDLE_PREFAB_LOBBY_FREE_SPIN_BANNER;
    public static string BUNDLE_PREFAB_LOBBY_GAME_EXPERIENCE_BANNER;
    public static string BUNDLE_PREFAB_GAME_FREE_SPIN_CONGERATULATION;
    public static string BUNDLE_PREFAB_NEW_AREA;
    public static string BUNDLE_PREFAB_NEW_LEVEL;
    public static string BUNDLE_PREFAB_ALL_STARS;
    public static string BUNDLE_PREFAB_GAME_CONTROL;
    public static string BUNDLE_PREFAB_GAME_CONTROL_DOUBLE_BET;
    public static string BUNDLE_PREFAB_WIN_EFFECT_1;
    public static string BUNDLE_PREFAB_WIN_EFFECT_2;
    public static string BUNDLE_PREFAB_WIN_EFFECT_3;
    public static string BUNDLE_PREFAB_BIG_WIN_EFFECT_1;
    public static string BUNDLE_PREFAB_GAME_RESOURCES_TYPE;

    public static string BUNDLE_PREFAB_RESOURCES_TYPE;

    public static string BUNDLE_PREFAB_LOBBY_TEST_GAME_ENTRANCE;

    public static string BUNDLE_PREFAB_LOBBY_LOBBY_MAP;

    public static string BUNDLE_LOBBY_MAP_TEXTURE;

    public static string BUNDLE_GAME_SERVICE;

    #endregion

    #region File Name

    //存放玩家驗證關卡檔案用的字串
    public static string FILE_VERIFICATION_FILE_NAME_IOS;
    public static string FILE_VERIFICATION_FILE_NAME_ANDROID;
    public static string FILE_VERIFICATION_FILE_NAME_WINDOWS;
    public static string FILE_VERIFICATION_FILE_NAME_WEBGL;
    public static string ENVIRONMENT_VERIFICATION_FILE_NAME;
    public static string FILE_USE_ORDER_FILE_NAME;
    public static string FILE_LOCAL_VERIFICATION;
    public static string FILE_ERROR_LOG;

    public static string FILE_ITEM_SETTING_LIST;
    public static string FILE_BUY_ITEM_LIST;
    public static string FILE_GAME_MACHINE_DATA;
    public static string FILE_MAP_STAGE_SET;
    public static string FILE_TEST_MAP_STAGE_SET;
    public static string FILE_ACHIEVEMENT;
    public static string FILE_SYSTEM_NAME_TYPE;
    public static string FILE_PROFILE_NAME_TYPE;
    public static string FILE_FORBIDDEN_WORD_NAME_TYPE;
    public static string FILE_DAILY_CHALLENGE_LIST;
    #endregion

    #region Item price setting

    public static string ITEM_SETTING_LOADING_POINT;
    public static string ITEM_SETTING_BANNER;
    public static string ITEM_SETTING_GAMEVIDEO_COUNT;

    #endregion

    #region URL

    public static string ENVIRONMENT_URL_DOWNLOAD;

    /// <summary>
    /// The "Android" subfolder is appended on every platform, because no platform check is made
    /// here. The path is computed once, when the class is first used.
    /// </summary>
    public static readonly string ENVIRONMENT_DEFAULT_SAVE_PATH = Path.Combine(Application.persistentDataPath, "Android");

    /// <summary>
    /// The trailing slash in the relative part carries through Path.Combine, so the result ends
    /// with a separator and a file name can be appended by plain concatenation.
    /// </summary>
    public static readonly string DEFAULT_SAVE_CLIENT_PATH = Path.Combine(Application.persistentDataPath, ".SelsaBex/uData/");

	/// <summary>
	/// A set SLOT_UPDATE_URL variable always wins, even if it is empty, because only null triggers
	/// the fallback. Otherwise isSpare picks the spare or the regular bundle path. The variable is
	/// read once, during static initialization, so changing it later has no effect on this field.
	/// </summary>
	public static readonly string ENVIRONMENT_URL_DEFAULT_PTAH = Environment.GetEnvironmentVariable("SLOT_UPDATE_URL") ?? (isSpare() == true ?
        "http://update.example/world/Andriod_Spare/AssetBundles" : "http://update.example/world/Andriod/AssetBundles");


    public static string URL_GOOGLE_LOG;

    #endregion

    #region Spare

    /// <summary>
    /// Formats a fixed float literal, takes the second digit after the decimal point and returns
    /// true when that digit is even. For example, a formatted text of "1.24" has its point at index
    /// 1, so index 3 gives '4' and 4 % 2 == 0 returns true. A text of "1.25" returns false instead.
    /// The result depends on the formatted text having at least two digits after the point.
    /// </summary>
    public static bool isSpare()
    {
        // The invariant culture keeps '.' as the decimal separator whatever the device locale is.
        // Under a comma locale, IndexOf('.') would return -1 and the digit lookup would land on
        // the wrong character.
        string vesionStr = 1.3901f.ToString(CultureInfo.InvariantCulture);
        int firstMark = vesionStr.IndexOf('.');
        // The +2 skips the point itself and the first fractional digit. The chosen character is
        // turned into a string and parsed into its single-digit value.
        int thridVersion = int.Parse(vesionStr[firstMark + 2].ToString());

        // An even digit selects the spare path and an odd digit selects the regular one. This is
        // used by ENVIRONMENT_URL_DEFAULT_PTAH.
        return thridVersion % 2 == 0;
    }

    #endregion
}
