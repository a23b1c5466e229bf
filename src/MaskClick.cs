/*
 * Forwards each pointer click on this object to one assignable parameterless delegate; when none
 * is assigned, the click is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 新手教學的遮罩：被點到時通知登記的處理
/// </summary>
public class MaskClick : MonoBehaviour, IPointerClickHandler
{
    public delegate void delegateMousePressProcess();
    public delegateMousePressProcess m_delegateMousePressProcess;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_delegateMousePressProcess != null)
            m_delegateMousePressProcess();
    }
}
