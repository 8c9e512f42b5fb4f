// Stand-in for Unity IAP: no store here, so initialisation fails unless a test calls UnityPurchasing.SetTestStore first.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { UserCancelled }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class GooglePlay { public const string Name = "GooglePlay"; }
    public class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, string store) { ids[store] = id; }
        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class ProductDefinition { public string id; }
    public class ProductMetadata { public string localizedPriceString; }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// Only the id is kept, and the product type and store IDs are ignored, unlike Unity IAP,
        /// which passes both on to the store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { ids.Add(id); return this; }
    }

    public static class UnityPurchasing
    {
        static bool testStore;
        static bool approve;

        // Stub-only: makes the next Initialize succeed with a store that approves (or refuses) every purchase.
        public static void SetTestStore(bool approvePurchases)
        {
            testStore = true;
            approve = approvePurchases;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (!testStore)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            var controller = new Controller { listener = listener, approve = approve };
            foreach (var id in builder.ids)
                controller.products.all.Add(new Product { definition = new ProductDefinition { id = id }, metadata = new ProductMetadata { localizedPriceString = "$0.99" }, availableToPurchase = true });
            // The listener is called back synchronously inside Initialize, whereas in Unity IAP
            // the callback comes later, once the store has answered.
            listener.OnInitialized(controller, controller);
        }

        class Controller : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public bool approve;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (approve)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }
        }
    }
}
