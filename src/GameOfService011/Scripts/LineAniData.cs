/*
 * Draws the game's paylines over the reels through a CLineManager and shows the number image of
 * each winning line. Awake picks one of four line-position sets from GameData by m_iData and sizes
 * the start and end image arrays. AddLine must then run once to register every line with the
 * manager before showLine is called. When the manager reports that all lines are shown, they fade
 * out after m_fFadeTime seconds, and the end of the fade hides the number images.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Public;

namespace GameService011
{
	public class LineAniData : MonoBehaviour {
		public CLineManager		m_LineManager;

		public	Image[]			m_imageLineNumber; // 一筆線對應一個數字

		[SerializeField]
		private int				m_iLineCount = 0;
		
		private	Image[]			m_LineStart;
		private	Image[]			m_LineEnd;

		// 11直線 33斜線 52扭線 76手機
		private Vector3[][]		m_VecAryLinePos;

		[SerializeField]
		private	bool			m_bShowLine = true;

		[SerializeField]
		private	bool			m_bRunAni = false;
		[SerializeField]
		private	int				m_iData = 0;
		
		[SerializeField]
		private	float			m_fFadeTime = 1.5f;
		private void Awake()
		{
			Transform transform = this.transform;
			transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			transform.localScale = new Vector3( 1, 1, 1 );
			m_VecAryLinePos = getLineData( m_iData );

			// The line count comes from the chosen set only when the default set exists; otherwise
			// the serialized count is kept. A count of zero turns line drawing off.
			if( GameData.m_11_VecAryLinePos != null )
			{
				m_iLineCount = m_VecAryLinePos.Length;
			}

			if( 0 == m_iLineCount )
			{
				m_bShowLine = false;
			}
			else
			{
				m_LineStart = new Image[ m_iLineCount ];
				m_LineEnd = new Image[ m_iLineCount ];
			}
		}

		private	Vector3[][]	getLineData( int _iDataIndex )
		{
			// Any index other than 0 to 3 falls back to the default set.
			Vector3[][] aryReturnVal = GameData.m_11_VecAryLinePos;

			if( _iDataIndex == 0 )
			{
				aryReturnVal = GameData.m_11_VecAryLinePos;
			}
			else if( _iDataIndex == 1 )
			{
				aryReturnVal = GameData.m_33_VecAryLinePos;
			}
			else if( _iDataIndex == 2 )
			{
				aryReturnVal = GameData.m_52_VecAryLinePos;
			}
			else if( _iDataIndex == 3 )
			{
				aryReturnVal = GameData.m_76_VecAryLinePos;
			}

			return aryReturnVal;
		}

		public void	AddLine()
		{
			for( int i = 0; i < m_iLineCount; i++ )
			{
				m_LineManager.addLine( m_VecAryLinePos[ i ], 0f );
			}

			m_LineManager.SetDelegateShowAllLineEnd( onShowEnd );
			m_LineManager.SetDelegateShowAllFadeOutEnd( onFadeOutEnd );

			for( int i=0;i < m_iLineCount; i++ )
			{
				m_LineStart[ i ] = m_LineManager.GetLineStartGameObject(i).GetComponent<Image>();
				m_LineEnd[ i ] = m_LineManager.GetLineEndGameObject(i).GetComponent<Image>();
			}
		}
		
		public void	showLine( int _iLine )
		{
			if( m_bShowLine != false )
			{
				if( m_bRunAni )
				{
					m_LineManager.RunLineAnimation( _iLine );
				}
				else
				{
					m_LineManager.RunLine( _iLine );
				}
				m_imageLineNumber[ _iLine ].enabled = true;
			}
		}

		void onShowEnd()
		{
			StartCoroutine( DelayFadeOut( m_fFadeTime ) );
		}
		void onFadeOutEnd()
		{
			// Hides the first 15 number images, so m_imageLineNumber needs at least 15 entries.
			for( int i = 0; i < 15; i++ )
			{
				m_imageLineNumber[ i ].enabled = false;
			}
		}

		IEnumerator DelayFadeOut(float _timer)
		{
			yield return new WaitForSeconds( _timer );
			m_LineManager.FadeOut( 10, 0.1f, 0.030f );
		}
	}

}
