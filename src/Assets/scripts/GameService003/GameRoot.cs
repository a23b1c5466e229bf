/*
 * Acts as the scene root for one slot game. It loads three prefab bundles at start, keeps the
 * symbol sprite array, and routes incoming packets by their first byte to game-result or
 * bonus-result handlers. An initial packet goes through gameInitialData to NormalGame, which
 * returns the starting board kept in m_iAryInitData. A later result packet with a success status
 * builds a ServerData from that packet plus the saved board, then sets _bFinish. Other classes
 * reach the current ServerData, control manager and display objects through the static Instance.
 */
using RecordStatus = Public.RecordStatus;
namespace GameService003
{
	using UnityEngine;
	using Utility;
	using Utility.Data;
	
	using Public;

	public class GameRoot : GameInstance
	{
		/// <summary>
		/// Cached by Instance on first lookup and cleared in OnDestroy, so a destroyed root is not
		/// handed out again.
		/// </summary>
		private static GameRoot _instance;
		
		public NormalGame m_NormalGame;
		public DisplayObj m_DisplayObj;
		public SlotBar[] m_SlotBar;
		public CGameControlMgr m_GameControl;
		public IWinEffect m_WinEffect;
		public CGameControlBigWin m_BigWin;
		
		public ServerData m_ServerData;
		[SerializeField]
		private Transform m_tfForWinEffect;
		public Transform m_tfForGame08LineFX;
		
		//第一次Init Data 產生的一維陣列
		private  int[] m_iAryInitData;
		/// <summary>
		/// Symbol sprites indexed by symbol id, filled from SpritePool in CustomInit; it stays null
		/// if the pool has no "m_GameIcon" entry, and getSymbolSprite allows for that.
		/// </summary>
		private Sprite[] m_sprAryIcon;
		
		/// <summary>
		/// Set true once a success result packet has been turned into m_ServerData, and reset to
		/// false when a new initial packet arrives; exposed through _bFinish.
		/// </summary>
		private	 bool m_bFinish  = false;
		private  bool m_bClientFinish = false;
		
		/// <summary>
		/// Last game-result packet, kept so OutPutInfo can write it out next to an error message.
		/// </summary>
		byte[] m_btData;
		
		public TestPack m_TestPeck;
		private bool m_bTest = false;

		public static GameRoot Instance
		{
			get
			{
				if(_instance == null)
				{
					// FindObjectOfType scans the loaded scene, so the result is cached; if no
					// GameRoot exists yet it returns null, and the search runs again on the next
					// access.
					_instance = FindObjectOfType(typeof(GameRoot)) as GameRoot;
				}
				return _instance;
			}
		}
		
		public bool _bFinish{
			get{
				return m_bFinish;
			}set{
				m_bFinish = value;
			}
		}
		
		public bool _bClientFinish{
			get{
				return m_bClientFinish;
			}set{
				m_bClientFinish = value;
			}
		}
			
		void OnDestroy(){
			_instance = null;
		}


		public override void CustomInit()
		{
			initIconSprite();
			//add wait materials
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
			// The win-effect and big-win waits are cleared by completeMatter in
			// OnWinEffectCallback and OnBigWinCallback once those prefabs arrive.
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
			// The three bundle requests share one chain, which only starts when it is added to
			// CExcutionStatusManager below.
			CDataProcessingChain tmp_Chain = new CDataProcessingChain(UILoading.ELoadType.NONE ,false);
			//add 局控端 UI
			tmp_Chain.addData( 
				new CAssetBundleData("preUIGameControl",
				                     CAssetBundleEnum.EDownloadCompleteType.PREFAB,
				                     new ADataConverterPackage<GameObject, GameObject>.replyResult(setGameControlMgr),
				                     false, true));
			
			//add winEffect
			tmp_Chain.addData( new CAssetBundleData("preUIWinEffect",
				                                        CAssetBundleEnum.EDownloadCompleteType.PREFAB,
				                                        new ADataConverterPackage<GameObject, GameObject>.replyResult(OnWinEffectCallback),
				                                        false, true) );
			
			//add BigWin
			tmp_Chain.addData( new CAssetBundleData("preUIBigWin",
				                                        CAssetBundleEnum.EDownloadCompleteType.PREFAB,
				                                        new ADataConverterPackage<GameObject, GameObject>.replyResult(OnBigWinCallback),
				                                        false, true) );
			
			
			//launch
			CExcutionStatusManager._Instance.addData(tmp_Chain, 
			                                         CExcutionStatusManager.ESceneType.GAME);
			// Runs straight after queuing and does not wait for the bundles.
			m_DisplayObj.init ();
		}
		
