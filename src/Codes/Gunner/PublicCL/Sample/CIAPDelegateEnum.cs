/*
 * Declares the delegate signatures and the single consumable purchase type used by the store code.
 * The callbacks cover initialization, per-product details with a decimal price, purchase failure,
 * and success carrying Google Play JSON with signature or an App Store transaction ID with
 * payload.
 */
using UnityEngine;
using IAP;

namespace IAP
{
	    public class CIAPDelegateEnum
	    {
	        public enum BuyType
	        {
	            Consumable//消耗品
	        }

	        public delegate void DelegateOnInitializeFailed(string _sError);
	        public delegate void DelegateOnInitialized();
	        public delegate void DelegateProductItems(string _sId, string _sDescription, string _sPriceString, string _sTitle, decimal _decimalPrice);

	        public delegate void DelegatePurchaseFailed(string _sProductId, string _sFailureReason);
	        public delegate void DelegatePurchaseSuccessGooglePlay(string _sJson, string _sSignature);
            public delegate void DelegatePurchaseSuccessAppleAppStore(string _sTransactionID, string _sPayload);

	    }


}
