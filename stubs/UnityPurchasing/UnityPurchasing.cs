// Stand-in for Unity IAP (UnityEngine.Purchasing, billing): plain; the store initialises and every purchase answers unpaid.
namespace UnityEngine.Purchasing
{
    using System.Collections.Generic;
    using System.Linq;

    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IExtensionProvider { }
    public interface IStoreController { void InitiatePurchase(string productId); }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition { public readonly string id; internal ProductDefinition(string id) { this.id = id; } }
    public class Product { public readonly ProductDefinition definition; internal Product(ProductDefinition definition) { this.definition = definition; } }
    public class PurchaseEventArgs { public readonly Product purchasedProduct; internal PurchaseEventArgs(Product product) { purchasedProduct = product; } }
    public class StandardPurchasingModule { public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); } }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id)); return this; }
    }

    public static class UnityPurchasing
    {
        static bool payNext;

        // Only a test calls this: the next single purchase takes payment (ProcessPurchase) instead of being declined.
        public static void PayNextPurchase() { payNext = true; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Both callbacks run before Initialize returns; Unity IAP initialises asynchronously
            // and calls the listener later.
            if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(new Store { listener = listener, products = builder.products.Select(d => new Product(d)).ToList() }, new Store());
        }

        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public List<Product> products;

            public void InitiatePurchase(string productId)
            {
                // The listener hears the result before InitiatePurchase returns, whereas Unity IAP
                // reports it only after the store replies.
                bool pay = payNext;
                payNext = false;
                Product product = products.FirstOrDefault(p => p.definition.id == productId);
                Debug.Log("Purchase " + (product == null ? "unavailable" : pay ? "paid" : "declined") + ": " + productId);
                if (product == null) listener.OnPurchaseFailed(new Product(new ProductDefinition(productId)), PurchaseFailureReason.ProductUnavailable);
                else if (pay) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
