/*
 * Creates, configures and drives a group of animated line effects (CShowLineBaseMeshEffect), each
 * on its own child object under a "Line" holder made in Awake. Callers add lines with addLine,
 * which copies the current sprite, width, end-cap objects and timing into each new line and then
 * calls init. They then start the lines with the Run* methods. Each line calls back into
 * ShowLineEnd and FadeOutEnd, which check every line and fire a single group callback once all of
 * them are finished. Lines are addressed by their index in the list, which is the order they were
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Public
{
	public class CLineManager : MonoBehaviour
	{
		public delegate void DelegateCallback();

		private Transform m_Transform;
		
		[SerializeField]
		private Sprite m_LineSprite;            // 라인 스프라이트.
		
		[SerializeField]
		private GameObject m_LineStart;         // 선 생성할때 카드에 보여줄 선끝 오브젝트.
		
		[SerializeField]
		private GameObject m_LineEnd;           // 선 생성할때 카드에 보여줄 타겟에 보여줄 선끝 오브젝트.
		
		[SerializeField]
		private float m_fMoveX = 5f;            // 선을 그릴때 두껍기 간격.
		
		[SerializeField]
		private float m_fWaitForSecond = 0.03f; // 선을 그릴때 몇초 마다 선을 그릴 것인지.
		
		[SerializeField]
		private float m_fLineWidth = 16f;       // 선 두껍기.
		
		[SerializeField]
		private Transform m_LineStartTransform =null; // 시작선 끝 위치 Transform
		
		[SerializeField]
		private Transform m_LineEndTransform=null;	// LineStart  끝에 연결될 Transform

		/// <summary>
		/// Invoked when every line has finished showing after a Run* call.
		/// </summary>
		private DelegateCallback m_DelegateShowAllLineEnd;
		private DelegateCallback m_DelegateShowAllFadeOutEnd;
		
		/// <summary>
		/// Holders created in Awake. addLine relies on them, so Awake must run before any line is
		/// added.
		/// </summary>
		private Transform m_DefaultLineTransform;          // 선 Transform.
		/// <summary>
		/// Used as the parent for line-start caps only when m_LineStartTransform is null; the same
		/// applies to the end holder below.
		/// </summary>
		private Transform m_DefaultLineStartTransform;     // 선 끝 생성할 대상.
		private Transform m_DefaultLineEndTransform;       // 선 끝 생성할 대상.

		/// <summary>
		/// The list index is the line number used by RunLine, setChangeLineSprite and the getters.
		/// </summary>
		private List<CShowLineBaseMeshEffect> m_listShowLine = new List<CShowLineBaseMeshEffect> ();
		[SerializeField]
		private bool m_bLineStartAndEndActiveFalse = true; // 마지막에 라인, LineStart, LineEnd를 강제로 false 시킨다.
		
		/// <summary>
		/// Set by every Run* call and cleared once the all-lines-ended callback path runs, so that
		/// path runs at most once per run.
		/// </summary>
		private bool m_bRunLine = false;
		
		/// 객체 생성.
		private void Awake()
		{
			// Cached first because setGameObject parents each holder to it.
			m_Transform = transform; 

			m_DefaultLineTransform = setGameObject( "Line" );
			m_DefaultLineStartTransform = setGameObject( "LineStart" );
			m_DefaultLineEndTransform = setGameObject( "LineEnd" );
		}

		/// Transform 설정.
		private Transform setGameObject( string _sName )
		{
			GameObject goGameObject = new GameObject();	
			Transform transformGameObject = goGameObject.transform;
			
			// Passing false keeps the local values, which are then reset to the origin and unit
			// scale.
			transformGameObject.SetParent( m_Transform, false );
			transformGameObject.localPosition = new Vector3( 0f, 0f );
			transformGameObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			
			goGameObject.name = _sName;
			
			return transformGameObject;
		}

		/// 라인 클래스 생성.
		private CShowLineBaseMeshEffect GetShowLine( int _iNumber )
		{
			// 게임 오브젝트 생성.
			GameObject goLine = new GameObject();
			// The name comes from the current count, so the third line added is named "Line2".
			goLine.name = "Line" + _iNumber.ToString();
							
			// 위치
			Transform transformLine = goLine.transform;
			transformLine.SetParent( m_DefaultLineTransform, false );
			transformLine.localPosition = new Vector3( 0f, 0f );
			transformLine.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			
			return goLine.AddComponent(typeof(CShowLineBaseMeshEffect)) as CShowLineBaseMeshEffect;
		}

		private void ShowLineEnd()
		{
			// Each line calls this when it finishes, but only a call made after all lines report
			// done gets past this check. An empty list counts as done.
			if( getLineShowEnd() )
			{
				if( m_bRunLine )
				{
					m_bRunLine = false;
					// When no callback is registered, the flag is still cleared and the line ends
					// stay active.
					if( null != m_DelegateShowAllLineEnd )
					{
						// The end caps are hidden before the callback runs, so the callback
						// already sees them inactive.
						if( m_bLineStartAndEndActiveFalse )
						{
							ShowLineStartAndEndActiveFalse();
						}
						m_DelegateShowAllLineEnd();
					}
				}
			}
		}

		private void FadeOutEnd()
		{
			// There is no run flag here, so each call that finds every line faded invokes the
			// callback.
			if( getFadeOutEnd() )
			{
				if( null != m_DelegateShowAllFadeOutEnd )
				{
					m_DelegateShowAllFadeOutEnd();
				}
			}
		}
		
		public void addLine( Vector3[] _v3Destination, float fDelayShow = 0f )
		{
			// Uses the serialized or setter-assigned sprite and end-cap objects.
			addLine( _v3Destination, m_LineSprite, m_LineStart, m_LineEnd, fDelayShow );
		}

		public void addLine( Vector3[] _v3Destination, Sprite _LineSprite, GameObject _LineStart, GameObject _LineEnd, float _fDelayShow )
		{
			// 라인.
			CShowLineBaseMeshEffect showLineBaseMeshEffect = GetShowLine( m_listShowLine.Count ) as CShowLineBaseMeshEffect;
			showLineBaseMeshEffect.setDestination( _v3Destination );
			// The line receives half the configured width; for example, the default of 16 passes
			// 8.
			showLineBaseMeshEffect.setLineWidth( m_fLineWidth * 0.5f );
			showLineBaseMeshEffect.setSprite( _LineSprite );
			// An assigned transform takes precedence; otherwise the default holder from Awake is
			// used.
			showLineBaseMeshEffect.setLineStart( _LineStart, (m_LineStartTransform == null) ? m_DefaultLineStartTransform : m_LineStartTransform );
			showLineBaseMeshEffect.setLineEnd( _LineEnd, (m_LineEndTransform == null) ? m_DefaultLineEndTransform : m_LineEndTransform );
			showLineBaseMeshEffect.setDelayShow( _fDelayShow );
			showLineBaseMeshEffect.setMoveX( m_fMoveX );
			showLineBaseMeshEffect.setWaitForSecond( m_fWaitForSecond );
			showLineBaseMeshEffect.SetDelegateShowLineEnd( ShowLineEnd );
			showLineBaseMeshEffect.SetDelegateFadeOutEnd( FadeOutEnd );
			// All settings and both callbacks are passed before init is called.
			showLineBaseMeshEffect.init();
						
			// The line is added after creation, so the count passed to GetShowLine matches the
			// line's index.
			m_listShowLine.Add( showLineBaseMeshEffect );
		}

		public void setDelayShow(float _fDelayShow)
		{

		}

		public void SetDelegateShowAllLineEnd( DelegateCallback _DelegateShowAllLineEnd )
		{
			m_DelegateShowAllLineEnd = _DelegateShowAllLineEnd;			
		}

		public void SetDelegateShowAllFadeOutEnd( DelegateCallback _DelegateShowAllFadeOutEnd )
		{
			m_DelegateShowAllFadeOutEnd = _DelegateShowAllFadeOutEnd;			
		}

		public void SetLineStartTransform(Transform _Transform)
		{
			m_LineStartTransform = _Transform;
		}

		public void SetLineEndTransform(Transform _Transform)
		{
			m_LineEndTransform = _Transform;			
		}
		
		// 선 삭제.
		public void Clear()
		{
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				// Each line handles its own teardown; this method then empties the list.
				m_listShowLine[ iLine ].runDestroy();
			}
			
			m_listShowLine.Clear();
		}

		public void RunAllLineAnimation()
		{
			// The flag is set even when the list is empty.
			m_bRunLine = true;
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				m_listShowLine[ iLine ].runShowAnimation();
			}
		}

		public void RunLineAnimation(int _iLine)
		{
			m_bRunLine = true;
			// Indexes at or past the count are ignored, though the run flag has already been set.
			if(_iLine < m_listShowLine.Count)
			{
				m_listShowLine[_iLine].runShowAnimation();
			}
		}

		// 결과 표시.
		public void RunAllLine()
		{
			m_bRunLine = true;
			for(int iLine = 0; iLine < m_listShowLine.Count; ++iLine)
			{
				m_listShowLine[iLine].runShowResult();
			}
		}

		public void RunLine(int _iLine)
		{
			m_bRunLine = true;
			if(_iLine < m_listShowLine.Count)
			{
				m_listShowLine[ _iLine ].runShowResult();
			}
		}

		public void SetLineStart( GameObject _GameObject )
		{
			m_LineStart = _GameObject;
		}

		public void SetLineEnd( GameObject _GameObject )
		{
			m_LineEnd = _GameObject;
		}

		public void setMoveX( float _fMoveX )
		{
			m_fMoveX = _fMoveX;
		}

		public void setWaitForSecond( float _fWaitForSecond )
		{
			m_fWaitForSecond = _fWaitForSecond;
		}

		public void setLineWidth( float _fLineWidth )
		{
			m_fLineWidth = _fLineWidth;
		}

		public void setSprite( Sprite _LineSprite )
		{
			m_LineSprite = _LineSprite;
		}

		public void setChangeLineSprite( Sprite _LineSprite, int iLine )
		{
			// An index past the count leaves all lines unchanged.
			if( iLine >= m_listShowLine.Count )
				return;

			m_listShowLine[ iLine ].setSprite( _LineSprite );
		}

		public GameObject GetLineStartGameObject(int iLine)
		{
			// Returns null when the index is past the count.
			if( iLine >= m_listShowLine.Count )
				return null;

			return m_listShowLine[iLine].GetLineStartGameObject();
		}

		public GameObject GetLineEndGameObject(int iLine)
		{
			if( iLine >= m_listShowLine.Count )
				return null;
			
			return m_listShowLine[iLine].GetLineEndGameObject();
		}

		/// <summary>
		/// Changes only existing lines. m_LineSprite is untouched, so lines added later still use
		/// the earlier sprite.
		/// </summary>
		public void setChangeLineSprite( Sprite _LineSprite )
		{
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				m_listShowLine[ iLine ].setSprite( _LineSprite );
			}
		}

		/// <summary>
		/// True means the lines and their start and end caps are hidden when showing ends.
		/// </summary>
		public void setLineStartAndEndActive( bool _bLineStartAndEndActiveFalse )
		{
			m_bLineStartAndEndActiveFalse = _bLineStartAndEndActiveFalse;
		}

		public bool getLineShowEnd()
		{
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				if( ! m_listShowLine[ iLine ].getLineShowEnd() )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns true for an empty list.
		/// </summary>
		public bool getFadeOutEnd()
		{
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				if( ! m_listShowLine[ iLine ].getFadeOutEnd() )
				{
					return false;
				}
			}
			
			return true;
		}

		public void ShowLineActiveFalse()
		{
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				m_listShowLine[ iLine ].setActiveFalse();
			}
		}

		public void ShowLineStartAndEndActiveFalse()
		{
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				m_listShowLine[ iLine ].setLineStartAndEndActiveFale();
			}
		}
		
		/// <summary>
		/// Passes the same count, alpha and delay to every line; the delay defaults to 0.03.
		/// </summary>
		public void FadeOut(int _iCount, float _fAlpha, float _fDelay = 0.03f)
		{
			for( int iLine = 0; iLine < m_listShowLine.Count; ++iLine )
			{
				m_listShowLine[ iLine ].FadeOut( _iCount, _fAlpha, _fDelay );
			}
		}

		public int GetLineCount()
		{
			return m_listShowLine.Count;
		}
	}
}
