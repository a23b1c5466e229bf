/*
 * Resizes the assigned background image to its sprite's native size on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CAutoBG : MonoBehaviour
{
    [SerializeField] private Image                m_imgBG;

    void Start()
    {
        m_imgBG.SetNativeSize();
    }
}
