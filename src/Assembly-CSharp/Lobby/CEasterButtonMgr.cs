/*
 * Festival button whose starting sprite is picked at random from indices 0 to 2 of
 * m_arySpriteButton, since the upper bound 3 is excluded; a null entry leaves the current sprite.
 */
using System;
using UnityEngine;

public class CEasterButtonMgr : CAbstractButtonMgr
{
    public Sprite[] m_arySpriteButton;

    protected override void setInitImage()
    {
        int num = UnityEngine.Random.Range(0, 3);
        Sprite sprite = this.m_arySpriteButton[num];
        if (null != sprite)
        {
            this.m_imageBtn.sprite = sprite;
        }
    }
}
