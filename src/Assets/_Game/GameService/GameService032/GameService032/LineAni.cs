/*
 * Draws paylines for one of three layouts chosen by m_eGame. Initial finds the scene's SpriteAnim
 * and SpriteGroup, loads that layout's point arrays from GameRule, registers each line with
 * CLineManager and caches each line's start and end Images. showLine gives a line left or right
 * sprites, draws it animated or at once, and flashes its pair of number images. When the manager
 * reports all lines shown, a coroutine waits m_fFadeTime before fading out, and the end of the
 * fade hides and stops every number image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Public;

namespace GameService032
{
    public class LineAni : MonoBehaviour
    {
        private enum E_GAME
        {
            Game_61,
            Game_62,
            Game_63
        }

        [SerializeField]
        private E_GAME m_eGame;
        public CLineManager m_LineManager;
        public Image[] m_imageLineNumber;
        private Image[] m_LineStart;
        private Image[] m_LineEnd;

        [SerializeField]
        private bool m_bShowLine = true;
        /// <summary>
        /// One point array per line; its length becomes m_iLineCount.
        /// </summary>
        private Vector3[][] m_VecAryLinePos;
        private int m_iLineCount;
        private SpriteAnim m_SpriteAni;
        
        [SerializeField]
        private bool m_bRunAni;

        [SerializeField]
        private float m_fFadeTime = 1.5f;
        private SpriteGroup m_SpriteGroup;

        [SerializeField]
        private Sprite m_SprLeftArrow;
        [SerializeField]
        private Sprite m_SprLeftTail;
        [SerializeField]
        private Sprite m_SprLeftBody;
        [SerializeField]
        private Sprite m_SprRightArrow;
        [SerializeField]
        private Sprite m_SprRightTail;
        [SerializeField]
        private Sprite m_SprRightBody;

        public void Initial()
        {
            if (null == m_SpriteAni)
            {
                m_SpriteAni =FindObjectOfType(typeof(SpriteAnim)) as SpriteAnim;
            }

            if (null == m_SpriteGroup)
            {
                m_SpriteGroup = FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;
            }

            Transform tLine = transform;
            tLine.localPosition = new Vector3(0, 0, 0);
            tLine.localScale = new Vector3(1, 1, 1);
            m_VecAryLinePos = getLineData();
            if (null != m_VecAryLinePos)
            {
                m_iLineCount = m_VecAryLinePos.Length;
            }
            // With no line data, drawing is turned off and the Image arrays stay unallocated, so
            // showLine returns before indexing them.
            if (m_iLineCount == 0)
            {
                m_bShowLine = false;
            }
            else
            {
                m_LineStart = new Image[m_iLineCount];
                m_LineEnd = new Image[m_iLineCount];
            }
            // Runs even with zero lines: its loops do nothing, but the end delegates are still
            // registered.
            AddLine();

            if (m_eGame == E_GAME.Game_62)
            {
                // Finds child containers by name. SetLineParent skips a missing child, while a
                // missing "SpriteAni" sibling fails the assertion.
                Transform tLineBody = transform.Find("Line");
                Transform tLineStart = transform.Find("LineStart");
                Transform tLineEnd = transform.Find("LineEnd");
                Transform tSpriteAni = transform.parent.Find("SpriteAni");
                SetLineParent(tLineBody, tSpriteAni);
                SetLineParent(tLineStart, tSpriteAni);
                SetLineParent(tLineEnd, tSpriteAni);
            }
        }

        /// <summary>
        /// 要將線條的繪圖 清除 會需要移動線條的parent
        /// 這樣子 線條畫起來的殘影才會消失
        /// </summary>
        private void SetLineParent(Transform _tTarget, Transform _tParent)
        {
            if (null != _tTarget)
            {
                if (null != _tParent)
                {
                    Transform t = _tTarget;
                    // The local position is carried across reparenting, and the scale is reset to
                    // 1.
                    Vector3 v = t.localPosition;
                    t.SetParent(_tParent);
                    t.localScale = new Vector3(1, 1, 1);
                    t.localPosition = v;
                }
                else
                {
                    Debug.Assert(false);
                }
            }
        }

        /// <summary>
        /// 再這邊 要注意 取得的 線的資料 陣列順序
        /// 特別是VIP線
        /// 因為LineAni 再後面取得線的Image
        /// 有的時候 點兩下 就會發生資料交錯問題
        /// </summary>
        private Vector3[][] getLineData()
        {
            // Defaults to the Game_61 data, so tmp is set even if m_eGame holds a value outside
            // the three cases.
            var tmp = GameRule.m_61_VecAryLinePos;
            switch (m_eGame)
            {
                case E_GAME.Game_61:
                    tmp = GameRule.m_61_VecAryLinePos;
                    break;
                case E_GAME.Game_62:
                    tmp = GameRule.m_62_VecAryLinePos;
                    break;
                case E_GAME.Game_63:
                    tmp = GameRule.m_63_VecAryLinePos;
                    break;
            }

            return tmp;
        }

        private void AddLine()
        {
            for (int i = 0; i < m_iLineCount; i++)
            {
                m_LineManager.addLine(m_VecAryLinePos[i]
                                , 0); //左側跳右下角
            }
            m_LineManager.SetDelegateShowAllLineEnd(onShowEnd);
            m_LineManager.SetDelegateShowAllFadeOutEnd(onFadeOutEnd);
            for (int i = 0; i < m_iLineCount; i++)
            {
                // Uses the same index as addLine, so the manager's line order must match the data
                // order.
                m_LineStart[i] = m_LineManager.GetLineStartGameObject(i).GetComponent<Image>();
                m_LineEnd[i] = m_LineManager.GetLineEndGameObject(i).GetComponent<Image>();
            }
        }

        public void showLine(int _iLine)
        {
            if (!m_bShowLine)
            {
                return;
            }

            if (_iLine >= 9)
            {
                m_LineStart[_iLine].sprite = m_SprRightTail;
                m_LineEnd[_iLine].sprite = m_SprRightArrow;
                m_LineManager.setChangeLineSprite(m_SprRightBody, _iLine);
            }
            else
            {
                m_LineStart[_iLine].sprite = m_SprLeftTail;
                m_LineEnd[_iLine].sprite = m_SprLeftArrow;
                m_LineManager.setChangeLineSprite(m_SprLeftBody, _iLine);
            }

            if (m_bRunAni)
            {
                m_LineManager.RunLineAnimation(_iLine);
            }
            else
            {   //Direct Draw
                m_LineManager.RunLine(_iLine);
            }

            //數字動畫閃爍
            PlayNumAni(_iLine);
        }

        private void PlayNumAni(int _iLine)
        {
            if (_iLine >= 9)
            {
                _iLine -= 9;
            }

            m_imageLineNumber[_iLine].enabled = true;
            m_imageLineNumber[_iLine + 9].enabled = true;
            m_SpriteAni.PlayOnce(m_imageLineNumber[_iLine], m_SpriteGroup.getSprNumEffect, 2.5f);
            m_SpriteAni.PlayOnce(m_imageLineNumber[_iLine + 9], m_SpriteGroup.getSprNumEffect, 2.5f);
        }

        private void onShowEnd()
        {
            // The fade starts only after m_fFadeTime seconds, 1.5 by default.
            StartCoroutine(DelayFadeOut(m_fFadeTime));
        }

        private void onFadeOutEnd()
        {
            // Hides every number image, not only the ones that were lit.
            for(int i =0;i< m_imageLineNumber.Length; i++)
            {
                m_imageLineNumber[i].enabled = false;
                m_SpriteAni.Stop(m_imageLineNumber[i], true);
            }
        }

        IEnumerator DelayFadeOut(float _timer)
        {
            yield return new WaitForSeconds(_timer);

            m_LineManager.FadeOut(10, 0.1f, 0.03f);
        }
    }
}
