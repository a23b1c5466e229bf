/*
 * Runs one spin of a fifteen-cell slot game: it starts the reels through CBarManager, passes the
 * stopped result to LineCheck, and chains animations, scoring and the payout through callbacks.
 * Each winning pass shows its score and lines, waits briefly, then OnAddScoreEnd resets the play
 * units and checks again until a pass finds no line. A result with three or more bonus symbols
 * first goes through a bonus request, whose reply enters BonusOver. The last pass reaches
 * RunBigWin, and both of its branches end in RunBigWinOver, which clears the round totals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Public;
using Utility;
using GameService011;
using UTimer_Test;

namespace GameService011
{
	public class GameService11Controler : MonoBehaviour
	{
		private CGameControlMgr m_ControllerMgr;

		private CGameControlBigWin	m_BigWin;
		private CBarManager		m_BarMgr;
		private LineCheck		m_LineCheck;
		private AniMgr			m_AniMgr;

		private PlayUnit[]		m_AryPLayUnit;
        /// <summary>
        /// Added in Awake; it schedules the delayed steps after each animation and the wash at the
        /// end of the round.
        /// </summary>
        private UTimer_Test.DelayTimer m_timerFake = null;
		private ComboScore		m_ShowScore;
        private UnityAction		m_unityactionBigWin = null;

		[SerializeField]
		private float			m_fEndDelay = 0.5f;

		[SerializeField]
		private GameObject		m_pBgCreater;

		[SerializeField]
		private GameObject		m_pLineObj;

		[SerializeField]
		private GameObject		m_pSpriteGroup;

		/// <summary>
		/// Score the server reports for the round; PrintTest compares it with the local total.
		/// </summary>
		private int				m_iServerScore = 0;
		public int	iServerScore
		{
			get { return m_iServerScore;}
			set { m_iServerScore = value; }
		}
		
        #region 計算分數
		private int				m_iBonusMoney = 0;
		/// <summary>
		/// Line winnings of the current pass. getScore adds to it and OnAddScoreEnd clears it
		/// before the next pass.
		/// </summary>
		private int				m_iWinMoney = 0;
		private int				m_iTotalMoney = 0;
        #endregion

		private byte[]			m_byteAryData;

        #region 連線Round數
		/// <summary>
		/// Counts the passes in this round that paid. It picks the win sound and is reset in
		/// RunBigWinOver.
		/// </summary>
		private int				m_iRound = 0;
		#endregion
		private int				m_iBetMoney;

		private static int		MAX_UNIT = 15;
		private int[]			m_iAryExtraData;
		List< LineData >		m_AryLineData;

		LineAniData				m_LineAniData = null;

		private void	Awake()
		{
			if( null == m_BarMgr )
				m_BarMgr = transform.GetComponent< CBarManager >();

			if( m_LineCheck == null )
				m_LineCheck = new LineCheck();

			if( null == m_AniMgr )
				m_AniMgr = new AniMgr();

			m_timerFake = gameObject.AddComponent( typeof( DelayTimer ) ) as DelayTimer;
			// Every reel stop is routed to OnBarStop, which starts the scoring chain.
			m_BarMgr.m_funFinish += OnBarStop;

			m_unityactionBigWin = new UnityAction(RunBigWinOver);

            if (null != m_pBgCreater)
            {
				GameObject pCreater = GameObject.Instantiate( m_pBgCreater, this.transform.parent );
            }

            if (null != m_pLineObj)
            {
				GameObject pLine = GameObject.Instantiate( m_pLineObj, this.transform.parent );
				m_LineAniData = pLine.GetComponent<LineAniData>();
            }

            if (null != m_pSpriteGroup)
            {
				GameObject pSpriteGroup = GameObject.Instantiate( m_pSpriteGroup, this.transform.parent );
            }

            m_LineAniData.transform.localScale = new Vector3(1, 1, 1);
            m_LineAniData.transform.localPosition = new Vector3(0, 0, 0);
		}

        /// <summary>
        /// 連線效果
        /// </summary>
        /// <param name="_go"></param>
        public void		SetWinEffect( GameObject _go )
		{
			Transform pWinEffect = _go.transform;
			pWinEffect.SetParent( this.transform.parent );
			pWinEffect.localScale = new Vector3( 1, 1, 1 );
			pWinEffect.localPosition = new Vector3( 0, 0, 0 );
			ComboScore pComboScore = _go.GetComponent( typeof( ComboScore ) ) as ComboScore ;
			m_ShowScore = pComboScore;
		}

        /// <summary>
        /// 大獎得分
        /// </summary>
        /// <param name="_go"></param>
        public void		SetBigWin( GameObject _go )
		{
			Transform pBigWin = _go.transform;
			pBigWin.SetParent( this.transform.parent.parent );
			pBigWin.localScale = new Vector3( 1, 1, 1 );
			pBigWin.localPosition = new Vector3( 0, 0, 0 );
			CGameControlBigWin pBigWinMgr = _go.GetComponent( typeof( CGameControlBigWin ) ) as CGameControlBigWin ;
			m_BigWin = pBigWinMgr;
		}

		private void	Update()
		{
			// Reel cells are ticked only after the first reel stop has fetched them; until then
			// the array is null.
			if( m_AryPLayUnit != null )
			{
				for( int i = 0; i < m_AryPLayUnit.Length; i++ )
				{
					if( null != m_AryPLayUnit[ i ] )
					{
						m_AryPLayUnit[ i ].UpdateTick();
					}
				}
			}
		}
		
		#region 轉輪控制
        /// <summary>
        /// 初始
        /// </summary>
        /// <param name="_GameControlMgr"></param>
        public void		Initial( CGameControlMgr	_GameControlMgr )
		{
			m_ControllerMgr = _GameControlMgr;
			SetBarPos();
			SoundMgr.GetInstance.PlayBGMusic();
		}

        /// <summary>
        /// 開始轉動
        /// </summary>
		public void		StartRun()
		{
			m_BarMgr.StartRun();
		}
		

		/// <summary>
        /// 取得後端資料
        /// </summary>
        /// <param name="_iAryResult"></param>
		public void		SetResult( int[] _iAryResult )
		{
			SoundMgr.GetInstance.PlayRollMusic( true );
			SoundMgr.GetInstance.PlaySound( (int)SoundMgr.EGameMusicType.START, false, 1.0f );
			
			m_BarMgr.SetResult( _iAryResult );
		}

		/// <summary>
        /// 製造假結果
        /// </summary>
        /// <param name="_iAryResult"></param>
		public void		ResetAssign( int[] _iAryResult )
		{
			m_BarMgr.ResetAssign( _iAryResult );
		}

        /// <summary>
        /// 從轉輪控制器取得目前下注的金額
        /// </summary>
        /// <returns></returns>
		public int		getBetMoney()
		{
			m_iBetMoney = m_ControllerMgr._iBetMoney;
			return m_iBetMoney;
		}
		#endregion

		/// <summary>
        /// 放入額外圖示資料
        /// </summary>
        /// <param name="ExtraData"></param>
		public	void	setExtraData( List< int > ExtraData )
		{
			m_iAryExtraData = new int[ ExtraData.Count ];
			for( int i = 0; i < m_iAryExtraData.Length; i++ )
			{
				m_iAryExtraData[ i ] = ExtraData[ i ];
			}
		}

		/// <summary>
        /// 儲存證見值，確認Bonus也寫入domoney
        /// </summary>
		public	void	setData( byte[] _byteAryData )
		{
			m_byteAryData = _byteAryData;
		}

		/// <summary>
        /// 當轉輪停掉確認結果+進行連線確認
        /// </summary>
		private	void	OnBarStop()
		{
			SoundMgr.GetInstance.PlayRollMusic( false );
			m_BarMgr.OnStop();

			// Play units, their animation wiring and the line objects are set up on the first
			// stop. Later stops reuse them while the array holds 15 units.
			if( m_AryPLayUnit == null || m_AryPLayUnit.Length != 15 )
			{
				m_AryPLayUnit = m_BarMgr.AryPlayUnit;
				m_AniMgr.setPlayUnit( m_AryPLayUnit );
				m_AniMgr.setBarUnit( m_BarMgr.AryBarUnit );
				AddLineVec();
			}
			m_AniMgr.AniReset();
			// Line scores are scaled by the bet read now. LineCheck calls OnLineCheckOver before
			// CheckData returns.
			m_LineCheck.CheckData( m_BarMgr.getResult(), m_ControllerMgr._iBetMoney, OnLineCheckOver );
		}

		/// <summary>
        /// 檢查連線完成
        /// </summary>
        /// <param name="_AryLineData"></param>
        /// <param name="_bBonus"></param>
		private	void	OnLineCheckOver( List< LineData > _AryLineData,bool _bBonus )
		{
			// A null or empty list ends the round. A bonus result plays the bonus animation and
			// leaves scoring to BonusOver. A plain win is scored and its lines drawn before the
			// win animation.
			if( _AryLineData != null )
			{
				if( _AryLineData.Count > 0 )
				{
					m_AryLineData = _AryLineData;
					if( _bBonus )
					{
						SoundMgr.GetInstance.PlayWinSound( m_iRound );
						
						m_AniMgr.PlayWinAni( _AryLineData , _bBonus, m_iAryExtraData, OnBonusAniEnd );
					}
					else
					{
						ShowScore();
						ShowLine();
						m_AniMgr.PlayWinAni( _AryLineData , _bBonus, m_iAryExtraData, OnAniEnd );
					}
				}
				else
				{
					OnComplete();
				}
			}
			else
			{
				OnComplete();
			}
		}

		// 假加分結束
        /// <summary>
        /// 加分完畢
        /// </summary>
		private	void	OnAddScoreEnd()
		{
			// The pass win is cleared before rechecking so getScore does not add it again. The
			// play units are then reset and the result rechecked, so passes repeat until
			// OnLineCheckOver gets an empty list.
			m_iWinMoney = 0;
			//重啟下一輪
			m_BarMgr.ResetPlayUnit();
			m_AniMgr.setPlayUnit( m_BarMgr.AryPlayUnit );
			m_LineCheck.CheckData( m_BarMgr.getResult(), m_ControllerMgr._iBetMoney, OnLineCheckOver );
		}

		/// <summary>
        /// 完成一次連線
        /// </summary>
		private	void	OnComplete()
		{
			RunBigWin();
		}

        /// <summary>
        /// print到控制台
        /// </summary>
		private	void	PrintTest()
		{
			string sTheTime = System.DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss" );
			// With a server score of 500 and a bonus of 200, any total other than 700 is logged as
			// a mismatch along with the packet. A matching total is logged as the end of the
			// round.
			if( m_iServerScore + m_iBonusMoney != m_iTotalMoney )
			{
				CFileManager.GetInstance().WriteOrdinary( true, sTheTime + " Game011Service 分數錯誤!正確：" + ( m_iServerScore + m_iBonusMoney ) + "錯誤：" + m_iTotalMoney + " [Game] Packet:" + CArrays.ToString(m_byteAryData) , "GameDataLog" );
			}
			else
			{
				DebugMgr.Log( "此局結束," + m_iTotalMoney );
				CFileManager.GetInstance().WriteOrdinary( true, sTheTime + " Game011Service 此局結束," + m_iTotalMoney, "GameDataLog" );
			}
		}

        /// <summary>
        /// 執行大獎
        /// </summary>
		private	void	RunBigWin()
		{
			// A win of at least thirty times the bet gets the big-win panel: with a bet of 1000,
			// 30000 shows the panel and 29999 shows the plain win popup.
			if( m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney*30 )
			{
				m_BigWin.showBigWinMoney( m_ControllerMgr.iWinMoney, m_ControllerMgr._iBetMoney, m_unityactionBigWin );
				m_ControllerMgr.readyShareMessage();
			}
			else
			{
				m_ShowScore.showYouWin( m_ControllerMgr.iWinMoney, RunBigWinOver );
			}
		}

		// 洗分
		private	void	RunBigWinOver()
		{
			// The wash runs after m_fEndDelay seconds, but the totals and the round count are
			// cleared at once.
			m_timerFake.DelayTimeToDo( m_fEndDelay, m_ControllerMgr.startWashPoint );
			m_iTotalMoney = 0;
			m_iBonusMoney = 0;
			m_iRound = 0;
		}

        /// <summary>
        /// 劃線結束，驅動假的加分
        /// </summary>
		private	void	OnAniEnd()
		{
			//延遲0.5秒
			m_timerFake.DelayTimeToDo( 0.5f, OnAddScoreEnd );
		}

	    /// <summary>
        /// 劃線結束，進入主玩法判定
        /// </summary>
		private	void	OnBonusAniEnd()
		{
		    SoundMgr.GetInstance.DestroyBGMusic();

			// Offline, the bonus ends at once with a payout of zero. Online, a 0x13 request is
			// sent; GameService11Main.NetworkHandle passes the reply to BonusMgr, which later
			// calls BonusOver.
			if(GameNetworkMgr._bOffline)
			{
				BonusOver(0);
			}
			else
			{
				bool bSand = GameNetworkMgr.Current.su(new byte[] { 0x13 });
			}
		}

        /// <summary>
        /// bonus發送骰子結束
        /// </summary>
        /// <param name="_iBonusMoney"></param>
		public	void	BonusOver( int _iBonusMoney )
		{
			SoundMgr.GetInstance.PlayBGMusic();
			m_iTotalMoney += _iBonusMoney;
			m_iBonusMoney += _iBonusMoney;
			m_ControllerMgr.setTotalWin( _iBonusMoney );
			ShowScore();
			ShowLine();
			// Line wins found together with the bonus are scored and drawn only here, after the
			// bonus payout. The chain then resumes at OnAniEnd, as it does after a plain win.
			m_AniMgr.BonusOverCheck( OnAniEnd );
		}

        /// <summary>
        /// 複製有5個牌組
        /// </summary>
		private void	SetBarPos()
		{
			m_BarMgr.SetBarPos();
		}

		/// <summary>
        /// 取得賺的分數
        /// </summary>
        /// <param name="_AryLineData"></param>
		private	void	getScore( List< LineData > _AryLineData )
		{
			if( _AryLineData != null )
			{
				if( _AryLineData.Count > 0 )
				{
					// Bonus entries add nothing here, because setBonusData never sets a score.
					for( int i =0; i < _AryLineData.Count;i++ )
					{
						m_iWinMoney += _AryLineData[ i ].iScore;
					}
				}
			}
		}

		/// <summary>
        /// 顯示連線
        /// </summary>
		private	void	ShowLine()
		{
			for( int i=0;i < m_AryLineData.Count;i++ )
			{
				// Bonus entries keep the default index of -1 and are skipped, so only paying lines
				// are drawn.
				if( m_AryLineData[ i ].iLine != -1 )
				{
					m_LineAniData.showLine( m_AryLineData[ i ].iLine );
				}
			}
		}

        /// <summary>
        /// 顯示分數
        /// </summary>
		private	void	ShowScore()
		{
			getScore( m_AryLineData );
			
			// A pass with no line winnings, such as a bonus-only result, leaves the round count
			// and totals unchanged.
			if( m_iWinMoney > 0 )
			{
				m_iRound++;
				
				m_iTotalMoney += m_iWinMoney;
				
				SoundMgr.GetInstance.PlayWinSound( m_iRound );
				m_ControllerMgr.setTotalWin( m_iWinMoney );
				
			}
		}

		/// <summary>
        /// 更行連線
        /// </summary>
		private	void	AddLineVec()
		{
			m_LineAniData.AddLine();
		}
	}
}
