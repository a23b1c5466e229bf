/*
 * Runs in-app purchasing for a gold store and a diamond store through a lazily created singleton.
 * init registers this class's methods as callbacks on the IAP tool, adds each buy-list ID as a
 * consumable and starts purchasing. The tool then reports initialization and product details,
 * which are sorted into the two lists by a field of the '_'-separated product ID. A platform
 * success flags the player, notifies UI listeners, packs the receipt and sends it to the server,
 * keeping a copy for retries. onBankProcess dispatches server replies by their second byte:
 * verification results, reward display and store offer lists.
 */
using UnityEngine;
using System.Collections.Generic;
using IAP;
using UnityEngine.Events;
using IAP;
using Utility;

namespace IAP
{
    public class CStorageCenter
	{
	    public delegate void DelegateStoredSuccess();

        /// <summary>
        /// Fired by setPurchaseSuccessCallback as soon as a platform reports success, before the
        /// server has answered; subscribe through AddDeleteEventStoredSuccessAckToUI to avoid
        /// duplicates.
        /// </summary>
        public DelegateStoredSuccess m_eventStoredSuccessAckToUI = null;

		public enum EBuyType
		{
            GOLD = 0,
		    DIAMOND
		}

        /// <summary>
        /// One store entry as reported by the IAP tool; m_iQuantity is not supplied by the tool but
        /// derived from the product ID in DelegateProductItems.
        /// </summary>
        public struct ProductItem
        {
            public string m_sId;
            public string m_sDescription;
            public string m_sPriceString;
            public string m_sTitle;
			public decimal m_decimalPrice;
            public int m_iQuantity;

            public ProductItem(string sId, string sDescription, string sPriceString
                                , string sTitle, decimal decimalPrice, int iQuantity)
            {
                m_sId = sId;
                m_sDescription = sDescription;
                m_sPriceString = sPriceString;
                m_sTitle = sTitle;
                m_decimalPrice = decimalPrice;
                m_iQuantity = iQuantity;
            }
        }

        public static string GOLD_WORD;
        public static string DIAMOND_WORD;
        public static char SEPARATE_SYMBOLS;

        private UnityAction m_unityactionOnInitialized = null;
        private IToolIAP m_toolapi = null;

        private static CStorageCenter m_storagecenter = null;
        private bool m_bInit = false;

        private string m_sDeveloperPayload = string.Empty;

	    /// <summary>
	    /// Last receipt buffer sent to the server; the retry buttons in onBankProcess resend
	    /// exactly this buffer, whichever platform success wrote it most recently.
	    /// </summary>
	    private byte[] m_aryByteTempPurchaseInfoToServer = null;

        private List<ProductItem> m_productitemsListGold = new List<ProductItem>();
        private List<ProductItem> m_productitemsListDiamond = new List<ProductItem>();

        private CStorageCenter()
        {
        }

	    private static string CLASS_NAME = null;

        /// <summary>
        /// Creates the instance on first read; the setter can replace or clear it, and clearing
        /// makes isInitOk report false.
        /// </summary>
        public static CStorageCenter getInstance
        {
            get
            {
                if (m_storagecenter == null)
                {
                    m_storagecenter = new CStorageCenter();
                }
                return m_storagecenter;
            }
            set
            {
                m_storagecenter = value;
            }
        }

        public void init()
	    {
            // Returns once initialization has succeeded; the m_toolapi check below also means a
            // repeated call after a failed initialization does nothing, because the tool reference
            // is already set.
            if(isInitOk())
                return;

	        if (m_toolapi == null)
	        {
	            m_toolapi = CToolIAP.getInstance();
                m_toolapi.SetDelegatePurchaseSuccessAppleAppStore(DelegatePurchaseSuccessAppleAppStore);
                m_toolapi.SetDelegatePurchaseSuccessGooglePlay(DelegatePurchaseSuccessGooglePlay);
                m_toolapi.SetDelegatePurchaseFailed(DelegatePurchaseFailed);
                m_toolapi.SetDelegateProductItems(DelegateProductItems);
                m_toolapi.SetDelegateOnInitialized(DelegateOnInitialized);
                m_toolapi.SetDelegateOnInitializeFailed(DelegateOnInitializeFailed);

                // Every ID from the game's buy list is added as a consumable before
                // InitializePurchasing is called.
                InitProduct();
	            m_toolapi.InitializePurchasing();
	        }
	    }

	    private void InitProduct()
	    {
	        List<ReadFile.CBuyItemList.CCBuyItemData> l_vec = CGameDataMgr.getAllBuyList();
            for(int i = 0; i < l_vec.Count; ++ i)
            {
                m_toolapi.AddProduct(CIAPDelegateEnum.BuyType.Consumable, l_vec[i]._sID);
            }
	    }


