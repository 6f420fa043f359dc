// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service. The store offers the products the
// builder added; a purchase answers on a later frame and answers unpaid, unless a test's own call to
// PayNextPurchase made it pay. A paid purchase stays unfinished until the game completes or confirms it,
// and is handed to the game again when it next initialises the store, in this process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product transaction, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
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

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> All = new List<Product>();

        /// <summary>
        /// Only the generic id is matched in this stub; Unity's WithID also finds a product by its
        /// store-specific id.
        /// </summary>
        public Product WithID(string id) => All.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; }
    }

    /// <summary>The product's id in each store.</summary>
    public class IDs : IEnumerable
    {
        private readonly List<(string Id, string[] Stores)> _ids = new List<(string, string[])>();

        public void Add(string id, params string[] stores) => _ids.Add((id, stores));
        public IEnumerator GetEnumerator() => _ids.GetEnumerator();
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection Products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The type and store ids are ignored in this stub, and every product is available to
        /// purchase at once, unlike Unity IAP, which keeps both in the product's definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Products.All.Add(new Product { definition = new ProductDefinition { id = id }, availableToPurchase = true });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool _payNext;
        private static readonly List<string> _unfinished = new List<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.Products);
            // The listener is told of success inside Initialize itself in this stub, whereas Unity
            // IAP calls OnInitialized only once the store has answered.
            listener.OnInitialized(store, store);
            foreach (var id in _unfinished.ToArray()) {
                store.Deliver(builder.Products.WithID(id));
            }
        }

        /// <summary>Not Unity's: for a test's own call only; the next purchase is paid.</summary>
        public static void PayNextPurchase() => _payNext = true;

        private class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                var paid = _payNext;
                _payNext = false;
                if (paid) {
                    _unfinished.Add(product.definition.id);
                }
                Engine.Later(() => {
                    if (paid) {
                        Deliver(product);
                    } else {
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }

            public void ConfirmPendingPurchase(Product product) => _unfinished.Remove(product.definition.id);

            public void Deliver(Product product)
            {
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) {
                    ConfirmPendingPurchase(product);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension => default;
        }
    }
}