		//Icon位置: 1-JQKA WTB &idx = 0
		private void initIconSprite(){
			// TryGetValue leaves m_sprAryIcon null when the key is missing.
			SpritePool.Instance.m_SpriteDic.TryGetValue("m_GameIcon", out m_sprAryIcon);
		}
		
		
		#region 動態加載的按鈕都放在這裡
		
		private void OnWinEffectCallback( ADataConverterPackage<GameObject, GameObject>.Data data )
		{
			GameObject temp = data.m_result;
			Transform transform = temp.transform;
			// Parents the instance under m_tfForWinEffect and resets its local scale and position,
			// so it sits at that anchor's origin.
			transform.SetParent( m_tfForWinEffect );
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
			
			// m_WinEffect is null if the prefab has no component implementing IWinEffect; the wait
			// is completed either way.
			m_WinEffect = temp.GetComponent(typeof(IWinEffect)) as IWinEffect;
			completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
		}
		
		private void OnBigWinCallback( ADataConverterPackage<GameObject, GameObject>.Data data )
		{
			GameObject temp = data.m_result;
			Transform tf = temp.transform;
			// Unlike the win effect, the big-win prefab is parented directly under this GameRoot's
			// own transform.
			tf.SetParent( transform );
			tf.localScale = new Vector3( 1,1,1);
			tf.localPosition = new Vector3(0,0,0);
			
			CGameControlBigWin bigWin = temp.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
			m_BigWin = bigWin;
			
			
			
			completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
		}
		#endregion
		
		
		protected override void OnObtainGameControlCallback(GameObject _go)
		{
			// Sets up the control manager before NormalGame.Init. Only in test mode does it then
			// feed the canned initial packet, as if the server had sent it.
			m_GameControl = m_GameControlStructure as CGameControlMgr;
			m_GameControl.SetCanvasCamera(m_GameCamera);
			m_GameControl.gamehelp = m_gamehelp;
			m_NormalGame.Init ();
			
			if (m_bTest == true) {
				gameInitialData (m_TestPeck.getInitPack ());
			}
		}
		
		/// <summary>
		/// 遊戲一開場會有的初始化資料
		/// 2013/07/24
		/// </summary>
		/// <param name="data">Data.</param>
		public override void gameInitialData(byte[] data)
		{
			// Cleared first, so _bFinish stays false until a result for this new board arrives.
			m_bFinish = false;
			RcvGameStart(ref data);
			
		}
		
		public override void backToSelector()
		{
		}

		#region 網路事件
		
		/// <summary>
		/// 網路訊息處理
		/// 2013/05/24
		/// </summary>
		/// <param name="data">Data.</param>
		public override void NetworkHandle(ref byte[] data)
		{
			// Dispatches on the first byte only; any other value is ignored, and an empty array
			// throws IndexOutOfRangeException here.
			switch ((int)data [0]) {
					//一般遊戲結果
				case 0x15:
					RcvGameResult (ref data);
					break;
					//Bonus Game 結果
				case 0x13:
					RcvBonusGameResult (ref data);
					break; 
			}
		}
		
		#endregion
		
		/// <summary>
		/// register the delegate that do the operator to get the sprite out for common layer
		/// </summary>
		public override void initEventSymbolSprite()
		{
			// Registers getSymbolSprite as the callback the shared layer uses to turn symbol ids
			// into sprites.
			m_CallbackGetSymbolSprite = getSymbolSprite;
		}

