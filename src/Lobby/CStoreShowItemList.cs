/*
 * Decides which buy items the store shows, and in what order, as lists of item numbers. The lazily
 * created singleton caches three lists from the buy table when it is constructed. When the player
 * manager reports a store list from the server, that list is used instead and is filtered by item
 * type on each call. getListStoreData turns the chosen numbers back into item records, and
 * getListStoreBannerName extracts the banner names that CLobbyBuyView matches against its sprites.
 * doDestroy drops the instance, so the next access rebuilds the cache from the current table.
 */
using System.Collections.Generic;
using ReadFile;

namespace Lobby
{
    namespace Buy
    {
        public class CStoreShowItemList
        {
            public enum E_LIST_TYPE
            {
                ALL,
                MONEY,
                DIAMOND
            }

            /// <summary>
            /// Item numbers of enabled, store-visible items, in buy-table order; the MONEY and
            /// DIAMOND lists hold subsets by item type.
            /// </summary>
            private List<byte> m_listBuyAllList = new List<byte>();
            private List<byte> m_listBuyMoneyList = new List<byte>();
            private List<byte> m_listBuyDiamondList = new List<byte>();

            /// <summary>
            /// constructor
            /// 走訪list，及取出哪些item 是在shop 要顯示出來，然後相關的id記下來
            /// </summary>
            public CStoreShowItemList()
            {
                // Only the item numbers are cached; the records themselves are fetched again from
                // CGameDataMgr on every getListStoreData call.
                List<CBuyItemList.CCBuyItemData> listBuyItem = CGameDataMgr.getAllBuyList();

                for (int i = 0; i < listBuyItem.Count; i++)
                {
                    // Both flags must be set. Items of a type other than MONEY or DIAMOND go only
                    // into the ALL list.
                    if (listBuyItem[i]._isBuyEnable)
                    {
                        if (listBuyItem[i]._isShowInStore)
                        {
                            m_listBuyAllList.Add(listBuyItem[i]._byteNo);
                            if (listBuyItem[i]._eBuyITEM == CBuyItemList.CCBuyItemData.EBUY_ITEM.MONEY)
                                m_listBuyMoneyList.Add(listBuyItem[i]._byteNo);
                            else if (listBuyItem[i]._eBuyITEM == CBuyItemList.CCBuyItemData.EBUY_ITEM.DIAMOND)
                                m_listBuyDiamondList.Add(listBuyItem[i]._byteNo);
                        }
                    }
                }
            }


            //singleton
            #region Singleton and api
            private static CStoreShowItemList m_storeShowItemList = null;
            /// <summary>
            /// The cache is built on first access, so later buy-table changes are reflected only
            /// after doDestroy.
            /// </summary>
            public static CStoreShowItemList _instance
            {
                get
                {
                    if (m_storeShowItemList == null)
                        m_storeShowItemList = new CStoreShowItemList();
                    return m_storeShowItemList;
                }
            }

            #endregion //Singleton

            /// <summary>
            /// 取要顯示的商品清單
            /// </summary>
            /// <param name="eType"></param>
            /// <returns></returns>
            public List<CBuyItemList.CCBuyItemData> getListStoreData(E_LIST_TYPE eType)
            {
                List<CBuyItemList.CCBuyItemData> listBuyItem = CGameDataMgr.getAllBuyList();
                List<CBuyItemList.CCBuyItemData> listResultBuyItem = new List<CBuyItemList.CCBuyItemData>();
                // The result order follows this number list, not the buy table.
                List<byte> listBuyNo = getStoreListNo(eType);

                for (int i = 0; i < listBuyNo.Count; i++)
                {
                    // FindIndex returns the first record with that number. Numbers with no record
                    // are skipped, and a number listed twice yields its record twice.
                    int iIndex = listBuyItem.FindIndex(a => a._byteNo.Equals(listBuyNo[i]));
                    if (iIndex != -1) 
                        listResultBuyItem.Add(listBuyItem[iIndex]);
                }
                
                return listResultBuyItem;
            }

            /// <summary>
            /// 有另外顯示在other item 的list
            /// </summary>
            /// <returns></returns>
            public List<string> getListStoreBannerName()
            {
                List<CBuyItemList.CCBuyItemData> listResult = getListStoreData(E_LIST_TYPE.ALL);
                List<string> listName = new List<string>();

                for (int i = 0; i < listResult.Count; i++)
                {
                    // Items whose banner name is the string "0" contribute no name.
                    if (listResult[i]._sStoreBannerName != "0")
                    {
                        listName.Add(listResult[i]._sStoreBannerName);
                    }
                }
                return listName;
            }

