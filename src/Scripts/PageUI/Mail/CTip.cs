/*
 * Shows or hides a tip marker: the assigned m_goTip, or this object itself when none is set.
 * initTip always applies the state, while setTipOn calls SetActive only when the state changes.
 */
using UnityEngine;

/// <summary>
/// 分頁或按鈕上的提示紅點
/// </summary>
public class CTip : MonoBehaviour
{
    [SerializeField]
    private GameObject m_goTip;

    private GameObject _goTip
    {
        get { return m_goTip != null ? m_goTip : gameObject; }
    }

    // 視窗開啟時的初始狀態
    public void initTip(bool bOn)
    {
        _goTip.SetActive(bOn);
    }

    public void setTipOn(bool bOn)
    {
        if (_goTip.activeSelf != bOn)
            _goTip.SetActive(bOn);
    }
}
