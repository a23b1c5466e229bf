/*
 * Wraps Unity IAP in a singleton that callers reach through getInstance and drive with plain
 * delegates. Products are added to a ConfigurationBuilder, then InitializePurchasing starts Unity
 * Purchasing with this object as the store listener, and each IStoreListener callback forwards to
 * whichever delegate was set. ProcessPurchase returns Pending and keeps the Product by transaction
 * ID; only checkServerRevTransactionID, called once the server has credited that ID, confirms it
 * with the store and drops it. AddProduct calls must come before InitializePurchasing, and
 * BuyProductID and GetProductItems do nothing useful until OnInitialized has stored the
 * controller.
 */
using IAP;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace IAP{
    public class CToolIAP : IToolIAP,IStoreListener
    {
        // Unity IAP objects 
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        /// <summary>
        /// Both are static and set only in OnInitialized; IsInitialized requires both.
        /// </summary>
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        
        /// <summary>
        /// Created on the first getInstance call; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static CToolIAP m_ToolIAP = null;                   
        /// <summary>
        /// Every AddProduct call adds to this builder, which InitializePurchasing passes to Unity
        /// Purchasing.
        /// </summary>
        private ConfigurationBuilder m_configurationbuilder;

        private CIAPDelegateEnum.DelegatePurchaseFailed m_DelegatePurchaseFailed;
        private CIAPDelegateEnum.DelegatePurchaseSuccessGooglePlay m_DelegatePurchaseSuccessGooglePlay;
        private CIAPDelegateEnum.DelegatePurchaseSuccessAppleAppStore m_DelegatePurchaseSuccessAppleAppStore;
        private CIAPDelegateEnum.DelegateOnInitialized m_DelegateOnInitialized;
        private CIAPDelegateEnum.DelegateOnInitializeFailed m_DelegateOnInitializeFailed;
        private CIAPDelegateEnum.DelegateProductItems m_DelegateProductItems;

        /// <summary>
        /// Purchases waiting for server confirmation, keyed by store transaction ID; entries are
        /// removed only in checkServerRevTransactionID.
        /// </summary>
        private Dictionary<string, Product> m_dictionaryProduct = new Dictionary<string, Product>();
        private CToolIAP()
        {
            m_configurationbuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        }

        /// <summary>
        /// Called by Unity Purchasing after a successful Initialize; storing controller and
        /// extensions here is what makes IsInitialized true.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            if (m_DelegateOnInitialized != null)
            {
                m_DelegateOnInitialized();
            }
        }

        /// <summary>
        /// The failure reason reaches the callback as its enum name.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (m_DelegateOnInitializeFailed != null)
            {
                m_DelegateOnInitializeFailed(error.ToString());
            }
        }

        
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _PurchaseEventArgs)
        {
            // The Unity IAP receipt is JSON with Store, TransactionID and Payload keys, read into
            // ReceiptJson by field name.
            ReceiptJson tReceiptJson = JsonUtility.FromJson<ReceiptJson>(_PurchaseEventArgs.purchasedProduct.receipt);

            // A transaction ID already held is not added again, so a repeated delivery of the same
            // purchase does not throw on Add and keeps the first Product.
            if (m_dictionaryProduct.ContainsKey(_PurchaseEventArgs.purchasedProduct.transactionID) == false)
            {
                m_dictionaryProduct.Add(_PurchaseEventArgs.purchasedProduct.transactionID, _PurchaseEventArgs.purchasedProduct);
            }
            
            // The store name decides how Payload is handed on: for Google Play it is parsed again
            // into json and signature, for Apple it goes through as is with the transaction ID.
            // Other stores get no callback, but the product is still stored.
            if (tReceiptJson.Store.Equals("GooglePlay"))
            {
                if (m_DelegatePurchaseSuccessGooglePlay != null)
                {
                    GooglePlayJson tGooglePlayJson = JsonUtility.FromJson<GooglePlayJson>(tReceiptJson.Payload);
                    m_DelegatePurchaseSuccessGooglePlay(tGooglePlayJson.json, tGooglePlayJson.signature);
                }
            }
            else if (tReceiptJson.Store.Equals("AppleAppStore"))
            {
                if (m_DelegatePurchaseSuccessAppleAppStore != null)
                {
                    m_DelegatePurchaseSuccessAppleAppStore(tReceiptJson.TransactionID, tReceiptJson.Payload);
                }
            }
            
            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Passes the store-specific ID and reason to the caller, then sends an analytics event for
        /// the failed purchase.
        /// </summary>
        public void OnPurchaseFailed(Product _Product, PurchaseFailureReason _PurchaseFailureReason)
        {
            if (m_DelegatePurchaseFailed != null)
            {
                m_DelegatePurchaseFailed(_Product.definition.storeSpecificId, _PurchaseFailureReason.ToString());
            }

            // 失敗 紀錄
            int iMoney = (int)_Product.metadata.localizedPrice;
            // localizedPrice is cast to int above, dropping the fraction, so 4.99 is reported as
            // 4.
            string sName = _Product.metadata.localizedTitle;
            string sitemId = _Product.definition.id;
            string sCurrency_type = _Product.metadata.isoCurrencyCode;
            CAppsFlyer.sendTheIntentionToBuyButNotRecorded(iMoney, sName, sitemId, sCurrency_type);
        }

        /// <summary>
        /// Lazily creates the single instance on first call and returns the same object afterwards.
        /// </summary>
        public static CToolIAP getInstance()
        {
            if (m_ToolIAP == null)
            {
                m_ToolIAP = new CToolIAP();
            }
            return m_ToolIAP;
        }

        /// <summary>
        /// Lists the transaction IDs of all purchases still pending here; an empty array when none.
        /// </summary>
        public string[] getAllTransactionId()
        {
            List<string> ListTransactionId = new List<string>();
            foreach (KeyValuePair<string, Product> item in m_dictionaryProduct)
            {
                ListTransactionId.Add(item.Value.transactionID);
            }

            return ListTransactionId.ToArray();
        }

        /// <summary>
        /// Trims the server's ID, finds the pending product with that transaction ID, confirms it
        /// with the store so it stops being pending, removes it, and logs the success. Returns
        /// false and logs a mismatch when nothing matches.
        /// </summary>
        public bool checkServerRevTransactionID(string sTransactionID)
        {
            bool bCenterResult = false;
            sTransactionID = sTransactionID.Trim();
            foreach (KeyValuePair<string, Product> item in m_dictionaryProduct)
            {
                if (item.Value.transactionID.Equals(sTransactionID) == true)
                {
                    // m_StoreController is used unchecked, so this relies on OnInitialized having
                    // run.
                    m_StoreController.ConfirmPendingPurchase(item.Value);
                    // The loop breaks right after this Remove, so the dictionary's enumerator is
                    // never advanced after the change.
                    m_dictionaryProduct.Remove(item.Key);
                    bCenterResult = true;

                    // 成功紀錄
                    int iMoney = (int)item.Value.metadata.localizedPrice;
                    string sName = item.Value.metadata.localizedTitle;
                    string sitemId = item.Value.definition.id;
                    string sCurrency_type = item.Value.metadata.isoCurrencyCode;
                    // Price, title and product id joined by commas, with the price already
                    // truncated to int.
                    string sLogSuccess = iMoney + "," + sName + "," + sitemId;
                    CAppsFlyer.sendThePurchaseHasBeenAccountedFor(iMoney, sName, sitemId, sCurrency_type, iMoney.ToString());
                    ErrorLogReport.sendMsgToScriptGoogle("儲值server儲值成功:" + sLogSuccess, sTransactionID);
                    break;
                }
                
            }

            if (bCenterResult == false)
            {
                ErrorLogReport.sendMsgToScriptGoogle("TransactionID 與server不一致", sTransactionID);
            }

            return bCenterResult;
        }

        /// <summary>
        /// Each setter replaces the previous delegate rather than adding to it; passing null turns
        /// that callback off.
        /// </summary>
        public void SetDelegatePurchaseSuccessGooglePlay(CIAPDelegateEnum.DelegatePurchaseSuccessGooglePlay _DelegatePurchaseSuccessGooglePlay)
        {
            m_DelegatePurchaseSuccessGooglePlay = _DelegatePurchaseSuccessGooglePlay;
        }
        public void SetDelegatePurchaseSuccessAppleAppStore(CIAPDelegateEnum.DelegatePurchaseSuccessAppleAppStore _DelegatePurchaseSuccessAppleAppStore)
        {
            m_DelegatePurchaseSuccessAppleAppStore = _DelegatePurchaseSuccessAppleAppStore;
        }
        public void SetDelegatePurchaseFailed(CIAPDelegateEnum.DelegatePurchaseFailed _DelegatePurchaseFailed)
        {
            m_DelegatePurchaseFailed = _DelegatePurchaseFailed;
        }

        public void SetDelegateOnInitialized(CIAPDelegateEnum.DelegateOnInitialized _DelegateOnInitialized)
        {
            m_DelegateOnInitialized = _DelegateOnInitialized;
        }

        public void SetDelegateOnInitializeFailed(CIAPDelegateEnum.DelegateOnInitializeFailed _DelegateOnInitializeFailed)
        {
            m_DelegateOnInitializeFailed = _DelegateOnInitializeFailed;
        }

        public void SetDelegateProductItems(CIAPDelegateEnum.DelegateProductItems _DelegateProductItems)
        {
            m_DelegateProductItems = _DelegateProductItems;
        }

        /// <summary>
        /// Calls the product callback once per product the controller holds, with id, description,
        /// price string, title and decimal price. If either the controller or the callback is
        /// missing, it only logs an error.
        /// </summary>
        public void GetProductItems()
        {
            if (m_StoreController != null && m_DelegateProductItems != null)
            {
                int iCount = m_StoreController.products.all.Length;
                Product[] aProduct = m_StoreController.products.all;
                for (int i = 0; i < iCount; i++)
                {
                    m_DelegateProductItems(aProduct[i].definition.id, aProduct[i].metadata.localizedDescription, aProduct[i].metadata.localizedPriceString, aProduct[i].metadata.localizedTitle, aProduct[i].metadata.localizedPrice);
                }
            }
            else
            {
                CDebug.LogError("m_StoreController not initialized.");
            }
        }

        /// <summary>
        /// Results arrive later through OnInitialized or OnInitializeFailed on this object.
        /// </summary>
        public void InitializePurchasing()
        {
            UnityPurchasing.Initialize(this, m_configurationbuilder);
        }

        /// <summary>
        /// Registers a product whose one ID is used on every store.
        /// </summary>
        public void AddProduct(CIAPDelegateEnum.BuyType _BuyType, string _sId)
        {
            ProductType tProductType = toProductType(_BuyType);

            ConfigurationBuilder tConfigurationBuilder = m_configurationbuilder.AddProduct(_sId, tProductType);
        }

        /// <summary>
        /// Maps one product ID to separate store IDs for the Apple App Store and Google Play.
        /// </summary>
        public void AddProduct(CIAPDelegateEnum.BuyType _BuyType, string _sId, string _sIdForAppleAppStore, string _sIdForGooglePlay)
        {
            ProductType tProductType = toProductType(_BuyType);

            ConfigurationBuilder tConfigurationBuilder = m_configurationbuilder.AddProduct(_sId, tProductType, new IDs
            {
                { _sIdForAppleAppStore,  AppleAppStore.Name},
                { _sIdForGooglePlay, GooglePlay.Name },
            });
            
        }

        /// <summary>
        /// Does nothing before initialization. When the ID is unknown or not purchasable, it shows
        /// a system message and cancels the loading display; otherwise the developer payload goes
        /// with the purchase request.
        /// </summary>
        public void BuyProductID(string _sProductId, string _sDeveloperPayload)
        {
            if (IsInitialized())
            {
                // Fetch the currency Consumable product object (valid and available for purchase) corresponding to the 
                Product iAPProduct = m_StoreController.products.WithID(_sProductId);

                // If the iAPProduct is valid and ready to be sold ...
                if (iAPProduct != null && iAPProduct.availableToPurchase)
                {
                    m_StoreController.InitiatePurchase(iAPProduct, _sDeveloperPayload);
                }
                else
                {
                    string sMsg = CMessageLibrary.GetSystemMsg(ISystemMessage.SystemMessage1124);
                    UIMsgBox.Show(sMsg);
                    UILoading.Cancel();
                }
            }
        }
        
        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Only Consumable has a case; any other BuyType also falls back to Consumable.
        /// </summary>
        private ProductType toProductType(CIAPDelegateEnum.BuyType _BuyType)
        {
            ProductType tProductType = ProductType.Consumable;
            switch (_BuyType)
            {
                case CIAPDelegateEnum.BuyType.Consumable:
                    {
                        tProductType = ProductType.Consumable;
                        break;
                    }
            }

            return tProductType;
        }

        /// <summary>
        /// Field names must match the receipt's JSON keys, since JsonUtility maps by name; missing
        /// keys stay empty strings.
        /// </summary>
        private sealed class ReceiptJson
        {
            public string Store = string.Empty;
            public string TransactionID = string.Empty;
            public string Payload = string.Empty;
        }

        /// <summary>
        /// Holds the two fields read out of a Google Play payload.
        /// </summary>
        private sealed class GooglePlayJson
        {
            public string json = string.Empty;
            public string signature = string.Empty;
        }
    }
}
