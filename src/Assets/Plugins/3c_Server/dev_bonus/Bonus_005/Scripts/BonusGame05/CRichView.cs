/*
 * Runs the visuals of the board bonus game and turns each one into a single callback to the game
 * logic. Every public show method stores its callback in m_uaAniCallBack and starts a chain of
 * child animations that ends in onShowAniEnd, so only one sequence may be in progress at a time.
 * Spin requests come from the wheel button or the auto-play timer and go through onStartClick to
 * the callback given to InitView. The help panel pauses sound and suspends a pending auto-play
 * countdown, restarting it when closed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using UTimer;
using Public;

namespace BonusGame05
{
	public class CRichView : MonoBehaviour, IBonusTimer
	{
		/// <summary>
		/// Index into m_canvasAryGameView of the canvas shown only while auto mode is on.
		/// </summary>
		private static int AUTO_CANV_INDEX = 1;
		[SerializeField]
		private Canvas[] m_canvasAryGameView;

		[SerializeField]
		BonusSoundMgr m_SoundMgr;
		[SerializeField]
		Public.BonusHelp m_bonusHelp05;
		[SerializeField]
		Button m_btnHelp;


		[SerializeField]
		private CMapView m_mapView;
		[SerializeField]
		private CPlaneMove m_planeMover;
		[SerializeField]
		private CGridMgr m_gridMgr;
		[SerializeField]
		private CStarAni m_starAni;
		[SerializeField]
		private Score m_scoreView;
		[SerializeField]
		private CWheel m_wheel;
		[SerializeField]
		private CYouWinAni m_youWinAni;

		[SerializeField]
		private UnityEngine.EventSystems.EventTrigger m_eventTriggerSkipWin;
		
		[SerializeField]
		private float m_fShowMapTime = 0.5f;

		private UTimer.DelayTimer m_autoPlayTimer;
		private DG.Tweening.Tween m_twGameEndDelayTimer;
		private CPlaneMoveData m_planeMoveData;
		private UnityAction m_uaAniCallBack;
		private UnityAction m_uaSpinCallBack;
		private Vector2[] m_v2MovePath; 
		private int m_iStep;
		/// <summary>
		/// Set when opening help cancelled a pending auto-play countdown, so that closing help
		/// restarts it.
		/// </summary>
		private bool m_bReCountTimer = false;
		/// <summary>
		/// Once true, later countdowns last 0.5 s instead of 6 s; only turnOffAutoMode clears it.
		/// </summary>
		private bool m_bAutoMode = false;

		public void setCanvas(Camera _camGame)
		{
			for (int i = 0; i < m_canvasAryGameView.Length; i++)
			{
				m_canvasAryGameView[i].worldCamera = _camGame;
			}
		}

		public void InitView(UnityAction _uaSpinCallback)
		{
			// InitView must run before showStartAni, startAutoCount, onStartClick or onHelpOpen,
			// which all use this timer.
			m_autoPlayTimer = UTimer.DelayTimer.AddTimerComponent(gameObject);
			m_bonusHelp05.init(m_btnHelp , this);

			//client初始化
			m_mapView.Init();
			m_wheel.initWheel();
			m_wheel.setSpinClickCallback(onStartClick);
			m_gridMgr.initGrid();
			m_youWinAni.initWinAni();
			m_scoreView.initScore(0);
			m_starAni.init();
			//隱藏再打開
			m_eventTriggerSkipWin.enabled = false;

			//開始給每個grid位置	
			m_planeMoveData = new CPlaneMoveData(m_gridMgr.getGridPositions());
			m_planeMover.initPlane(m_planeMoveData.v2PlanePath[0]);
			m_planeMover.setUpdateCallback(m_mapView.setMapView);

			m_uaSpinCallBack = _uaSpinCallback;
		}

		//顯示初始動畫
		public void showStartAni(UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;
 
			// The flag intro is started through the help panel's openOnGameReady callback.
			m_bonusHelp05.openOnGameReady( showFlagAni );
		}

		void showFlagAni()
		{
			m_mapView.showFlagAni
			(
				//顯示動畫結束
				new UnityAction(onShowAniEnd)
			);

		}

		//顯示下一個Odds的數字
		public void showOddsNum(UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;
			m_gridMgr.showNextRoundOdds(showMap);
		}
		void showMap()
		{
			// Waits m_fShowMapTime after the odds appear before opening the wheel.
			Tween tween = DOVirtual.DelayedCall( m_fShowMapTime , showWheel );
		}
		void showWheel()
		{
			// The stored callback fires once the wheel has opened; from CRichGame, that starts the
			// auto-play countdown.
			m_wheel.showWheelOpen(onShowAniEnd);
			m_SoundMgr.playSound( "ngSpin",false,false, 1);
		}

		public void startAutoCount()
		{
			// The first round waits 6 s for a manual spin; after auto mode has fired once, each
			// round follows after 0.5 s.
			if (m_bAutoMode)
			{
				m_autoPlayTimer.DelayTimeToDo(.5f, turnOnAutoMode);
			}
			else
			{
				m_autoPlayTimer.DelayTimeToDo(6f, turnOnAutoMode);
			}
		}

		//轉盤轉動動畫
		public void showWheelAni(int _iWheelValue, UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;
			//開始轉動
			m_wheel.showWheelSpin( _iWheelValue ,  closeWheel );
		}
		void closeWheel()
		{
			// The callback does not wait for the close animation; onShowAniEnd fires right after
			// showWheelClose is started.
			m_wheel.showWheelClose();
			onShowAniEnd();
		}

		//顯示飛機動畫
		public void showWalkAni(int _iTargetGrid, UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;

			m_v2MovePath = m_planeMoveData.getMovePath(_iTargetGrid);

			m_iStep = 0;

			// Zooms in on the first path point, then walks the path one segment per move.
			m_mapView.showMapZoomIn( m_v2MovePath[0] , showNextPlaneMove);
		}
		//顯示飛機移動動畫
		void showNextPlaneMove()
		{
			if (m_iStep + 1 < m_v2MovePath.Length)
			{
				// The pre-increment advances m_iStep. With 4 points, the plane moves 0 to 1, 1 to
				// 2 and 2 to 3, and the last segment (step 3) is flagged; the next call ends with
				// the station sound.
				m_planeMover.showMovePlane(	m_v2MovePath[m_iStep] , 
											m_v2MovePath[++m_iStep] , 
											onShowMoveEnd);
				m_SoundMgr.playSound( "ngFly",false,false, 1);
				m_gridMgr.showNextGrid(	m_iStep == m_v2MovePath.Length-1 ? true : false 
										, null);
			}
			else
			{
				m_SoundMgr.playSound( "ngStation",false,false, 1);
				onShowAniEnd();
			}
		}
		void onShowMoveEnd()
		{
			showNextPlaneMove();
		}

		//顯示星星加分動畫
		public void showStarAddWinAni(int _iOdds, int _iBet, int _iTotalScore, UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;

			m_SoundMgr.playSound( "ngBoom",false,false, 1);
			// Both reward paths show the grid reward, then the star animation from the current
			// grid's world position.
			m_gridMgr.showGridReward(washStarPoint);
		}
		//當前格子數字顆粒展開
		public void showStarMultWinAni(int _iOdds, UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;

			m_SoundMgr.playSound( "ngBoom",false,false, 1);
			m_gridMgr.showGridReward(  washStarPoint );
		}
		void washStarPoint()
		{
			m_starAni.showStarAni(m_gridMgr.getNowGridWorldPosition() , onShowAniEnd);
		}

		public void showAllMap(UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;

			m_mapView.showMapZoomOut(onShowAniEnd);
		}

		//顯示分數洗分
		public void showWashPointAni(int _iScore, UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;
			m_scoreView.playWashPointAni(_iScore , onWashPointEnd);
		}

		//顯示倍數洗分
		public void showXWashPointAni(int _iScore, UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;
			m_scoreView.playWashPointAni(_iScore , onWashPointEnd);
		}

		void onWashPointEnd()
		{
			onShowAniEnd();
		}

		//顯示遊戲結束動畫
		public void showTotalWinAni(int _iTotalWin, UnityAction _CallBack)
		{
			m_uaAniCallBack = _CallBack;

			// Auto mode and its canvas are turned off before the win display.
			turnOffAutoMode();
			m_SoundMgr.stopBGM();
			m_SoundMgr.playSound( "ngWin",false,false, 1);
			m_youWinAni.showTotalWinAni( _iTotalWin , waitForWinMusic);
		}

		void waitForWinMusic()
		{
			m_eventTriggerSkipWin.enabled = true;
			// The game-over callback waits 5 s unless skipGameEndDelay runs first.
			m_twGameEndDelayTimer = DOVirtual.DelayedCall(5, () =>
			{
				m_twGameEndDelayTimer = null;
				onShowAniEnd();
			});
		}

		public void skipGameEndDelay()
		{
			m_SoundMgr.stopSound("ngWin");
			m_eventTriggerSkipWin.enabled = false;

			// Clearing the tween reference in both paths makes the end callback fire only once,
			// whether the delay expires or is skipped.
			if (m_twGameEndDelayTimer != null)
			{
				m_twGameEndDelayTimer.Kill();
				m_twGameEndDelayTimer = null;

				onShowAniEnd();
			}
		}

		void onShowAniEnd()
		{
			if( m_uaAniCallBack != null )
				m_uaAniCallBack();
		}

		public void onStartClick()
		{
			// A manual spin cancels any pending auto-play countdown.
			m_autoPlayTimer.CancelDelay();
			if (m_uaSpinCallBack != null)
			{
				m_uaSpinCallBack();
			}
		}
		void turnOnAutoMode()
		{
			m_bAutoMode = true;
			m_canvasAryGameView[AUTO_CANV_INDEX].enabled = true;
			autoBet();
		}
		public void turnOffAutoMode()
		{
			m_bAutoMode = false;
			m_canvasAryGameView[AUTO_CANV_INDEX].enabled = false;
		}
		void autoBet()
		{
			m_wheel.setButtonON(false);
			onStartClick();
		}

		public void setMapGrid(SGridData[] _gridData)
		{
			m_gridMgr.setGridInfo(_gridData);
		}

		//Help close
		public void onHelpClose()
		{
			if( m_bReCountTimer )
			{
				m_wheel.setButtonON(true);
				m_bReCountTimer = false;
				startAutoCount();
			}

			m_SoundMgr.unPauseAllSound();
		}
		//Help Open
		public void onHelpOpen()
		{
			m_SoundMgr.pauseAllSound();

			// Only a countdown that is still pending gets suspended; the flag lets onHelpClose
			// re-enable the button and restart it.
			if( m_autoPlayTimer.bTimerActive == true )
			{
				m_autoPlayTimer.CancelDelay();
				m_wheel.setButtonON(false);
				m_bReCountTimer = true;
			}
		}
	}
}
