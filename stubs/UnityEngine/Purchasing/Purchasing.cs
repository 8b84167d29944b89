// Stands in for Unity IAP (UnityEngine.Purchasing): initializes with the host's prices and declines every purchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction }
    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The product type is dropped, whereas Unity IAP keeps it in the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type) { definitions.Add(new ProductDefinition(id)); return this; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
        public string storeSpecificId => id;
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString, decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPriceString = localizedPriceString; this.localizedPrice = localizedPrice; this.isoCurrencyCode = isoCurrencyCode;
        }
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase, string receipt = null, string transactionID = null)
        {
            this.definition = definition; this.metadata = metadata; this.availableToPurchase = availableToPurchase;
            this.receipt = receipt; this.transactionID = transactionID;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; }
        public string transactionID { get; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        public static readonly Dictionary<string, ProductMetadata> ProductPrices = new Dictionary<string, ProductMetadata>();

        /// <summary>
        /// OnInitialized is called before Initialize returns, whereas Unity IAP reports back later;
        /// products with no entry in ProductPrices come back unavailable with a null price string.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.definitions.Select(d => ProductPrices.TryGetValue(d.id, out var m)
                ? new Product(d, m, true) : new Product(d, new ProductMetadata(null, 0m, null), false)).ToList();
            Console.Error.WriteLine("[UnityPurchasing] initialized with " + products.Count + " products");
            var store = new Store(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                // Every purchase fails at once with PaymentDeclined, and ProcessPurchase is never
                // called.
                Console.Error.WriteLine("[UnityPurchasing] purchase of " + product.definition.id + ": payment declined (no store here)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default; }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Reports success at once and replays no purchase through ProcessPurchase.
                Console.Error.WriteLine("[UnityPurchasing] RestoreTransactions: nothing to restore");
                callback?.Invoke(true);
            }
        }
    }
}
