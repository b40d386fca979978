// Stand-in for UnityPurchasing: a billing stand-in. Initialize reports the products the builder
// added (each titled with its id, with no description); a purchase answers unpaid (OnPurchaseFailed,
// UserCancelled) unless a test calls UnityPurchasing.ApproveNextPurchase(), in which case the
// listener's ProcessPurchase gets the product with a receipt.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static int approvedPurchases;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnGameStart()
        {
            approvedPurchases = 0;
        }

        /// <summary>Test-only: the next purchase is paid (each call pays for one purchase).</summary>
        public static void ApproveNextPurchase()
        {
            approvedPurchases++;
        }

        /// <summary>
        /// Unlike Unity IAP, which reports initialization asynchronously after contacting the
        /// store, this stub calls OnInitialized or OnInitializeFailed before returning.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                products.Add(new Product(definition, new ProductMetadata("$0.01", definition.id, "", "USD", 0.01m)));
            }
            var store = new Store(listener, products.ToArray());
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private Action<Product> deferredListener;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || Array.IndexOf(products.all, product) < 0 || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (approvedPurchases <= 0)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                approvedPurchases--;
                product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
                // The callback is only stored; this stub defers no purchase, so it is never
                // called.
                deferredListener = callback;
            }
        }
    }
}
