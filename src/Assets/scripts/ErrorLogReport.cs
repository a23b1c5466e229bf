/*
 * Writes an error report to the Unity log as a warning. When CConfiguration.URL_GOOGLE_LOG is
 * non-empty, it also posts the subject and content as form fields to that address, without waiting
 * for a reply.
 */
using UnityEngine;

/// <summary>
/// 錯誤回報: 記錄在 log, 設定了回報網址(CConfiguration.URL_GOOGLE_LOG)時送出
/// </summary>
public class ErrorLogReport
{
    public static void sendMsgToScriptGoogle(string sSubject, string sContent)
    {
        Debug.LogWarning("[ErrorLogReport] " + sSubject + " : " + sContent);

        if (string.IsNullOrEmpty(CConfiguration.URL_GOOGLE_LOG))
            return;

        WWWForm form = new WWWForm();
        form.AddField("subject", sSubject);
        form.AddField("content", sContent);
        new WWW(CConfiguration.URL_GOOGLE_LOG, form);
    }
}