        /// <summary>
        /// Asks the tool for product details, which arrive through DelegateProductItems, runs the
        /// callback from setDelegateOnInitialized, and only then sets the flag, so isInitOk still
        /// returns false inside that callback.
        /// </summary>
        public void DelegateOnInitialized()
        {
            if (m_toolapi != null)
            {
                m_toolapi.GetProductItems();
            }

            if (m_unityactionOnInitialized != null)
                m_unityactionOnInitialized();

            m_storagecenter.m_bInit = true;
        }

     
        public void DelegateOnInitializeFailed(string _sError)
        {
            m_storagecenter.m_bInit = false;
        }

        //購買失敗
        public void DelegatePurchaseFailed(string _sProductId, string _sFailureReason)
        {


            // Only the loading indicator is dismissed; the product ID and reason are not used.
            UILoading.Cancel();
        }

        /// <summary>
        /// The UI is acknowledged first, then a two-byte header, the JSON, its signature and the
        /// player ID payload are packed into one buffer, kept for retries and sent.
        /// </summary>
        public void DelegatePurchaseSuccessGooglePlay(string _sJson, string _sSignature)
        {
            string sPayload = GetDeveloperPayload();

            setPurchaseSuccessCallback();


		    byte[] aryByteToServer = new byte[2] { 0x02, 0x01 }; //簡易認證

            byte[] l_arybData = A.be.se(_sJson);//Json
            byte[] l_arybSignature = A.be.se(_sSignature);//驗證碼 base64
            byte[] l_arybPayload = A.be.se(sPayload);//使用者ID

            aryByteToServer = A.be.sd(aryByteToServer, l_arybData, l_arybSignature, l_arybPayload);

		    m_aryByteTempPurchaseInfoToServer = aryByteToServer;

            CClientToServer.sendIapPurchaseSuccessGooglePlay2_1(aryByteToServer);
        }

        /// <summary>
        /// Same flow for the App Store with transaction ID and receipt; no player ID is added and
        /// the header differs.
        /// </summary>
        public void DelegatePurchaseSuccessAppleAppStore(string _sTransactionID, string _sPayload)
        {
            setPurchaseSuccessCallback();

            byte[] l_arybToBeSent = new byte[2] { 0x02, 0x03 }; //簡易認證

            byte[] l_arybData = A.be.se(_sTransactionID);//TransactionID
            byte[] l_arybPayload = A.be.sf(_sPayload);//receipt

            l_arybToBeSent = A.be.sd(l_arybToBeSent, l_arybData, l_arybPayload);

            m_aryByteTempPurchaseInfoToServer = l_arybToBeSent;
            CClientToServer.sendIapPurchaseSuccessAppleAppStore2_3(l_arybToBeSent);
        }
        private void setPurchaseSuccessCallback()
        {
			CGameMgr._instacne._playerMgr._bStoredSuccess = true;
			if (m_eventStoredSuccessAckToUI != null)
            m_eventStoredSuccessAckToUI(); //ack
        }
			

        /// <summary>
        /// The ID is split on '_' and its fourth and fifth parts summed as quantity:
        /// "coin_0.99_1_100_20" gives 100 + 20 = 120 and, since the third part is "1", goes to the
        /// gold list; "2" selects diamond and any other value drops the item.
        /// </summary>
        public void DelegateProductItems(string sId, string sDescription, string sPriceString
           , string sTitle, decimal decimalPrice)
        {
            string[] stringsArray;
            stringsArray = sId.Split(new char[] { '_' });

            //如果要取得幣量需要依商品ID拆解成 名稱 幣別 基本量 廣告量 特別案 
            int iQuantity = 0;//取得幣量
            // With fewer than five parts the quantity stays 0; a non-numeric part is skipped
            // rather than rejecting the item.
            if (stringsArray.Length >= 5)
            {
                int iTemp;
                //基本量
                if (int.TryParse(stringsArray[3], out iTemp))
                    iQuantity += iTemp;
                //廣告量
                if (int.TryParse(stringsArray[4], out iTemp))
                    iQuantity += iTemp;
            }

            ProductItem l_productitem = new ProductItem(sId, sDescription, sPriceString, sTitle, decimalPrice, iQuantity);
            if (stringsArray[2].Equals("1"))
            {
                m_productitemsListGold.Add(l_productitem);
            }
            else if (stringsArray[2].Equals("2"))
            {
                m_productitemsListDiamond.Add(l_productitem);
            }
        }

        /// <summary>
        /// Removing before adding keeps one subscription per handler, so repeated calls with the
        /// same callback never make it fire twice; null is ignored.
        /// </summary>
        public void AddDeleteEventStoredSuccessAckToUI(DelegateStoredSuccess _eventCallback)
        {
            if (_eventCallback != null)
            {
                m_eventStoredSuccessAckToUI -= _eventCallback;
                m_eventStoredSuccessAckToUI += _eventCallback;
            }
        }
        public void removeEventStoredSuccessAckToUI(DelegateStoredSuccess _eventCallback)
        {
            m_eventStoredSuccessAckToUI -= _eventCallback;
        }

