/*
 * Shows win lines over the board. init resets this object's local position and scale, gives each
 * line image the sprite at the same index from CLineSpriteMgr, and hides every image.
 * showRewardLines then uses DOTween to fade each listed line from transparent to opaque over
 * m_fDisplayTime, following m_acLineAni, and hides the line again when its fade completes.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace GameService004
{
    public class CRewardLineAni : MonoBehaviour
    {
        [SerializeField] private Image[]        m_imgAryRewardLines;

        [SerializeField] private float          m_fDisplayTime       = 2.0f;

        [SerializeField] private AnimationCurve m_acLineAni          = new AnimationCurve();

        [SerializeField] private Vector3        m_v3initPosition     = new Vector3();

        public void init(CLineSpriteMgr _lineSpriteMgr)
        {
            this.transform.localPosition = m_v3initPosition;
            this.transform.localScale = Vector3.one;
            for (int i = 0; i < m_imgAryRewardLines.Length; ++i)
            {
                m_imgAryRewardLines[i].sprite = _lineSpriteMgr.getRewardLine(i);
                m_imgAryRewardLines[i].enabled = false;
            }
        }

        public void showRewardLines(int[] _iAryRewardLines)
        {
            if (null != _iAryRewardLines)
            {
                for (int i = 0; i < _iAryRewardLines.Length; ++i)
                {
                    playRewardLineAni(_iAryRewardLines[i]);
                }
            }
        }

        private void playRewardLineAni(int _nLineIndex)
        {
            // Indices outside the image array are ignored, so an out-of-range entry in the reward
            // list has no effect.
            if ( m_imgAryRewardLines.Length > _nLineIndex && 0 <= _nLineIndex )
            {
                // Alpha is reset to zero so that each play fades in from fully transparent, even
                // if the line was visible before.
                m_imgAryRewardLines[_nLineIndex].color = new Color(1f, 1f, 1f, 0.0f);
                m_imgAryRewardLines[_nLineIndex].enabled = true;
                m_imgAryRewardLines[_nLineIndex  ].DOFade(1.0f, m_fDisplayTime).SetEase(m_acLineAni).OnComplete(() => 
                { 
                    // The lambda captures the index and looks the image up again when the fade
                    // completes.
                    onAniEnd(m_imgAryRewardLines[ _nLineIndex ]); 
                } );
            }
        }

        private void onAniEnd(Image _imgLine)
        {
            _imgLine.enabled = false;
        }
    }
}
