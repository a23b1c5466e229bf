// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid (purchase failed) unless a test's own BillingStandIn.PayNext set it to pay; callbacks come on the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable exists here; Unity IAP's ProductType also has NonConsumable and
    /// Subscription.
    /// </summary>
    public enum ProductType { Consumable = 0 }
    public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
    /// <summary>
    /// Only PaymentDeclined exists here; Unity IAP has more reasons, such as UserCancelled and
    /// ProductUnavailable.
    /// </summary>
    public enum PurchaseFailureReason { PaymentDeclined = 5 }
    public enum InitializationFailureReason { NoProductsAvailable = 1 }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific product ids: { id, store names... }.</summary>
    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> m_byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string store in stores) m_byStore[store] = id; }
        IEnumerator IEnumerable.GetEnumerator() { return m_byStore.GetEnumerator(); }
    }

    /// <summary>The store the player's platform has: the App Store on Apple platforms, else Google Play.</summary>
    public class StandardPurchasingModule
    {
        static StandardPurchasingModule s_instance;
        public static StandardPurchasingModule Instance() { return s_instance ?? (s_instance = new StandardPurchasingModule()); }
        internal string storeName
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name; }
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly StandardPurchasingModule m_module;
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();
        ConfigurationBuilder(StandardPurchasingModule module) { m_module = module; }
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(module); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs != null && storeIDs.m_byStore.TryGetValue(m_module.storeName, out string s) && !string.IsNullOrEmpty(s) ? s : id;
            m_products.RemoveAll(p => p.id == id);
            m_products.Add(new ProductDefinition(id, storeId));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        internal ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
    }

    /// <summary>What the store tells of a product; the stand-in's store has no catalog, so prices and texts are blank.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "";
        public string localizedTitle { get; } = "";
        public string localizedDescription { get; } = "";
        public string isoCurrencyCode { get; } = "";
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here; in Unity IAP it depends on whether the store's catalog offers the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly Product[] m_all;
        internal ProductCollection(Product[] all) { m_all = all; }
        public Product[] all { get { return m_all; } }
        public Product WithID(string id) { return m_all.FirstOrDefault(p => p.definition.id == id) ?? m_all.FirstOrDefault(p => p.definition.storeSpecificId == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// Unity IAP's controller also has FetchAdditionalProducts, which this stub lacks.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// Empty here; Unity IAP's IExtensionProvider has GetExtension&lt;T&gt;() for store-specific
    /// extensions.
    /// </summary>
    public interface IExtensionProvider { }

    /// <summary>A test's own call sets the billing stand-in to pay; nothing else makes it pay.</summary>
    public static class BillingStandIn
    {
        internal static readonly List<string> s_payOrders = new List<string>();
        /// <summary>Purchases handed to ProcessPurchase and not yet confirmed (handed again at the next Initialize, as a store does).</summary>
        internal static readonly List<KeyValuePair<string, Product>> s_pending = new List<KeyValuePair<string, Product>>();
        internal static int s_transactions;

        /// <summary>The next InitiatePurchase of this product id is paid: ProcessPurchase gets it with a receipt.</summary>
        public static void PayNext(string productId) { s_payOrders.Add(productId); }
        /// <summary>Drops the pay orders and the unconfirmed purchases (for tests).</summary>
        public static void Clear() { s_payOrders.Clear(); s_pending.Clear(); s_transactions = 0; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Opens the store with the builder's products: OnInitialized (or OnInitializeFailed with none) comes on the loop.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder.m_module.storeName, builder.m_products.Select(d => new Product(d)).ToArray());
            Loop.Schedule(0f, () =>
            {
                if (controller.products.all.Length == 0) { Controller.Deliver(() => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable)); return; }
                Controller.Deliver(() => listener.OnInitialized(controller, controller));
                foreach (var kept in BillingStandIn.s_pending.ToArray())
                {
                    Product p = controller.products.WithID(kept.Key);
                    if (p == null) continue;
                    BillingStandIn.s_pending.Remove(kept);
                    p.transactionID = kept.Value.transactionID;
                    p.receipt = kept.Value.receipt;
                    controller.Process(p);
                }
            });
        }

        class Controller : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_listener;
            readonly string m_store;
            public ProductCollection products { get; }
            public Controller(IStoreListener listener, string store, Product[] all) { m_listener = listener; m_store = store; products = new ProductCollection(all); }

            public void InitiatePurchase(Product product, string payload)
            {
                if (product == null) { Debug.LogWarning("Trying to purchase null Product"); return; }
                bool paid = BillingStandIn.s_payOrders.Remove(product.definition.id);
                Loop.Schedule(0f, () =>
                {
                    if (!paid) { Deliver(() => m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined)); return; }
                    product.transactionID = "STANDIN." + (++BillingStandIn.s_transactions).ToString("D4");
                    product.receipt = Receipt(product, payload);
                    Process(product);
                });
            }

            public void ConfirmPendingPurchase(Product product) { BillingStandIn.s_pending.RemoveAll(k => k.Value == product || k.Value.transactionID == product.transactionID); }

            internal void Process(Product product)
            {
                var kept = new KeyValuePair<string, Product>(product.definition.id, product);
                BillingStandIn.s_pending.Add(kept);
                PurchaseProcessingResult result = PurchaseProcessingResult.Pending;
                Deliver(() => result = m_listener.ProcessPurchase(new PurchaseEventArgs(product)));
                if (result == PurchaseProcessingResult.Complete) BillingStandIn.s_pending.Remove(kept);
            }

            /// <summary>The unified receipt {Store, TransactionID, Payload}; Google's payload holds the purchase json and an (empty) signature.</summary>
            string Receipt(Product product, string payload)
            {
                string purchase = JsonSerializer.Serialize(new
                {
                    orderId = product.transactionID, productId = product.definition.storeSpecificId,
                    purchaseState = 0, developerPayload = payload ?? "", purchaseToken = product.transactionID
                }, s_json);
                // The Google Play signature is left empty and the Apple payload is the base64 of
                // this JSON; real Google receipts carry a store signature, and Apple's payload is
                // the base64 app receipt, not JSON.
                string body = m_store == GooglePlay.Name ? JsonSerializer.Serialize(new { json = purchase, signature = "" }, s_json) : Convert.ToBase64String(Encoding.UTF8.GetBytes(purchase));
                return JsonSerializer.Serialize(new { Store = m_store, TransactionID = product.transactionID, Payload = body }, s_json);
            }

            static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            internal static void Deliver(Action call) { try { call(); } catch (Exception e) { Debug.LogException(e); } }
        }
    }
}
