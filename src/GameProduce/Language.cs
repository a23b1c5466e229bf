/*
 * Holds the game's display language in static state, defaulting to en_us, and builds
 * language-specific file names by putting the language enum name into a format string, e.g. zh_tw
 * with "readSystem.{0}.ver" gives "readSystem.zh_tw.ver".
 */
using System;
using System.Collections;

/// <summary>
/// 全域有關語系的共用設定 應該寫在這裡
/// </summary>
public class Language
{
    public enum ELanguage
    {
        en_us,
        zh_tw,
    }

    /// <summary>
    /// 系統設定
    /// </summary>
    const string SYSTEM_FILE = "readSystem.{0}.ver";

    #region 屬性

    /// <summary>
    /// 遊戲語系，所有遊戲內部顯示綱要依此為主
    /// </summary>
    private static ELanguage m_eLanguage = ELanguage.en_us;
    static public ELanguage GameLanguage
    {
        get { return m_eLanguage; }
        set { m_eLanguage = value; }
    }

    #endregion

    public static string GetLanguageSystemFileName()
    {
        return GetSystemFileName( GameLanguage );
    }

    public static string GetDefaultSystemFileName()
    {
        // The default system file always uses zh_tw, whatever the current game language is.
        return GetSystemFileName( ELanguage.zh_tw );
    }

    static string GetSystemFileName( ELanguage _eLanguage )
    {
        return GetLanguageFileType( _eLanguage, Language.SYSTEM_FILE );
    }

    /// <summary>
    /// 取得語系縮寫名稱
    /// </summary>
    /// <returns></returns>
    public static string GetLanguageAbbreviation( ELanguage _eLanguage )
    {
        // The abbreviation is the enum member name as written, e.g. "zh_tw".
        return _eLanguage.ToString();
    }
    /// <summary>
    /// 取得帶有現在語系的檔案格式名稱
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetNowLanguageFileType( string _sType = null )
    {
        // Without a format, the result is just the abbreviation, e.g. "en_us".
        return GetLanguageFileType( m_eLanguage, _sType ?? "{0}" );
    }
    /// <summary>
    /// 取得帶有指定語系的檔案格式名稱
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetLanguageFileType( ELanguage _eLanguage, string _sType )
    {
        return string.Format( _sType, GetLanguageAbbreviation( _eLanguage ) );
    }

    /// <summary>
    /// 是否含有語系名稱
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static bool IsContainsLenauageName( string s )
    {
        // Checks substrings, so any string containing "en_us" or "zh_tw" anywhere matches; with no
        // match the method returns false.
        IEnumerator ie = Enum.GetValues( typeof( ELanguage ) ).GetEnumerator();
        while ( ie.MoveNext() )
        {
            object value = ie.Current;
            if ( s.Contains( value.ToString() ) )
                return true;
        }
        return false;
    }
}
