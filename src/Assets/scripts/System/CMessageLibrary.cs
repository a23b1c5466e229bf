/*
 * Holds system message texts in an int-keyed dictionary behind a singleton that is created on
 * first use. Text comes in through SetLibraryTranslation as lines of "code, tab, text". SetLibrary
 * parses each line, ClearCarriageReturn trims it and AddLibrary stores it. Callers read entries
 * through GetTextContent or the static GetSystemMsg overloads, which return an empty string when
 * the code or the singleton is missing. ClearLibrary empties the dictionary and drops the
 * singleton, so the next getInstance starts from an empty library.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Utility;
public class CMessageLibrary
{
    /// <summary>
    /// Maps check numbers to display text; filled only by SetLibrary and read only by
    /// GetTextContent.
    /// </summary>
    private Dictionary<int, string> m_Library = new Dictionary<int, string>();

    //-----------------------------------------------------------------
    /// <summary>
    /// 系統訊息資料庫
    /// 型態 #	檢查號碼	要顯示的文字
    /// </summary>
    private enum ELibraryType
    {
        DEFAULT = 0,
        TRANSLATION = 1,
    }

    /// <summary>
    /// 程式中以名稱取用的系統訊息號碼
    /// </summary>
    public enum ESystemMSG
    {
        GAMECONTROL_NOT_MONEY = 31,     // 錢不夠押注
    }


    /// <summary>
    /// Private constructor: the only instance comes from getInstance.
    /// </summary>
    private CMessageLibrary() { }
    private static CMessageLibrary m_SystemMsg = null;

    /// <summary>
    /// 設定圖書館的文字翻譯 
    /// </summary>
    /// <param name="_sSystem">Text for system</param>
    /// <param name="sName">函式名稱，這裡用不到</param>
    public void SetLibraryTranslation(string _sSystem, string sName)
    {
        // sName is ignored; every line is stored with type TRANSLATION, the only type AddLibrary
        // accepts.
        SetLibrary(_sSystem, ELibraryType.TRANSLATION);
    }

    // **************************************************** //

    /// <summary>
    /// 設定圖書館
    /// </summary>
    /// <param name="_sSystem">圖書館文字</param>
    /// <param name="_sType">圖書館型態</param>
    private void SetLibrary(string _sSystem, ELibraryType _eLibraryType)
    {
        // 每行切割
        string[] aryList = _sSystem.Split('\n');
        string[] aryList2 = null;        // 存放每行切割tab後的陣列
        int iCode = 0;  // 檢查號碼

        // 逐行讀取系統字串
        for (int size = 0; size < aryList.Length; ++size)
        {
            // A line is used only when it splits into exactly two tab fields and the first parses
            // as an int, e.g. "31", tab, "text" gives code 31; header rows and lines with a third
            // field are skipped.
            aryList2 = aryList[size].Split('\t');

            if (aryList2.Length == 2)
            {
                // 取得 code 檢查號碼
                if (int.TryParse(aryList2[0], out iCode))
                {
                    // Lines are split on '\n' only, so text with CRLF endings leaves a '\r' on
                    // each line that would otherwise end up in the stored message.
                    ClearCarriageReturn(ref aryList2[1]);

                    AddLibrary(iCode, aryList2[1], _eLibraryType);
                }
            }
        }
    }


    /// <summary>
    /// 清理字尾 "/r" 字眼
    /// </summary>
    private void ClearCarriageReturn(ref string _sWord)
    {
        // Removes at most one trailing '\r'; the length check keeps an empty text from indexing at
        // -1.
        if (_sWord.Length > 0 && _sWord[_sWord.Length - 1].Equals('\r'))
        {
            _sWord = _sWord.Substring(0, _sWord.Length - 1);
        }
    }


    /// <summary>
    /// 加入字典檔
    /// </summary>
    /// <param name='_iCode'> 字典key</param>
    /// <param name='_sTextContent'>字典內容</param>
    private void AddLibrary(int _iCode, string _sTextContent, ELibraryType _eLibraryType)
    {       
        // DEFAULT-type text is never stored, and an existing code is not overwritten, so the first
        // text loaded for a code wins.
        if (_eLibraryType != ELibraryType.DEFAULT && !m_Library.ContainsKey(_iCode))
        {
            _sTextContent = ToNewLine(_sTextContent);
            m_Library.Add(_iCode, _sTextContent);
        }
    }


    /// <summary>
    /// 轉換文字中的 '\n' 字元為新行。
    /// </summary>
    /// <param name="_sTextContent"></param>
    /// <returns></returns>
    private string ToNewLine(string _sTextContent)
    {
        // Turns the two-character sequence backslash-n written in the source text into the
        // platform newline, splitting "Line1\nLine2" into two lines.
        return _sTextContent.Replace("\\n", System.Environment.NewLine);
    }


    /// <summary>
    /// 取得訊息庫的文字敘述
    /// </summary>
    /// <param name='_iCode'>代號(key)</param>
    public string GetTextContent(int _iCode)
    {
        // Unknown codes give an empty string, not null.
        string sText = string.Empty;

        if (m_Library.ContainsKey(_iCode))
        {
            sText = m_Library[_iCode];
        }

        return sText;
    }


    //-----------------------------------------------------------------
    /// <summary>
    /// 取得圖書館物件的函式
    /// </summary>
    public static CMessageLibrary getInstance()
    {
        // Created on the first call and reused until ClearLibrary sets it back to null.
        if (m_SystemMsg == null)
        {
            m_SystemMsg = new CMessageLibrary();
        }
        return m_SystemMsg;
    }

    /// <summary>
    /// 取得系統字串
    /// 範例：CMessageLibrary.GetSystemMsg(code)
    /// </summary>
    /// <param name="_iKey">系訊字典檔的索引</param>
    /// <returns></returns>
    public static string GetSystemMsg(int _iKey)
    {
        string sReturn = string.Empty;
        // Does not create the singleton, so before getInstance or after ClearLibrary every code
        // gives an empty string.
        if (m_SystemMsg != null)
        {
            sReturn = m_SystemMsg.GetTextContent(_iKey);
        }

        return sReturn;
    }

    /// <summary>
    /// Looks up the message for index and formats it with arguments from sArg.
    /// CArrays.stringToAryObject splits sArg on ','. When bFillComma is true, the arguments also
    /// pass through CArrays.fillComma before string.Format.
    /// </summary>
    public static string GetSystemMsg(int index, string sArg, bool bFillComma = true)
    {
        string sMsg = GetSystemMsg(index);
        // Any failure while converting or formatting, such as a placeholder beyond the supplied
        // arguments, is swallowed, and the unformatted message is returned.
        try
        {
            object[] args = CArrays.stringToAryObject(sArg, ',');
            if (bFillComma)
            {
                args = CArrays.fillComma(args);
            }
            sMsg = string.Format(sMsg, args);
        }
        catch (Exception e)
        {
            e.ToString();
        }

        return sMsg;
    }


    //-----------------------------------------------------------------
    /// <summary>
    /// 清空圖書館
    /// 
    /// 當關閉遊戲的時候，必須順帶釋放圖書館的記憶體
    /// </summary>
    public void ClearLibrary()
    {
        // Acts only while the singleton exists; nulling it makes the next getInstance build a
        // fresh instance.
        if (m_SystemMsg != null)
        {
            m_Library.Clear();
            m_SystemMsg = null;
        }
    }

}
