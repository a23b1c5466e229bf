/*
 * Sets up and drives the slot game's bottom control bar. Awake gives the background image its
 * sprite from a resource, clones each serialized panel prefab under that image and places it at
 * its configured offset. Start then initializes the clones, so Awake must run first. After that,
 * public calls and base-class overrides forward spin, bet, win and free-spin requests to the
 * matching panel. A game-state change reaches the spin and bet panels together and flips the home
 * and buy buttons the other way.
 */
using UnityEngine;
using UnityEngine.UI;
using Utility;

namespace Public
{
	//<summary>
	//	總控制,與外界溝通,與其它模組溝通訊息,外界直接呼叫下方程式,
	//  程式內透過monobehaviour delegate 通知各自控制方法,可自行選擇呼
	//  叫下方程式或自行呼叫monobehaviour中的控制
	//</summary>
	public class CGameControlMgr : CGameControlStructure 
	{
		/// <summary>
		/// Values looked up through GetButton; Mission has no case there, so it yields null.
		/// </summary>
		public enum EButtonType
		{
			SPIN,
			PLUS,		  
			SUB,		  
			INFO,
			STOP,
			AUTOSTP,	
			CUSTOMIZE,	
			Mission,
		}

		/// <summary>
		/// Only BG, WIN and TOTAL_BET_BG are mapped in GetImage; every task-related value yields
		/// null.
		/// </summary>
		public enum EImageType
		{
			BG,
			WIN,
			TOTAL_BET_BG,

			COMPELETE_REQUIR,
			BAR,
			BAR_BG,
			TASK_MESSAGE_BG,
			TASK_MESSAGE_LEFT,
			TASK_MESSAGE_RIGHT,
			TASK_MESSAGE_TITLE,
			TASK_MESSAGE_INNERFRAME,
			TASK_MESSAGE_COMPLETE,
		}

		[SerializeField]
		private Image						        m_imageBg;
		[SerializeField]
		private UIAllButton					  m_uiallbutton;
		[SerializeField]
		private UIInfo						        m_uiinfo;
		[SerializeField]
		private UITaskProgressSecondEdition	m_uitaskprogress;
		[SerializeField]
		private UITotalBet					        m_uitotalbet;
		[SerializeField]
		private UIWin						              m_uiwin;
		[SerializeField]
		private UIFreeSpinTip					      m_freeSpinTip;

		/// <summary>
		/// Local offsets applied to each cloned panel relative to the background image's transform.
		/// </summary>
		[SerializeField]
		private Vector3 m_v3UIAllButton 		  = Vector3.zero;
		[SerializeField]
		private Vector3 m_v3UIInfo 					  = Vector3.zero;
		[SerializeField]
		private Vector3 m_v3UITaskProgress 	= Vector3.zero;
		[SerializeField]
		private Vector3 m_v3UITotalBet 			  = Vector3.zero;
		[SerializeField]
		private Vector3 m_v3UIWin 					  = Vector3.zero;
		[SerializeField]
		private Vector3 m_v3UIFreeSpin 	      = Vector3.zero;



		void Awake()
		{
			base.Awake();

			// Every cloned panel is parented here, so they move and scale with the background
			// image.
			Transform _transform = m_imageBg.transform;

			m_imageBg.sprite 	= CGameControlResources.getResource( CGameControlResources.SPRITE_BG_DOWN ) as Sprite;
			// UI BG

			m_uiallbutton 	= Instantiate( m_uiallbutton, _transform) as UIAllButton;
			// Each prefab field is overwritten with its clone, so every later call acts on the
			// scene copy, not the prefab asset.
			m_uiallbutton.transform.localPosition = m_v3UIAllButton;

			m_uiinfo 		= Instantiate( m_uiinfo, _transform) as UIInfo;
			m_uiinfo.transform.localPosition = m_v3UIInfo;

			m_uitaskprogress 	= Instantiate( m_uitaskprogress, _transform) as UITaskProgressSecondEdition;
			m_uitaskprogress.transform.localPosition = m_v3UITaskProgress;

			m_uitotalbet 	= Instantiate( m_uitotalbet, _transform) as UITotalBet;
			m_uitotalbet.transform.localPosition = m_v3UITotalBet;

			m_uiwin 		= Instantiate( m_uiwin, _transform) as UIWin;
			m_uiwin.transform.localPosition = m_v3UIWin;

			m_freeSpinTip 		= Instantiate( m_freeSpinTip, _transform) as UIFreeSpinTip;
			m_freeSpinTip.transform.localPosition = m_v3UIFreeSpin;
		}

