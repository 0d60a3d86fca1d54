// Stand-in for Unity IAP (UnityEngine.Purchasing): a plain store that answers unpaid; every purchase is declined unless a test approves purchases.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public abstract class AbstractPurchasingModule
    {
        // The store's own catalogue: price by product id, in the module's currency.
        internal abstract decimal PriceOf(string productId);
        internal abstract string CurrencyCode { get; }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;

        /// <summary>FOR TESTS ONLY: a test sets this to make purchases succeed (ProcessPurchase with a receipt). Nothing else may set it.</summary>
        public static bool TestApprovePurchases;

        /// <summary>Catalogue prices (USD) by product id; products not listed cost DefaultPrice.</summary>
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
        public const decimal DefaultPrice = 0.99m;
        internal override decimal PriceOf(string productId) => Prices.TryGetValue(productId, out var p) ? p : DefaultPrice;
        internal override string CurrencyCode => "USD";
    }

    public class ConfigurationBuilder
    {
        internal readonly AbstractPurchasingModule module;
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        ConfigurationBuilder(AbstractPurchasingModule module) { this.module = module; }
        /// <summary>
        /// Only the first module is kept and the rest are ignored, while Unity IAP takes all the
        /// modules passed.
        /// </summary>
        public static ConfigurationBuilder Instance(AbstractPurchasingModule first, params AbstractPurchasingModule[] rest) => new ConfigurationBuilder(first);
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
        public ProductMetadata(string priceString, decimal price, string currencyCode) { localizedPriceString = priceString; localizedPrice = price; isoCurrencyCode = currencyCode; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Every product is always available here, while Unity IAP reports what the store actually
        /// offers.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId;
        internal ProductCollection(IEnumerable<Product> products) { byId = products.ToDictionary(p => p.definition.id); }
        public Product WithID(string id) => id != null && byId.TryGetValue(id, out var p) ? p : null;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.definitions.Count == 0) { Debug.Log("[Store] no products to sell"); listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            var store = new PlainStore(listener, builder);
            Debug.Log("[Store] initialized with " + string.Join(", ", builder.definitions.Select(d => d.id)));
            // Both callbacks run before Initialize returns, while Unity IAP calls the listener
            // later, once the store answers.
            listener.OnInitialized(store, store);
        }
    }

    class PlainStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; }

        public PlainStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            string currency = builder.module.CurrencyCode;
            products = new ProductCollection(builder.definitions.Select(d =>
            {
                decimal price = builder.module.PriceOf(d.id);
                // The price text is built here from the catalogue price, with invariant digits and
                // a "$" for USD, while Unity IAP takes the localized text from the store.
                string text = (currency == "USD" ? "$" : currency + " ") + price.ToString("0.00", CultureInfo.InvariantCulture);
                return new Product(d, new ProductMetadata(text, price, currency));
            }).ToList());
        }

        public void InitiatePurchase(Product product)
        {
            if (!StandardPurchasingModule.TestApprovePurchases)
            {
                Debug.Log("[Store] purchase of " + product.definition.id + " declined: this store takes no payment");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            Debug.Log("[Store] purchase of " + product.definition.id + " approved (test)");
            product.receipt = Receipt(product);
            // The result of ProcessPurchase is not used here, so no purchase stays pending; Unity
            // IAP keeps a Pending purchase open until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        // Unity IAP's unified receipt: {"Store","TransactionID","Payload"}, the Google payload holding "json" (purchase data) and "signature".
        static string Receipt(Product product)
        {
            string transaction = Guid.NewGuid().ToString("N");
            string purchaseData = JsonSerializer.Serialize(new Dictionary<string, object> {
                ["orderId"] = "GPA." + transaction, ["productId"] = product.definition.storeSpecificId,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["purchaseState"] = 0, ["purchaseToken"] = transaction });
            string payload = JsonSerializer.Serialize(new Dictionary<string, string> { ["json"] = purchaseData, ["signature"] = "" });
            return JsonSerializer.Serialize(new Dictionary<string, string> { ["Store"] = "GooglePlay", ["TransactionID"] = transaction, ["Payload"] = payload });
        }

        public T GetExtension<T>() => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("[Store] restore transactions: nothing was bought");
            // This always reports success and replays no purchases, while on Apple stores Unity
            // IAP calls ProcessPurchase again for each restored item.
            callback?.Invoke(true);
        }
    }
}
