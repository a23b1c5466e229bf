/*
 * Lobby banner popup driven by the Banner singleton's data and image delegates. readData shows the
 * banner texture, styles the buy button by banner type, sets the time-left text or the like
 * marker, and opens the dialog. A buy click routes by type: a purchase, a binding login, opening
 * the like page, or opening the store. Close either tweens to the next banner or closes the
 * dialog. The delegates are removed on destroy.
 */
using UnityEngine;
using System;

namespace Lobby{
	public class BannerView : MonoBehaviour , IRevFbUIProcess{
		[System.Serializable]
		public class ButtonSprite{
			///button动图片跟底图不一样
			public Banner.EBannerDataType 	eType;
			public Sprite 					spritehHighlighted;
			public Sprite 					spritePressed;
			public Sprite					spriteDisabled;
			public Vector3					v3LocalPosition;
			
			/// <summary>
			/// 设定button图片及位置
			/// </summary>
			public void setupdatedButton( UnityEngine.UI.Button btn){
				// Moves the button and sets its state sprites; the normal image uses the
				// highlighted sprite and its native size.
				btn.transform.localPosition = v3LocalPosition;
				UnityEngine.UI.SpriteState ss = new UnityEngine.UI.SpriteState();
				ss.highlightedSprite = spritehHighlighted;
				ss.pressedSprite = spritePressed;
				ss.disabledSprite = spriteDisabled;
				btn.spriteState = ss;
				btn.image.sprite = ss.highlightedSprite;
				btn.image.SetNativeSize();
			}
		}
		
		[SerializeField]RectTransform m_recttransformMain;
		[SerializeField]UnityEngine.UI.Button m_btnClose;
		[SerializeField]UnityEngine.UI.Button m_btnBuy;
		[SerializeField]UnityEngine.UI.RawImage m_rawimgUrl;
		[SerializeField]UITools.UICharGenerator m_uichargeneratorTimeLeft;
		[SerializeField]ButtonSprite[] m_buttonSpriteArr;
		[SerializeField]GameObject m_goFB; //已经点过 喜欢这图片
		
		CTweenAnimation mTweenAnimation;
		Banner.BannerDataFormat mBannerdata;
		CGenerallyDialogView m_dialogView;
		void Awake(){
			m_dialogView = GetComponent<CGenerallyDialogView>();
			m_btnClose.onClick.AddListener(doClose);
			m_btnBuy.onClick.AddListener(onClickBtn);
			Banner._instance.addDelegateBannerView( readData);
			Banner._instance.addDelegateBannerUpdata( updataData);
		}
		
		/// <summary>
		/// 当有资料接收到将触发此delegate
		/// </summary>
		void readData(Banner.BannerDataFormat data){
			do{
				if( null == data){
					break;
				}
				
				mBannerdata = data;
				m_btnBuy.gameObject.SetActive(true);
				for( int i = 0; i < m_buttonSpriteArr.Length; ++i){
					// The first entry with a matching type styles the button; with no match the
					// button keeps its previous look.
					if( m_buttonSpriteArr[i].eType == data.m_eType){
						m_buttonSpriteArr[i].setupdatedButton( m_btnBuy);
						break;
					}
				}
				
				m_rawimgUrl.gameObject.SetActive(true);
				m_rawimgUrl.texture = data.m_texture;
				m_rawimgUrl.SetNativeSize();
				
				// The marker is hidden first and shown again only for like banners.
				m_goFB.SetActive( false);
				
				if( mBannerdata.m_eType == Banner.EBannerDataType.FB_PRESS_LIKE){
					m_goFB.SetActive( true);
				}
				else if( mBannerdata.m_eType == Banner.EBannerDataType.LIMITED_TIME ){
					m_uichargeneratorTimeLeft.ShowWork( data.m_sTiming);
				}
				else {
					if( mBannerdata.m_eType == Banner.EBannerDataType.FREE_GIFTCODES){
						// Free gift code banners hide the buy button and show no time text.
						m_btnBuy.gameObject.SetActive( false);
					}
					
					m_uichargeneratorTimeLeft.ShowWork( string.Empty);
				}
				
				if(null != m_dialogView){
					m_dialogView.startShowDialog();
				}
			}while( false);
		}
		
		/// <summary>
		/// 当有图片接收到将触发此delegate
		/// </summary>
		void updataData( Banner.BannerDataFormat data){
			// Matches by reference, so only updates for the banner on screen redraw it, e.g. when
			// its image arrives later.
			if( mBannerdata == data){
				readData( data);
			}
		}
		
		//开始打开窗口下
		void onClickBtn(){
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			do{
				//聚宝盆
				if( mBannerdata.m_eType == Banner.EBannerDataType.LIMITED_TIME){
					// For limited-time banners the parameter is used as the product id to buy.
					IAP.CStorageCenter.getInstance.BuyProductID( mBannerdata.m_sParameter);
					break;
				}
				
				if( mBannerdata.m_eType == Banner.EBannerDataType.FB_BINDING){
					CFBBinding arg = new CFBBinding();
					// This view receives the login result through RevSuccessUIProcess.
					arg.m_uiProcess = this;
					Login.FBLoginMgr._instance.facebookLogin( arg);
					break;
				}
				
				/// 打开facebook 按赞 網頁
				if( mBannerdata.m_eType == Banner.EBannerDataType.FB_PRESS_LIKE){
					OpenLink.openURL( CMessageLibrary.GetSystemMsg(6004));
					break;
				}
				
				// Any other type opens the store dialog at high priority.
				DlgInfo context = DialogViewSetUp.openLobbyBuy( EPriority.HIGH);
			}while(false);
		}
		
		/// <summary>
		/// 關閉洗版 打開活動
		/// </summary>
		void doClose(){
			do{
				// With another banner queued, the panel tweens out; openTweenAnimation then
				// advances Banner and tweens it back in.
				if( Banner._instance.isNextData()){
					if( null == mTweenAnimation){
						mTweenAnimation = new CTweenAnimation();
					}
					
					mTweenAnimation.closeTweenAnimation( openTweenAnimation, m_recttransformMain);
					CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLOSE_BUTTON);
					break;
				}
				
				if( null != m_dialogView){
					m_dialogView.setCloseDialog();
				}
				
				// Clearing the data means later image updates no longer match this view.
				mBannerdata = null;
			}while(false);
		}
		
		void openTweenAnimation(){
			Banner._instance.openViewBanner();
			mTweenAnimation.openTweenAnimation( null, m_recttransformMain);
		}
		
		void OnDestroy(){
			Banner._instance.removeDelegateBannerView( readData);
			Banner._instance.removeDelegateBannerUpdata( updataData);
			if( mTweenAnimation != null){
				mTweenAnimation.destroy();
			}
		}

		#region - IRevFbUIProcess -
		public void RevSuccessUIProcess(bool bSuccess)
		{
			// A failed login leaves the banner open; success closes it or moves to the next one.
			if(bSuccess){
				doClose();
			}	
		}
		#endregion
	}
}
