/*
 * On Start, replaces this object's Image sprite with XMain's shared black sprite when one exists,
 * then tints it white at alpha m_fAlphaValue. Any exception, such as one from a missing Image, is
 * swallowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIImageWithBlackBG : MonoBehaviour
{
    //背景颜色
    public float m_fAlphaValue = 0.4f;

    void Start()
    {
        try
        {
            Image images = GetComponent<Image>();
            if (images != null)
            {
                if (XMain.m_instance.m_blackSprite != null)
                {
					
                    images.sprite = XMain.m_instance.m_blackSprite;
                }
            }
			images.color = new Color(1, 1, 1, m_fAlphaValue);
        }
        catch
        {
        }
    }
}
