/*
 * Drives frame animations on any number of UI Images from one Update loop, keyed by Image, so
 * starting a new animation on an Image replaces its old one. Each entry tracks time within the
 * current cycle. When a cycle ends, the entry either swaps to its loop frames, counts down and
 * finishes, or wraps around. The frame shown is picked from the fraction of the cycle elapsed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Public
{
    /// <summary>
    /// 圖片的逐格動畫(場景共用一個)：在 Image 上依序換 sprite，fDuration 秒播完一輪。
    /// Play 無限循環、PlayOnce 播一輪、PlayWithInit 先播開場一輪再循環、PlayWithLoopTime 播指定輪數；Stop 停止。
    /// bShow：播放時顯示圖片，播完(或 Stop 帶 true)時隱藏；播完時呼叫 callback
    /// </summary>
    public class SpriteAnim : MonoBehaviour
    {
        /// <summary>
        /// Per-Image playback state. m_fTime normally stays between 0 and m_fDuration.
        /// </summary>
        private class Clip
        {
            public Sprite[] m_arySprite;
            public Sprite[] m_aryLoopSprite;     // 開場播完後循環的 sprite
            public float m_fDuration;
            public float m_fTime;
            public int m_iLoopTime;              // 剩餘輪數，0 為無限
            public bool m_bShow;
            public UnityAction m_callback;
        }

        private Dictionary<Image, Clip> m_dicClip = new Dictionary<Image, Clip>();

        public void Play(Image _img, Sprite[] _arySprite, float _fDuration, bool _bShow)
        {
            Begin(_img, new Clip { m_arySprite = _arySprite, m_fDuration = _fDuration, m_bShow = _bShow });
        }

        public void PlayOnce(Image _img, Sprite[] _arySprite, float _fDuration, bool _bShow = true, UnityAction _callback = null)
        {
            Begin(_img, new Clip { m_arySprite = _arySprite, m_fDuration = _fDuration, m_iLoopTime = 1, m_bShow = _bShow, m_callback = _callback });
        }

        public void PlayWithInit(Image _img, Sprite[] _aryInitSprite, Sprite[] _aryLoopSprite, float _fDuration)
        {
            Begin(_img, new Clip { m_arySprite = _aryInitSprite, m_aryLoopSprite = _aryLoopSprite, m_fDuration = _fDuration, m_bShow = true });
        }

        public void PlayWithLoopTime(Image _img, Sprite[] _arySprite, int _iLoopTime, float _fDuration, bool _bShow, UnityAction _callback)
        {
            // Loop counts below 1 become 1, since 0 would mean endless.
            Begin(_img, new Clip { m_arySprite = _arySprite, m_fDuration = _fDuration, m_iLoopTime = Mathf.Max(1, _iLoopTime), m_bShow = _bShow, m_callback = _callback });
        }

        public void Stop(Image _img, bool _bHide = false)
        {
            if (_img == null)
                return;

            m_dicClip.Remove(_img);
            if (_bHide)
                _img.enabled = false;
        }

        private void Begin(Image _img, Clip _clip)
        {
            // A null Image or an empty frame list starts nothing and leaves any existing animation
            // on that Image running.
            if (_img == null || _clip.m_arySprite == null || _clip.m_arySprite.Length == 0)
                return;

            m_dicClip[_img] = _clip;
            if (_clip.m_bShow)
                _img.enabled = true;
            _img.sprite = _clip.m_arySprite[0];
        }

        void Update()
        {
            // Iterates over a copy because removals and callbacks can change the dictionary during
            // the loop.
            foreach (KeyValuePair<Image, Clip> pair in new List<KeyValuePair<Image, Clip>>(m_dicClip))
            {
                Image img = pair.Key;
                Clip clip = pair.Value;
                // Images destroyed after being added compare equal to null under Unity's operator,
                // and their entries are dropped.
                if (img == null)
                {
                    m_dicClip.Remove(img);
                    continue;
                }

                clip.m_fTime += Time.deltaTime;
                if (clip.m_fDuration > 0f && clip.m_fTime >= clip.m_fDuration)
                {
                    // Subtracting instead of zeroing keeps leftover time, but only one cycle is
                    // consumed per frame.
                    clip.m_fTime -= clip.m_fDuration;
                    // The intro cycle ends here without touching m_iLoopTime. With m_iLoopTime at
                    // 0 (as PlayWithInit leaves it), the loop frames then run forever.
                    if (clip.m_aryLoopSprite != null)
                    {
                        clip.m_arySprite = clip.m_aryLoopSprite;       // 開場播完，開始循環
                        clip.m_aryLoopSprite = null;
                    }
                    else if (clip.m_iLoopTime > 0 && --clip.m_iLoopTime == 0)
                    {
                        m_dicClip.Remove(img);
                        if (clip.m_bShow)
                            img.enabled = false;
                        if (clip.m_callback != null)
                            clip.m_callback();
                        continue;
                    }
                }

                // Example: 8 frames, 1 s duration, 0.3 s elapsed gives frame 2. Min clamps time at
                // or past the duration after a long frame. A zero duration stays on frame 0.
                int iFrame = clip.m_fDuration > 0f ? (int)(clip.m_fTime / clip.m_fDuration * clip.m_arySprite.Length) : 0;
                img.sprite = clip.m_arySprite[Mathf.Min(iFrame, clip.m_arySprite.Length - 1)];
            }
        }
    }
}
