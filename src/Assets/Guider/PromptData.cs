/*
 * Serializable data for one tutorial step: background and character display flags, character
 * placement, the object type to look for with its time value, and the step's focus objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 課程的一個步驟(資料)：背景、人物、要找的物件種類與時限、它的焦點物件
/// </summary>
[System.Serializable]
public class PromptData
{
    public bool bBlackBG = true;
    public bool bShowIdol = true;
    public EObjectType m_eObjectType;
    public float m_fLimitedFoundTime;
    public Vector2 m_IdolPos = new Vector2();
    public Vector3 m_IdolRotation = new Vector3();
    public string m_strIdol;
    public List<FocusObjectData> m_listFocusObject = new List<FocusObjectData>();
}
