/*
 * Serializable data for one prompt: box position and direction, lock flags, prompt and listen
 * types, the lesson, step and focus object to recover, and message text or indexes.
 */
using UnityEngine;

/// <summary>
/// 一則提示內容(資料)：提示框位置與方向、種類、偵測的事件、要恢復的課程、訊息編號
/// </summary>
[System.Serializable]
public class EachPromptContent
{
    public Vector2 m_PromptPos = new Vector2();
    public int m_PromptDir = 4;
    public bool m_bLockPos = false;
    public bool m_bLockIdol = false;
    public EPromptType m_ePromptType;
    public EListenEventType m_eListenEventType;
    public int m_iReCoverLession;
    public int m_iReCoverStepIndex;
    public int m_iReCoverFocusObjectIndex;
    public string[] m_aryContents = new string[0];
    public int[] m_iaryContentIndex = new int[0];
}
