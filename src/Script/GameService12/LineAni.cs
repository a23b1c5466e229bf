/*
 * Registers every payline from GameRule.m_VecAryLinePos with a CLineManager and draws one line on
 * request. Initial must run before showLine. When the manager reports that all lines are shown, a
 * coroutine waits m_fFadeTime and then starts the manager's fade-out. When the fade ends, every
 * line number image is disabled and its sprite animation stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameService012
{
    public class LineAni : MonoBehaviour
    {
        public Public.CLineManager m_LineManager;

        [SerializeField]
        private int m_iLineCount;
        public Image[] m_imageLineNumber;

        private Image[] m_LineStart;
        private Image[] m_LineEnd;

        private Vector3[][] m_VecAryLinePos;

        [SerializeField]
        private Public.SpriteAnim m_SpriteAni;

		[SerializeField]
		private SpriteGroup m_SpriteGroup;

        [SerializeField] private bool m_bShowLine = true;
        [SerializeField] private bool m_bRunAni;
        [SerializeField] private int m_iData;
        [SerializeField] private float m_fFadeTime = 0.75f;

        public void Initial()
        {
            // If nothing is assigned in the inspector, the first matching object found in the
            // scene is used.
            if (null == m_SpriteAni)
                m_SpriteAni = FindObjectOfType(typeof(Public.SpriteAnim)) as Public.SpriteAnim;

            if (null == m_SpriteGroup)
                m_SpriteGroup = FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;

            Transform _trans = transform;
            _trans.localPosition = new Vector3(0, 0, 0);
            _trans.localScale = new Vector3(1, 1, 1);

            m_VecAryLinePos = getLineData(m_iData);

			// The line count comes from the rule data only when that data exists; otherwise the
			// serialized m_iLineCount stays.
			if( GameRule.m_VecAryLinePos != null)
			{
				m_iLineCount = m_VecAryLinePos.Length;
			}

            // With no lines, showLine does nothing and the start and end arrays are left
            // unallocated.
            if (m_iLineCount == 0)
            {
                m_bShowLine = false;
            }
            else
            {
                m_LineStart = new Image[m_iLineCount];
                m_LineEnd = new Image[m_iLineCount];
            }

            AddLine();
        }

        Vector3[][] getLineData(int _iDataIndex)
        {
			Vector3[][] vecAryLinePos = GameRule.m_VecAryLinePos;

			return vecAryLinePos;
        }

        private void AddLine()
        {
            // Lines are added in data order, so manager index i matches data row i when the start
            // and end images are fetched below.
            for (int i = 0; i < m_iLineCount; i++)
            {
                m_LineManager.addLine(m_VecAryLinePos[i], 0);
            }

            m_LineManager.SetDelegateShowAllLineEnd(onShowEnd);
            m_LineManager.SetDelegateShowAllFadeOutEnd(onFadeOutEnd);

            for (int i = 0; i < m_iLineCount; i++)
            {
                m_LineStart[i] = m_LineManager.GetLineStartGameObject(i).GetComponent<Image>();
                m_LineEnd[i] = m_LineManager.GetLineEndGameObject(i).GetComponent<Image>();
            }
        }
	  
        public void showLine(int _iLine)
        {
            if (m_bShowLine)
            {
                // m_bRunAni picks the animated drawing over the plain one.
                if (m_bRunAni)
                    m_LineManager.RunLineAnimation(_iLine);
                else
                    m_LineManager.RunLine(_iLine);

                PlayNumAni(_iLine);
            }
        }

        private void PlayNumAni(int _iLine)
        {
        }

        private void onShowEnd()
        {
            StartCoroutine(DelayFadeOut(m_fFadeTime));
        }

        private void onFadeOutEnd()
        {
            // Every image in m_imageLineNumber is hidden, whichever lines were actually shown.
            for (int i = 0; i < m_imageLineNumber.Length; i++)
            {
                ((Behaviour)m_imageLineNumber[i]).enabled = false;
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
