/*
 * Lazily created singleton that runs one banner purchase popup at a time. initBannerStore accepts
 * a request only when no popup is running and the product id exists. It then stores the id, banner
 * name and price and downloads the banner image. onEventDownloadEnd turns the image into a sprite
 * and opens the dialog, whose view reads the sprite and price and registers itself here. A
 * purchase result reaches revBannerStoreSuccessAndRunScore, which closes that view. The view's
 * close calls reset, which clears the running flag so the next request can start.
 */
using UnityEngine;
using UnityEngine.Events;
using Utility.Data;

namespace Lobby{
	public class CBannerStoreMgr{
		/// <summary>
		/// 接收banner 圖片
		/// </summary>
		public Sprite m_spriteBanner;
		/// <summary>
		/// 取消購買事件
		/// </summary>
		public UnityEvent m_eventBannerStoreClose = new UnityEvent();
		/// <summary>
		/// 購得成功通知
		/// </summary>
		public UnityEvent m_eventBannerStoreSuccess = new UnityEvent();
		/// <summary>
		/// 檔頭
		/// </summary>
		private static CBannerStoreMgr m_bannerStoreMgr = null;
		/// <summary>
		/// 檔頭
		/// </summary>
		public static CBannerStoreMgr _instance{
			get{
				if( null == m_bannerStoreMgr){
					// Created on first access; after doDestroy the next access builds a fresh
					// instance with default fields and no listeners.
					m_bannerStoreMgr = new CBannerStoreMgr();
				}
				return m_bannerStoreMgr;
			}
		}
		
		/// <summary>
		/// 欲購買商品id
		/// </summary>
		public string m_sBuyId = string.Empty;
		/// <summary>
		/// bannerADID
		/// </summary>
		public string m_sBannerName = string.Empty;
		/// <summary>
		/// 欲購買商品金額
		/// </summary>
		public string m_sBuyMoney = string.Empty;
		/// <summary>
		/// banner頁面
		/// </summary>
		public CBannerStoreView m_bannerStoreView;
		/// <summary>
		///  是否已購買成功
		/// </summary>
		private bool m_bStoreSuccessAck = false;

		/// <summary>
		/// 是否執行中
		/// </summary>
		private bool m_bRuning = false;
		/// <summary>
		/// Set by initBannerStore once a request is accepted and cleared only by reset, so it marks
		/// a popup in progress.
		/// </summary>
		public bool _bBannerStoreRuning{	set{m_bRuning = value;}		get{ return m_bRuning;}}
		/// <summary>
		///  是否購買成功
		/// </summary>
		public bool _bStoreSuccessAck{	get{ return m_bStoreSuccessAck;}}
		/// <summary>
		/// 初始化 banner資料
		/// </summary>
		public void initBannerStore(string sBuyId,string sBannerName,string sBuyMoney){
			do{
				// A second request while one is running is ignored and keeps the current buy id
				// and price.
				if( _bBannerStoreRuning){
					break;
				}
				
				if( string.IsNullOrEmpty(sBannerName)){
					// An empty banner name falls back to a fixed default file name.
					sBannerName = "adbig08";
				}
				
				// Unknown product ids are dropped before any state changes, so the running flag
				// stays false.
				if( !CGameMgr._instacne._gameDataMgr.m_buyItemList.isBuyIdExist( sBuyId)){
					break;
				}
				// Set before the download starts so repeat calls made while it downloads are
				// ignored.
				_bBannerStoreRuning = true;
				m_sBuyId = sBuyId;
				m_sBannerName = sBannerName;
				m_sBuyMoney = sBuyMoney;
				// The file is the banner name plus ".png" in the "Banner" folder, e.g. "adbig08"
				// gives "adbig08.png".
				string sPath = string.Format("{0}.png", m_sBannerName);
				string sFloder ="Banner";
				CDownloadData atom = new CDownloadData(sPath , sFloder); 
				// The dialog opens only from this callback, after the image has arrived.
				atom._replyResult = onEventDownloadEnd;
				CExcutionStatusManager._Instance.addData( atom, CExcutionStatusManager.ESceneType.OTHER);
			}while(false);
		}
		
