/*
 * Gold store list whose items are the store's MONEY entries, loaded for ABuyView's setup.
 */
using UnityEngine;
using UITools;
using ReadFile;
using Utility.Data;

namespace Lobby.Buy{
	public class CGoldView : ABuyView {
		protected override void setUpItems(){
			m_listBuyDataItem = CStoreShowItemList._instance.getListStoreData( CStoreShowItemList.E_LIST_TYPE.MONEY);
		}
	}
}
