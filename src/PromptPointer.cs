/*
 * Stretches the assigned arrow so its height equals this object's anchored Y offset, keeping its
 * width; ReSize does nothing when no arrow is assigned.
 */
using UnityEngine;

public class PromptPointer : MonoBehaviour
{
    public RectTransform m_rectArrow;
    private RectTransform m_self;
    private RectTransform _self
    {
        get
        {
            if(m_self == null)
            {
                m_self = GetComponent<RectTransform>();
            }
            return m_self;
        }
    }
    public void ReSize()
    {
        if(m_rectArrow==null) return;

        Vector2 size = m_rectArrow.sizeDelta;
        size.y = _self.anchoredPosition.y;
        m_rectArrow.sizeDelta = size;
    }
}
