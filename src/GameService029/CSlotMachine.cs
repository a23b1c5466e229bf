/*
 * Runs a multi-reel slot display: initSlot builds the reels and the line drawer, spinSlot starts
 * each reel after its own delay, and setSpinResult later hands each reel its stop icons after the
 * same delay. Each reel reports its stop to onSpinStop, which plays sounds and starts forecast
 * icon effects. A shared counter waits for those effects, then fires the caller's stop callback
 * after a short delay. Reward, bonus and line display run afterwards and count row completions the
 * same way.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace GameService029{
	public class CSlotMachine : MonoBehaviour
	{
		//=================slot wheel 
		[SerializeField ] private Vector2 m_v2UnitRect = new Vector2( 160 , 150 );
		[SerializeField ] private int m_iSlotColumn = 3;
		//老虎机滚动开始的速度变化时间
		[SerializeField ] private float m_fSpeedUpTime = 0.4f;
		//第 n 行滚动的最低时间
		[SerializeField ] private float[] m_fAryRowSpinMinTime = new float[]{ 1.5f , 1.8f , 2.1f , 1.8f , 1.5f };
		//第 n 行滚动的延迟开始时间
		[SerializeField ] private float[] m_fAryRowDelay = new float[]{ 0.0f , 0.25f , 0.5f , 0.25f , 0.0f };
		//中间延长滚的时间
		[SerializeField ] private float m_fMiddleExtendMoveTime = 0.8f;
		//老虎机滚动停止的速度变化时间
		[SerializeField ] private float m_fSpinToStopTime = 0.4f;
		[SerializeField ] private GameObject m_prefabSlotRowMgr;
		//生成的子节点对象
		[SerializeField ] private CSlotRowMgr m_SlotRowMgr;
		[SerializeField ] private CSlotIcon m_slotIcon;
		[SerializeField ] private Transform m_tfIconFX;
		[SerializeField ] private Transform m_tfIconFXShader;
		//移动的动画曲线
		[SerializeField ] private AnimationCurve m_aniCuvSpin;
		//转轮停止前特效
		[SerializeField ] private SequenceSpriteAni m_ForecastFX;

		//=================reward light line
		[SerializeField ] private GameObject m_prefabLineMgr;
		[SerializeField ] private Transform m_tfLines;
		//移动的动画曲线
		[SerializeField ] private AnimationCurve m_aniCuvSpinToStop;
		//滚动停止后的延迟
		[SerializeField ] private float m_fSpinStopCallbackDelay = 0.5f;
		private SpinStopCallBack m_slotStopCallback;
		private int m_iFxRunningCount = 0;
		private bool m_bMiddleExtend = false;

		private int[][] m_iArySpinData;
		private bool[][] m_bAryIconForecastFX;

		private BonusFXEndCallBack m_bonusFXEndCallBack;

		/// <summary>
		/// One spin timer and one stop timer per reel, created in initSlot and advanced by Update.
		/// </summary>
		private CRowDelayTimer[] m_acDelaySpinTimer;
		private CRowDelayTimer[] m_acDelayStopTimer;
		private int m_iSLotRow;

		private CRewardLine m_LineMgr;
		
		private SoundMgr m_soundMgr;

		public delegate void SpinStopCallBack();

		public delegate void BonusFXEndCallBack();
		
		/// <summary>
		/// Must run before any other call, since it creates the row manager, timers and line drawer
		/// they use; _iAryInitData needs one icon array per reel.
		/// </summary>
		public void initSlot( int[][] _iAryInitData , int[][] _iAryLinkRule , SoundMgr _soundMgr ){

			//生成滚轴
			GameObject objSlotWheel = Object.Instantiate( m_prefabSlotRowMgr , base.transform , false );
			m_SlotRowMgr = objSlotWheel.GetComponent( typeof( CSlotRowMgr ) ) as CSlotRowMgr;
			m_tfIconFX.localPosition = m_SlotRowMgr.transform.localPosition;

			m_iSLotRow = m_SlotRowMgr.arySlotRow.Length;
			m_soundMgr = _soundMgr;

			Vector3[] aryWheelPosition = new Vector3[ m_iSLotRow * m_iSlotColumn ];
			Vector3[] aryRowPosition = new Vector3[ m_iSlotColumn ];

			m_acDelaySpinTimer = new CRowDelayTimer[ m_iSLotRow ];
			m_acDelayStopTimer = new CRowDelayTimer[ m_iSLotRow ];
			for( int i = 0 ; i < m_iSLotRow ; i++ ){

				//初始化
				m_SlotRowMgr.arySlotRow[i].init( m_iSlotColumn , m_v2UnitRect , m_slotIcon , m_aniCuvSpin , m_aniCuvSpinToStop , m_tfIconFX , m_tfIconFXShader );
				//设置初期图标
				m_SlotRowMgr.arySlotRow[i].setRowIcon( _iAryInitData[i] );
				m_SlotRowMgr.arySlotRow[i].setRowIndex( i );
				//获取滚轮图标停止位置
				aryRowPosition = m_SlotRowMgr.arySlotRow[i].getSlotPositions();
				
				// Groups positions by cell level: with 5 reels, cell 1 of reel 2 goes to 1 * 5 + 2
				// = 7, so entries 0 to 4 hold the first cell of each reel.
				for( int j = 0; j < m_iSlotColumn ; j++ )
					aryWheelPosition[ j * m_iSLotRow + i ] = aryRowPosition[j];

				m_acDelaySpinTimer[i] = new CRowDelayTimer();
				m_acDelayStopTimer[i] = new CRowDelayTimer();
			}
			
			//生成画线容器	
			GameObject objLineMgr = Object.Instantiate( m_prefabLineMgr , m_tfLines , false );
			m_LineMgr = objLineMgr.GetComponent( typeof( CRewardLine ) ) as CRewardLine;
			
			//设置画线中奖元素位置
			m_LineMgr.init( aryWheelPosition , _iAryLinkRule );
			
		}

		/// <summary>
		/// Flags are cleared first so a result left from the last spin can't stop a reel early;
		/// with the default delays reels 0 and 4 start at once, 1 and 3 after 0.25 s and reel 2
		/// after 0.5 s.
		/// </summary>
		public void spinSlot(){
			for( int i = 0 ; i < m_SlotRowMgr.arySlotRow.Length ; i++ ){

				m_SlotRowMgr.arySlotRow[i].resetSpinFlag();
				if( m_fAryRowDelay[i] > 0 ){
					m_acDelaySpinTimer[i].delayToCallback( m_fAryRowDelay[i] , this.spinSlotRow , i );

				}else
					this.spinSlotRow( i );

			}
		}

		private void spinSlotRow( int _iRow ){
			m_SlotRowMgr.arySlotRow[_iRow].spinSlotRow( m_fSpeedUpTime , m_fAryRowSpinMinTime[_iRow] );
		}

		//设置转动图标的停止位
		public void setSpinResult( int[][] _iArySpinData , bool[][] _bAryIconForecastFX , bool _bMiddleExtend , SpinStopCallBack _slotStopCallBack ){
			this.m_slotStopCallback = _slotStopCallBack;
			m_bMiddleExtend = _bMiddleExtend;

			if( _iArySpinData != null && _bAryIconForecastFX != null ){
				
				m_bAryIconForecastFX = _bAryIconForecastFX;
				m_iArySpinData = _iArySpinData;
				if( _iArySpinData.Length == m_SlotRowMgr.arySlotRow.Length ){
					// Matches the five showForecastIconFX calls in onSpinStop, each of which
					// reports back once through onForecastIconFXend.
					m_iFxRunningCount = 5;
					
				}
			
				for( int i = 0 ; i < m_SlotRowMgr.arySlotRow.Length ; i++ ){
					// Same per-row delays as spinSlot, so each reel gets its result at the offset
					// it started with.
					m_acDelayStopTimer[i].delayToCallback( m_fAryRowDelay[i] , this.setSlotRowResult , i );

				}
			}
		}

		private void setSlotRowResult( int _iRow ){
			// Only reel 2 gets the extra time, which CSlotRow waits out once both its minimum spin
			// time and result are in.
			if( _iRow == 2 && m_bMiddleExtend )
				m_SlotRowMgr.arySlotRow[_iRow].setSlotResult( m_iArySpinData[_iRow] , m_fSpinToStopTime , this.onSpinStop , m_fMiddleExtendMoveTime );
			else
				m_SlotRowMgr.arySlotRow[_iRow].setSlotResult( m_iArySpinData[_iRow] , m_fSpinToStopTime , this.onSpinStop );
		}

		private void onSpinStop( int _iRowIndex ){
			m_soundMgr.playSound( "ngStop" , false , false );

			// Row 1 starts the cast loop and forecast animation when the middle reel is extended,
			// and row 2 stopping ends them.
			if( _iRowIndex == 1 ){
				if( m_bMiddleExtend ){
					m_soundMgr.playSound( "ngCast" , true , true );
					m_ForecastFX.playSequenceSpriteAni();
				}
				
				m_SlotRowMgr.arySlotRow[0].showForecastIconFX( m_bAryIconForecastFX[0] , this.onForecastIconFXend );
				m_SlotRowMgr.arySlotRow[1].showForecastIconFX( m_bAryIconForecastFX[1] , this.onForecastIconFXend );

			}else if( _iRowIndex == 3 ){
				m_SlotRowMgr.arySlotRow[3].showForecastIconFX( m_bAryIconForecastFX[3] , this.onForecastIconFXend );
				m_SlotRowMgr.arySlotRow[4].showForecastIconFX( m_bAryIconForecastFX[4] , this.onForecastIconFXend );
		
			}else if( _iRowIndex == 2 ){
				m_soundMgr.stopSound( "ngRoll" );

				m_SlotRowMgr.arySlotRow[2].showForecastIconFX( m_bAryIconForecastFX[2] , this.onForecastIconFXend );

				m_ForecastFX.stopAni();
				m_soundMgr.stopSound( "ngCast" );
			}
		}

		private void onForecastIconFXend(){
			m_iFxRunningCount --;

			// After all five reports the stop callback runs m_fSpinStopCallbackDelay seconds
			// later; the last DOVirtual argument makes that delay ignore time scale.
			if( m_iFxRunningCount == 0 ){
				Tween DelayTimer = DOVirtual.DelayedCall( m_fSpinStopCallbackDelay , this.doSlotStopCallback , true );
			}
		}
		
		private void doSlotStopCallback(){
			if( m_slotStopCallback != null ){
				m_slotStopCallback();
			}
		}
		
		public void showRewardIconFX( bool[][] _bAryRewardIconFX , UnityAction _endCallback ){

			if( _bAryRewardIconFX != null ){

				if( _bAryRewardIconFX.Length == m_SlotRowMgr.arySlotRow.Length ){
					// Captured by the closure below, so each row's completion counts it down and
					// the caller's callback runs once, after the last row.
					int iRowAction = _bAryRewardIconFX.Length;

					//播放特效 在所有特效都停止时执行回调
					for( int i = 0 ; i < m_SlotRowMgr.arySlotRow.Length ; i++  ){
						m_SlotRowMgr.arySlotRow[i].showIconFX( _bAryRewardIconFX[i] , delegate(){
							iRowAction --;

							if( iRowAction == 0 ){
								if( _endCallback != null ){
									_endCallback();
								}
							}
						} );
					}
				}
			}else{
				// A null array means no effects, so the callback runs at once.
				if( _endCallback != null ){
					_endCallback();
				}
			}
		}

		public void showBonusFX( bool[][] _bAryBonusFX , BonusFXEndCallBack _bonusFXEndCallBack ){
			this.m_bonusFXEndCallBack = _bonusFXEndCallBack;

			if( _bAryBonusFX != null ){
				
				if( _bAryBonusFX.Length == m_SlotRowMgr.arySlotRow.Length ){

					int iLength = m_SlotRowMgr.arySlotRow.Length;
					// Shares m_iFxRunningCount with the forecast count, so it needs to start after
					// that count has reached zero.
					m_iFxRunningCount = iLength;
					for( int i = 0 ; i < iLength ; i++ ){
						m_SlotRowMgr.arySlotRow[i].showIconFX( _bAryBonusFX[i] , this.onBonusFxShowEnd );
					}

					m_soundMgr.stopSound( "ngWin" );
					m_soundMgr.playSound( "ngBonus" , true , false , 0.3f );
				}
				
			}
		}

		private void onBonusFxShowEnd(){
			m_iFxRunningCount --;
			
			if( m_iFxRunningCount == 0 && m_bonusFXEndCallBack != null ){
				m_bonusFXEndCallBack();
			}
		}
		
		public void showLine( SRewardLine[] _rewardLine ){
			
			// The win sound plays once for the whole set, and only when at least one line exists.
			if( _rewardLine.Length > 0 ){
				m_soundMgr.playSound( "ngWin" , true , false , 0.3f );
			}
			
			for( int i = 0 ; i < _rewardLine.Length ; i++ ){
				m_LineMgr.showLine( _rewardLine[i].m_bLeftReward , _rewardLine[i].m_iLinkedIndex );
			}
			
		}

		private void Update(){
			
			// Before initSlot m_iSLotRow is zero, so nothing runs here.
			for( int i = 0 ; i < m_iSLotRow ; i++ ){
				m_acDelayStopTimer[i].UpdateTween();
				m_acDelaySpinTimer[i].UpdateTween();

			}
		}
	}
}
