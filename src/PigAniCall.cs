/*
 * Stores a wash callback that StartWash invokes when one is set, and OpenButton makes the button
 * image fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PigAniCall : MonoBehaviour
{
    [SerializeField]
    private Button m_btn;

    private UnityAction m_StartWash;

    public void SetWashCallBack(UnityAction _StartWash)
    {
        m_StartWash = _StartWash;
    }

    public void OpenButton()
    {
        Color color = m_btn.image.color;
        color.a = 1;
        m_btn.image.color = color;
    }

    public void StartWash()
    {
        if (m_StartWash != null)
        {
            m_StartWash();
        }
    }
}
