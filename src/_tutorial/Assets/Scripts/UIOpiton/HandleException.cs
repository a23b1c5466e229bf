/*
 * Logs an exception to the Unity console together with its stack trace.
 */
using UnityEngine;

/// <summary>
/// 流程中的例外處理
/// </summary>
public class HandleException
{
    public static void handleException(System.Exception ex)
    {
        Debug.LogException(ex);
    }
}