		/// <summary>
		/// call back that from common layer says OK GIVE ME THE @#!$ sprite!
		/// </summary>
		/// <returns>The symbol sprite.</returns>
		/// <param name="_iSymbol">_i symbol.</param>
		private Sprite getSymbolSprite(int _iSymbol){
			Sprite spr = null;
			if( null != m_sprAryIcon ){
				// Returns null instead of throwing when the sprites are missing or the id is out
				// of range. For example, with 12 sprites, ids 0 to 11 resolve, while 12 or -1 give
				// null.
				if( 0 <= _iSymbol 
				    && m_sprAryIcon.Length > _iSymbol ){
					spr = m_sprAryIcon [_iSymbol];
				}
			}
			
			return (spr);
		}
		
		/// <summary>
		/// 第一筆進遊戲的初始感應帶
		/// 1. 取出值
		/// 2. 生出整個一般遊戲盤面
		/// 2013/05/24
		/// </summary>
		/// <param name="data">Data.</param>
		private void RcvGameStart(ref byte[] data)
		{
			//拿取盤面初始值
			m_iAryInitData = m_NormalGame.initNormalGame (ref data);
		}
		
		/// <summary>
		/// Rcvs the game result.
		/// 2013/08/19
		/// </summary>
		/// <param name="data">Data.</param>
		private void RcvGameResult(ref byte[] data)
		{
			// Stored before the status check, so OutPutInfo can write out failed packets as well.
			m_btData = data;
			
			// The second byte is a status. 0x00 sends the rest of the packet, from offset 2, to
			// the error dialog and returns to the lobby. 0x01 parses a result. Any other value is
			// ignored and leaves _bFinish unchanged.
			switch(data[1]) {
				case (byte)0x00:
					MainService.ShowErrorMsgAndGoLobby( new ByteArray(data){ position = 2 }, "gameService003\\GameRoot\\RevGameResult", 3 );
					break;
				case (byte)0x01:
					
					// Built from the packet and the starting board saved by RcvGameStart.
					m_ServerData = new ServerData (ref data, m_iAryInitData);
					_bFinish = true;
					break;

			}
		}

		
		/// <summary>
		/// Rcvs the bonus game result.
		/// 2013/08/19
		/// </summary>
		/// <param name="data">Data.</param>
		private void RcvBonusGameResult(ref byte[] data)
		{
			// The whole packet goes to BonusMgr, which is given onBonusOver as its completion
			// callback.
			BonusMgr.Instance.StartBonus(data, this, onBonusOver);
		}
		
		/// <summary>
		/// 派送搖盅會走到這一步
		/// 派送停在轉輪上的圖示狀態
		/// 2013/08/19
		/// </summary>
		/// <param name="i">The index.</param>
		public void onSlotShock(int i){
			m_NormalGame.onSlotShoc(i);
		}
		
		/// <summary>
		/// 當Bonus結束之後會進行的動作
		/// 2013/08/19
		/// </summary>
		/// <param name="bonustotal"> Bonustotal.</param>
		private void onBonusOver(int bonustotal){
			m_NormalGame.onBonusOver (bonustotal);
		}

		public void OutPutInfo(string _sErrorInfo){
			// Appends the message, a tab and the last result packet as text to a test file tagged
			// "_GameTest".
			Utility.CFileManager.GetInstance().WriteOrdinaryTestFile(true, _sErrorInfo + ":\t " + CArrays.ToString(m_btData), "_GameTest");
			
		}

		#region 測試中
		/// <summary>
		/// 2013/09/13 文檔與封包
		/// 2013/08/05
		/// </summary>
		void Start(){
			m_bTest = false;
			if (m_bTest == true) {
				m_TestPeck = new TestPack ();
				// In test mode GameFramework is disabled, so canned packets from TestPack can
				// stand in for the server.
				GameFramework gf = this.gameObject.GetComponent (typeof(GameFramework)) as GameFramework;
				gf.enabled = false;
			}

		}
		
		/// <summary>
		/// test
		/// </summary>
		/// <param name="_iTestPack">The test pack index.</param>
		public void setTestPack(int _iTestPack){
			// Casts the int straight to ETestPack, so 0 to 4 select the defined packs.
			m_TestPeck.setGamePack ((TestPack.ETestPack)_iTestPack);
		}
		
		#endregion
	}
}
