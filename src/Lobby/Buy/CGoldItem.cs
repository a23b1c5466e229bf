/*
 * One gold product tile. ABuyView calls setItemInfo, which refreshes the amount, bonus percent,
 * total, price and tier sprites. setStartShowDiscount swaps the percent digits to the coupon
 * sprite set and starts Update. Update then animates the bonus and total from their base values
 * toward values that include the first coupon discount over about 30 frames.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UITools;
using ReadFile;

namespace Lobby.Buy{
	/// gold Item信息
	public class CGoldItem : MonoBehaviour {
		/// <summary>
		/// 該店鋪資料
		/// </summary>
		CBuyItemList.CCBuyItemData m_buyItemData;
		/// 金幣設定資料
		[SerializeField] Sprite[] m_arySpriteBg;
		/// <summary>
		/// 金幣標題
		/// </summary>
		[SerializeField] Sprite[] m_arySpriteBonusType;
		/// <summary>
		/// 加賣百分比背景
		/// </summary>
		[SerializeField] Sprite[] m_arySprtieBonusPercentBg;
		/// <summary>
		/// 一般高級金幣顯示百分比數值
		/// </summary>
		[SerializeField] Sprite[] m_arySprtieCharBonusValue;
		/// <summary>
		///  折扣百分比
		/// </summary>
		[SerializeField] Sprite[] m_arySprtieCharCouponValue;
		
		/// <summary>
		/// Gold frame的背景
		/// </summary>
		[SerializeField] Image m_bgFrame;
		/// <summary>
		/// 金幣標題
		/// </summary>
		[SerializeField] Image m_imageBonusType;
		/// <summary>
		/// 一般金幣顯示數值
		/// </summary>
		[SerializeField] UIModifiedCharGenerator m_charItemValue;
		/// <summary>
		/// 百分比底圖
		/// </summary>
		[SerializeField] Image m_imageBonusPrercentBg;
		/// <summary>
		/// 一般高級金幣顯示百分比數值
		/// </summary>
		[SerializeField] UIModifiedCharGenerator m_charPercent;
		/// <summary>
		/// 顯示高級或vip的數值
		/// </summary>
		[SerializeField] UIModifiedCharGenerator m_charBonusItemValue;
		/// <summary>
		/// 購買按鈕
		/// </summary>
		[SerializeField] Button m_btnBuy;
		/// <summary>
		/// charPayVaule
		/// </summary>
		[SerializeField] UIModifiedCharGenerator m_charPayVaule;

		/// <summary>
		/// 是否开始打折扣动
		/// </summary>
		private bool m_bStartShowDiskCount = false;
		/// <summary>
		/// 累计時間
		/// </summary>
		private float m_fAddCount = 0;
		
		void Awake () {
			m_btnBuy.onClick.AddListener( onClickBuy);
		}
		
		void Update () {
			if( !m_bStartShowDiskCount){
				return;
			}
			
			// Advances by 1/30 per frame whatever the frame time. At 1 it clamps, stops, and the
			// same frame's couponUpdate shows the full value.
			if( m_fAddCount < 1.0f){
				m_fAddCount += 1.0f / 30.0f;
				if( m_fAddCount >= 1.0f){
					m_fAddCount = 1.0f;
					m_bStartShowDiskCount = false;
				}
			}
			
			couponUpdate();
		}
		
		/// <summary>
		/// 購買coin
		/// </summary>
		void onClickBuy(){
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			// An empty product id or a store that is not initialised stops the purchase after the
			// click sound.
			if(string.IsNullOrEmpty( m_buyItemData._sID)){
				return;
			}
			
			if( !IAP.CStorageCenter.isInitOk()){
				return;
			}
			// The button transform is recorded for the reward box before the purchase starts.
			CUIRewardBox.setClickBtnTransform( m_btnBuy.transform);
			IAP.CStorageCenter.getInstance.BuyProductID( m_buyItemData._sID);
		}
		
		/// <summary>
		/// 設定項目
		/// </summary>
		public void setItemInfo( CBuyItemList.CCBuyItemData itemInfo){
			m_buyItemData = itemInfo;
			refresh();
		}
		
		/// <summary>
		/// 是否開始打折
		/// </summary>
		public void setStartShowDiscount(){
			m_bStartShowDiskCount = true;
			// Background sprite 2 marks the coupon state; the percent digits switch to the coupon
			// set before the animation starts.
			m_imageBonusPrercentBg.sprite = m_arySprtieBonusPercentBg[2];
			m_imageBonusPrercentBg.SetNativeSize();
			m_charPercent._ArrSpriteWords = m_arySprtieCharCouponValue;
			m_charPercent.CatchSpriteNameToArray();
		}
		
		/// <summary>
		/// 刷新
		/// </summary>
		public void refresh(){
			// A title above 0 picks badge sprite title-1 and frame 1; title 0 hides the badge and
			// uses frame 0.
			if( m_buyItemData._byteTitle > 0){
				m_imageBonusType.sprite = m_arySpriteBonusType[ m_buyItemData._byteTitle - 1];
				m_bgFrame.sprite = m_arySpriteBg[1];
			}
			else{				
				m_imageBonusType.gameObject.SetActive(false);
				m_bgFrame.sprite = m_arySpriteBg[0];
			}
			
			m_charItemValue.ShowWords( m_buyItemData._iValue.ToString("n0") );
			m_charPercent.ShowWords( m_buyItemData._iBonusValue.ToString() + "%");
			m_charBonusItemValue.ShowWords( m_buyItemData._iTotalValule.ToString("n0"));
			
			m_charPayVaule.ShowWords( "$" + m_buyItemData._sMoney.ToString());
			// Default percent background; title 3 below overrides it.
			m_imageBonusPrercentBg.sprite = m_arySprtieBonusPercentBg[0];
			
			if( m_buyItemData._byteTitle == 3){
				m_bgFrame.sprite = m_arySpriteBg[2];
				
				m_imageBonusType.sprite = m_arySpriteBonusType[2];
				m_imageBonusPrercentBg.sprite = m_arySprtieBonusPercentBg[1];
				m_charPercent._ArrSpriteWords = m_arySprtieCharBonusValue;
				m_charPercent.CatchSpriteNameToArray();
				// The percent is written again after the digit set changes, so it is shown with
				// the new sprites.
				m_charPercent.ShowWords( m_buyItemData._iBonusValue.ToString() + "%");
			}
		}
		
		/// <summary>
		/// 重新刷新coupon 數值
		/// </summary>
		void couponUpdate(){
			CCouponMgr mymng = CCouponMgr._instance;
			// The first discount entry is added as percentage points.
			int codekey = mymng.m_aryByteDiscount[ 0 ] ;
			
			int icouponValue ;
			int istringTotalvalue;
			if(m_fAddCount >= 1.0f){
				// Example: bonus 10, discount 20, value 1000, total 1100 gives 30% and 1100 +
				// 1000*20/100 = 1300 at the end; at 0.5 it gives 20% and 1200.
				icouponValue = (int)(m_buyItemData._iBonusValue + codekey);
				istringTotalvalue = (int)(m_buyItemData._iTotalValule + (m_buyItemData._iValue * codekey / 100) );
			}else{
				icouponValue = (int)(m_buyItemData._iBonusValue + ( codekey * m_fAddCount  ));
				istringTotalvalue = (int)(m_buyItemData._iTotalValule + (m_buyItemData._iValue * (codekey * m_fAddCount) / 100) );
			}
			
			m_charPercent.ShowWords( icouponValue.ToString() + "%" );
			m_charBonusItemValue.ShowWords(istringTotalvalue.ToString("n0") );
		}
	}
}