		/// <summary>
		/// 加入取消購買的監聽
		/// </summary>
		public void AddEventCancelCallback( UnityAction _event){
			// Removing first keeps one copy of a listener registered twice, so it is invoked once.
			m_eventBannerStoreClose.RemoveListener( _event);
			m_eventBannerStoreClose.AddListener(_event);
		}
		
		/// <summary>
		/// 加入購買成功的監聽
		/// </summary>
		public void AddEventStoreSuccess( UnityAction _event){
			// Same remove-then-add step, so the success listener runs once per invoke.
			m_eventBannerStoreSuccess.RemoveListener( _event);
			m_eventBannerStoreSuccess.AddListener(_event);
		}
		
		/// <summary>
		/// 呼叫Cancel
		/// </summary>
		public void BannerStoreCloseCallback(){
			if( null != m_eventBannerStoreClose){
				m_eventBannerStoreClose.Invoke();
			}
		}
		
		/// <summary>
		/// 呼叫购得成功事件
		/// </summary>
		public void BannerStoreSuccessCallback(){
			if( null != m_eventBannerStoreSuccess){
				m_eventBannerStoreSuccess.Invoke();
			}
		}

		/// <summary>
		/// 接收購買成功 關閉頁面並顯示獎勵
		/// </summary>
		public bool revBannerStoreSuccessAndRunScore( UIRewardBox.SRewardItem item){
			// Returns false and does nothing when no popup is running, which tells the caller the
			// reward belongs elsewhere.
			bool bRetun = _bBannerStoreRuning; 
			if( bRetun){
				// The flag is set before closing because the view's close reads it to decide
				// whether to fire the cancel event.
				StoreSuccessAck();
				m_bannerStoreView.setCloseDialog();
				CUIRewardBox.addItem( item);
				// The success event fires only when the reward animation calls back, not right
				// away.
				CUIRewardBox.showJustWashAni( BannerStoreSuccessCallback);
			}
			return bRetun;
		}
		
		/// <summary>
		/// 標記購買成功
		/// </summary>
		void StoreSuccessAck(){
			m_bStoreSuccessAck = true;
		}
		
		/// <summary>
		/// 取得banner
		/// </summary>
		public Sprite getBannerBg(){
			return m_spriteBanner;
		}
		
		/// <summary>
		/// 移除
		/// </summary>
		public void removeBannerBg(){
			m_spriteBanner = null;
		}

		/// <summary>
		/// 下载结束
		/// </summary>
		void onEventDownloadEnd(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data){
			// On a download error no sprite is made and no dialog opens.
			if (string.IsNullOrEmpty (data.m_sError)) {
				Texture2D tex2d = data.m_result.m_www.texture;
				
				// Uses the whole texture with the pivot at its bottom-left corner.
				Sprite tempSprite = Sprite.Create( (Texture2D)tex2d,new Rect( 0, 0, tex2d.width, tex2d.height),new Vector2(0, 0));
				
				m_spriteBanner = tempSprite;
				
				// Opening the dialog creates the view, whose Awake takes this sprite and then
				// clears it here.
				DlgInfo dlgInfo = DialogViewSetUp.openLobbyBannerStore();
			}
		}
		
		/// <summary>
		/// 重置
		/// </summary>
		public void reset(){
			// Called from the view's close, so every close returns the manager to idle.
			m_bStoreSuccessAck = false;
			m_spriteBanner = null;
			m_bannerStoreView = null;
			_bBannerStoreRuning = false;
		}
		
		/// <summary>
		/// 清除單例
		/// </summary>
		public static void doDestroy(){
			// Drops the instance, together with its event listeners and any state.
			m_bannerStoreMgr = null;
		}
	}
}
