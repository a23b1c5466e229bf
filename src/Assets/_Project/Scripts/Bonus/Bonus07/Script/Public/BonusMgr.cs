/*
 * Runs a bonus round from a server packet: StartBonus stores the packet, the game and the end
 * callback, then reads the bonus type and the server score. It either finishes at once or shows
 * the selector prefab. The prefab is loaded through the asset bundle queue on first use and reused
 * afterwards. When the selector reports back, OnBonusOver restores the game, reports any score
 * mismatch, passes the encoded bonus record on and hands the server score to the callback.
 */
namespace Public
{
	using UnityEngine;
	using Bonus07;
	using Utility;
	using Lobby;
	using Public;

	public class BonusMgr
	{
		public static float BONUS_WAIT_FOR_AUTO_TIME;
		public static float BONUS_AUTO_SELECT_TIME;
		public delegate void BonusEndCallBack(int _iTotalScore);

        private static BonusMgr m_Instance;

		private BonusEndCallBack m_CallBack;
		private GameInstance m_GameInstance;
		private GameObject m_goGameSelector;
		private BonusSelector m_BonusSelector;
		private int m_iServerScore;
		private int m_iBonusType;
		private byte[] m_btAryData;
		private static string strSelectorPath = null;

		private BonusMgr()
        {
        }
        
		/// <summary>
		/// Lazily created singleton, so the loaded selector and the fields set by one bonus carry
		/// over into the next.
		/// </summary>
		public static BonusMgr Instance
        {
			get {
				if (m_Instance == null) {
					m_Instance = new BonusMgr ();
				}
				return m_Instance;
			}
        }

		public void Generate()
		{
			Utility.Data.IExcutionData _data = new Utility.Data.CAssetBundleData("preBonusSelector",  CAssetBundleEnum.EDownloadCompleteType.PREFAB, (Utility.Data.ADataConverterPackage<GameObject,GameObject>.Data resultData) =>
			{
				m_goGameSelector = resultData.m_result;
				startUpBonusSelector();
				UILoading.Cancel();
			}, false, true);

			Utility.Data.CExcutionStatusManager._Instance.addData(_data, Utility.Data.CExcutionStatusManager.ESceneType.GAME);
		}

		public void StartBonus(byte[] _btData, GameInstance _gameInst, BonusEndCallBack _CallBack)
		{
			m_btAryData = _btData;
			m_GameInstance = _gameInst;
			m_CallBack = _CallBack;

			ByteArray byteData = new ByteArray(_btData);
			
			// The bonus type is the single byte at offset 1, and a value of 0 means the packet
			// holds no bonus.
			byteData.position = 1;
			m_iBonusType = ByteArray.readInt(byteData, 1);
			if (m_iBonusType != 0)
			{
				// Setting up Bonus Selector
				byteData.position = 6;
				// The server score is the four bytes at offset 6, and it is read only when a bonus
				// actually runs.
				m_iServerScore = ByteArray.readInt(byteData, 4);
				if(m_goGameSelector == null)
				Generate();
				else
				startUpBonusSelector ();
				
			}
			else
			{
				m_iServerScore = 0;
				if (m_CallBack != null)
				{
					m_CallBack(m_iServerScore);
				}
			}
		}

		private void startUpBonusSelector()
		{
			m_goGameSelector.SetActive(true);
			m_BonusSelector = m_goGameSelector.GetComponent<BonusSelector> ();
			m_BonusSelector.Init (OnBonusOver);
			// Without a game camera the selector is activated and initialised but StartBonus is
			// never called on it.
			Camera camDefultCamera = m_GameInstance.m_GameCamera;
			if (null == camDefultCamera)
			{
				return;
			}
			m_BonusSelector.StartBonus(m_iBonusType, m_btAryData, camDefultCamera, m_GameInstance);
		}

		private void OnBonusOver(int _iClientScore, string _sBonusRecord)
		{
			m_GameInstance.SetGameActive(true);
			CCoinAniMgr.Instance.setCoinDisplay(true);
			if(m_goGameSelector != null)
				m_goGameSelector.SetActive (false);
			
			// The callback still receives the server score, so a different client score is only
			// reported and never applied.
			if (m_iServerScore != _iClientScore)
			{
				// 顯示分數異常
				string strGoogleMsg = "[Server] Win:" + m_iServerScore +
									  "[Client] Win:" + _iClientScore +
									  "[Game] Packet:" + CArrays.ToString(m_btAryData);
				// D3 pads the bonus type to three digits, so type 7 becomes "007".
				MainService.sendScoreErrorToGoogle(strGoogleMsg, "Bonus" + m_iBonusType.ToString("D3") + "顯示分數異常");
			}

			// 將BonusRecordString編碼為byte[]
			byte[] _aryBonusRecord = Utility.Cryptograph.SimpleXOR.Encode(new byte[][] {
				new byte[] { 18 },
				System.Text.Encoding.Unicode.GetBytes(_sBonusRecord)
			});

			// 傳送Bonus結果封包至Bonus Game Server(214,18)
			bool bSuccess = GameNetworkMgr.Current.su(_aryBonusRecord);

			if (m_CallBack != null)
			{
				m_CallBack(m_iServerScore);
			}
		}
	}
}
