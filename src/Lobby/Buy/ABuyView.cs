/*
 * Base for a scrollable store list. A subclass fills the item data in setUpItems. OnPostSetupItems
 * hooks per-item updates, sizes the content to item size times item count, fills each pooled item
 * whose name parses as an index, collects their gold items and opens the parent dialog. The most
 * recently awakened view is kept statically, so refreshOriginalGoldItem can restore the gold
 * items' displays.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Utility.Data;
using UITools;
using ReadFile;

namespace Lobby.Buy{
	public abstract class ABuyView : MonoBehaviour , IUIScrollSetup{
		/// <summary>
		/// 列表項目
		/// </summary>
		protected List<CBuyItemList.CCBuyItemData> m_listBuyDataItem = new List<CBuyItemList.CCBuyItemData>();
		/// <summary>
		/// gold Item
		/// </summary>
		public List<CGoldItem> m_listGoldItem = new List<CGoldItem>();
		
		/// <summary>
		/// 邏輯檔頭
		/// </summary>
		private static ABuyView m_buyView = null;
		
		/// <summary>
		/// scrollview
		/// </summary>
		[SerializeField] protected UIScrollOptimize m_uiscrolloptimize;
		
		CGenerallyDialogView m_dialogView;
		
		void Awake(){
			// Static reference to the latest view; OnDestroy clears it, so the static refresh does
			// nothing when no view exists.
			m_buyView = this;
			m_dialogView = this.GetComponentInParent<CGenerallyDialogView>();
		}
		
		void OnDestroy(){
			m_buyView = null;
		}
		
		/// <summary>
		///  scrollview設定
		/// </summary>
		public void OnPostSetupItems(){
			m_uiscrolloptimize.onUpdateItem.AddListener( OnupdateItem);
			// Data must be loaded before the content is sized and the items are filled below.
			setUpItems();
			RectTransform myRect = this.gameObject.GetComponent<RectTransform>();
			Vector2 contentSize = myRect.sizeDelta;
			if( null != m_listBuyDataItem){
				// Example: an item size of 150 with 8 entries gives a content height of 1200.
				contentSize.y = m_uiscrolloptimize._fItemSize * m_listBuyDataItem.Count;
			}
			myRect.sizeDelta = contentSize;
			int itemIdx;
			
			foreach( RectTransform item in m_uiscrolloptimize.m_listItem){
				// Pooled items are expected to be named by their index; items with other names are
				// neither filled nor collected.
				if( int.TryParse(item.gameObject.name, out itemIdx)){
					OnupdateItem( itemIdx, item.gameObject);
					CGoldItem goldItem = item.gameObject.GetComponent<CGoldItem>();
					if( null != goldItem){
						m_listGoldItem.Add(goldItem);
					}
				}
			}
			
			// Opens the dialog and passes the coupon effect acknowledgement as its callback.
			m_dialogView.startShowDialog( CcouponEffectMgr.showCouponEffectAck);
		}
		
		/// <summary>
		/// Ons the updateitem.
		/// </summary>
		/// <param name="iItemIdx">I item identifier.</param>
		/// <param name="obj">Object.</param>
		public void OnupdateItem( int iItemIdx, GameObject obj){
			// Indices outside the data are hidden, so a pool larger than the list shows no empty
			// rows.
			if (  iItemIdx < 0	|| iItemIdx >= m_listBuyDataItem.Count){
				obj.SetActive( false);
			}
			else{
				obj.SetActive( true);
				CGoldItem item = (CGoldItem)obj.GetComponent(typeof(CGoldItem));
				item.setItemInfo( m_listBuyDataItem[iItemIdx]);
			}
		}
		
		/// <summary>
		/// 还原目前金币显示
		/// </summary>
		public static void refreshOriginalGoldItem(){
			do{
				if( null == m_buyView){
					break;
				}
				
				m_buyView.originalGoldItem();
			}while( false);
		}
		
		[ContextMenu("還原GoldItem")]
		void originalGoldItem(){
			for( int i = 0; i <m_listGoldItem.Count; ++i){
				if( m_listGoldItem[i].gameObject.activeSelf){
					// Only active items among the first six collected are refreshed; the rest keep
					// their current display.
					if( i < 6){
						m_listGoldItem[i].refresh();
					}
				}
			}
		}
		
		/// <summary>
		/// 設定項目
		/// </summary>
		protected abstract void setUpItems();
	}
}