		// Use this for initialization
		void Start()
		{
			// Several panels receive this manager, giving them access to its state and overrides.
			m_uiallbutton.init( this );
			m_uiinfo.init();
			// The task panel gets the message and symbol-sprite callbacks before it is registered
			// through SetTask.
			m_uitaskprogress.init( startShowMessag, _CallbackSymbolSprite );
			SetTask(m_uitaskprogress);
			m_uitotalbet.init( this );
			m_uiwin.init( this );
			m_freeSpinTip.init();
		}

		// Update is called once per frame
		void Update()
		{
			base.Update();
		}

		void OnDestroy()
		{
			base.OnDestroy();
		}

		//------------------property-------------------------
		public GameHelp gamehelp
		{
			set{
				m_uiinfo.m_gamehelp = value;
			}
		}

		/// <summary>
		/// Returns null for any type without a case, which currently means Mission.
		/// </summary>
		public Button GetButton(EButtonType _eButtonType)
		{
			Button _btn = null;
			switch (_eButtonType)
			{
				case EButtonType.SPIN :
					_btn = m_uiallbutton.m_btnSpin;
					break;
				case EButtonType.PLUS :
					_btn = m_uitotalbet.m_btnPlus;
					break;
				case EButtonType.SUB :
					_btn = m_uitotalbet.m_btnSubtract;
					break;
				case EButtonType.INFO :
					_btn = m_uiinfo.m_btnInfo;
					break;
				case EButtonType.STOP :
					_btn = m_uiallbutton.m_btnStop;
					break;
				case EButtonType.AUTOSTP :
					_btn = m_uiallbutton.m_btnAutoSpin;
					break;
				case EButtonType.CUSTOMIZE :
					_btn = m_uiallbutton.m_btnCustomize;
					break;
			}
			return _btn;
		}

		//<summary>
		//	get UI material by enum
		//</summary>
		//<param="EImageType">material enum</param>
		//<returns name="Image">Return UI image</returns>
		public Image GetImage(EImageType _eImageType)
		{
			Image _image = null;
			switch (_eImageType)
			{
				case EImageType.BG :
					_image = m_imageBg;
					break;
				case EImageType.WIN :
					_image = m_uiwin.m_imageWin;
					break;
				case EImageType.TOTAL_BET_BG :
					_image = m_uitotalbet.m_imageTotalBet;
					break;
			}
			return _image;
		}


		// <summary>
		// shoCustomize
		// </summary>
		// <param name="_bShow">Show or main.</param>
		// <param name="sCountMsg"> customize limit number.</param>
		// <returns>void.</returns>
		public void showCustomize(bool _bShow, string sCountMsg = "")
		{
			m_uiallbutton.showCustomize(_bShow, sCountMsg);
		}


		// <summary>
		// set Spin_Button to Play.
		// </summary>
		// <returns>void.</returns>
		public void SetSpinImageToPlay()  
		{
			m_uiallbutton.SetSpinImageToPlay();
		}

		// <summary>
		// Set Spin_Button to Spin.
		// </summary>
		// <returns>void.</returns>
		public void setSpinImageToSpin()  
		{
			m_uiallbutton.setSpinImageToSpin();
		}

		//<summary>
		//	change spin status to playing
		//</summary>
		public void SetSpinStatusToPlaying()
		{
			// The buttons are locked first, then the state is marked PLAYING.
			setGameState( true );
			_stateGameState = CGameControlStructure.GameState.PLAYING;
		}

		// <summary>
		// when auto spin  on ,spin be clicked
		// </summary>
		// <returns>void.</returns>
		public void clickSpin()
		{
			m_uiallbutton.clickSpinBtn();
		}

		//At the close
		public override void setStopSpin()
		{
			// The current auto-spin flag is kept before the auto-spin button is switched off.
			m_bTempLastAutoSpinStatus = _bAutoSpin;
			m_uiallbutton.setAutoSpinOff();
		}

