/*
 * In-app purchase tool contract. Callers register delegates for Google Play success, App Store
 * success, failure, initialisation success and failure, and product lists. They add products by
 * buy type and id, and they initialise purchasing, query items or buy a product id with a
 * developer payload.
 */
namespace IAP
{
  internal interface IToolIAP
  {
    void SetDelegatePurchaseSuccessGooglePlay(CIAPDelegateEnum.DelegatePurchaseSuccessGooglePlay _DelegatePurchaseSuccessGooglePlay);

    void SetDelegatePurchaseSuccessAppleAppStore(CIAPDelegateEnum.DelegatePurchaseSuccessAppleAppStore _DelegatePurchaseSuccessAppleAppStore);

    void SetDelegatePurchaseFailed(CIAPDelegateEnum.DelegatePurchaseFailed _DelegatePurchaseFailed);

    void SetDelegateOnInitialized(CIAPDelegateEnum.DelegateOnInitialized _DelegateOnInitialized);

    void SetDelegateOnInitializeFailed(CIAPDelegateEnum.DelegateOnInitializeFailed _DelegateOnInitializeFailed);

    void SetDelegateProductItems(CIAPDelegateEnum.DelegateProductItems _DelegateProductItems);

    void GetProductItems();

    void InitializePurchasing();

    void AddProduct(CIAPDelegateEnum.BuyType _BuyType, string _sId);

    /// <summary>
    /// Overload with separate App Store and Google Play ids alongside the general id.
    /// </summary>
    void AddProduct(CIAPDelegateEnum.BuyType _BuyType, string _sId, string _sIdForAppleAppStore, string _sIdForGooglePlay);

    void BuyProductID(string _sProductId, string _sDeveloperPayload);
  }
}
