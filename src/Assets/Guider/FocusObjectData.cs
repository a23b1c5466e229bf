/*
 * Serializable data for one focus object: its name, an image index defaulting to -1, and its
 * prompts.
 */
using System.Collections.Generic;

/// <summary>
/// 一個焦點物件(資料)：物件名稱、焦點框圖的編號、它的提示內容
/// </summary>
[System.Serializable]
public class FocusObjectData
{
    public string m_strFocusObjectName = string.Empty;
    public int m_iFocusImageIndex = -1;
    public List<EachPromptContent> m_listPrompt = new List<EachPromptContent>();
}