		//At the picture showing 
		public override void startAutoSpin()
		{
			m_uiallbutton.setAutoSpinRun();
		}

		public override void switchStopBtn( bool flag )
		{
			m_uiallbutton.switchStopBtn( flag );
		}

		// the winning money
		public override void setTotalWin( int money )
		{
			// Adds to the shown win amount, whereas fixTotalWin replaces it through SetWinMoney.
			// Both then redraw the win text.
			AddWinMoney(money);
			m_uiwin.setTxtMoney();
		}

		// <summary>
		//	Setting spin/button state
		// </summary>
		// <param name="bRunning">是否正在執行</param>
		// <returns name="">沒有回傳值</returns>
		public override void setGameState(bool bRunning)
		{
			// For example, with true the spin and bet panels enter their running state, and the
			// home and buy buttons are disabled. With false, both buttons are enabled again.
			setSpinGameState( bRunning );
			setBetGameState( bRunning );

			setBtnHomeEnable( !bRunning );
			SetBtnBuyEnable( !bRunning );
		}


		// <summary>
		// button Spin State
		// </summary>
		// <param name="bRunning">bRunning.</param>
		// <returns>void.</returns>
		public override void setSpinGameState(bool bRunning)
		{
			m_uiallbutton.setGameState( bRunning );
		}

		public override void setBetGameState(bool bRunning)
		{
			m_uitotalbet.setGameState( bRunning );
		}

		// Frame fix the winning money
		public void fixTotalWin( int money )
		{
			SetWinMoney( money );
			m_uiwin.setTxtMoney();
		}

		// every frame
		protected override void runControlEnd()
		{
			// With auto spin off, the button panel handles end-of-control itself. With it on, a
			// new spin starts only while bRunAutoSpin is set.
			if (!_bAutoSpin)
			{
				m_uiallbutton.runControlEnd();
			}
			else//AutoSpin mode
			{
				if (bRunAutoSpin)//running btn 
				{
					m_uiallbutton.runSpin();
				}
			}
		}

		protected override UITools.UICharGenerator getWinMoney()
		{
			return m_uiwin.m_chargeneratorMoney;
		}

		// normal bet money
		protected override void setMoneyText()
		{
			m_uitotalbet.SetTextBetMoney();
		}

		//<summary>
		//insert nor free spin UI
		//</summary>
		//<param name="bool">open or close flag</param>
		public override void setFreeSpin(bool bOpen)
		{
			if (bOpen)
			{
				// On opening, the stored bet is replaced by the free-spin bet, and the tip shows
				// the remaining spin count. Closing only leaves free-spin mode on the three panels
				// and does not restore the earlier bet.
				_iBetMoney  = m_freeSpinInfo.m_ushortBet;
				m_uitotalbet.setFreeSpinMode( true );
				m_uiallbutton.setFreeMode( true );
				m_freeSpinTip.setFreeMode( true );
				m_freeSpinTip.setFreeSpinCount( m_freeSpinInfo._byteFreeSpin );
			}
			else
			{
				m_uitotalbet.setFreeSpinMode( false );
				m_uiallbutton.setFreeMode( false );
				m_freeSpinTip.setFreeMode( false );
			}
		}

		protected override void refreshFreeSpinAndShowCongeratulation()
		{
			// The remaining count is refreshed only while the tip view is shown.
			if (m_freeSpinTip.m_bShowView)
			{
				m_freeSpinTip.setFreeSpinCount(m_freeSpinInfo._byteFreeSpin);
			}

			if (m_freeSpinInfo.m_bReadyEndFreeSpin)
			{
				// The flag is cleared before anything else runs, so ending free spin, refreshing
				// the lobby UI and opening the congratulation with the free-spin score happen once
				// per time the flag is set.
				m_freeSpinInfo.m_bReadyEndFreeSpin = false;
				setFreeSpin( false );

				Lobby.FreeSpin.CLobbyFreeSpinMgr._instaince.refreshUI();
				UIFreeSpinCongeratulations.openUIFreeSpinCongeratulation( m_freeSpinInfo._iWinScoreByFreeSpin );
			}
		}

	}
}
