/*
 * Draws a polyline as a custom UI mesh on an Image: destination points are turned into a strip of
 * width twice the line width, with mitred joints and UVs stretched across the sprite. runShowLine
 * builds per-point direction and offset data, then either hands it all to setLineAllPosition at
 * once or grows it frame by frame, moving a cursor along x by m_fMoveX. Each setLineAllPosition
 * call marks the Image's vertices dirty, so ModifyMesh runs computeLine, which adds vertices
 * incrementally and keeps its progress in counters that ResetRunLine clears. The expected order is
 * setDestination and setSprite, then init, then runShowAnimation or runShowResult; optional start
 * and end markers follow the line, and FadeOut lowers alpha and then hides everything.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Public
{
	[ RequireComponent( typeof( Image ) ) ]
	public class CShowLineBaseMeshEffect : BaseMeshEffect
	{
        /// <summary>
        /// Signature of the callbacks run when a show or a fade-out finishes.
        /// </summary>
        public delegate void DelegateCallBack();

		#region 共有変数宣言
		
		#endregion 共有変数宣言
		
		#region 非公開変数宣言
		private GameObject		m_GameObject		= null;	// this.gameObject
		private Transform		m_Transform			= null;	// this.transform
		/// <summary>
		/// Step along x for each animation frame; init makes its sign match the line's direction.
		/// </summary>
		private float			m_fMoveX			= 1f;
		/// <summary>
		/// Seconds between animation frames.
		/// </summary>
		private float			m_fWaitForSecond 	= 0.03f;

		private GameObject		m_LineStartGameObject	= null;
		private Transform		m_LineStartTransform	= null;
		
		private GameObject		m_LineEndGameObject	= null;
		private Transform		m_LineEndTransform	= null;
		/// <summary>
		/// Points the line passes through; init reads its first and last entries, so it must be set
		/// before init.
		/// </summary>
		private Vector3[]		m_v3Destination		= null;
		/// <summary>
		/// When above zero, the markers are hidden and an empty mesh is shown for this many seconds
		/// before drawing starts.
		/// </summary>
		private float			m_fDelayShow		= 0f;

        private DelegateCallBack m_DelegateShowLineEnd = null;
        private DelegateCallBack m_DelegateFadeOutEnd = null;

		/// <summary>
		/// Points currently drawn; computeLine and GetY read it, and only setLineAllPosition
		/// replaces it.
		/// </summary>
		private List<CLineData> m_ListLineData = null;
		/// <summary>
		/// Index pattern for two triangles joining one Down/Up vertex pair to the next: with pair
		/// (v, v+1) and next pair (v+2, v+3) it gives (v, v+1, v+3) and (v, v+3, v+2).
		/// </summary>
		private readonly int[] m_iArrRule = {0,1,3,0,3,2};
		private List<int>		m_iListTriangles	= new List<int> ();
		private List<Vector3>	m_v3ListVertices	= new List<Vector3> ();
		/// <summary>
		/// Holds one UV per vertex, two per point, rebuilt whenever points are added.
		/// </summary>
		private List<Vector2>	m_v3ListUv			= new List<Vector2> ();
		/// <summary>
		/// Perpendicular offset from the centre line to each edge, so the drawn strip is twice this
		/// wide.
		/// </summary>
		private float m_fLineWidth = 1f;
		/// <summary>
		/// Number of points of m_ListLineData already turned into vertices; computeLine uses it to
		/// add only new points.
		/// </summary>
		private int m_iDestinationPosition = 0;
		/// <summary>
		/// First vertex of the pair that the next quad starts from; it moves by 2 for each point
		/// after the first.
		/// </summary>
		private int m_iVerticesPosition = 0;
		
		/// <summary>
		/// Result of GetJudgment that ends a segment's animation: Less for left-to-right lines,
		/// More for right-to-left, chosen in init.
		/// </summary>
		private EJudgmentFloatType m_eJudgmentFloatTypeComparison = EJudgmentFloatType.Less;
		
		/// <summary>
		/// Sprite UV bounds taken by setSprite; u runs along the line and v across it.
		/// </summary>
		private float m_fUvUpperX = 0f;
		private float m_fUvLowerX = 0f;
		private float m_fUvUpperY = 0f;
		private float m_fUvLowerY = 0f;
		/// <summary>
		/// True while no show coroutine is running; runShow starts a new one only when this is
		/// true.
		/// </summary>
		private bool m_bLineShowEnd = true;
		private bool m_bFadeOutEnd = true;
		
		private Image m_image = null;
		private Sprite m_sprite = null;
		#endregion 非公開変数宣言
		
		#region 参照中変数宣言
		#endregion 参照中変数宣言

		protected CShowLineBaseMeshEffect()
		{
		}
		
		#region プロパティ宣言
		private GameObject ThisGameObject {
			get
			{
				if( null == m_GameObject )
					m_GameObject = base.gameObject;
				return m_GameObject;
			} 
		}
		private Transform ThisTransform {
			get
			{
				if( null == m_Transform )
					m_Transform = base.transform;
				return m_Transform;
			} 
		}
		/// <summary>
		/// The setter caches the transform together with the object, so LineStartTransform is valid
		/// once this is assigned.
		/// </summary>
		private GameObject LineStartGameObject {
			get
			{
				return m_LineStartGameObject;
			} 
			set
			{
				m_LineStartTransform = value.transform;
				m_LineStartGameObject = value;
			} 
		}
		private Transform LineStartTransform {
			get
			{
				return m_LineStartTransform;
			} 
		}
		
		private GameObject LineEndGameObject {
			get
			{
				return m_LineEndGameObject;
			} 
			set
			{
				m_LineEndTransform = value.transform;
				m_LineEndGameObject = value;
			} 
		}
		private Transform LineEndTransform {
			get
			{
				return m_LineEndTransform;
			} 
		}
		#endregion プロパティ宣言

		
		#region コルーチン宣言
		/// <summary>
		/// Turns m_v3Destination into CLineData entries, then either draws them all at once or
		/// animates the line growing, and finally raises the show-end flag and callback.
		/// </summary>
		private IEnumerator runShowLine(bool _bAnimation)
		{
			m_bLineShowEnd = false;
			
			List<CLineData> v3List = new List<CLineData>();
			if( null != m_v3Destination && 2 <= m_v3Destination.Length )
			{
				// An empty list draws nothing, because computeLine skips lists with fewer than two
				// points and the vertex lists were cleared by ResetRunLine.
				if( 0f < m_fDelayShow )
				{
					setLineStartAndEndActive(false);
					setLineAllPosition(v3List);

					yield return new WaitForSeconds(m_fDelayShow);
					setLineStartAndEndActive(true);
				}
				
				float ToY = 0f;
				float ToX = 0f;
				float fDegree = 0f;
				
				int iv3DestinationLength = m_v3Destination.Length;
				// The first point has no incoming segment, so its angle and offsets stay 0;
				// computeLine offsets it with the second point's direction instead.
				v3List.Add( new CLineData(m_v3Destination[0], fDegree, ToX, ToY) );

				for( int i=1 ; i<iv3DestinationLength ; i++ )
				{
					// Angle of the segment arriving at point i; with width 1 and a 90-degree
					// segment, cos is 0 and sin is 1.
					fDegree = getDegree(m_v3Destination[i-1], m_v3Destination[i]);
					ToX = getDegreeMoveX(m_fLineWidth, fDegree);
					ToY = getDegreeMoveY(m_fLineWidth, fDegree);
					// The offsets go in swapped on purpose: fX receives sin times width and fY
					// receives cos times width, so getVertices moves each point perpendicular to
					// its segment. For a horizontal segment fX is 0 and fY is the width.
					v3List.Add( new CLineData( m_v3Destination[i], fDegree, ToY, ToX ) );
				}

				// The animated list grows one point per segment, and each new point starts at the
				// cursor and is redrawn every frame.
				if( _bAnimation )
				{
					List<CLineData> v3ListCheck = new List<CLineData>();
					
					v3ListCheck.Add( NewCLineData(v3List[0]) );
					
					
					Vector3 v3Position = v3List[0].v3;
					Vector3 v3LocalRotation = new Vector3(0f,0f);
					float fCurrentPosition = 0f;
					bool bPlayBack = true;
					
					if( null != LineStartGameObject )
					{
						LineStartGameObject.SetActive(true);
						LineStartTransform.localPosition = v3Position;
						v3LocalRotation = LineStartTransform.localRotation.eulerAngles;
						// The start marker takes the first segment's angle, since point 0 holds
						// angle 0.
						LineStartTransform.localRotation = Quaternion.Euler(v3LocalRotation.x, v3LocalRotation.y, v3List[1].fDegree);
					}
					
					WaitForSeconds wfs = new WaitForSeconds(m_fWaitForSecond);
					for( int i=1 ; i<iv3DestinationLength ; i++ )
					{
						// Target x of this segment; the cursor moves toward it in steps of
						// m_fMoveX.
						fCurrentPosition = v3List[i].v3.x;
						v3ListCheck.Add( NewCLineData(v3List[i]) );
						
						bPlayBack = true;
						
						if( null != LineEndGameObject )
						{
							LineEndGameObject.SetActive(true);
							v3LocalRotation = LineEndTransform.localRotation.eulerAngles;
							LineEndTransform.localRotation = Quaternion.Euler(v3LocalRotation.x, v3LocalRotation.y, v3List[i].fDegree);
						}
						
						// If the previous segment's loop left the cursor at least one unit past
						// the previous point (in +x), one frame is drawn at that cursor position
						// on the new segment before stepping.
						if( EJudgmentFloatType.Less == GetJudgment( v3List[i-1].v3.x, v3Position.x ) )
						{
							v3Position.y = GetY(v3Position.x, v3List);
							v3ListCheck[i].v3 = v3Position;

							if( null != LineEndGameObject )
							{
								LineEndTransform.localPosition = v3Position;
							}
							
							setLineAllPosition(v3ListCheck);
							yield return wfs;
						}
						
						// Each pass moves the cursor, places y on the full line with GetY, moves
						// the tip of the drawn line and the end marker there, and waits one frame
						// interval.
						while( bPlayBack )
						{
							v3Position.x += m_fMoveX;

							// The loop stops once the cursor is a whole unit beyond the target.
							// Example, forward with step 1 and target 10: at x=10.5,
							// (int)(10-10.5) is 0 (Equal) so it continues; at 11, (int)(-1) gives
							// Less and it stops without drawing the overshoot.
							bPlayBack = m_eJudgmentFloatTypeComparison != GetJudgment( fCurrentPosition, v3Position.x );
							
							if( bPlayBack )
							{
								v3Position.y = GetY(v3Position.x, v3List);
								v3ListCheck[i].v3 = v3Position;
								
								if( null != LineEndGameObject )
								{
									LineEndTransform.localPosition = v3Position;
								}
								
								setLineAllPosition(v3ListCheck);
								yield return wfs;
							}
						}
						
						// Puts the finished segment's end at the exact destination, so the next
						// segment and the final mesh start from the real point.
						v3ListCheck[i].v3 = v3List[i].v3;
					}
					
					if( null != LineEndGameObject )
					{
						LineEndTransform.localPosition = v3ListCheck[v3ListCheck.Count-1].v3;
					}
					
					setLineAllPosition(v3ListCheck);
				}
			}
			
			// Also runs when there are fewer than two destinations, in which case the empty list
			// clears the drawn line.
			if( ! _bAnimation )
			{
				setLineAllPosition(v3List);			
			}

			m_bLineShowEnd = true;
            if (null != m_DelegateShowLineEnd)
                m_DelegateShowLineEnd();
		}
		/// <summary>
		/// Copies an entry so the animated list can move its points without changing v3List, which
		/// GetY keeps reading.
		/// </summary>
		private CLineData NewCLineData( CLineData _CLineData )
		{
			return new CLineData(_CLineData.v3, _CLineData.fDegree, _CLineData.fX, _CLineData.fY);
		}
		#endregion コルーチン宣言
		

		#region 이너클래스 선언
		/// <summary>
		/// One line point: v3 is its position, fDegree the angle of the segment arriving at it, and
		/// fX/fY the perpendicular edge offsets used by getVertices.
		/// </summary>
		private sealed class CLineData
		{	
			public Vector3 v3;
			public float fX;
			public float fY;
			public float fDegree;

			public CLineData( Vector3 _v3, float _fDegree, float _fX, float _fY )
			{
				v3 = _v3;
				fX = _fX;
				fY = _fY;
				fDegree = _fDegree;
			}
		}
		#endregion 이너클래스 선언


		// Unity Func~ ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
		#region Functions that are called from the engine
		#endregion Functions that are called from the engine


		#region Functions call by this script
		private float GetY( float _fX, List<CLineData> _ListLineData = null )
		{
			// Without a list, the currently drawn line is used.
			if( null == _ListLineData )
				_ListLineData = m_ListLineData;
			
			float fRevision = 0f;
			if( 2 <= _ListLineData.Count )
			{
				// Scans segments from the last one back. A point within one unit of _fX (the cast
				// truncates) returns its own y; otherwise _fX must lie strictly between a
				// segment's ends. When nothing matches, or there are fewer than two points, the
				// result is 0.
				for( int i=_ListLineData.Count-1 ; 1 <= i; i-- )
				{
					int z = (int)( _ListLineData[i].v3.x - _fX );
					if( 0 == z )
					{
						fRevision = _ListLineData[i].v3.y;
						break;
					}
					
					if( _ListLineData[i].v3.x < _fX && _fX < _ListLineData[i-1].v3.x )
					{
						// Linear interpolation. Example: points (0,0) and (10,20) with _fX 5 give
						// 20 + (5-10)/(10-0)*(20-0) = 10; the next branch gives the same result
						// for the other x order.
						fRevision = _ListLineData[i].v3.y + (_fX - _ListLineData[i].v3.x) / ( _ListLineData[i-1].v3.x - _ListLineData[i].v3.x ) * ( _ListLineData[i-1].v3.y - _ListLineData[i].v3.y );
						break;
					}
					
					if( _ListLineData[i].v3.x > _fX && _fX > _ListLineData[i-1].v3.x )
					{
						fRevision = _ListLineData[i].v3.y + (_fX - _ListLineData[i].v3.x) / ( _ListLineData[i].v3.x - _ListLineData[i-1].v3.x ) * ( _ListLineData[i].v3.y - _ListLineData[i-1].v3.y );
						break;
					}
				}
			}
			return fRevision;
		}

		private void setLineAllPosition( List<CLineData> _v3List )
		{
			m_ListLineData = _v3List;
			
			m_image.SetVerticesDirty();
		}
		
		/// <summary>
		/// Called by the UI system after SetVerticesDirty; it updates the cached vertices and then
		/// rebuilds the whole mesh from them, tinted with the Image's colour.
		/// </summary>
		public override void ModifyMesh( VertexHelper vh )
		{
			computeLine();
			
			vh.Clear();
			for( int i=0 ; i<m_v3ListVertices.Count ; i++ )
			{
				vh.AddVert( m_v3ListVertices[i], m_image.color, m_v3ListUv[i] );
			}
			
			for( int i=0 ; i<m_iListTriangles.Count ; i+=3 )
			{
				vh.AddTriangle(m_iListTriangles[i], m_iListTriangles[i+1], m_iListTriangles[i+2]);
			}
		}
		
		/// <summary>
		/// Builds the mesh incrementally: two vertices (Down then Up) per point, UVs for each, and
		/// six triangle indices for each point after the first.
		/// </summary>
		private void computeLine()
		{
			if( null != m_ListLineData )
			{
				if( 2 <= m_ListLineData.Count )
				{
					int iCount = m_ListLineData.Count;
					// No new points means only the moving tip changed, so just the last Down/Up
					// pair is recomputed with the last point's own direction, and UVs and
					// triangles are left as they are.
					if( m_iDestinationPosition == iCount )
					{
						m_v3ListVertices[m_v3ListVertices.Count-2] = getLineVertex(EVerticesType.Down, m_iDestinationPosition-1);
						m_v3ListVertices[m_v3ListVertices.Count-1] = getLineVertex(EVerticesType.UP, m_iDestinationPosition-1);
					}
					else
					{
						while( m_iDestinationPosition < iCount )
						{
							// The first point uses the second point's offsets, since its own are
							// zero.
							if( 0 == m_iDestinationPosition )
							{
								m_v3ListVertices.Add(getLineVertex(EVerticesType.Down, m_iDestinationPosition, m_iDestinationPosition+1));
								m_v3ListVertices.Add(getLineVertex(EVerticesType.UP, m_iDestinationPosition, m_iDestinationPosition+1));
							}
							else
							{
								if( m_iDestinationPosition == iCount-1 )
								{
									// The previous tip pair becomes a joint: it is replaced with
									// the mitre where the edges of the two segments meet. With
									// only two points there is no joint.
									if( 2 < iCount )
									{
										m_v3ListVertices[m_v3ListVertices.Count-2] = getIntersection(EVerticesType.Down, m_iDestinationPosition-1);
										m_v3ListVertices[m_v3ListVertices.Count-1] = getIntersection(EVerticesType.UP, m_iDestinationPosition-1);
									}
									
									m_v3ListVertices.Add(getLineVertex(EVerticesType.Down, m_iDestinationPosition));
									m_v3ListVertices.Add(getLineVertex(EVerticesType.UP, m_iDestinationPosition));
								}
								else
								{
									// Middle points added in a batch get the mitre right away,
									// since the next point already exists.
									m_v3ListVertices.Add(getIntersection(EVerticesType.Down, m_iDestinationPosition));
									m_v3ListVertices.Add(getIntersection(EVerticesType.UP, m_iDestinationPosition));
								}


		
								
								for( int i=0 ; i<m_iArrRule.Length ; i++ )
								{
									m_iListTriangles.Add(m_iArrRule[i] + m_iVerticesPosition);
								}
								m_iVerticesPosition += 2;
							}
							
							
							
							m_iDestinationPosition++;
						}

						// u is spread evenly by point index, not by distance. Example with three
						// points and u from 0 to 1: 0, 0.5, 1. The Down vertex gets m_fUvUpperY
						// and the Up vertex gets m_fUvLowerY.
						m_v3ListUv.Clear();
						float fUvHeight = (m_fUvUpperX-m_fUvLowerX) / (iCount-1);
						float fUvPosition = m_fUvLowerX;
						for( int i=0 ; i<iCount ; i++ )
						{
							m_v3ListUv.Add(new Vector2(fUvPosition, m_fUvUpperY));
							m_v3ListUv.Add(new Vector2(fUvPosition, m_fUvLowerY));
							
							fUvPosition += fUvHeight;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Mitre for one side at a middle point: it intersects the offset edge of the incoming
		/// segment (points i-1 to i, shifted by point i's offsets) with the edge of the outgoing
		/// one (i to i+1, shifted by point i+1's offsets). It needs i-1 and i+1 to exist.
		/// </summary>
		private Vector3 getIntersection( EVerticesType _eVerticesType, int _iVector3Position )
		{
			return getIntersection( 
			                       getVertices(_eVerticesType, m_ListLineData[_iVector3Position-1].v3, m_ListLineData[_iVector3Position].fX, m_ListLineData[_iVector3Position].fY),
			                       getVertices(_eVerticesType, m_ListLineData[_iVector3Position].v3, m_ListLineData[_iVector3Position].fX, m_ListLineData[_iVector3Position].fY),
			                       getVertices(_eVerticesType, m_ListLineData[_iVector3Position].v3, m_ListLineData[_iVector3Position+1].fX, m_ListLineData[_iVector3Position+1].fY),
			                       getVertices(_eVerticesType, m_ListLineData[_iVector3Position+1].v3, m_ListLineData[_iVector3Position+1].fX, m_ListLineData[_iVector3Position+1].fY)
			                       );
		}
		private Vector3 getLineVertex( EVerticesType _eVerticesType, int _iVector3Position )
		{
			return getLineVertex( _eVerticesType, _iVector3Position, _iVector3Position);
		}
		
		/// <summary>
		/// Offsets the point at _iVector3Position using the direction stored at
		/// _iDisplacementPosition.
		/// </summary>
		private Vector3 getLineVertex( EVerticesType _eVerticesType, int _iVector3Position, int _iDisplacementPosition )
		{
			return getVertices(_eVerticesType, m_ListLineData[_iVector3Position].v3, m_ListLineData[_iDisplacementPosition].fX, m_ListLineData[_iDisplacementPosition].fY);
		}
		
		/**
		 * 
		 * @param   _eVerticesType  : 上か、下か     
		 * @param   _v3     : 基準になるVector3  
		 * @param   _fX     : 移動するX距離   
		 * @param   _fY     : 移動するY距離   
		 * @return          : 位置した結果Vector3   
		 **/
		private Vector3 getVertices( EVerticesType _eVerticesType, Vector3 _Vector3, float _fX, float _fY )
		{
			// Down adds fX and subtracts fY, and UP does the opposite, so the two edges sit on
			// either side of the point, each one width away. z is always 0.
			if( EVerticesType.Down == _eVerticesType )
			{
				return new Vector3( _Vector3.x + _fX, _Vector3.y - _fY );
			}

			return new Vector3( _Vector3.x - _fX, _Vector3.y + _fY );
		}
		
		private Vector3 getIntersection(Vector3 _S1, Vector3 _E1, Vector3 _S2, Vector3 _E2)
		{
			Vector3 v3Intersection = new Vector3(0f,0f);
			// When the first edge's end and the second edge's start agree within 0.01, as on a
			// straight continuation, that point is used directly.
			if(isVector3Same(_E1.x, _E1.y, _S2.x, _S2.y))
			{
				v3Intersection.x = _E1.x;
				v3Intersection.y = _E1.y;
			}
			else
			{
				// Intersection of the infinite line through S1 and E1 with the one through S2 and
				// E2, each coordinate solved from the two line equations.
				v3Intersection.x = ((_E1.x-_S1.x)*(_S2.x-_E2.x)*(_S2.y-_S1.y) - _S2.x*(_E1.x-_S1.x)*(_S2.y-_E2.y) + _S1.x*(_E1.y-_S1.y)*(_S2.x-_E2.x))/((_E1.y-_S1.y)*(_S2.x-_E2.x)-(_E1.x-_S1.x)*(_S2.y-_E2.y));
				v3Intersection.y = ((_E1.y-_S1.y)*(_S2.y-_E2.y)*(_S2.x-_S1.x) - _S2.y*(_E1.y-_S1.y)*(_S2.x-_E2.x) + _S1.y*(_E1.x-_S1.x)*(_S2.y-_E2.y))/((_E1.x-_S1.x)*(_S2.y-_E2.y)-(_E1.y-_S1.y)*(_S2.x-_E2.x));
			}
			
			return v3Intersection;
		}
		
		/// <summary>
		/// Gets the Image once and makes it ignore raycasts, then picks the animation direction
		/// from the first and last destinations and clears the mesh state.
		/// </summary>
		public void init ()
		{
			if( null == m_image )
			{
				m_image = ThisGameObject.GetComponent<Image>() as Image;
				m_image.raycastTarget = false;
				m_image.sprite = m_sprite;
			}
			
			// Example: destinations from x=100 to x=0 give More and a negative step, so the cursor
			// moves left and stops a unit past each target.
			bool bReverseCheck =  0 < m_v3Destination[0].x - m_v3Destination[m_v3Destination.Length-1].x ? true : false;
			if( bReverseCheck )
			{
				m_eJudgmentFloatTypeComparison = EJudgmentFloatType.More;
				if( 0 < m_fMoveX )
				{
					m_fMoveX = -m_fMoveX;
				}
			}
			else
			{
				m_eJudgmentFloatTypeComparison = EJudgmentFloatType.Less;
				if( 0 > m_fMoveX )
				{
					m_fMoveX = -m_fMoveX;
				}
			}
			
			ResetRunLine();
		}
		
		/// <summary>
		/// computeLine only appends, so this must run before a new show; otherwise new vertices
		/// would pile onto the old ones.
		/// </summary>
		public void ResetRunLine ()
		{
			m_iListTriangles.Clear();
			m_v3ListVertices.Clear();	
			m_v3ListUv.Clear();	
			m_iDestinationPosition = 0;
			m_iVerticesPosition = 0;
		}
		
		/// <summary>
		/// The marker is created only the first time; later calls with another prefab are ignored.
		/// </summary>
		public void setLineStart ( GameObject _GameObject, Transform _LineStartTransform )
		{
			if( null != _GameObject )
			{
				if( null == m_LineStartGameObject )
				{
					LineStartGameObject = Instantiate(_GameObject) as GameObject;
					// Passing false keeps the prefab's local values under the new parent, and the
					// name gets this object's name in front.
					LineStartTransform.SetParent(_LineStartTransform, false);
					LineStartTransform.localScale = new Vector3(1f,1f,1f);
					LineStartGameObject.SetActive(false);
					LineStartGameObject.name = ThisGameObject.name + " " + LineStartGameObject.name;
				}
			}

		}

		public void setLineEnd ( GameObject _GameObject, Transform _LineEndTransform )
		{
			if( null != _GameObject )
			{
				if( null == m_LineEndGameObject )
				{
					LineEndGameObject = Instantiate(_GameObject) as GameObject;
					LineEndTransform.SetParent(_LineEndTransform, false);
					LineEndTransform.localScale = new Vector3(1f,1f,1f);
					LineEndGameObject.SetActive(false);
					LineEndGameObject.name = ThisGameObject.name + " " + LineEndGameObject.name;
				}
			}
			
		}

		public void setDestination ( Vector3[] _v3Destination )
		{
			m_v3Destination = _v3Destination;
		}
		
		/// <summary>
		/// A later init flips the sign to fit the line's direction, so only the magnitude counts.
		/// </summary>
		public void setMoveX ( float _fMoveX )
		{
			m_fMoveX = _fMoveX;
		}
		
		public void setWaitForSecond ( float _fWaitForSecond )
		{
			m_fWaitForSecond = _fWaitForSecond;
		}
		
		
		
		
		
		public void setDelayShow ( float _fDelayShow )
		{
			m_fDelayShow = _fDelayShow;
		}

		public void setLineWidth ( float _fLineWidth )
		{
			m_fLineWidth = _fLineWidth;
		}
		
		/// <summary>
		/// Records the sprite's UV bounds and applies the sprite to the Image if init has already
		/// fetched it; otherwise init applies it.
		/// </summary>
		public void setSprite ( Sprite _sprite )
		{
			m_sprite = _sprite;
			
			if( null != m_sprite )
			{
				m_fUvLowerX = Mathf.Min(m_sprite.uv[0].x, m_sprite.uv[1].x, m_sprite.uv[2].x, m_sprite.uv[3].x);
				m_fUvUpperX = Mathf.Max(m_sprite.uv[0].x, m_sprite.uv[1].x, m_sprite.uv[2].x, m_sprite.uv[3].x);
				
				// The v bounds are assigned the other way round from u: m_fUvLowerY takes the
				// largest v and m_fUvUpperY the smallest.
				m_fUvLowerY = Mathf.Max(m_sprite.uv[0].y, m_sprite.uv[1].y, m_sprite.uv[2].y, m_sprite.uv[3].y);
				m_fUvUpperY = Mathf.Min(m_sprite.uv[0].y, m_sprite.uv[1].y, m_sprite.uv[2].y, m_sprite.uv[3].y);
				
				if( null != m_image )
				{
					m_image.sprite = m_sprite;
				}
			}
		}
		
		public bool getLineShowEnd ()
		{
			return m_bLineShowEnd;
		}
		
		public bool getFadeOutEnd ()
		{
			return m_bFadeOutEnd;
		}

        public void SetDelegateShowLineEnd(DelegateCallBack _DelegateShowLineEnd)
        {
            m_DelegateShowLineEnd = _DelegateShowLineEnd;
        }

        public void SetDelegateFadeOutEnd(DelegateCallBack _DelegateFadeOutEnd)
        {
            m_DelegateFadeOutEnd = _DelegateFadeOutEnd;
        }
		
		public void runShowAnimation ()
		{
			runShow(true);
		}
		
		public void runShowResult ()
		{
			runShow(false);
		}
		
		public void setActiveFalse ()
		{
			setActive(false);
		}
		
		/// <summary>
		/// Lowers alpha by _fAlpha _iCount times, _fDelay seconds apart, then hides the line; it
		/// does nothing while this object is inactive.
		/// </summary>
		public void FadeOut ( int _iCount, float _fAlpha, float _fDelay = 0.03f )
		{
			if( ThisGameObject.activeSelf )
			{
				m_bFadeOutEnd = false;
				
				StartCoroutine(runFadeOut(_iCount, _fAlpha, _fDelay));
			}
		}
		
		private IEnumerator runFadeOut( int _iCount, float _fAlpha, float fDelay )
		{
			WaitForSeconds wfs = new WaitForSeconds(fDelay);
			for( int i=0 ; i<_iCount ; i++ )
			{
				m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_image.color.a - _fAlpha);
				yield return wfs;
			}
			
			// Hiding also puts alpha back to 1, so the next show is fully opaque.
			setActiveFalse();
			
			m_bFadeOutEnd = true;
            if (null != m_DelegateFadeOutEnd)
                m_DelegateFadeOutEnd();
		}
		
		public void setLineStartAndEndActiveFale ()
		{
			setLineStartAndEndActive(false);
		}
		
		/// <summary>
		/// The markers sit under the transforms given to setLineStart and setLineEnd, so each one
		/// is destroyed on its own.
		/// </summary>
		public void runDestroy ()
		{
			if( null != ThisGameObject )
			{
				Destroy(ThisGameObject);
				if( null != LineStartGameObject )
				{
					Destroy(LineStartGameObject);
				}
				if( null != LineEndGameObject )
				{
					Destroy(LineEndGameObject);
				}
			}
		}

		public GameObject GetLineStartGameObject()
		{
			return LineStartGameObject;
		}
		public GameObject GetLineEndGameObject()
		{
			return LineEndGameObject;
		}
		#endregion
		
		
		
		
		
		
		
		/// <summary>
		/// A call made while a show is still running is ignored. The object is activated before
		/// StartCoroutine, because Unity cannot start coroutines on an inactive object.
		/// </summary>
		private void runShow(bool _bAnimation)
		{
			if( m_bLineShowEnd )
			{
				ResetRunLine();
				setActive(true);

				Coroutine co1 = StartCoroutine(runShowLine(_bAnimation));
			}
		}
		
		private void setActive( bool bActive )
		{
			if( null != ThisGameObject )
			{
				// Marks the show as finished, so a show that is hidden midway does not block the
				// next runShow.
				m_bLineShowEnd = true;
				ThisGameObject.SetActive(bActive);
				
				setLineStartAndEndActive(bActive);
				
				m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1f);
			}
		}
		
		private void setLineStartAndEndActive( bool bActive )
		{
			if( null != LineStartGameObject )
			{
				LineStartGameObject.SetActive(bActive);
			}
			if( null != LineEndGameObject )
			{
				LineEndGameObject.SetActive(bActive);
			}
		}

		private float getMove( float _fEnd, float _fStrat, float _fMoveDistance )
		{
			float fDistance = _fEnd - _fStrat;
			if( ( _fEnd - _fStrat ) > _fMoveDistance )
			{
				fDistance = _fMoveDistance;
			}
			if( fDistance < -m_fMoveX )
			{
				fDistance = -_fMoveDistance;
			}

			return -fDistance;
		}
		
		private bool isVector3Same( float _fx1, float _fy1, float _fx2, float _fy2 )
		{
			bool isCheck = false;
			
			if( isFloatEquals(_fx1, _fx2) )
			{
				if( isFloatEquals(_fy1, _fy2) )
				{
					isCheck = true;
				}
			}
			
			return isCheck;
		}
		
		/// <summary>
		/// True when the difference times 100 truncates to 0, that is, when the values are less
		/// than 0.01 apart.
		/// </summary>
		private bool isFloatEquals( float _f1, float _f2 )
		{
			bool isCheck = false;
			
			int iMoreThan = 100;
			if( 0 == (int)( (_f1 - _f2) * iMoreThan ) )
			{
				isCheck = true;
			}
			
			return isCheck;
		}
		
		/// <summary>
		/// Compares using the truncated difference: More when _f1 exceeds _f2 by at least 1, Less
		/// when it falls short by at least 1, Equal otherwise. Example: 10 and 10.9 give Equal, 10
		/// and 11 give Less.
		/// </summary>
		private EJudgmentFloatType GetJudgment( float _f1, float _f2 )
		{
			EJudgmentFloatType eJudgmentFloatType = EJudgmentFloatType.Equal;
			
			int iCheck = (int)(_f1 - _f2);
			
			if( 0 < iCheck )
			{
				eJudgmentFloatType = EJudgmentFloatType.More;
			}
			else if( 0 > iCheck )
			{
				eJudgmentFloatType = EJudgmentFloatType.Less;
			}
			else
			{
				eJudgmentFloatType = EJudgmentFloatType.Equal;
			}
			
			return eJudgmentFloatType;
		}

		/// <summary>
		/// Angle from start to end in degrees, in the range -180 to 180, from Atan2.
		/// </summary>
		private float getDegree( Vector3 _v3Strat, Vector3 _v3End )
		{
			float raidan = Mathf.Atan2( _v3End.y - _v3Strat.y, _v3End.x - _v3Strat.x );
			float fDegree = toDegree(raidan);
			return fDegree;
		}
		
		private float toDegree( float _fRadian )
		{
			return _fRadian * 57.29578f;
		}
		
		private float toRadian( float _fDegree )
		{
			return (float)( _fDegree * 0.0174532925f );
		}
		
		private float getDegreeMoveX ( float _fR, float _fDegree )
		{
			return getRadianMoveX(_fR, toRadian(_fDegree));
		}
		private float getDegreeMoveY ( float _fR, float _fDegree )
		{
			return getRadianMoveY(_fR, toRadian(_fDegree));
		}
		
		private float getRadianMoveX ( float _fR, float _fRadian )
		{
			float fX = Mathf.Cos(_fRadian) * _fR;
			
			return fX;
		}
		private float getRadianMoveY ( float _fR, float _fRadian )
		{
			float fY = Mathf.Sin(_fRadian) * _fR;
			
			return fY;
		}
		
		private enum EJudgmentFloatType
		{
			More,Less, Equal
		}
		private enum EVerticesType
		{
			UP, Down
		}
	}
}
