using UnityEngine;
using System.Collections.Generic;
using Public;
using RecordStatus = Public.RecordStatus;

namespace GameService016
{
	/// <summary>
	/// Game service16 main.
	/// </summary>
	public class CGameService16Main : GameInstance
	{
		/// <summary>
		/// The m_ game control mgr.
		/// </summary>
		public CGameControlMgr m_GameControlMgr;
		/// <summary>
		/// The m_doll plate.
		/// </summary>
		[SerializeField]
		private DollPlate		m_DollPlate;
		/// <summary>
		/// The m_spr icon.
		/// </summary>
		[SerializeField]
		private Sprite[]		m_sprIcon;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			// m_DollPlate may be unassigned in the inspector. When it is set, the plate gets
			// CallBonus so it can ask the server for a bonus with opcode 19.
			if (null != m_DollPlate)
			{
				m_DollPlate.setCallBack(CallBonus , 0);
			}
		}
		/// <summary>
		/// Customs the init.
		/// </summary>
		public override void CustomInit()
		{
			// Each matter is registered before its bundle is requested and is cleared by that
			// bundle's callback.
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

			Utility.Data.CDataProcessingChain _dataChain = new Utility.Data.CDataProcessingChain(UILoading.ELoadType.NONE, false);
			_dataChain.addData(new Utility.Data.CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr, false, true));
			_dataChain.addData(new Utility.Data.CAssetBundleData("preUIWinScore", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback, false, true));
			_dataChain.addData(new Utility.Data.CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback, false, true));
			Utility.Data.CExcutionStatusManager._Instance.addData(_dataChain, Utility.Data.CExcutionStatusManager.ESceneType.GAME);
		}

		/// <summary>
		/// These overloads take the loaded prefab out of the chain's result and pass it to the
		/// GameObject versions.
		/// </summary>
		private void OnWinEffectCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
		{
			OnWinEffectCallback(data.m_result);
		}

		private void OnBigWinCallback(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data data)
		{
			OnBigWinCallback(data.m_result);
		}

		/// <summary>
		/// Ons the win effect callback.
		/// </summary>
		/// <param name="_go">Go.</param>
		private void OnWinEffectCallback(GameObject _go)
		{
			m_DollPlate.SetWinEffect(_go);
			completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
		}

		/// <summary>
		/// Ons the big win callback.
		/// </summary>
		/// <param name="_go">Go.</param>
		private void OnBigWinCallback(GameObject _go)
		{
			m_DollPlate.SetBigWin(_go);
			completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
		}

		/// <summary>
		/// Ons the obtain game control callback.
		/// </summary>
		/// <param name="_go">Go.</param>
		protected override void OnObtainGameControlCallback(GameObject _go)
		{
			// The as-cast yields null if the control structure is another type, and the next line
			// would then throw.
			m_GameControlMgr = m_GameControlStructure as CGameControlMgr;
			m_GameControlMgr.SetCanvasCamera(m_GameCamera);
			m_GameControlMgr.gamehelp = m_gamehelp;
			m_GameControlMgr.onStartGame.AddListener(OnPlayClick);
			if (m_gamehelp != null)
			{
				m_gamehelp.ShowHelp(false);
			}
		}


		/// <summary>
		/// Gets the symbol sprite.
		/// </summary>
		/// <returns>The symbol sprite.</returns>
		/// <param name="_iSymbol">I symbol.</param>
		private Sprite getSymbolSprite(int _iSymbol)
		{
			Sprite _retSpr = null;
			// A negative or out-of-range symbol gives null instead of throwing.
			if (0 <= _iSymbol)
			{
				if (m_sprIcon.Length > _iSymbol)
				{
					_retSpr = m_sprIcon[_iSymbol];
				}
			}

			return _retSpr;
		}
		/// <summary>
		/// Gameinitials the data.
		/// </summary>
		/// <param name="data">Data.</param>
		public override void gameInitialData(byte[] data)
		{			
			// The payload is not read. The plate is set up from m_GameControlMgr, which
			// OnObtainGameControlCallback assigns.
			m_DollPlate.Initial(m_GameControlMgr);
		}
		/// <summary>
		/// Backs to selector.
		/// </summary>
		public override void backToSelector()
		{
		}
		/// <summary>
		/// Networks the handle.
		/// </summary>
		/// <param name="data">Data.</param>
		public override void NetworkHandle(ref byte[] data)
		{
			// 後端回傳的戰利品
			if (data[0] == 19)
			{
				// jump to bonus
				BonusMgr.Instance.StartBonus(data, this, OnBonusOver);
			}
			// Opcode 19 has no case here, so it only reaches the bonus branch above. Other opcodes
			// are ignored.
			switch (data[0])
			{
				/*回遊戲進入畫面*/
				case 11:
					RevInitial(ref data);
					break;
				case 21:
					RcvGameStart(ref data);
					break;
			}

		}
		/// <summary>
		/// Inits the symbol sprite.
		/// </summary>
		public override void initEventSymbolSprite()
		{
			m_CallbackGetSymbolSprite = getSymbolSprite;
		}
		/// <summary>
		/// Revs the initial.
		/// </summary>
		/// <param name="Data">Data.</param>
		void RevInitial(ref byte[] Data)
		{

		}
		/// <summary>
		/// Rcvs the game start.
		/// </summary>
		/// <param name="Data">Data.</param>
		void RcvGameStart(ref byte[] Data)
		{
			ByteArray _baUnitChange = new ByteArray(Data);
			// Byte 1 is the result flag. Anything but 1 means an error, and its message starts at
			// offset 2.
			if (1 != Data[1])
			{
				_baUnitChange.position = 2;
				MainService.ShowErrorMsgAndGoLobby(_baUnitChange, "gameService016\\CGameService16Main\\RcvGameStart", 3);
				return;
			}

			// The plate receives the whole packet, opcode and flag included.
			m_DollPlate.setData(Data);
			// This skips the opcode and flag. Bytes 2–5 are the total, 6–9 the win, and each
			// remaining byte is one scratch value.
			_baUnitChange.position = 2;
			List<int> ScratchData = new List<int>();
			uint TotalMoney = ByteArray.readUInt(_baUnitChange, 4);
			uint WinMoney = ByteArray.readUInt(_baUnitChange, 4);
			setServerGameResult(ref Data, TotalMoney, WinMoney);
			
			// A win above int.MaxValue turns negative in this cast.
			m_DollPlate.IdentifyMoney((int)WinMoney);
			while (_baUnitChange.available > 0)
			{
				ScratchData.Add((int)_baUnitChange.readUnsignedByte());
			}

			ParseMission(ScratchData);
		}
		/// <summary>
		/// Parses the mission.
		/// </summary>
		/// <param name="_aReceive">A receive.</param>
		void ParseMission(List<int> _aReceive)
		{
			List<int> _a2iConvertedBonus = new List<int>();
			int _iData = 0;

			for (int i = 0; i < _aReceive.Count; i++)
			{
				// 0xFF bytes are dropped first, and i-- rechecks the element that shifted into
				// this slot.
				if (_aReceive[i] == 0xFF)
				{
					_aReceive.RemoveAt(i--);
				}
			}
			// After stripping, the count must be a multiple of 13, or the inner indexing runs past
			// the end and throws. Each group skips its first byte and splits the next 12 into
			// three base-6 digits, 36 values per group. For example, 100 gives 2, 4, 4.
			for (int i = 0; i < _aReceive.Count; )
			{
				for (int j = 0; j < 12; j++)
				{
					_iData = _aReceive[i + j + 1];

					// 36's place
					_a2iConvertedBonus.Add(_iData / 36);
					_iData %= 36;

					// 6's place
					_a2iConvertedBonus.Add(_iData / 6);
					_iData %= 6;

					// 1's place
					_a2iConvertedBonus.Add(_iData);
				}

				// The list is never cleared, so the plate gets the digits of every group at once,
				// after the last group only. Empty input sends nothing.
				if (i == _aReceive.Count - 13)
				{
					m_DollPlate.SetUnitResult(_a2iConvertedBonus);
				}

				i += 13;
			}
		}

		/// <summary>
		/// Ons the play click.
		/// </summary>
		public void OnPlayClick()
		{
			// The bet is sent in hundreds as one byte: 2500 becomes 25, and results above 255
			// wrap.
			int _iMoney = m_GameControlMgr._iBetMoney / 100;
			bool _isOk = GameNetworkMgr.Current.su(new byte[] { 21, (byte)_iMoney });
		}

		/// <summary>
		/// Calls the bonus.
		/// </summary>
		/// <param name="index">Index.</param>
		void CallBonus(int index)
		{
			// The index is ignored. The server's opcode-19 reply starts the bonus in
			// NetworkHandle.
			byte[] _aubSend = new byte[] { 19 };
			GameNetworkMgr.Current.su(_aubSend);
		}

		/// <summary>
		/// Ons the bonus over.
		/// </summary>
		/// <param name="_iBonusScore">I bonus score.</param>
		void OnBonusOver(int _iBonusScore)
		{
			m_DollPlate.OnBonusOver(_iBonusScore);
		}

		/// <summary>
		/// Tests the parse.
		/// </summary>
		public void TestParse()
		{
			int randomResult = Random.Range(0, 6);
			int[] _testData = new int[36];
			switch (randomResult)
			{
				// 隨機亂數
				case 0:
					for (int i = 0; i < 36; i++)
					{
						_testData[i] = Random.Range(1, 6); // (1 ~ 5)
					}
					break;

				// 完全不重複樣式
				case 1:
					_testData = new int[]{ 
						1, 1, 1, 2, 2, 2,
						2, 1, 1, 4, 1, 3,
						5, 2, 2, 3, 2, 1,
						1, 1, 1, 3, 1, 4,
						1, 4, 5, 1, 2, 3,
						1, 2, 1, 5, 5, 1
						};
					break;

				// 完全不重複樣式
				case 2:
					_testData = new int[]{ 
						1, 2, 2, 2, 1, 1,
						3, 1, 4, 1, 1, 2,
						1, 2, 3, 2, 2, 5,
						4, 1, 3, 1, 1, 1,
						3, 2, 1, 5, 4, 1,
						1, 5, 5, 1, 2, 1
						};
					break;

				// 特例隨機
				case 3:
					_testData = new int[]{ 
						3, 3, 3, 5, 5, 5,
						2, 5, 4, 1, 5, 3,
						3, 2, 4, 5, 3, 2,
						5, 2, 5, 3, 3, 3,
						5, 2, 2, 2, 4, 1,
						1, 2, 2, 1, 1, 2
						};
					break;

				// 特例只出中間獎區
				case 4:
					_testData = new int[]{ 
						1, 1, 1, 5, 5, 5,
						1, 4, 1, 1, 5, 4,
						1, 1, 4, 5, 4, 1,
						1, 1, 5, 4, 1, 1,
						1, 5, 4, 1, 4, 1,
						2, 1, 1, 1, 1, 4
						};
					break;

				// 特例只出中間獎區
				case 5:
					_testData = new int[]{ 
						1, 1, 1, 5, 5, 5,
						1, 4, 1, 1, 5, 4,
						1, 1, 4, 5, 4, 1,
						1, 1, 5, 4, 1, 1,
						1, 5, 4, 1, 4, 1,
						2, 1, 1, 1, 1, 4
						};
					break;
			}
		}
	}
}
