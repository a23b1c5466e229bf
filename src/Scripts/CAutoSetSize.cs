/*
 * On Start, sets the target's sizeDelta once to the size set in the inspector.
 */
using UnityEngine;

/// <summary>
/// 視同分辨率自動調整物件尺寸
/// </summary>
public class CAutoSetSize : MonoBehaviour {

    [SerializeField]
    private RectTransform m_rtfTarget;

    [SerializeField]
    private Vector2 m_v2AutoSize;

    void Start () {
        this.m_rtfTarget.sizeDelta = m_v2AutoSize;
	}
	
}
