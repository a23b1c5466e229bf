/*
 * Keeps a reusable stock of coin objects. Coins are instantiated only when the free list runs
 * short, handed out as one array per request and returned array by array. While an array is out,
 * Update calls updateCoin on each of its coins every frame, so the pool drives their animation.
 * The serialized counters track total, free and in-use coins for inspection.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Lobby{
	/**
	* 依據請求金額，處理產生金幣數量
	*/
	public class CCoinPool:MonoBehaviour
	{
		[SerializeField]
		private GameObject m_prefabCoin;
		private List<CCoinMove> m_listFreeCoinMove = new List<CCoinMove>(); //未使用的金幣物件庫
		private List<CCoinMove[]> m_listUsedCoinMove = new List<CCoinMove[]>(); //正在使用的金幣物件庫
		/// <summary>
		/// Scratch reference for the loop in Update, cleared after each frame.
		/// </summary>
		private CCoinMove[] m_aryUpdateCoin = null;
		[SerializeField]
		private int m_iCoinCount; //目前金幣池裡囤貨的金幣總數
		[SerializeField]
		private int m_iCoinFree; //目前金幣池裡無任務的金幣數量
		[SerializeField]
		private int m_iCoinUserd; //目前金幣池裡有任務的金幣數量


		/**
		* 預先產生金幣來用
		*/
		public void preCreateCoin(int _iCoinNum)
		{
			checkFreeCoinNum(_iCoinNum);
		}

		/**
		* 依照請求金幣任務數量發配，未使用過的金幣陣列
		*/
		public CCoinMove[] getFreeCoin(int _iCoinNum)
		{
			checkFreeCoinNum(_iCoinNum);

			CCoinMove[] aryCoin = new CCoinMove[_iCoinNum];
			for(int i = 0; i < _iCoinNum; i ++){
				// Takes coins from the front of the list; checkFreeCoinNum has already made sure
				// at least _iCoinNum coins are free.
				aryCoin[i] = m_listFreeCoinMove[0];
				m_listFreeCoinMove.RemoveAt(0);
				aryCoin[i].gameObject.SetActive(true);
				aryCoin[i].setCoinAlpha(1.0f);
				m_iCoinFree --;
				m_iCoinUserd ++;
			}

			// The array is tracked by reference, so freeUnUseCoin must be given this same array to
			// stop its per-frame updates.
			m_listUsedCoinMove.Add(aryCoin);
			return aryCoin;
		}

		/**
		* 如果依照請求產生的金幣數量金幣池裡現有閒置的金幣不足，則擴充金幣池中的金幣數量
		*/
		private void checkFreeCoinNum(int _iRequestCoin)
		{
			if(m_listFreeCoinMove.Count < _iRequestCoin){
				// Creates only the shortfall: with 12 coins free and 30 requested, 18 new coins
				// are made.
				createCoins(_iRequestCoin - m_listFreeCoinMove.Count);
			}
		}

		/**
		* 產生新的金幣
		*/
		private void createCoins(int _iCoinNum)
		{
			GameObject goCoin = null;
			CCoinMove cCoinMove = null;
			for(int i = 0; i < _iCoinNum; i ++){
				// Each new coin is parented under the pool, keeping the prefab's local placement,
				// and stays disabled until it is handed out.
				goCoin = Instantiate(m_prefabCoin, this.transform, false);
				cCoinMove = goCoin.GetComponent(typeof(CCoinMove)) as CCoinMove;
				cCoinMove.init();
				cCoinMove.gameObject.SetActive(false);
				m_listFreeCoinMove.Add(cCoinMove);
				m_iCoinCount ++;
				m_iCoinFree ++;
			}
		}

		/**
		* 讓金幣任務將自己的金幣陣列釋放出來
		*/
		public void freeUnUseCoin(CCoinMove[] _aryCoinUnUse)
		{
			if(_aryCoinUnUse != null){
				for(int i = 0; i < _aryCoinUnUse.Length; i ++){
					_aryCoinUnUse[i].gameObject.SetActive(false);
					m_listFreeCoinMove.Add(_aryCoinUnUse[i]);
					m_iCoinFree ++;
					m_iCoinUserd --;
				}
				m_listUsedCoinMove.Remove(_aryCoinUnUse);
				_aryCoinUnUse = null;
			}
		}

		/**
		* 更新金幣池裡使用中金幣陣列
		*/
		void Update()
		{
			// Only arrays still in the used list are updated.
			for(int i = 0; i < m_listUsedCoinMove.Count; i ++){
				m_aryUpdateCoin = m_listUsedCoinMove[i];
				for(int c = 0; c < m_aryUpdateCoin.Length; c ++){
					m_aryUpdateCoin[c].updateCoin();
				}
			}
			m_aryUpdateCoin = null;
		}
	}
}
