/*
 * Drives one reel strip whose cells scroll downward and wrap from bottom to top. A spin speeds up
 * along a tween, then repeats the last step each frame; stopping starts only after both the
 * minimum spin time and the result arrive, plus any middle-extend wait. The stop tween puts the
 * result icons into the cells that wrap in, lands them on the grid and reports the row index.
 * Effects on a separate layer can then cover the stopped cells, reporting back once all finish.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace GameService029{
	public class CSlotRow : MonoBehaviour{

		public delegate void SlotRowStopCallBack( int _iRowIndex );

		public delegate void SlotRowFxStopCallBack();
		
		/// <summary>
		/// One tween serves both the speed-up and the stop phase; Update advances it only outside
		/// constant-speed spin.
		/// </summary>
		private AcTween.CAcTweenCore m_tweener = new AcTween.CAcTweenCore( 1.0f , 0.0f , 1.0f );
		//创建单位滚轮的预制体
		[SerializeField ] private GameObject m_prefabUnit;
		[SerializeField ] private GameObject m_prefabUnitFX;
		private CSlotUnit[] m_slotUnit;
		private IIconFX[] m_slotUnitFX;
		private CSlotIcon m_slotIcon;
		private float m_fWheelHeight;
		private float m_fSpinToStopTime;
		private float[] m_fArySlotInitPositionY;
		private AnimationCurve m_aniCurveSpin;
		private AnimationCurve m_aniCurveSpinToStop;
		private int m_iSlotRowIndex;
		private int[] m_iAryEndIcon;

		private Vector2 m_v2UnitRect = new Vector2( 160 , 150 );
		/// <summary>
		/// Overwritten by init as columns plus one, so one spare cell scrolls beyond the reported
		/// stop positions.
		/// </summary>
		private int m_iUintNum = 4;
		private int m_iSlotColum = 3;
		
		//转动结束时，图标移动的附念
		private float m_fSpinMoveEnd;
		private float m_fLastSpinMove;
		//可变转动速度时，当前滚动量与上一滚动量的差值
		private float m_fLastDeltaMove;
		private float m_fSpinBotton;
		private int m_iMoveCount;
		private int m_iSpinMoveUnit = 40;
		
		private SlotRowStopCallBack m_stopCallBack;
		private SlotRowFxStopCallBack m_fxStopCallBack;
		private int m_iShowFxCount;
		
		private AcTween.CVirtualTween m_timer = new AcTween.CVirtualTween();
		
		private bool m_bConstantSpeedSpin;
		private bool m_bSpinTimeUp;
		private bool m_bGotServerData;
		private float m_fMinSpinTime; 
		private float m_fMiddleExtendMoveTime = 0;
		
		/// <summary>
		/// Cells that took the result icons during the stop, indexed by column; sized for three
		/// columns.
		/// </summary>
		private CSlotUnit[] m_stopUnits = new CSlotUnit[3];

		public void init( int _iSlotColum , Vector2 _v2UnitRect , CSlotIcon _slotIcon , 
		                  AnimationCurve _aniCurveSpin , AnimationCurve _aniCurveSpinToStop ,
		                  Transform _tfIconFX , Transform _tfIconFxShader ){
			
			m_slotIcon = _slotIcon;
			m_aniCurveSpin = _aniCurveSpin;
			m_aniCurveSpinToStop = _aniCurveSpinToStop;
			m_iSlotColum = _iSlotColum;
			m_iUintNum = _iSlotColum + 1;
			
			// With 3 columns and 150 high cells: 4 cells at y 300, 150, 0 and -150, a wheel height
			// of 600, and a wrap line of 300 - 600 = -300.
			m_fWheelHeight = _v2UnitRect.y * m_iUintNum;
			m_v2UnitRect = _v2UnitRect;
			m_slotUnit = new CSlotUnit[m_iUintNum];
			m_fArySlotInitPositionY = new float[ m_iUintNum ];

			int iMiddleLine = m_iUintNum / 2;
			
			//生成滚轴
			for( int i = 0 ; i < m_iUintNum ; i++ ){

				//标准位置
				m_fArySlotInitPositionY[i] = ( iMiddleLine - i ) * m_v2UnitRect.y;

				m_slotUnit[i] = instantiateUnit( m_fArySlotInitPositionY[i] );
			}
			
			//计算滚动结束的临界线
			m_fSpinBotton = m_fArySlotInitPositionY[0] - m_fWheelHeight;

			//生成IconFX
			m_slotUnitFX = new IIconFX[ m_iSlotColum ];
			for( int j = 0 ; j < m_iSlotColum ; j++ ){
				// Effects exist only for cells 1 onward, the ones getSlotPositions reports, and
				// sit on the shared effect layer at this row's x.
				m_slotUnitFX[j] = instantiateUnitFX( base.transform.localPosition.x , m_fArySlotInitPositionY[ j + 1 ] , _tfIconFX );
				m_slotUnitFX[j].init( _tfIconFxShader , j );
			}
		}
		
		public void setRowIndex( int _iRowIndex ){
			this.m_iSlotRowIndex = _iRowIndex;
		}

		private CSlotUnit instantiateUnit( float _fUnitHight ){
			
			GameObject obj = Object.Instantiate( m_prefabUnit , base.transform );
			RectTransform rt = obj.GetComponent( typeof( RectTransform ) ) as RectTransform;
			rt.localPosition = new Vector3( 0 , _fUnitHight , 0 );
			rt.localScale = new Vector3( 1 , 1 , 1 );
			return obj.GetComponent( typeof( CSlotUnit ) ) as CSlotUnit;
		}

		private IIconFX instantiateUnitFX( float _fRowPositionX , float _fUnitHight , Transform _tfIconFX){
			
			GameObject obj = Object.Instantiate( m_prefabUnitFX , base.transform );
			RectTransform rt = obj.GetComponent( typeof( RectTransform ) ) as RectTransform;
			rt.SetParent( _tfIconFX );
			rt.anchoredPosition = new Vector2( _fRowPositionX , _fUnitHight );
			rt.localScale = new Vector3( 1 , 1 , 1 );
			return obj.GetComponent( typeof( IIconFX ) ) as IIconFX;
		}
		
		public void setRowIcon( int[] _iAryRowIcon ){
			if( _iAryRowIcon != null ){
				if( _iAryRowIcon.Length == m_iSlotColum ){
					// Cell 0 keeps its sprite; entry i - 1 goes to cell i, and a wrong-length
					// array is ignored.
					for( int i=1 ; i<m_iUintNum ; i++ ){

						m_slotUnit[i].setIcon( m_slotIcon.getIcon( _iAryRowIcon[i-1] ) );
					}
				}
			}
		}

		public void resetSpinFlag(){
			this.m_bSpinTimeUp = false;
			this.m_bGotServerData = false;
		}
		
		public void spinSlotRow( float _fSpeedUpTime , float _fMinSpinTime ){

			m_fSpinMoveEnd = - m_v2UnitRect.y * m_iUintNum;
			m_iMoveCount = 0;
			// Reset so the first tween value is applied as a delta from zero.
			m_fLastSpinMove = 0;
			m_fMinSpinTime = _fMinSpinTime;
			m_tweener.setTargetValue( m_fSpinMoveEnd , 0.0f )
				.setDurationTime( _fSpeedUpTime )
				.setUpdateCallBack( this.moveSpin )
				.setAnimationCurve( m_aniCurveSpin )
				.setAniEndCallBack( this.onSpeedUpEnd )
				.playTween( false );

		}
		
		//转动订转
		private void moveSpin( float _fNowMove ){
			
			float fPositionY = 0;
			float fDeltaMove = _fNowMove - m_fLastSpinMove;
			//每帧滚动一次
			for( int i = 0 ; i < m_iUintNum ; i++ ){

				fPositionY = m_slotUnit[i].getPositionY() + fDeltaMove;
				// Example with a -300 wrap line: a cell at -290 moved by -20 reaches -310 and
				// wraps to 290 with a new random icon; rows 0 and 4 draw without wild.
				if( fPositionY < m_fSpinBotton ){
					fPositionY += m_fWheelHeight;
					
					if( m_iSlotRowIndex == 0 || m_iSlotRowIndex == 4 )
						m_slotUnit[i].setIcon( m_slotIcon.getRadomIcon( false ) );
					else
						m_slotUnit[i].setIcon( m_slotIcon.getRadomIcon( true ) );
				}
				m_slotUnit[i].setPositionY( fPositionY );
			}
			
			m_fLastSpinMove = _fNowMove;
			m_fLastDeltaMove = fDeltaMove;
		}

		//加速结束，进入匀速转动状态
		private void onSpeedUpEnd(){
			// From here Update calls constantMoveSpin instead of the tween, and the minimum spin
			// time starts counting.
			m_bConstantSpeedSpin = true;
			m_timer.delayToCallback( m_fMinSpinTime , this.onSpinTimeUp );
		}

		//匀速转动的函数
		private void constantMoveSpin(){
			
			float fPositionY = 0;
			//每帧滚动一次
			for( int i = 0 ; i < m_iUintNum ; i++ ){

				// Repeats the last speed-up step once per frame, keeping the speed reached at its
				// end.
				fPositionY = m_slotUnit[i].getPositionY() + m_fLastDeltaMove;
				if( fPositionY < m_fSpinBotton ){
					fPositionY += m_fWheelHeight;

					if( m_iSlotRowIndex == 0 || m_iSlotRowIndex == 4 )
						m_slotUnit[i].setIcon( m_slotIcon.getRadomIcon( false ) );
					else
						m_slotUnit[i].setIcon( m_slotIcon.getRadomIcon( true ) );
				}
				m_slotUnit[i].setPositionY( fPositionY );
			}

			m_fLastSpinMove += m_fLastDeltaMove;
		}
		
		//转轮转动的最低时间到达
		private void onSpinTimeUp(){
			m_bSpinTimeUp = true;
			// Result and minimum time can arrive in either order; whichever comes second schedules
			// the stop after the middle-extend time.
			if( m_bGotServerData ){
				m_timer.delayToCallback( m_fMiddleExtendMoveTime , this.onSpinReadyToStop );
			}
		}
		
		//接收服务器返回的结果
		public void setSlotResult( int[] _iAryEndIcon , float _fSpinToStopTime , SlotRowStopCallBack _stopCallBack , float _fMiddleExtendMoveTime = 0 ){
			this.m_stopCallBack = _stopCallBack;
			// A null or wrong-length result reports the row as stopped at once, without a stop
			// phase.
			if( _iAryEndIcon != null ){
				if( _iAryEndIcon.Length == m_iSlotColum ){
					this.m_iAryEndIcon = _iAryEndIcon;
					this.m_fSpinToStopTime = _fSpinToStopTime;
					this.m_fMiddleExtendMoveTime = _fMiddleExtendMoveTime;
					m_bGotServerData = true;
					if( m_bSpinTimeUp ){
						m_timer.delayToCallback( _fMiddleExtendMoveTime , this.onSpinReadyToStop );
					}
				}else{
					this.doStopCallBack();
				}
			}else{
				this.doStopCallBack();
			}
		}
		
		private void onSpinReadyToStop(){
			
			// C# remainder keeps the sign of the left side. Example with 150 high cells: cell 0 at
			// 220 gives (220 - 300) % 150 = -80, so the end is -600 + 80 = -520 and cell 0 lands
			// on -300, keeping every cell on the grid.
			float fMoveEndOffset= ( ( m_slotUnit[0].getPositionY() - m_fArySlotInitPositionY[0] ) % m_v2UnitRect.y );
			//有两个单位的图标的量在画面之外
			m_fSpinMoveEnd = - ( m_v2UnitRect.y * m_iUintNum ) - fMoveEndOffset;
			
			m_iSpinMoveUnit = m_iUintNum;
			m_iMoveCount = 0;
			m_fLastSpinMove = 0;

			m_tweener.setTargetValue( m_fSpinMoveEnd , 0.0f )
				.setDurationTime( m_fSpinToStopTime * ( - m_fSpinMoveEnd / ( m_v2UnitRect.y * m_iUintNum ) ) )
					.setUpdateCallBack(this.moveSpinToStop)
			         .setAnimationCurve(m_aniCurveSpinToStop)
			         .setAniEndCallBack(this.onSpinStop)
			         .playTween(true);
			
			m_bConstantSpeedSpin = false;
		}
		
		private void moveSpinToStop( float _fNowMove ){

			int iIndex = 0;
			float fPositionY = 0;
			float fDeltaMove = _fNowMove - m_fLastSpinMove;
			for( int i = 0 ; i < m_iUintNum ; i++ ){
				
				fPositionY = m_slotUnit[i].getPositionY() + fDeltaMove;
				if( fPositionY <= m_fSpinBotton ){ 

					// With 4 cells iIndex runs 3, 2, 1, 0, so the first three cells to wrap take
					// result icons 2, 1, 0, the first ending lowest; later wraps get random icons.
					if( m_iMoveCount <= m_iSpinMoveUnit ){
						fPositionY += m_fWheelHeight;
						m_iMoveCount ++;
						iIndex = m_iSpinMoveUnit - m_iMoveCount;
						if( iIndex < m_iUintNum && iIndex > 0 ){
							m_slotUnit[i].setIcon( m_slotIcon.getIcon( m_iAryEndIcon[ iIndex - 1 ] ) );
							m_stopUnits[ iIndex - 1 ] = m_slotUnit[i];
						}else{
							if( m_iSlotRowIndex == 0 || m_iSlotRowIndex == 4 )
								m_slotUnit[i].setIcon( m_slotIcon.getRadomIcon( false ) );
							else
								m_slotUnit[i].setIcon( m_slotIcon.getRadomIcon( true ) );
						}
					}
				}
				m_slotUnit[i].setPositionY( fPositionY );
			}
			
			m_fLastSpinMove = _fNowMove;
		}
		
		//转动停止
		private void onSpinStop(){

			for( int i = 0 ; i < m_iUintNum ; i++ ){
				//移动图标到标准之一
				m_slotUnit[i].setPositionY( Mathf.Round( m_slotUnit[i].getPositionY() ) );
			}
			
			//执行回调
			this.doStopCallBack();
		}
		
		public void showIconFX( bool[] _bAryRewardIcon , SlotRowFxStopCallBack _fxStopCallBack ){

			this.m_fxStopCallBack = _fxStopCallBack;
			
			if( _bAryRewardIcon != null ){
				
				if( _bAryRewardIcon.Length == m_iSlotColum ){
					int iIndex = 0;
					// Every column reports back, whether it shows the real effect or a fake icon,
					// so the count is the column count.
					m_iShowFxCount = _bAryRewardIcon.Length;
					//播放特效
					for( int i = 0 ; i < m_iSlotColum ; i++ ){
						
						iIndex = m_iAryEndIcon[i];
						m_stopUnits[i].switchIconDisplay( false );
						if( _bAryRewardIcon[i] ){
							m_slotUnitFX[i].showIconFX( m_slotIcon.getIcon( iIndex ) , iIndex , this.onIconFXStop );
						}else{
							m_slotUnitFX[i].showFakeIcon( m_slotIcon.getIcon( iIndex ) , iIndex , this.onIconFXStop );
						}
					}
				}else{
					if( m_fxStopCallBack != null ){
						m_fxStopCallBack();
					}
				}
			}else{
				if( m_fxStopCallBack != null ){
					m_fxStopCallBack();
				}
			}
		}

		//特效停止
		private void onIconFXStop( int _iFxIndex ){
			m_iShowFxCount --;
			// The shared callback fields mean the latest showIconFX or showForecastIconFX call
			// decides who is told.
			m_stopUnits[ _iFxIndex ].switchIconDisplay( true );
			if( m_iShowFxCount == 0 ){
				if( m_fxStopCallBack != null ){
					m_fxStopCallBack();
				}
			}
		}
		
		public void showForecastIconFX( bool[] _bAryForecastIcon , SlotRowFxStopCallBack _fxStopCallBack ){
			
			this.m_fxStopCallBack = _fxStopCallBack;

			if( _bAryForecastIcon != null && _bAryForecastIcon.Length == m_iSlotColum ){
				int iIndex = 0;
				// Only flagged columns are counted; with none flagged the callback runs at once
				// below.
				m_iShowFxCount = 0;
				//播放预告特效
				for( int i = 0 ; i < m_iSlotColum ; i++ ){
					if( _bAryForecastIcon[ i ] ){
						m_iShowFxCount ++;
						iIndex = m_iAryEndIcon[i];
						m_slotUnitFX[i].showForecastFX( m_slotIcon.getIcon( iIndex ) , iIndex , this.onIconFXStop );
						m_stopUnits[ i ].switchIconDisplay( false );
					}
				}
			}
			
			if( m_iShowFxCount == 0 && m_fxStopCallBack != null ){
				m_fxStopCallBack();
			}
		}

		private void doStopCallBack(){
			if( m_stopCallBack != null ){
				m_stopCallBack( m_iSlotRowIndex );
			}
		}
		
		public Vector3[] getSlotPositions(){
			
			Vector3[] aryStopPosition = new Vector3[m_iSlotColum];
			float fPositionX = base.transform.localPosition.x;
			for( int j = 0; j < m_iSlotColum ; j++ ){
				aryStopPosition[j] = new Vector3( fPositionX , m_fArySlotInitPositionY[j+1] , 0 );
			}
			return aryStopPosition;
		}
		
		private void Update(){
			if( m_bConstantSpeedSpin ){
				constantMoveSpin();
			}else{
				m_tweener.UpdateTween( false );
			}

			// Advances every frame in both phases, since it times both the minimum spin and the
			// stop wait.
			m_timer.UpdateTween();
		}
	}
}
