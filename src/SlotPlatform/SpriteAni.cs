/*
 * Loops an Image through a sprite array on a coroutine until it is stopped. Play stores the image,
 * sprites and per-frame delay, and restarts any running loop. Stop halts the loop only for the
 * Image last passed to Play, and hides the given Image by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SpriteAni : MonoBehaviour
{

    Image m_Img;
    Coroutine m_Cor;
    Sprite[] m_SpriteGroup;
    float m_fFPS;

    /// <param name="_Img">圖片</param>
    /// <param name="_Sprite">貼圖陣列</param>
    /// <param name="_fFPS">"每一幀時間(秒)"</param>
    public void Play(Image _Img, Sprite[] _Sprite, float _fFPS = 0.045f)
    {
        this.m_Img = _Img;
        this.m_SpriteGroup = _Sprite;
        this.m_fFPS = _fFPS;

        if (m_Cor == null)
        {
            m_Cor = StartCoroutine(IE_Play(m_Img));
        }
        else
        {
            // Stopping the old loop first keeps a single coroutine writing sprites.
            StopCoroutine(m_Cor);

            m_Cor = null;

            m_Cor = StartCoroutine(IE_Play(m_Img));
        }
    }

    public void Stop(Image _Img, bool _bHideImage = true)
    {
        if (m_Img == _Img)
        {
            if (m_Cor != null)
            {
                StopCoroutine(m_Cor);
                m_Cor = null;
            }
        }

        // The Image is hidden even when it did not match and no loop was stopped.
        if (_bHideImage)
        {
            _Img.enabled = false;
        }

    }

    IEnumerator IE_Play(Image _Img)
    {
        float _fStart = 0;
        int i = 0;
        WaitForSeconds _Wait = new WaitForSeconds(m_fFPS);

        // _fStart never changes, so the loop runs until StopCoroutine.
        while (_fStart < 1)
        {
            if (null != this.m_SpriteGroup[i])
            {
                _Img.sprite = this.m_SpriteGroup[i];

                yield return _Wait;
            }
            else
            {
                // Null entries show nothing and wait one frame instead of the delay.
                yield return null;
            }

            // Wraps after the last index, so with three sprites the order is 0, 1, 2, 0.
            if (i >= this.m_SpriteGroup.Length - 1)
            {
                i = 0;
            }
            else
            {
                i++;
            }
        }
    }
}
