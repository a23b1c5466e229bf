/*
 * Banner store dialog. On Awake it registers with the manager, takes the downloaded sprite, shows
 * the price prefixed with "$" and wires the buy button to an in-app purchase of the stored id. On
 * close it fires the cancel event unless the purchase was acknowledged, then resets the manager.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Lobby{
	public class CBannerStoreView : CGenerallyDialogView{
		[SerializeField] UnityEngine.UI.Button m_btnBuy;
		[SerializeField] UnityEngine.UI.Image m_imgBannerBg;
		[SerializeField] UITools.UIModifiedCharGenerator m_charGenerator;
		
		protected override void Awake(){
			base.Awake();
			CBannerStoreMgr._instance.m_bannerStoreView = this;
			m_imgBannerBg.sprite = CBannerStoreMgr._instance.getBannerBg();
			m_imgBannerBg.SetNativeSize();
			// After the copy the image holds the only reference; the manager's field is cleared.
			CBannerStoreMgr._instance.removeBannerBg();
			m_btnBuy.onClick.AddListener( onClickBuy);
			string buyVaule = "$" + CBannerStoreMgr._instance.m_sBuyMoney;
			m_charGenerator.ShowWords( buyVaule);
		}
		
		protected override void Start(){
			base.Start();
			startShowDialog();
		}
		
		void onClickBuy(){
			do{
				// With no buy id the click does nothing.
				if(string.IsNullOrEmpty( CBannerStoreMgr._instance.m_sBuyId)){
					break;
				}
				
				IAP.CStorageCenter.getInstance.BuyProductID( CBannerStoreMgr._instance.m_sBuyId);
			}while( false);
		}
		
		public override void close(){
			// Cancel fires only when no purchase success was recorded; reset then runs in either
			// case.
			if( false == CBannerStoreMgr._instance._bStoreSuccessAck){
				CBannerStoreMgr._instance.BannerStoreCloseCallback();
			}
			CBannerStoreMgr._instance.reset();
		}
	}
}
