using UnityEngine;

/// <summary>
/// 提示框的箭頭：指向焦點物件的指標
/// </summary>
public class Arrow : MonoBehaviour
{
    public RectTransform m_Pointer;
}
