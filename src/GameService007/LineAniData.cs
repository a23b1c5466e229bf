/*
 * Draws winning pay lines for the controller. AddLine registers every line position from GameRule
 * with the line manager, and showLine changes one line's sprite and runs it by index. When the
 * manager reports all lines shown, they fade out after a 1.5 s coroutine delay.
 */
using Public;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameService007
{
    /// <summary>
    /// 線圖動畫物件
    /// </summary>
    public class LineAniData : MonoBehaviour
    {
        /// <summary>
        /// 線段控制
        /// </summary>
        public CLineManager m_LineManager;

        [SerializeField]
        private Sprite[] m_sprLineBody;

        [SerializeField]
        private bool m_bRunAni = false;

        [SerializeField]
        private bool m_bShowLine = true;

        [SerializeField]
        public void AddLine()
        {
            for (int i = 0; i < GameRule.g_VecAryLinePos.Length; i++)
            {
                m_LineManager.addLine(GameRule.g_VecAryLinePos[i], 0);
            }

            m_LineManager.SetDelegateShowAllLineEnd(onShowEnd);
            m_LineManager.SetDelegateShowAllFadeOutEnd(onFadeOutEnd);
        }

        /// <summary>
        /// 顯示線圖
        /// </summary>
        /// <param name="_iLine"></param>
        public void showLine(int _iLine, int _iIconType)
        {
            if (m_bShowLine)
            {
                // Icon types outside m_sprLineBody keep the line's current sprite; the line still
                // runs.
                if (_iIconType >= 0 && _iIconType < m_sprLineBody.Length)
                {
                    m_LineManager.setChangeLineSprite(m_sprLineBody[_iIconType], _iLine);
                }

                // m_bRunAni picks animated drawing over plain drawing; with m_bShowLine false
                // nothing is drawn at all.
                if (m_bRunAni)
                {
                    m_LineManager.RunLineAnimation(_iLine);
                }
                else
                {
                    m_LineManager.RunLine(_iLine);
                }
            }
        }

        private void onShowEnd()
        {
            Coroutine _co = StartCoroutine(DelayFadeOut(1.5f));
        }

        private void onFadeOutEnd()
        {

        }

        IEnumerator DelayFadeOut(float _timer)
        {
            yield return new WaitForSeconds(_timer);

            m_LineManager.FadeOut(10, 0.1f, 0.03f);
        }
    }
}
