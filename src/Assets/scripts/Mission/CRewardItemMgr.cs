/*
 * Shows a row of reward icons with amounts. Item views are reused across calls, and more are
 * created from the prefab when a list is longer than any before. After filling, a coroutine sizes
 * each item and lets the horizontal layout run for one frame with the group hidden, then turns the
 * layout off again. The two context menu entries fill in sample rewards from the editor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Mission
{
	public class CRewardItemMgr : MonoBehaviour {

		[SerializeField]
		private GameObject m_prefabRewardItem;
		[SerializeField]
		private Sprite m_sprRewarCoin;
		[SerializeField]
		private Sprite m_sprRewarDiamond;
		[SerializeField]
		private Sprite m_sprRewarLotteryTicket;
		[SerializeField]
		private HorizontalLayoutGroup m_layoutGroup;
		[SerializeField]
		private CanvasGroup m_canvasGroup;

		List<CRewardItemView> m_listRewardItemView = new List<CRewardItemView> ();

		[ContextMenu("new Item")]
		void newItem()
		{
			setRewardItem (new CRewardItem[] {
				new CRewardItem ( EItemType.COIN, 123456789 ),
				new CRewardItem ( EItemType.DIAMOND, 123 ),
				new CRewardItem ( EItemType.LOTTERY_TICKET, 1 ),
			}
			);
		}

		[ContextMenu("new Item2")]
		void newItem2()
		{
			setRewardItem (new CRewardItem[] {
				new CRewardItem ( EItemType.COIN, 987654321 ),
			}
			);
		}

		public void clearRewardItem()
		{
			for (int i = 0; i < m_listRewardItemView.Count; i++) {

				m_listRewardItemView [i].setItemOn (false);
			}
		}

		public void setRewardItem( CRewardItem[] _aryRewardItem )
		{
			if ( _aryRewardItem != null ) {

				int iCount = _aryRewardItem.Length;

				GameObject goItemView = null;

				for (int i = 0; i < iCount; i++) {
					
					// The pool grows only when index i has no view yet; views are never destroyed,
					// only hidden.
					if (i > m_listRewardItemView.Count - 1) {

						//create
						goItemView = Instantiate ( m_prefabRewardItem, transform, false);
						m_listRewardItemView.Add ( goItemView.GetComponent ( typeof(CRewardItemView) ) as CRewardItemView );
					}

					m_listRewardItemView [i].setReward ( EItemType2Sprite( _aryRewardItem [i].m_eItemType), _aryRewardItem [i].m_iItemValue );

					// Zero-value rewards stay hidden, because setReward deactivates them itself.
					if (_aryRewardItem [i].m_iItemValue > 0 ) {
						m_listRewardItemView [i].setItemOn (true);
					}

				}

				//remove
				int iRemoveNum = m_listRewardItemView.Count - iCount;
				int iEndIndex = m_listRewardItemView.Count - 1;

				for (int j = iEndIndex; j > iEndIndex - iRemoveNum; j--) {

					m_listRewardItemView [j].setItemOn (false);
				}

				StartCoroutine ( reSize() );
			}
		}

		Sprite EItemType2Sprite(EItemType _eRewardType)
		{
			Sprite sprITem = null;

			// Unknown types give null, which makes setReward keep the item's previous icon.
			if (_eRewardType == EItemType.COIN) {

				sprITem = m_sprRewarCoin;
			} else if (_eRewardType == EItemType.DIAMOND) {

				sprITem = m_sprRewarDiamond;

			} else if (_eRewardType == EItemType.LOTTERY_TICKET) {

				sprITem = m_sprRewarLotteryTicket;
			}

			return sprITem;
		}

		IEnumerator reSize()
		{
			// The group is hidden while the layout recalculates, so items aren't seen jumping into
			// place.
			m_canvasGroup.alpha = 0;
			m_layoutGroup.enabled = true;
			
			for (int i = 0; i < m_listRewardItemView.Count; i++) {

				m_listRewardItemView[i].reSize ();
			}
			// Waits until the end of the frame so the layout pass has run before the layout is
			// turned off.
			yield return new WaitForEndOfFrame ();

			m_layoutGroup.enabled = false;

			m_canvasGroup.alpha = 1;
		}
	}
}
