/*
 * Sells bundles through Unity IAP. Start builds a store configuration from the bundle tags in
 * BankAssets, creates the receipt validator and starts initialization with this object as
 * listener. OnInitialized keeps the controller, copies store prices into the matching bundles and
 * replays a purchase that was requested too early. Buy starts a purchase, and ProcessPurchase
 * validates the receipt where possible and grants the item through PlayerItems.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.IAP
{
    public class IAPUnityWrapper : IAPWrapper, IStoreListener
    {
        /// <summary>
        /// Static, so all instances share it; while it is null, Buy treats the store as not yet
        /// initialized.
        /// </summary>
        private static IStoreController m_Controller;

        IAppleExtensions m_AppleExtensions;

        private CrossPlatformValidator validator;

        /// <summary>
        /// Holds the bundle asked for before initialization finished; only the last such request is
        /// kept.
        /// </summary>
        private string buyItem = string.Empty;

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_Controller = controller;
            m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
            m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

            // Reconciles every store product with the bundle of the same tag. Purchasable ones
            // take the store's localized price and currency, unavailable ones are marked not
            // purchasable, and products with no bundle are only logged.
            foreach (var product in controller.products.all)
            {
                virtualGood b = BankAssets.getBundle(product.definition.id);
                if (product.availableToPurchase && b != null)
                {
                    // A price of 0.1 or less, or an empty price text, keeps the bundle's own
                    // price: a product listed at 0.99 replaces it, one at 0 does not.
                    if (product.metadata.localizedPrice > 0.1M && !string.IsNullOrEmpty(product.metadata.localizedPriceString))
                    {
                        b.price = product.metadata.localizedPriceString;
                        b.currency = product.metadata.isoCurrencyCode;
                    } else
                    {
                        Debug.LogError("Strange price for " + string.Join(" - ", new[] { product.receipt,
                            product.metadata.localizedTitle, product.metadata.localizedDescription,
                            product.metadata.isoCurrencyCode, product.metadata.localizedPrice.ToString(), product.metadata.localizedPriceString }));
                    }
                } else
                {
                    if (b != null)
                    {
                        b.canPurchase = false;
                    } else {
                        Debug.LogError("Unknown bundle [" + product.definition.id + "]");
                    }
                }
            }
            // Completes a Buy call that arrived before the controller existed.
            if (!string.IsNullOrEmpty(buyItem))
            {
                Buy(buyItem);
            }
        }

        public override void Buy(string pBundle)
        {
            // The store is not ready: remember the bundle and run Start again, which registers
            // this instance and restarts initialization. OnInitialized then calls Buy with the
            // stored bundle.
            if (m_Controller == null)
            {
                buyItem = pBundle;
                Start();
                return;
            }
            else
            {
                buyItem = string.Empty;
                // Products are matched by their definition ID, which Start set to the bundle tag.
                foreach (var product in m_Controller.products.all)
                {
                    if (product.definition.id == pBundle)
                    {
                        m_Controller.InitiatePurchase(product);
                        return;
                    }
                }

                Debug.LogError("Unknown bundle " + pBundle);
                return;
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Receipts are validated only on these three platforms; elsewhere the item is granted
            // without a check.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {

                try
                {
                    // Validate throws IAPSecurityException for a receipt that fails the check;
                    // other exceptions are not caught here.
                    IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
                    // For informational purposes, we list the receipt(s)
                    Debug.Log("Receipt is valid. Contents:");


                    foreach (IPurchaseReceipt receipt in result)
                    {
                        Debug.Log(receipt.productID);
                        Debug.Log(receipt.purchaseDate);
                        Debug.Log(receipt.transactionID);

                        GooglePlayReceipt google = receipt as GooglePlayReceipt;
                        if (null != google)
                        {
                            Debug.Log(google.purchaseState);
                            Debug.Log(google.purchaseToken);
                        }

                        AppleInAppPurchaseReceipt apple = receipt as AppleInAppPurchaseReceipt;
                        if (null != apple)
                        {
                            Debug.Log(apple.originalTransactionIdentifier);
                            Debug.Log(apple.cancellationDate);
                            Debug.Log(apple.quantity);
                        }
                    }
                }
                catch (IAPSecurityException)
                {
                    Debug.Log("Invalid receipt, not unlocking content");
                    // Complete is returned even for an invalid receipt, which ends the transaction
                    // with the store without granting anything.
                    return PurchaseProcessingResult.Complete;
                }
            }

            // Granting uses the product's definition ID, which is the bundle tag.
            PlayerItems.purchase(e.purchasedProduct.definition.id);

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            Debug.Log("Purchase failed: " + item.definition.id);
            Debug.Log(r);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // The controller stays null after a failure, so the next Buy stores its bundle and
            // calls Start again.
            Debug.Log("Billing failed to initialize!");
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    // Ask the user if billing is disabled in device settings.
                    Debug.Log("Billing disabled!");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    // Developer configuration error; check product metadata.
                    Debug.Log("No products available for purchase!");
                    break;
            }
        }

        void Start()
        {
            Instance = this;

            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

            // Google Play receipts are checked against the public key from the bundle manager
            // config.
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(Config.BundleManager.publicMarketKey);

            string[] iaps = BankAssets.assets();
            foreach (string iap in iaps)
            {
                // Each tag becomes a consumable product whose store-specific ID is the tag itself;
                // platforms other than iOS and Amazon register it under Google Play.
                switch (Config.BundleManager.platform) {
                    case Config.PlatformTypes.IOS:
                        builder.AddProduct(iap, ProductType.Consumable, new IDs() { { iap, AppleAppStore.Name } });
                        break;
                    case Config.PlatformTypes.AMAZON:
                        builder.AddProduct(iap, ProductType.Consumable, new IDs() { { iap, AmazonApps.Name } });
                        break;
                    case Config.PlatformTypes.ANDROID:
                        builder.AddProduct(iap, ProductType.Consumable, new IDs() { { iap, GooglePlay.Name } });
                        break;
                    default:
                        builder.AddProduct(iap, ProductType.Consumable, new IDs() { { iap, GooglePlay.Name } });
                        break;
                }
            }

            // Built before initialization, so ProcessPurchase can use it for any purchase the
            // store delivers.
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
                Application.bundleIdentifier);
            UnityPurchasing.Initialize(this, builder);
        }

        void OnTransactionsRestored(bool success)
        {
            Debug.Log("Transactions restored.");
        }

        /// <summary>
        /// Registered in OnInitialized for Apple deferred purchases. It only logs, and nothing is
        /// granted until ProcessPurchase runs.
        /// </summary>
        void OnDeferred(Product item)
        {
            Debug.Log("Purchase deferred: " + item.definition.id);
        }
    }
}
