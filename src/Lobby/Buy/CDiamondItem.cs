/*
 * One diamond product tile. Its view assigns m_buyItemData and then calls refresh. refresh writes
 * the amount, bonus and price, places the icon and bonus text around the amount digits, and sets
 * the title badge. It also picks the diamond pile sprite by comparing the total diamonds with a
 * threshold table. The buy button starts an in-app purchase once the checks pass.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UITools;
using ReadFile;

namespace Lobby.Buy{
	public class CDiamondItem : MonoBehaviour {
		/// <summary>
		/// 配方資料
		/// </summary>
		public CBuyItemList.CCBuyItemData m_buyItemData;
		/// <summary>
		/// 鑽石說明
		/// </summary>
		[SerializeField] UIModifiedCharGenerator m_charDiamondValue;
		/// <summary>
		/// 送的鑽石
		/// </summary>
		[SerializeField] UIModifiedCharGenerator m_charPrizeDiamondValue;
		/// <summary>
		/// charMoney
		/// </summary>
		[SerializeField] UIModifiedCharGenerator m_charMoney;
		/// <summary>
		/// 鑽石標題
		/// </summary>
		[SerializeField] Image m_imageTitle;
		/// <summary>
		/// 顯示的鑽石外框
		/// </summary>
		[SerializeField] Image m_imageShowDiamondGroup;
		/// <summary>
		/// 顯示的鑽石量
		/// </summary>
		[SerializeField] Image m_imageShowDiamondValue;
		/// <summary>
		/// 背景
		/// </summary>
		[SerializeField] Image m_imageFrameBg;
		/// <summary>
		/// 購買按鈕
		/// </summary>
		[SerializeField] Button m_btnStore;
		/// <summary>
		///  添加類圖片集
		/// </summary>
		[SerializeField] Sprite[] m_arySpriteTitle;
		/// <summary>
		/// 顯示的鑽石；底
		/// </summary>
		[SerializeField] Sprite[] m_arySpriteDiamond;
		/// <summary>
		/// 物件背景
		/// </summary>
		[SerializeField] Sprite[] m_arySpriteFrameBg;
		/// <summary>
		/// 表格
		/// </summary>
		readonly int[] m_aryTable = new int[4]{30,90,255,300};
		void Awake(){
			// Each click plays a sound first, even when the checks below stop the purchase.
			m_btnStore.onClick.AddListener( onBuyClick);
		}
		
		/// <summary>
		/// 購買coin
		/// </summary>
		void onBuyClick(){
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			
			// An empty product id or a store that is not initialised stops the purchase after the
			// sound.
			if(string.IsNullOrEmpty( m_buyItemData._sID)){
				return;
			}

			if( !IAP.CStorageCenter.isInitOk()){
				return;
			}
			// The button transform is recorded for the reward box before the purchase starts.
			CUIRewardBox.setClickBtnTransform( m_btnStore.transform);
			IAP.CStorageCenter.getInstance.BuyProductID( m_buyItemData._sID);
		}
		
		/// <summary>
		///  刷新
		/// </summary>
		public void refresh(){
			if( null == m_buyItemData){
				return;
			}
			m_charDiamondValue.ShowWords( m_buyItemData._iValue.ToString("n0") );
			
			Vector3 vec = m_imageShowDiamondValue.rectTransform.localPosition;
			// Places the amount icon so its right edge sits 9 units past the first digit.
			vec.x = m_charDiamondValue.getFirstSprietPos().x - m_imageShowDiamondValue.rectTransform.rect.width + 9;
			m_imageShowDiamondValue.rectTransform.localPosition = vec;

			vec = m_charDiamondValue.getLastSpriteEndPos();
			// The bonus text starts 12 units before the end of the last amount digit.
			vec.x -= 12;
			m_charPrizeDiamondValue.transform.localPosition = vec;
			m_charPrizeDiamondValue.ShowWords("+" +  m_buyItemData._iBonusValue.ToString("n0"));
			m_charMoney.ShowWords( "$" + m_buyItemData._sMoney.ToString() );
			// Title 0 hides the badge. Titles 1 to the array length use sprite title-1. A larger
			// title shows the badge with whatever sprite it already had.
			if( m_buyItemData._byteTitle > 0){
				m_imageTitle.gameObject.SetActive(true);
				if( m_buyItemData._byteTitle <= m_arySpriteTitle.Length){
					Sprite sprite = m_arySpriteTitle[ m_buyItemData._byteTitle - 1];
					if(null != sprite){
						m_imageTitle.sprite = sprite;
					}
				}
				// Title 3 also switches the frame to the second background sprite.
				if( m_buyItemData._byteTitle == 3){
					m_imageFrameBg.sprite = m_arySpriteFrameBg[1];
				}
			}
			else{
				m_imageTitle.gameObject.SetActive(false);
			}
			uint numDiskValue = m_buyItemData._iValue + m_buyItemData._iBonusValue;
			m_imageShowDiamondGroup.sprite = m_arySpriteDiamond[0];
			// Keeps the sprite of the highest threshold reached. For example, a total of 100
			// passes 30 and 90 but not 255, giving sprite 1. Totals below 30 keep sprite 0. The
			// diamond sprite array needs at least four entries.
			for( int i = 0; i < m_aryTable.Length; ++i){
				if( numDiskValue >= m_aryTable[i]){
					m_imageShowDiamondGroup.sprite = m_arySpriteDiamond[i];
				}
				else{
					break;
				}
			}
		}
	}
}