            public static void doDestroy()
            {
                m_storeShowItemList = null;
            }

            /// <summary>
            /// 取ListNo
            /// </summary>
            /// <param name="eType"></param>
            /// <returns></returns>
            private List<byte> getStoreListNo(E_LIST_TYPE eType)
            {
                List<byte> listResultByte = new List<byte>();
                // An enum value outside the three cases returns the empty list.
                switch (eType)
                {
                    case E_LIST_TYPE.ALL:
                        listResultByte = getAllStoreListNo();
                        break;
                    case E_LIST_TYPE.MONEY:
                        listResultByte = getStoreMoneyListNo();
                        break;
                    case E_LIST_TYPE.DIAMOND:
                        listResultByte = getDiamondListNo();
                        break;
                }

                return listResultByte;
            }

            /// <summary>
            /// 取全部的清單
            /// </summary>
            /// <returns></returns>
            private List<byte> getAllStoreListNo()
            {
                // Returns the cached list object itself, so a caller that modifies the result
                // changes the cache.
                if (CGameMgr._instacne._playerMgr.isStoreListFormServer() == false)
                    return m_storeShowItemList.m_listBuyAllList;

                return getStoreShowFormServer(E_LIST_TYPE.ALL);
            }

            /// <summary>
            /// 取得覺金
            /// </summary>
            /// <returns></returns>
            private List<byte> getStoreMoneyListNo()
            {
                if (CGameMgr._instacne._playerMgr.isStoreListFormServer() == false)
                    return m_storeShowItemList.m_listBuyMoneyList;

                return getStoreShowFormServer(E_LIST_TYPE.MONEY);
            }

            /// <summary>
            /// 取得鑽石
            /// </summary>
            /// <returns></returns>
            private List<byte> getDiamondListNo()
            {
                if (CGameMgr._instacne._playerMgr.isStoreListFormServer() == false)
                    return m_storeShowItemList.m_listBuyDiamondList;

                return getStoreShowFormServer(E_LIST_TYPE.DIAMOND);
            }

            /// <summary>
            /// 取過濾過的清單
            /// </summary>
            /// <returns></returns>
            private List<byte> getStoreShowFormServer(E_LIST_TYPE eType)
            {
                List<byte> listFormServer = CGameMgr._instacne._playerMgr._listStoreShowFormServer;
                List<byte> listResult =  new List<byte>();
                List<CBuyItemList.CCBuyItemData> listBuyItem = CGameDataMgr.getAllBuyList();
                // ALL returns the player manager's list object as is, including numbers absent
                // from the buy table. MONEY and DIAMOND look up each number and keep only items of
                // that type, in server order. For example, a server list {7, 1} with item 1 MONEY
                // and item 7 DIAMOND gives ALL {7, 1}, MONEY {1} and DIAMOND {7}.
                switch (eType)
                {
                    case E_LIST_TYPE.ALL:
                        listResult = CGameMgr._instacne._playerMgr._listStoreShowFormServer;
                        break;
                    case E_LIST_TYPE.MONEY:
                        for (int i = 0; i < listFormServer.Count; i++)
                        {
                            int iIndex = listBuyItem.FindIndex(a => a._byteNo.Equals(listFormServer[i]));
                            if (iIndex != -1)
                            {
                                if (listBuyItem[iIndex]._eBuyITEM == CBuyItemList.CCBuyItemData.EBUY_ITEM.MONEY)
                                    listResult.Add(listBuyItem[iIndex]._byteNo);
                            }
                        }
                        break;
                    case E_LIST_TYPE.DIAMOND:
                        for (int i = 0; i < listFormServer.Count; i++)
                        {
                            int iIndex = listBuyItem.FindIndex(a => a._byteNo.Equals(listFormServer[i]));
                            if (iIndex != -1)
                            {
                                if (listBuyItem[iIndex]._eBuyITEM == CBuyItemList.CCBuyItemData.EBUY_ITEM.DIAMOND)
                                    listResult.Add(listBuyItem[iIndex]._byteNo);
                            }
                        }

                        break;
                }

                return listResult;
            }
        }
    }
}
