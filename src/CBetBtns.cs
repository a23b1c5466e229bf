/*
 * Holds two inspector-assigned buttons and a background RectTransform, each exposed through a
 * read-only getter, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Public;

public class CBetBtns : MonoBehaviour, IDoubleBet
{
    [SerializeField]
    Button m_btnLeft;
    public Button _btnLeft { get { return m_btnLeft; } }

    [SerializeField]
    Button m_btnRight;
    public Button _btnRight { get { return m_btnRight; } }

    [SerializeField]
    RectTransform m_recttfBg;
    public RectTransform _recttfBg { get { return m_recttfBg; } }
}
