/*
 * Serializable data for one lesson: how many focus objects must be satisfied (default 1), the
 * objects to find, and its steps.
 */
using System.Collections.Generic;

/// <summary>
/// 一堂課程(資料)：每個步驟開始前要在場景中找到的物件(與要找到的數量)、步驟
/// </summary>
[System.Serializable]
public class GuideData
{
    public int m_iSatisfiedNumberOfFocusObjects = 1;
    public List<string> m_strFocusObjectName = new List<string>();
    public List<FocusObjectInScene> m_listFocusObjectInScene = new List<FocusObjectInScene>();
    public List<PromptData> m_listPrompt = new List<PromptData>();
}
