// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. Initialize succeeds
// on the next frame with the products the builder lists, each priced 0.99 USD; every purchase the
// game starts fails on the next frame with PaymentDeclined; restoring finds nothing. Only
// StandInStore.CompletePurchaseForTest (not a Unity API, never called by the game) hands a purchase
// to the listener's ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() { return s_instance; }
    }

    /// <summary>
    /// Holds only the id and type; Unity IAP's ProductDefinition also carries a store-specific id.
    /// </summary>
    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    /// <summary>
    /// Unlike Unity IAP's ProductMetadata, no localized title or description is kept here.
    /// </summary>
    public class ProductMetadata
    {
        internal ProductMetadata(decimal price, string currency)
        {
            localizedPrice = price;
            isoCurrencyCode = currency;
            // The price string is built from the fixed price, for example 0.99 in USD gives
            // "$0.99", where Unity IAP shows the text the store localized.
            localizedPriceString = (currency == "USD" ? "$" : currency + " ") + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
        public string localizedPriceString { get; private set; }
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>
        /// Always true here; in Unity IAP it reflects whether the store returned the product as
        /// purchasable.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        /// <summary>The Unity IAP receipt (JSON with Store, TransactionID and Payload) of the last
        /// purchase handed to the game, or null.</summary>
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        readonly Product[] m_products;
        internal ProductCollection(Product[] products) { m_products = products; }
        public Product[] all { get { return m_products; } }
        public Product WithID(string id)
        {
            foreach (Product p in m_products) if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        /// <summary>
        /// The purchasing modules are ignored here, while Unity IAP uses them to choose the store
        /// it talks to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_products.RemoveAll(p => p.id == id);
            m_products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Sets up the store; the listener hears of it on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            StandInStore.Initialize(listener, new List<ProductDefinition>(builder.m_products));
        }
    }

    /// <summary>Not a Unity API: the stand-in billing service behind UnityPurchasing.</summary>
    public static class StandInStore
    {
        static IStoreListener s_listener;
        static Controller s_controller;
        static int s_transactions;

        /// <summary>For tests only (the game never calls it): completes a purchase of the product as
        /// a paid store would, handing it to the listener's ProcessPurchase at once, and returns
        /// the listener's answer. The receipt comes from this stand-in store, which no receipt
        /// validator can verify.</summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(string productId)
        {
            if (s_controller == null) throw new InvalidOperationException("The store is not initialized.");
            Product product = s_controller.products.WithID(productId);
            if (product == null) throw new ArgumentException("Unknown product '" + productId + "'");
            s_transactions++;
            string transaction = "standin-" + s_transactions;
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"ThisIsFakeReceiptData\"}";
            Debug.Log("UnityPurchasing: purchase of " + productId + " completed for a test (" + transaction + ")");
            return s_listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        internal static void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
        {
            StoreAnswers.Later(() =>
            {
                if (definitions.Count == 0)
                {
                    Debug.Log("UnityPurchasing: initialization failed, no products");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                List<Product> products = new List<Product>();
                foreach (ProductDefinition d in definitions)
                    products.Add(new Product(d, new ProductMetadata(0.99m, "USD")));
                s_listener = listener;
                s_controller = new Controller(new ProductCollection(products.ToArray()));
                Debug.Log("UnityPurchasing: initialized with " + products.Count + " products");
                listener.OnInitialized(s_controller, s_controller);
            });
        }

        sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly ProductCollection m_products;

            internal Controller(ProductCollection products) { m_products = products; }

            public ProductCollection products { get { return m_products; } }

            public void InitiatePurchase(Product product)
            {
                if (product == null) throw new ArgumentNullException("product");
                Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " started");
                IStoreListener listener = s_listener;
                StoreAnswers.Later(() =>
                {
                    Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " failed: " + PurchaseFailureReason.PaymentDeclined);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("UnityPurchasing: restoring transactions");
                StoreAnswers.Later(() =>
                {
                    Debug.Log("UnityPurchasing: restore finished, nothing to restore");
                    if (callback != null) callback(true);
                });
            }
        }
    }

    /// <summary>Runs the store's answers on the frame after they were asked for, as the real store
    /// answers asynchronously.</summary>
    sealed class StoreAnswers : Component, IEngineUpdate
    {
        static StoreAnswers s_runner;

        [NonSerialized] readonly List<(int frame, Action answer)> m_pending = new List<(int, Action)>();

        internal static void Later(Action answer)
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("UnityPurchasing");
                Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<StoreAnswers>();
            }
            s_runner.m_pending.Add((Time.frameCount, answer));
        }

        public void EngineFixedUpdate() { }

        public void EngineUpdate()
        {
            foreach (var p in m_pending.ToArray())
            {
                if (p.frame >= Time.frameCount) continue;
                m_pending.Remove(p);
                p.answer();
            }
        }
    }
}