        public static bool isInitOk()
	    {
	        if (m_storagecenter == null)
	        {
	            return false;
	        }
            return m_storagecenter.m_bInit;
	    }

        /// <summary>
        /// IDs in neither list, such as before product details have arrived, get system message
        /// 1124 and a cancelled loading indicator; if init never created the tool, nothing happens
        /// at all.
        /// </summary>
        public void BuyProductID(string _sProductId)
        {
            if (!isExistProductID(_sProductId, EBuyType.DIAMOND) &&
                !isExistProductID(_sProductId, EBuyType.GOLD))
            {
                string l_sErrorMessasge = CMessageLibrary.GetSystemMsg(1124);
                UIMsgBox.Show(l_sErrorMessasge, string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok,
                 UIMsgBox.EButtonSprite.OK,UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE);
                UILoading.Cancel();
                return;
            }

            if (m_toolapi != null)
            {
                UILoading.ShowSimple(0);
                m_toolapi.BuyProductID(_sProductId, GetDeveloperPayload());
            }
        }

        public void setDelegateOnInitialized(UnityAction _unityaction)
        {
            m_unityactionOnInitialized = _unityaction;
        }

        /// <summary>
        /// Returns the internal list, not a copy, so callers see later additions.
        /// </summary>
        public List<ProductItem> getProductItemsList(EBuyType _eBuyType)
        {
            List<ProductItem> listProductItems = null;

            if (_eBuyType == EBuyType.GOLD)
            {
                listProductItems = m_productitemsListGold;
            }
            else if (EBuyType.DIAMOND == _eBuyType)
            {
                listProductItems = m_productitemsListDiamond;
            }

            return listProductItems;
        }

        public bool isExistProductID(string sId, EBuyType _eBuyType)
        {
            bool bIsExist = false;
            if (_eBuyType == EBuyType.GOLD)
            {
                if (m_productitemsListGold.FindIndex(a => a.m_sId.Equals(sId)) != -1)
                    bIsExist = true;
            }
            else if (_eBuyType == CStorageCenter.EBuyType.DIAMOND)
            {
                if (m_productitemsListDiamond.FindIndex(a => a.m_sId.Equals(sId)) != -1)
                    bIsExist = true;
            }

            return bIsExist;
        }


        /// <summary>
        /// The second byte selects the action and, for verification replies, the third byte is the
        /// result, 0x00 failure or 0x01 success; other actions fall to a nested switch on the same
        /// byte. Always returns true.
        /// </summary>
        public bool onBankProcess(byte[] data)
        {
            ByteArray bt = new ByteArray(data);

            byte action = data[1];

            switch (action) 
            {
                case 0x01://google transaction
				{
					bt.position = 3;
					if (data[2] == 0x00)//google失敗
					{
						// The error text is logged with all known transaction IDs, then a message
						// box offers to resend the stored receipt buffer with loading shown again.
						int l_iErrorCode = bt.readInt(3);
						string l_sErrorMessasge = CMessageLibrary.getInstance().GetTextContent(l_iErrorCode);
						string l_sTransactionidstring = CArrays.ToString(CToolIAP.getInstance().getAllTransactionId());
						ErrorLogReport.sendMsgToScriptGoogle(l_sErrorMessasge, "Google儲值server驗證失敗:" + l_sTransactionidstring);

						UILoading.Cancel();
						l_sErrorMessasge = CMessageLibrary.GetSystemMsg(258);
						UIMsgBox.Show(l_sErrorMessasge, string.Empty, ()=>{
							UILoading.ShowSimple(0);
							CClientToServer.sendIapPurchaseSuccessGooglePlay2_1(m_aryByteTempPurchaseInfoToServer);
						}, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok,UIMsgBox.EButtonSprite.OK,UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE);
					}
					else if (data[2] == 0x01)//google成功
					{
						string l_sOrderInfo = bt.readString();

						// The order string from the reply is passed back to the IAP tool.
						CToolIAP.getInstance().checkServerRevTransactionID(l_sOrderInfo);
					}
					break;
				}//case 1

                case 0x02://consume
					{
					if (data[2] == 0x00)//google失敗
						{
						}
					else if (data[2] == 0x01)//google成功
						{
						}
					break;
					}//case 2

                case 0x03://transaction
					{
						// Mirrors the Google case, but the retry resends through the App Store
						// send method.
						bt.position = 3;
						if (data[2] == 0x00)//苹果失敗
						{
							int l_iErrorCode = bt.readInt(3);;
							string l_sErrorMessasge = CMessageLibrary.getInstance().GetTextContent(l_iErrorCode);
							string l_sTransactionidstring = CArrays.ToString(CToolIAP.getInstance().getAllTransactionId());
							ErrorLogReport.sendMsgToScriptGoogle(l_sErrorMessasge, "IOS儲值server驗證失敗:" + l_sTransactionidstring);

							UILoading.Cancel();
							l_sErrorMessasge = CMessageLibrary.GetSystemMsg(258);//("下載認證碼失敗，是否要重新連線?" );
							UIMsgBox.Show(l_sErrorMessasge, string.Empty, ()=>{
								UILoading.ShowSimple(0);
								CClientToServer.sendIapPurchaseSuccessAppleAppStore2_3(m_aryByteTempPurchaseInfoToServer);
							}, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok,UIMsgBox.EButtonSprite.OK,UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE);
						}
						else
						{
							if (data[2] == 0x01)//苹果成功
							{
                                string l_sOrderInfo = bt.readString();

								CToolIAP.getInstance().checkServerRevTransactionID(l_sOrderInfo);
							}
						}

						break;
					}//case 3

                //礦檯
                case 0x11:
                    {
                        // The whole message is forwarded unparsed.
                        PiggyBank.PiggyBankMgr._instance.ReceiveData(data);
                        break;
                    }

                default:
                    switch (action) 
                    {
                        case 0x63:
                            {
                                // Each byte after the two header bytes is one store ID; bytes 03
                                // 07 yield [3, 7], replacing the player's server store list before
                                // the special-offer tip is shown.
                                bt.position = 2;
                                List<byte> l_list_id = new List<byte>();
                                while (bt.available>0)
                                {
                                    l_list_id.Add(bt.readUnsignedByte());
                                }
                                CGameMgr._instacne._playerMgr._listStoreShowFormServer = l_list_id;

                                CLobbyBuyDialogView.showNewSpecialOfferTip();
								break;
							}

						case 0xFF:
							{
							showRevPurchaseEffect(bt);
							UILoading.Cancel();
							break;
							}
						default:
                    {
                        break;
                    }
				    }
				    break;
            }//switch(action)

            return true;
        }

