/*
 * Creates up to six diamond tiles in a 2-row by 3-column grid from the store's diamond entries on
 * Awake, then fills each one through refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using ReadFile;

namespace Lobby.Buy{
	public class CDiamondView : MonoBehaviour {
		/// <summary>
		/// 要生出的預置
		/// </summary>
		[SerializeField] GameObject m_preDiamondItem;
		/// <summary>
		/// diamond 列表
		/// </summary>
		List<CBuyItemList.CCBuyItemData> m_listDiamondItem = new List<CBuyItemList.CCBuyItemData>();
		void Awake () {
			m_listDiamondItem = CStoreShowItemList._instance.getListStoreData( CStoreShowItemList.E_LIST_TYPE.DIAMOND);
			setInstantiateItem();
		}
		
		/// <summary>
		/// 生出項目
		/// </summary>
		void setInstantiateItem(){
			int diskIndex = 0;
			for( int i = 0; i < 2; ++i){
				for( int j = 0; j < 3; ++j){
					// diskIndex counts from 1, so it is compared with Count and then used minus
					// one.
					diskIndex += 1;
					if( m_listDiamondItem.Count >= diskIndex){
						CDiamondItem objDisk = GameObject.Instantiate(m_preDiamondItem, transform).GetComponent<CDiamondItem>();
						objDisk.m_buyItemData = m_listDiamondItem[diskIndex - 1];
						objDisk.transform.localScale = Vector3.one;
						// Columns sit at x -260, 0 and 260, and rows at y 135 and -90; e.g. item 5
						// (i=1, j=1) sits at (0, -90).
						objDisk.transform.localPosition = new Vector3(-260 + (260 * j), 135 + i * -225);
						objDisk.refresh();
					}
					else{
						// Once the list runs out, the inner loop stops; later passes fail the same
						// check.
						break;
					}
				}
			}
		}
	}
}
