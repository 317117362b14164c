// Stand-in for the engine's in-app purchasing module (UnityEngine.Purchasing): a billing service
// can't be had here. The store sets up at once and offers every configured product; a purchase is
// answered unpaid (OnPurchaseFailed) unless a test's own call to Approve has allowed it first;
// restoring transactions restores nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> All = new List<Product>();

        public Product WithID(string id) => All.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class IDs : Dictionary<string, string> { }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection Products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first) => new ConfigurationBuilder();

        /// <summary>
        /// The store IDs are ignored and storeSpecificId is set to the product id; Unity takes the
        /// ID given for the current store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            Products.All.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store Service = new Store { Listener = listener, Offered = builder.Products };
            listener.OnInitialized(Service, Service);
        }
    }

    // The service behind the controller; approvals are for tests alone.
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static HashSet<string> Approved = new HashSet<string>();
        internal IStoreListener Listener;
        internal ProductCollection Offered;

        public static void Approve(string productId) => Approved.Add(productId);

        public ProductCollection products => Offered;

        public void InitiatePurchase(Product product)
        {
            if (Approved.Remove(product.definition.id))
            {
                // What ProcessPurchase returns is ignored, so Pending leaves nothing open. Unity
                // keeps a pending purchase and delivers it again until it is confirmed.
                Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }
}