        /// <summary>
        /// Reads one string after the header and parses it like a product ID: the third, fourth and
        /// fifth parts give item ID, main and bonus amounts.
        /// </summary>
        private void showRevPurchaseEffect(ByteArray bt)
        {
            bt.position = 2;//skip head bytes
            string l_bufferString = bt.readString();

            string[] l_stringsArray;

            l_stringsArray = l_bufferString.Split(new char[] { '_' });


            int l_iItemId = 1;//獲得 道具1或2
            uint l_iMainReward = 0;//獲得 道具量
            uint l_iBonusReward = 0;//獲得 道具量補贈

            if (l_stringsArray != null)
            {
				if (l_stringsArray.Length >= 5)
				{
					// TryParse sets its output to 0 on failure, so the default item 1 is lost if
					// the third part is not numeric.
					bool l_b1 = int.TryParse(l_stringsArray[2], out l_iItemId);
					bool l_b2 = uint.TryParse(l_stringsArray[3], out l_iMainReward);
					bool l_b3 = uint.TryParse(l_stringsArray[4], out l_iBonusReward);


					bool runOut = false;
					// Nothing is shown for a zero total. "specilawheel_0.99_2_3_0" yields item 2
					// with 3 + 0 = 3 for the banner store manager, "piggybank_1.99_1_10000_0"
					// calls the piggy bank handler instead, and any other string plays the reward
					// animation.
					if (l_iMainReward + l_iBonusReward > 0)
					{
                        UIRewardBox.SRewardItem l_newreward = new UIRewardBox.SRewardItem(l_iItemId, l_iMainReward + l_iBonusReward);
						if(l_bufferString.Equals("specilawheel_0.99_2_3_0"))
						{
							runOut = !Lobby.CBannerStoreMgr._instance.revBannerStoreSuccessAndRunScore(l_newreward);
						}
						else if(l_bufferString.Equals("piggybank_1.99_1_10000_0")){
							PiggyBank.PiggyBankMgr._instance.OnBuySuccess();

						}
						else{
							
							var l_list = new List<UIRewardBox.SRewardItem>();
							l_list.Add(l_newreward);
							CUIRewardBox.showJustWashAni(null, CUIRewardBox.getClickBtnTransform(), l_list);
						}


					}
				}
            }

        }

        /// <summary>
        /// Refreshes the cached payload from the player ID on each call, so every purchase and
        /// Google receipt carries the ID current at that moment.
        /// </summary>
        private string GetDeveloperPayload()
        {
            m_sDeveloperPayload = CGameMgr._instacne._playerMgr._sID;
            return m_sDeveloperPayload;
        }
    }
}
