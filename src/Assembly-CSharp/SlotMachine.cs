/*
 * Runs a roller slot game as a state machine that Update advances. StartSlot spins the SlotRoller
 * components and asks for a result, SetResult stores that result, and StopSlot halts the rollers,
 * called either by the player or by a timer. Once every roller has settled, the icons on screen
 * are checked against result4Check, and calculateScore turns the grid into LinesData entries in
 * linePool. The SHOW state then flashes each winning entry in turn, followed by an optional bonus
 * round and the big-win or wash-point hand-off to the control manager. Nothing in Update runs
 * until SetInit has supplied data and Init has found every roller built.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace GameService005
{
	public class SlotMachine : MonoBehaviour
	{
		public Public.CGameControlMgr controllerMgr;

		public Public.CGameControlWinEffect m_WinEffect; 
		public Public.CGameControlBigWin m_BigWin; 
		[SerializeField]
		private GameObject m_prefabIconFx;
		[SerializeField]
		private Transform m_tfIconFx;
		[SerializeField]
		private CGame05Tester m_Tester;

		/// <summary>
		/// Callbacks passed to the win effect and the big win. They are built in init(), so init
		/// must run before the first SHOW cycle or RunBigWin call, or these fields are still null
		/// when passed.
		/// </summary>
		private UnityEngine.Events.UnityAction m_unityactionWinEffect;
		private UnityEngine.Events.UnityAction m_unityactionBigWin;

		// Testing Varibles
		private int[] result4Check = new int[] { 3, 10, 1, 0, 5, 2, 2, 7, 8, 1, 0, 7, 4, 10, 4, 7, 8, 1, 7 };

		public enum MachineState
		{
			IDLE, RUN, STOP, CALCULATE, SHOW, BONUS
		}

		[SerializeField]
		private int betMoney = 100;
		public MachineState state;
		public SlotRoller[] roller;
		public AudioClip[] audioClip;
		[SerializeField]
		private CGame05Main game05Main;
		private int winMoney = 0;
		private bool isInit = false;
		private bool isInitData = false;
		private bool canStop = false;
		private bool canShowStopBtn = false;
		/// <summary>
		/// Window in seconds, counted once all rollers reach max speed and the result has arrived.
		/// During it the stop button is offered; when it runs out StopSlot is called automatically.
		/// </summary>
		private float canPressStopBtnTime = 0.75f;
		private bool isRollerShock = false;
		private bool isRollerIdle = false;
		private bool isCheckOK = false;

		[HideInInspector]
		public byte[] m_btData;

		private IIconFX IconFX;
		private LinesData tmpLineDate;
		private List<LinesData> linePool;
		/// <summary>
		/// Next linePool slot that recordSingleLine writes; reset to 0 at the start of each
		/// calculation.
		/// </summary>
		private int recordIndex = 0;
		/// <summary>
		/// Per-roller match counts for the line being built, indexed by roller number. Its five
		/// entries set the maximum roller count the scoring supports.
		/// </summary>
		private int[] tmpComposeOddsNum = new int[5];

		private float times = 0;
		private float startTimeDuration;

		private float lastShowTime = 0;
		private float lastShowCDTime = 0;
		private int allBeShowCount = 0;
		private bool isShow = false;
		private bool isBONUS = false;
		private float lastBonusCallbackTime = 0;
		private float lastTotalWinTime = 0;
		private float showAnimDuration = 1.5f;
		private float showAnimCDDuration = 0.5f;
		private float showBonusWinDuration = 0.5f;
		private float showTotalWinDuration = 0.5f;
		private int bonusScore = 0;
		private bool isShowBonusWin = false;
		private bool isBonusEnd = true;
		private bool isGetResult = false;

		private AudioPlayer rollerSound = null;
		private AudioPlayer winSound = null;
		/// <summary>
		/// Loop counters shared by every method of this class. A method that loops overwrites the
		/// caller's value, and RunSetTotalWin reads i after the loops have run.
		/// </summary>
		int i = 0;
		int j = 0;
		int k = 0;
		int m = 0;
		int n = 0;
		int x = 0;
		string errorLog = "";
		/// <summary>
		/// Delayed RunBigWin call used in auto spin; killed in OnDestroy so it cannot fire after
		/// this object is gone.
		/// </summary>
		Tween m_twWaitEndSpin;

		private void Awake()
		{
			state = MachineState.IDLE;
		}

		/// <summary>
		/// StartSlot and StopSlot ignore these events unless the machine is in IDLE or RUN
		/// respectively, so repeated events are harmless.
		/// </summary>
		public void setGameControlMgr(Public.CGameControlMgr _gameControlMgr)
		{
			controllerMgr = _gameControlMgr;
			// Add Game Control Events into the SlotMachine Sequence
			controllerMgr.onStartGame.AddListener(StartSlot);
			controllerMgr.onPauseGame.AddListener(StopSlot);
		}

		/// <summary>
		/// Reparents the win-effect object beside this machine at unit scale and the origin, then
		/// keeps its component for SHOW.
		/// </summary>
		public void SetWinEffect(GameObject _go)
		{
			Transform tfWinMoney = _go.transform;
			tfWinMoney.SetParent(this.transform.parent);
			tfWinMoney.localScale = new Vector3( 1f, 1f, 1f );
			tfWinMoney.localPosition = new Vector3( 0f, 0f, 0f );
			Public.CGameControlWinEffect component = _go.GetComponent(typeof(Public.CGameControlWinEffect)) as Public.CGameControlWinEffect;
			m_WinEffect = component;
		}

		/// <summary>
		/// Same as SetWinEffect, but the big-win object is parented under game05Main.
		/// </summary>
		public void SetBigWin(GameObject _go)
		{
			Transform tfWinMoney = _go.transform;
			tfWinMoney.SetParent(this.game05Main.transform);
			tfWinMoney.localScale = new Vector3( 1f, 1f, 1f );
			tfWinMoney.localPosition = new Vector3( 0f, 0f, 0f );
			Public.CGameControlBigWin component = _go.GetComponent(typeof(Public.CGameControlBigWin)) as Public.CGameControlBigWin;
			m_BigWin = component;
		}

		public void init()
		{
			if (this.game05Main.m_bOffline)
			{
				m_Tester.gameObject.SetActive( true );
			}

			m_unityactionWinEffect = new UnityEngine.Events.UnityAction( RunSetTotalWin );
			m_unityactionBigWin = new UnityEngine.Events.UnityAction( RunStartWashPoint );
		}

		/// <summary>
		/// One-time setup, called from SetInit. It returns early while any roller is unbuilt or no
		/// initial data has arrived; in that case isInit stays false and Update does nothing.
		/// </summary>
		private void Init()
		{
			if (this.game05Main.m_bOffline)
			{
				this.game05Main.gameInitialData( m_Tester.btInitPaket);
			}
			else
			{
				m_Tester.gameObject.SetActive( false );
			}

			// === 開始檢查 ===
			// 先檢查轉輪有沒有被Init,沒被init就return,要等到被Init
			bool isRollerInit = true;
			// SlotRoller builds its units lazily in its own first Update, so this can fail if
			// SetInit arrives before the rollers have updated.
			for (i = 0; i < roller.Length; i++)
			{
				if (!roller[i].isInit)
				{
					isRollerInit = false;
				}
			}

			if (!isRollerInit)
			{
				return;
			}

			// 其次檢查後端有沒有送進來的initial data
			// 沒有被init就return,要等到被Init
			if (!isInitData)
			{
				return;
			}

			// 生成FX
			GameObject goIconFx = GameObject.Instantiate( m_prefabIconFx, m_tfIconFx );
			IconFX = goIconFx.GetComponent( typeof(IIconFX) ) as IIconFX;
			IconFX.init( 19, roller );

			// 加入光框
			k = 0;
			// The frame index k runs across rollers in order. Only the first slotUnitCount units
			// of each roller get a frame, although each roller holds one spare unit.
			for (i = 0; i < roller.Length; i++)
			{
				for (j = 0; j < roller[i].slotUnitCount; j++)
				{
					IconFX.instantiateFlashFrames( k, roller[i].slotUnitList[j].gameObject );
					k++;
				}
			}

			// 加入各轉輪對應的圖示
			int a = 0;
			// Seeds the visible icons from result4Check, using the same flattened order as
			// everywhere else.
			for (i = 0; i < roller.Length; i++)
			{
				for (j = 0; j < roller[i].result.Length; j++)
				{
					roller[i].slotUnitList[j].isCalculated = false;
					roller[i].slotUnitList[j].setIcon(result4Check[ a ]);
					roller[i].slotUnitList[j].icon.enabled = true;
					a++;
				}
			}

			// linePool starts with a single entry; recordSingleLine grows it as more lines are
			// recorded.
			tmpLineDate = new LinesData();
			linePool = new List<LinesData>();
			linePool.Add(new LinesData());

			MusicPlayer.playMusicByClip(audioClip[0]);
			isInit = true;
		}

		private void Update()
		{
			// 初始化沒完成開始Update,因為要init 轉輪
			if (!isInit)
			{
				return;
			}

			// === 狀態處理 ===

			// 待機
			if (state == MachineState.IDLE)
			{

			}
			// 開轉
			else if (state == MachineState.RUN)
			{
				// Stopping is allowed only once every roller reports max speed.
				canStop = true;
				for (i = 0; i < roller.Length; i++)
				{
					if (!roller[i].isMaxSpeed)
					{
						canStop = false;
						break;
					}
				}

				// 切換停止按鈕(計時器)
				if (canStop && isGetResult) // 收到結果才可以執行倒數計時
				{
					times += Time.deltaTime;

					if (times < canPressStopBtnTime)
					{
						// 詢問是否可以顯示停止按鈕(做一次詢問動做)
						if (canShowStopBtn)
						{
							canShowStopBtn = false;	// Just Di It Once!

							if (!controllerMgr._bAutoSpin)
							{
								controllerMgr.switchStopBtn(true);
							}
						}
					}
					else
					{
						// This flag must be cleared first because StopSlot returns while
						// canShowStopBtn is true.
						canShowStopBtn = false;
						StopSlot();

					}
				}
			}
			// 倒轉待停止
			else if (state == MachineState.STOP)
			{
				// Waits until roller 2 reaches SHOCK, then plays the landing sound and stops the
				// spin loop. isRollerShock keeps this from repeating on later frames.
				if (!isRollerShock)
				{
					if (roller[2].state == SlotRoller.RollerState.SHOCK)
					{
						isRollerShock = true;
						if (isRollerShock == true)
						{
							SoundPlayer.PlaySound(audioClip[3], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1.0f);
							if (rollerSound != null)
							{
								rollerSound.Stop();
							}
						}
					}
					else
					{
						return;
					}
				}

				// Returns every frame until all rollers are IDLE, so isRollerIdle is only acted on
				// once the loop completes.
				for (i = 0; i < roller.Length; i++)
				{
					if (roller[i].state == SlotRoller.RollerState.IDLE)
					{
						isRollerIdle = true;
					}
					else
					{
						return;
					}
				}

				if (isRollerIdle == true)
				{
					// Compares each shown sprite with the sprite for result4Check in flattened
					// order. Any mismatch skips scoring and returns to IDLE, and the mismatch
					// details are appended to errorLog.
					k = 0;
					errorLog = string.Empty;
					isCheckOK = true;
					for (i = 0; i < roller.Length; i++)
					{
						for (j = 0; j < roller[i].result.Length; j++)
						{
							if (roller[i].slotUnitList[j].icon.sprite != SpriteCollection.instance.slotIcons[result4Check[k]])
							{
								isCheckOK = false;
								errorLog += "NO." + k + " ,Show:" + roller[i].slotUnitList[j].icon.sprite.name + " ,Right:" + SpriteCollection.instance.slotIcons[result4Check[k]].name + " , \n";
							}

							k++;
						}
					}

					if (isCheckOK)
					{
						state = MachineState.CALCULATE;
					}
					else
					{
						state = MachineState.IDLE;
					}

					isRollerIdle = false;
					isRollerShock = false;
				}
			}
			// 計算掉落數
			else if (state == MachineState.CALCULATE)
			{
				// calculateScore fills linePool and itself switches the state to SHOW. The resets
				// that follow restart the display cycle, with the clock starting at 2 s.
				calculateScore();
				times = 2f;
				lastShowTime = 0;
				lastShowCDTime = 0;
				recordIndex = 0;
				allBeShowCount = 0;
				isShow = false;
				isBONUS = false;
				for (i = 0; i < linePool.Count; i++)
				{
					if (linePool[i].beShow)
					{
						allBeShowCount++;
					}
				}
			}
			// 顯示中獎
			else if (state == MachineState.SHOW)
			{
				times += Time.deltaTime;
				if (times > startTimeDuration) // Small Start Delay For Show Animation
				{
					// Alternates between two phases: an open frame is closed after
					// showAnimDuration (1.5 s), then the next pending line opens after
					// showAnimCDDuration (0.5 s). Example: three winning lines open at 0, 2 and 4
					// s, and at 6 s the scan finds none left.
					if (isShow)
					{
						if (times - lastShowTime > showAnimDuration)
						{
							// 關框
							IconFX.CloseFlashFrame();
							lastShowCDTime = times;
							isShow = false;
						}
					}
					else
					{
						if (times - lastShowCDTime > showAnimCDDuration)
						{
							// 開框
							if (!isBONUS)
							{
								// Opens the first line still flagged beShow. Its flag is copied
								// into tmpBeShow for ReplayFlashFrame and then cleared, so the
								// next pass picks the following line.
								bool isLoopNoBonus = true;
								for (i = 0; i < linePool.Count; i++)
								{
									if (linePool[i].beShow)
									{
										allBeShowCount--;
										// Every branch shows the line's score divided by 10, the
										// same scale as winMoney, and hands over the
										// RunSetTotalWin callback.
										if (allBeShowCount == 1)
										{
											if (linePool[i + allBeShowCount].isBonus)
											{
												m_WinEffect.showEarnMoney( linePool[i].score / 10, m_unityactionWinEffect, showAnimDuration );
											}
											else
											{
												m_WinEffect.showEarnMoney( linePool[i].score / 10, m_unityactionWinEffect, showAnimDuration );
											}
										}
										else if (allBeShowCount == 0)
										{
											m_WinEffect.showEarnMoney( linePool[i].score / 10, m_unityactionWinEffect, showAnimDuration );
										}
										else
										{
											m_WinEffect.showEarnMoney( linePool[i].score / 10, m_unityactionWinEffect, showAnimDuration );
										}
										linePool[i].tmpBeShow = linePool[i].beShow;
										linePool[i].beShow = false;
										IconFX.ShowFlashFrame(linePool[i].singleLine, result4Check);

										// Stops the win clip if it is still playing before
										// restarting it, so lines shown close together do not
										// stack the sound.
										if (winSound != null)
										{
											if (winSound.clip == audioClip[4])
											{
												if (winSound.isPlaying)
												{
													winSound.Stop();
												}
											}
										}
										winSound = SoundPlayer.PlaySound(audioClip[4], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.5f);

										isLoopNoBonus = false;
										// isBONUS sends the next cooldown into the BONUS state.
										// Clearing isBonus means ReplayFlashFrame later shows this
										// line without starting another bonus round.
										if (linePool[i].isBonus)
										{
											isBONUS = true;
											linePool[i].isBonus = false; //BONUS 不再計算直向
										}
										isShow = true;
										lastShowTime = times;
										break;

									}
								}
								// realWin到此為止
								if (isLoopNoBonus)
								{
									state = MachineState.IDLE;
									if (controllerMgr._bAutoSpin)
									{
										m_twWaitEndSpin = DOVirtual.DelayedCall(0.6f, RunBigWin);	// 下達直接重轉，拖秒數等待 Big win 回傳，以免回應過快沒有等待到動畫
									}
									else
									{
										RunBigWin();
									}
								}

							}
							else
							{
								// isBonusEnd stays false until BonusEndCallBack arrives. Online
								// play sends the request; offline play feeds the tester's bonus
								// packet straight to RcvBonus.
								state = MachineState.BONUS;
								isBonusEnd = false;
								if (!this.game05Main.m_bOffline)
								{
									MusicPlayer.Stop();
									GameNetworkMgr.Current.su(new byte[] {19});
								}
								else
								{
									this.game05Main.RcvBonus( this.m_Tester.btAryBonusPaket );
								}

							}
						}
					}
				}
			}
			// BONUS
			else if (state == MachineState.BONUS)
			{
				// After the callback, the total win is set once showBonusWinDuration has passed.
				// After a further showTotalWinDuration the frames close, the big-win check runs,
				// and the machine returns to IDLE.
				if (isBonusEnd)
				{
					times += Time.deltaTime;
					if (times - lastBonusCallbackTime > showBonusWinDuration)
					{
						// 先計一次分數
						if (isShowBonusWin)
						{
							lastTotalWinTime = times;
							controllerMgr.setTotalWin(bonusScore);
							isShowBonusWin = false;
						}
						// 等待N秒後開始下一場
						if (times - lastTotalWinTime > showTotalWinDuration)
						{
							IconFX.CloseFlashFrame();
							RunBigWin();
							state = MachineState.IDLE;
						}
					}
				}
			}
		}

		void OnDestroy()
		{
			MusicPlayer.Stop();

			if (m_twWaitEndSpin != null)
				this.m_twWaitEndSpin.Kill();
			if (rollerSound != null)
			{
				rollerSound.Stop();
			}
		}

		// === 積分原則 ===
		// 1.五條轉輪積分計算，結果要不彈回盛裡個結果
		public void calculateScore()
		{
			recordIndex = 0;
			//分數
			int index = 0;
			int offBonusNum = 0;
			int allOffBonusNum = 0;
			// Clears the flags of every pool entry, so entries left over from earlier spins beyond
			// recordIndex are never shown.
			for (n = 0; n < linePool.Count; n++)
			{
				linePool[n].beShow = false;
				linePool[n].tmpBeShow = false;
				linePool[n].isBonus = false;
			}

			// 1.第1~5轉輪，直向結果
			// 第k個轉輪
			// 左往右檢查
                k = 0;
				// 目前轉輪上的第i個項目
				for( i= 0; i < roller[k].result.Length; i++ )
				{
					for (n = 0; n < tmpComposeOddsNum.Length; n++)
					{
						tmpComposeOddsNum[n] = 0;
					}

					// 如果沒有被檢查過
					if (roller[k].slotUnitList[i].isCalculated == false)
					{
						roller[k].slotUnitList[i].isCalculated = true;
						index = 0;
						// === 暫存檯歸零 ===
						for (n = 0; n < tmpLineDate.singleLine.Length; n++)
						{
							tmpLineDate.singleLine[n] = false;
							tmpLineDate.beShow = false;
							tmpLineDate.score = 0;
							tmpLineDate.isBonus = false;
						}

						// === 存入 ===
						// 1 第j 個轉輪
						for (j = 0; j < roller.Length; j++)
						{
							// 目前轉輪上的第i個項目
							int sameIconNum = 0;
							for (m = 0; m < roller[j].result.Length; m++)
							{
								// 排除聖甲蟲
								if (roller[k].slotUnitList[i].iconNumber != 9)
								{
									// 排除目標為Bonus 狀態
									if (roller[k].slotUnitList[i].iconNumber != 10)
									{
										// 判斷是不是同樣結果
										if (roller[k].slotUnitList[i].iconNumber == roller[j].slotUnitList[m].iconNumber || roller[j].slotUnitList[m].iconNumber == 0)
										{
											sameIconNum++;
											tmpLineDate.singleLine[index] = true;
											roller[j].slotUnitList[m].isCalculated = true;
										}
									}
								}
								index++;
							}

							// 到此可獲得目前這個轉輪，所持有的連線數(滾輪方向)
							if (sameIconNum != 0)
							{
								tmpComposeOddsNum[j] = sameIconNum;
							}
							else
							{
								break;
							}
						}
					}


					// 統計質
					// 項數總和
					int offSum = 0;
					// 滾輪方向
					int composeOddsNumPow = 1;
					// offSum is the number of consecutive rollers with a match, counted from
					// roller 0.
					for (n = 0; n < tmpComposeOddsNum.Length; n++)
					{
						if (tmpComposeOddsNum[n] != 0)
						{
							offSum++;
						}
						else
						{
							break;
						}
					}

					/////  第j 個轉輪
					/// //--------------
					if (offSum >= 3) // 連賺小於3不計分
					{
						// 中獎項相加歸倍
						for (n = 0; n < tmpComposeOddsNum.Length; n++)
						{
							if (tmpComposeOddsNum[n] != 0)
							{
								composeOddsNumPow *= tmpComposeOddsNum[n];
							}
							else
							{
								break;
							}
						}
						// 滾輪賠率項
						int score = betMoney *  composeOddsNumPow
							* OddsData.iconBase[roller[k].slotUnitList[i].iconNumber][offSum - 3];

						// Example: counts {2,1,3,0,0} give offSum 3 and a multiplier of 2*1*3 = 6,
						// so with betMoney 100 the score is 600 times OddsData.iconBase[icon][0].
						// A run of 4 or 5 rollers reads column 1 or 2.
						winMoney += score;
						tmpLineDate.beShow = true;
						tmpLineDate.score = score;
						recordSingleLine();
					}
				}


			// 2 第5轉輪，第i個項目
			// 右往左檢查i

			k = 4;
			// Mirror pass that starts from roller 4's cells, last row first, with index counting
			// down from the last flattened cell. Cells claimed in the left pass are not used as
			// starting points but can still be matched.
			for (i = roller[k].result.Length - 1; i >= 0; i--)
			{
				for (n = 0; n < tmpComposeOddsNum.Length; n++)
				{
					tmpComposeOddsNum[n] = 0;
				}

				// 如果沒有被檢查過
				if (roller[k].slotUnitList[i].isCalculated == false)
				{
					roller[k].slotUnitList[i].isCalculated = true;

					index = tmpLineDate.singleLine.Length - 1;
					// === 暫存檯歸零 ===
					for (n = 0; n < tmpLineDate.singleLine.Length; n++)
					{
						tmpLineDate.singleLine[n] = false;
						tmpLineDate.beShow = false;
						tmpLineDate.score = 0;
						tmpLineDate.isBonus = false;
					}

					// === 存入 ===
					// 1 倒數第j 個轉輪
					for (j = roller.Length - 1 ; j >= 0; j--)
					{
						// 目前轉輪上的第i個項目
						int sameIconNum = 0;
						for (m = roller[j].result.Length - 1; m >= 0; m--)
						{
							// 排除聖甲蟲
							if (roller[k].slotUnitList[i].iconNumber != 9)
							{
								// 排除目標為Bonus 狀態
								if (roller[k].slotUnitList[i].iconNumber != 10)
								{
									// 判斷是不是同樣結果
									if (roller[k].slotUnitList[i].iconNumber == roller[j].slotUnitList[m].iconNumber || roller[j].slotUnitList[m].iconNumber == 0)
									{
										sameIconNum++;
										tmpLineDate.singleLine[index] = true;
										roller[j].slotUnitList[m].isCalculated = true;
									}
								}
							}
							index--;
						}
						// 到此可獲得目前這個轉輪，所持有的連線數(滾輪方向)
						if (sameIconNum != 0)
						{
							tmpComposeOddsNum[j] = sameIconNum;
						}
						else
						{
							break;
						}
					}
				}
				// 倒數項總和
				int offSum = 0;
				// 滾輪方向
				int composeOddsNumPow = 1;
				// Here offSum counts consecutive matching rollers backward from the last roller.
				for (n = tmpComposeOddsNum.Length - 1; n >= 0 ; n--)
				{
					if (tmpComposeOddsNum[n] != 0)
					{
						offSum++;
					}
					else
					{
						break;
					}
				}
				/////  第j 個轉輪
				/// //--------------
				if (offSum >= 3) // 連賺小於3不計分
				{
					// 中獎項相加歸倍
					for (n = tmpComposeOddsNum.Length - 1; n >= 0; n--)
					{
						if (tmpComposeOddsNum[n] != 0)
						{
							composeOddsNumPow *= tmpComposeOddsNum[n];
						}
						else
						{
							break;
						}
					}
					// 滾輪賠率項
					int score = betMoney *  composeOddsNumPow
						* OddsData.iconBase[roller[k].slotUnitList[i].iconNumber][offSum - 3];
					winMoney = winMoney + score;
					tmpLineDate.beShow = true;
					tmpLineDate.score = score;
					recordSingleLine();
				}
			}


			// 計算聖甲蟲
			for (n = 0; n < tmpComposeOddsNum.Length; n++)
			{
				tmpComposeOddsNum[n] = 0;
			}
			index = 0;
			//暫存檯歸零
			for (n = 0; n < tmpLineDate.singleLine.Length; n++)
			{
				tmpLineDate.singleLine[n] = false;
				tmpLineDate.beShow = false;
				tmpLineDate.score = 0;
			}
			// 檢查0~4
			for (i = 0; i < roller.Length; i++)
			{

				// 目前轉輪上的第j個項目
				for (int j = 0; j < roller[i].result.Length; j++)
				{
					if (roller[i].slotUnitList[j].iconNumber == 9)
					{
						roller[i].slotUnitList[j].isCalculated = true;
						tmpLineDate.singleLine[index] = true;
						offBonusNum++;
					}
					index++;
				}
			}
			//與結果
			if (offBonusNum > 2)
			{
				float beatleScore = 0;
				beatleScore = betMoney * OddsData.iconBase[9][offBonusNum - 3];
				winMoney += (int)beatleScore;
				tmpLineDate.beShow = true;
				tmpLineDate.score = (int)beatleScore;
				recordSingleLine();
			}

			// 計算Bonus
			for (n = 0; n < tmpComposeOddsNum.Length; n++)
			{
				tmpComposeOddsNum[n] = 0;
			}
			index = 0;
			//暫存檯歸零
			for (n = 0; n < tmpLineDate.singleLine.Length; n++)
			{
				tmpLineDate.singleLine[n] = false;
				tmpLineDate.beShow = false;
				tmpLineDate.score = 0;
			}
			// 檢查0~4
			for (i = 0; i < roller.Length; i++)
			{
				// 目前轉輪上的第j個項目
				for (int j = 0; j < roller[i].result.Length; j++)
				{
					if (roller[i].slotUnitList[j].iconNumber == 10 || roller[i].slotUnitList[j].iconNumber == 0)
					{
						tmpComposeOddsNum[i]++;
						tmpLineDate.singleLine[index] = true;
					}
					index++;
				}
			}
			// 中獎項相加歸倍
			for (i = 0; i < roller.Length; i++)
			{
				if (tmpComposeOddsNum[i] != 0)
				{
					allOffBonusNum++;
				}
				else
				{
					break;
				}
			}
			if (allOffBonusNum == 5)
			{
				tmpLineDate.score = 0;
				tmpLineDate.beShow = true;
				tmpLineDate.isBonus = true;
				recordSingleLine();
			}

			// Example: raw scores of 600 and 1500 give a winMoney of 210.
			winMoney = winMoney / 10;
			// 等轉盤全部都停止後，就可以顯示FrameFlash
			state = MachineState.SHOW;
		}

		// 每條線的結果
		private void recordSingleLine()
		{
			// Grows the pool when recordIndex passes its end. Both branches copy values out of
			// tmpLineDate, so the scratch line can be reused right away.
			if (recordIndex > linePool.Count - 1)
			{
				linePool.Add(new LinesData());
				linePool[recordIndex].beShow = tmpLineDate.beShow;
				linePool[recordIndex].score = tmpLineDate.score;
				linePool[recordIndex].isBonus = tmpLineDate.isBonus;
				for (x = 0; x < linePool[recordIndex].singleLine.Length; x++)
				{
					linePool[recordIndex].singleLine[x] = tmpLineDate.singleLine[x];
				}

			}
			else
			{
				linePool[recordIndex].beShow = tmpLineDate.beShow;
				linePool[recordIndex].score = tmpLineDate.score;
				linePool[recordIndex].isBonus = tmpLineDate.isBonus;
				for (x = 0; x < linePool[recordIndex].singleLine.Length; x++)
				{
					linePool[recordIndex].singleLine[x] = tmpLineDate.singleLine[x];
				}
			}


			recordIndex++;
		}

		private string indexName;
		/// <summary>
		/// Returns a display label for an icon index. indexName is a field, so an index with no
		/// case returns the previous label, or null if none has been set yet.
		/// </summary>
		private string iconToName(int index)
		{
			switch (index)
			{
				case 9:
					indexName = "(0)聖甲蟲";
					break;
				case 0:
					indexName = "(1)法老王";// = WILD
					break;
				case 1:
					indexName = "(2)豔后";
					break;
				case 2:
					indexName = "(3)荷魯斯";
					break;
				case 3:
					indexName = "(4)阿奴比思";
					break;
				case 4:
					indexName = "(5)木乃衣";
					break;
				case 5:
					indexName = "(6)大象";
					break;
				case 6:
					indexName = "(7)黑貓";
					break;
				case 7:
					indexName = "(8)蛇";
					break;
				case 8:
					indexName = "(9)十字";
					break;
				case 10:
					indexName = "(10)BONUS";
					break;
			}
			return indexName;
		}

		//每局開轉時將resultCheck歸零
		private void reset()
		{
			winMoney = 0;
			times = 0;
			canShowStopBtn = true;
			isGetResult = false;
			IconFX.CloseFlashFrame();
			for (i = 0; i < roller.Length; i++)
			{
				for (int j = 0; j < roller[i].result.Length; j++)
				{
					roller[i].slotUnitList[j].isCalculated = false;
				}
			}
		}

		/// <summary>
		/// Accepted only from IDLE. The rollers start spinning before the result is requested,
		/// either over the network or, when offline, from the tester's packet through RcvResult.
		/// </summary>
		public void StartSlot()
		{
			if (state != MachineState.IDLE)
			{
				return;
			}
			state = MachineState.RUN;
			betMoney = controllerMgr._iBetMoney;

			// 開啟所有轉輪作轉動
			for (i = 0; i < roller.Length; i++)
			{
				roller[i].SetRun();
			}

			reset();
			if (!this.game05Main.m_bOffline)
			{
				GameNetworkMgr.Current.su(new byte[] {21, (byte)(this.betMoney / 500)});
			}
			else
			{
				this.game05Main.RcvResult( this.m_Tester.btArySelectedPaket );
			}

			SoundPlayer.PlaySound(audioClip[1], SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1.0f);
			SoundPlayer.PlayLoopSound(audioClip[2], ref rollerSound, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0.6f);
		}

		/// <summary>
		/// Ignored unless the machine is in RUN, the result has arrived and Update has cleared
		/// canShowStopBtn. This keeps the rollers spinning until they have results to land on.
		/// </summary>
		public void StopSlot()
		{

			if (state != MachineState.RUN)
			{
				return;
			}

			if (!isGetResult || canShowStopBtn)
			{
				return;
			}

			state = MachineState.STOP;
			for (i = 0; i < roller.Length; i++)
			{
				roller[i].SetStop();
			}
			controllerMgr.switchStopBtn(false);
		}

		/// <summary>
		/// Maps value 11 to 10, stores the values in flattened order, then calls Init. For example,
		/// init {11,3,...} becomes {10,3,...}.
		/// </summary>
		public void SetInit(ref int[] init)
		{
			int a = 0;
			for (int i = 0; i < roller.Length; i++)
			{
				for (int j = 0; j < roller[i].result.Length; j++)
				{
					roller[i].slotUnitList[j].isCalculated = false;
					if (init[a] == 11)
					{
						this.result4Check[ a ] = 10;
					}
					else
					{
						this.result4Check[ a ] = init[a];
					}
					a++;
				}
			}
			isInitData = true;
			Init();
		}

		/// <summary>
		/// Applies the same 11-to-10 mapping to each roller's result, which the landing uses, and
		/// to result4Check, which the check and scoring use. Setting isGetResult arms the stop
		/// timer.
		/// </summary>
		public void SetResult(ref int[] iResult)
		{
			isGetResult = true;
			int a = 0;
			for (i = 0; i < roller.Length; i++)
			{
				for (j = 0; j < roller[i].result.Length; j++)
				{
					roller[i].slotUnitList[j].isCalculated = false;
					if (iResult[a] == 11)
					{
						roller[i].result[j] = 10;
						result4Check[a] = 10;
					}
					else
					{
						roller[i].result[j] = iResult[a];
						result4Check[a] = iResult[a];
					}
					a++;
				}
			}
		}

		/// <summary>
		/// Restarts the clock so the BONUS state measures its delays from this call, then resumes
		/// the background music.
		/// </summary>
		public void BonusEndCallBack( int _bonusScore )
		{
			isBonusEnd = true;
			isShowBonusWin = true;
			times = Time.deltaTime;
			lastBonusCallbackTime = times;
			bonusScore = _bonusScore;
			MusicPlayer.playMusicByClip(audioClip[0]);
		}

		/// <summary>
		/// Replays the last spin's lines by restoring beShow from tmpBeShow and re-entering SHOW.
		/// It only acts in IDLE.
		/// </summary>
		public void ReplayFlashFrame()
		{
			// 要結束了才可以Call
			if (state == MachineState.IDLE)
			{
				times = 2f;
				allBeShowCount = 0;
				lastShowTime = 0;
				lastShowCDTime = 0;
				recordIndex = 0;
				isShow = false;
				isBONUS = false;
				state = MachineState.SHOW;
				for (i = 0; i < linePool.Count; i++)
				{
					if (linePool[i].tmpBeShow)
					{
						allBeShowCount++;
					}
				}
				for (i = 0; i < linePool.Count; i++)
				{
					linePool[i].beShow = linePool[i].tmpBeShow;
				}
			}
		}

		// Big Win
		private void RunBigWin()
		{
			if ( controllerMgr.iWinMoney >= ( controllerMgr._iBetMoney * 30 ) )
			{
				m_BigWin.showBigWinMoney( controllerMgr.iWinMoney, controllerMgr._iBetMoney, m_unityactionBigWin );
				controllerMgr.readyShareMessage();
			}
			else
			{
				RunStartWashPoint();
			}
			
		}

		// Set Total Win到Jackpot
		private void RunSetTotalWin()
		{
			controllerMgr.setTotalWin( linePool[ i ].score / 10 );
		}

		private void RunStartWashPoint()
		{
			controllerMgr.startWashPoint();
		}
	}
}
