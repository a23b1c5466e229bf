/*
 * Lets an animation clip call back into code through animation events that call onAnimationEnd and
 * onAnimationEvent. setEndCallBack stores one action for each; when nothing is stored, an event
 * does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 動畫事件的回呼: 動畫片段在結束(與另一個時間點)呼叫 onAnimationEnd / onAnimationEvent
/// </summary>
public class AnimationEndCallBack : MonoBehaviour
{
    private UnityAction m_unityactionEnd = null;
    private UnityAction m_unityactionEvent = null;

    /// <summary>
    /// Each call replaces both actions, so passing only the end action clears any earlier event
    /// action.
    /// </summary>
    public void setEndCallBack(UnityAction unityactionEnd, UnityAction unityactionEvent = null)
    {
        m_unityactionEnd = unityactionEnd;
        m_unityactionEvent = unityactionEvent;
    }

    // 動畫事件: 動畫結束
    public void onAnimationEnd()
    {
        if (m_unityactionEnd != null)
            m_unityactionEnd();
    }

    // 動畫事件: 動畫中的另一個時間點
    public void onAnimationEvent()
    {
        if (m_unityactionEvent != null)
            m_unityactionEvent();
    }
}
