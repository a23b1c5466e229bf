/*
 * Static wrapper that passes error messages to Unity's Debug.LogError.
 */
using UnityEngine;

/// <summary>
/// 除錯訊息
/// </summary>
public static class CDebug
{
    public static void LogError(string sMessage)
    {
        Debug.LogError(sMessage);
    }
}
