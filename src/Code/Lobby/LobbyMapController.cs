/*
 * Entry point for the lobby map, reached through the static _Instance, which Awake sets and Init
 * sets again. On first access it instantiates the MapInfoMgr prefab, runs MapInfoMgr.Init and
 * keeps that object across scene loads. Most calls are passed on to the MapMgr component on the
 * same GameObject. Update advances ProcessOfPassOneLevel every frame, and DoDestroy destroys the
 * MapInfoMgr object and clears the static packet and message state.
 */
using UnityEngine;
using Public;

namespace Lobby
{
	public class LobbyMapController : MonoBehaviour
	{
		public delegate void delegateStartUpGame(int gameRoomIndex, int mapIndex, int localLevelIndex, LobbyMap.eGameLevelStatus result, LobbyMap.ELevelType eLevelType);
		[SerializeField]
		private GameObject m_prefabMapInfoMgr = null;
		private LobbyMap.MapInfoMgr m_MapInfoMgr = null;
		private GameObject m_goMapInfoMgr = null;
		private LobbyMap.MapMgr m_MapMgr = null;

		private static LobbyMapController m_Instance = null;
		public static LobbyMapController _Instance
		{
			get
			{
				return m_Instance;
			}
		}

		private GameObject _goMapInfoMgr
		{
			get
			{
				if (m_goMapInfoMgr == null && m_prefabMapInfoMgr != null)
				{
					// The object is created once, and only when a prefab is assigned; otherwise
					// this returns null.
					m_goMapInfoMgr = Instantiate(m_prefabMapInfoMgr) as GameObject;
					m_goMapInfoMgr.SetActive(true);
				}

				return m_goMapInfoMgr;
			}
		}

		public LobbyMap.MapInfoMgr _MapInfoMgr
		{
			get
			{
				if (m_MapInfoMgr == null)
				{
					m_MapInfoMgr = _goMapInfoMgr.GetComponent<LobbyMap.MapInfoMgr>();
					// Init runs once, on first access, before any caller gets the manager.
					m_MapInfoMgr.Init();
				}

				return m_MapInfoMgr;
			}
		}

		private LobbyMap.MapMgr _MapMgr
		{
			get
			{
				if (m_MapMgr == null) m_MapMgr = gameObject.GetComponent<LobbyMap.MapMgr>();

				return m_MapMgr;
			}
		}

		void Awake()
		{
			m_Instance = this;
		}

		void Update()
		{
			LobbyMap.ProcessOfPassOneLevel._Instance.Update();
		}

		/// 初始化 != 取得遊戲館資料 => 相關層級時 關卡 和 隊列資料將 銷毀重建
		public void Init()
		{
			m_Instance = this; 
			// Order matters here: the manager is created and cleared, then kept across scene
			// loads, and only then is the map built.
			_MapInfoMgr.ClearAllState();
			DontDestroyOnLoad(_goMapInfoMgr);
			_MapMgr.Create();
		}

		public void SetCurrentMaxGameStage(int maxLevelIndex, int mapStarsNumber)
		{
			// In test mode the map is not updated, but the record status is still marked
			// completed.
			if (!XMain.m_instance.m_bTestMode)
				_MapMgr.SetCurrentMaxGameStage(maxLevelIndex, mapStarsNumber);
			// RecordStatus.  座標表完成
			Public.RecordStatus.CBlackBoardMode.setObjectStatus(Public.RecordStatus.ERecordObject.LOBBY_LOGIN_INFO, Public.RecordStatus.ERecordStatus.COMPLETED);
		}

		public void Requrie_GetMapNumberOfStars(int mapIndex)
		{
			_MapMgr.Requrie_GetMapNumberOfStars(mapIndex);
		}

		public void DriectlyEnterGameRequirement(int iGameIndex)
		{
			Lobby._bDailyMission = true;
			_MapMgr.DriectlyEnterGameRequirement(iGameIndex);
		}

		// 遊戲館 = 從大廳檢送進遊戲時進行的參數檢送   伺服器回送資料大多無用
		public void onEnterGame(int index, int mapIndex, int localLevelIndex, LobbyMap.eGameLevelStatus result, LobbyMap.ELevelType gameUnitType)
		{
			_MapMgr.onEnterGame(index, mapIndex, localLevelIndex, result, gameUnitType);
		}

		// 只是關卡提供解除地圖控制 和 Update Input.
		public void AllowedToEnterGameRoom()
		{
			_MapMgr.AllowedToEnterGameRoom();
		}

		// 只有在大廳時 才作相關Query Or Result 此function = 進遊戲館外相關 對應事件的撤銷
		public void MapPause()
		{
			if (XMain.m_instance.m_bTestMode) return;

			//設備初始化、EnterGame時,會觸發LobbyScene的OnApplicationPause
			if (!Lobby._bEnterGame)
			{
				// Pause and resume reach MapMgr only outside a game and outside test mode; while
				// in a game both do nothing.
				_MapMgr.MapPause();
				return;
			}

			// It's Enter game 所有相關的 LobbyMap 事件 以遊戲館內為主 ， 不會緊急Pause化地圖事件
		}

		// 遊戲館外與地圖關卡初始化監聽
		public void MapResume()
		{
			if (XMain.m_instance.m_bTestMode) return;

			//設備初始化、EnterGame時,會觸發LobbyScene的OnApplicationPause
			if (!Lobby._bEnterGame)
			{
				_MapMgr.MapResume();
				return;
			}

			// It's Enter game 所有相關的 LobbyMap 事件 以遊戲館內為主 ， 不會緊急Pause化地圖事件
		}

		#region  EnterGame 與 其他層級連結  大廳內尋找遊戲房功能混用的test

		/// 透過服務ID 載入DLG窗口
		public void StartupGameRoomByServiceID(bool bShow, int iGameService)
		{
			_MapMgr.setShowGameUnit(bShow, iGameService);
		}

		#endregion

		#region  消耗資源部分 2.庫排程收集/大廳遊戲館  大廳群聊 運行寄存映射訊息狀態
		public void DontDestroyMapInfoMgr()
		{
			DontDestroyOnLoad(_goMapInfoMgr);
		}

		// -------------------------------------------
		// 設定地圖可以接受指令
		public void SetLobbyMapWorking()
		{
			// Reading _MapInfoMgr instantiates and initializes the manager if needed, before the
			// map is flagged to accept commands.
			if (_MapInfoMgr != null)
				_MapMgr.m_LobbyMapWork = true;
		}

		#endregion

		public void showOnlyInLobbyScene(bool bShow)
		{
			_MapMgr.showOnlyInLobbyScene(bShow);
		}

		// 遊戲Close時觸發
		/// Destroy when `exit GAME` , There will recreate and show SELECT SERVER DlgInfo!!
		public void DoDestroy()
		{
			// 未知的destroy 引擎問題
			DestroyImmediate(m_goMapInfoMgr);
			// Clearing the reference makes _goMapInfoMgr instantiate a fresh copy on its next
			// access.
			m_goMapInfoMgr = null;
			LobbyMap.RevLobbyMapData.Clear();
			LobbyMap.LobbyMapMessageCenter.doDestroy();
		}
	}
}
