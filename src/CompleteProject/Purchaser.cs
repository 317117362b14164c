using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static so the connection outlives this component: a Purchaser in a later scene finds it
        /// already set and skips initializing again.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        /// <summary>
        /// Buying and ProcessPurchase use these general IDs. Products with no store mapping below
        /// are sent to the store under these same IDs.
        /// </summary>
        public static string kProductIDConsumable = "consumable";   // General handle for the consumable product.
        public static string kProductIDNonConsumable = "nonconsumable"; // General handle for the non-consumable product.
        public static string kProductIDSubscription = "subscription"; // General handle for the subscription product.

        /// <summary>
        /// Each of these needs a matching case in ProcessPurchase. Without one, a bought item is
        /// only logged as unrecognized and is still completed.
        /// </summary>
        public static string Currency1500ID = "1500_currency";
        public static string Currency3000ID = "3000_currency";
        public static string SaveSlots5ID = "5_save_slots";
        public static string NoAdsID = "no_ads";

        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";


        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Registers every product with Unity Purchasing. The result arrives later in OnInitialized
        /// or OnInitializeFailed, so buying before then only logs a failure.
        /// </summary>
        public void InitializePurchasing() 
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
            builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
            // On the Apple and Google stores the subscription is looked up under these
            // store-specific IDs, but all other code keeps using the general ID.
            builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
                { kProductNameAppleSubscription, AppleAppStore.Name },
                { kProductNameGooglePlaySubscription, GooglePlay.Name },
            });

            // Consumables can be bought repeatedly, and each purchase runs ProcessPurchase again,
            // adding currency each time.
            builder.AddProduct(Currency1500ID, ProductType.Consumable);
            builder.AddProduct(Currency3000ID, ProductType.Consumable);
            builder.AddProduct(SaveSlots5ID, ProductType.NonConsumable);
            builder.AddProduct(NoAdsID, ProductType.NonConsumable);

            // Initialization is asynchronous; both references stay null until OnInitialized runs.
            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyConsumable()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable);
        }


        public void BuyNonConsumable()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDNonConsumable);
        }


        public void BuySubscription()
        {
            // Buy the subscription product using its the general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            // Notice how we use the general product identifier in spite of this ID being mapped to
            // custom store-specific identifiers above.
            BuyProductID(kProductIDSubscription);
        }

        public void Buy1500Currencies()
        {
            BuyProductID(Currency1500ID);
        }

        public void Buy3000Currencies()
        {
            BuyProductID(Currency3000ID);
        }

        public void Buy5SaveSlots()
        {
            BuyProductID(SaveSlots5ID);
        }

        public void BuyNoAds()
        {
            BuyProductID(NoAdsID);
        }

        /// <summary>
        /// Failures are only logged: callers get no return value, just the later listener callbacks
        /// when a purchase does start.
        /// </summary>
        void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        /// <summary>
        /// The references stay null, so every later buy or restore logs a not-initialized failure.
        /// Nothing here retries.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Also runs for purchases the store delivers again, such as unfinished ones at launch.
        /// Returning Complete tells the store not to deliver this one again, so the grant must
        /// already be done.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            // Or ... a non-consumable product has been purchased by this user.
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            // Or ... a subscription product has been purchased by this user.
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else if (String.Equals(args.purchasedProduct.definition.id, Currency1500ID, StringComparison.Ordinal))
            {
                // Requires a ProgressionScript and a ShopScript in the loaded scene. Otherwise
                // FindObjectOfType returns null and the call throws before Complete is returned.
                FindObjectOfType<ProgressionScript>().MoneyChanges(1500);
                // Running ShopScript.Start again refreshes button states and the shown balance
                // after the grant.
                FindObjectOfType<ShopScript>().Start();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, Currency3000ID, StringComparison.Ordinal))
            {
                FindObjectOfType<ProgressionScript>().MoneyChanges(3000);
                FindObjectOfType<ShopScript>().Start();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, SaveSlots5ID, StringComparison.Ordinal))
            {
                // Each call adds one slot, so this purchase adds two. The default 3 becomes 5, the
                // value ShopScript uses to disable the button.
                FindObjectOfType<ProgressionScript>().UnlockNewSlots();
                FindObjectOfType<ProgressionScript>().UnlockNewSlots();
                FindObjectOfType<ShopScript>().Start();
                // Also requires a BaseChoosingScript in the scene, which then redraws its base
                // images.
                FindObjectOfType<BaseChoosingScript>().UpdateBasesImages();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, NoAdsID, StringComparison.Ordinal))
            {
                // ShopScript treats 1 under this key as owned and disables the button.
                PlayerPrefs.SetInt("NoAds", 1);
                FindObjectOfType<ShopScript>().Start();
            }
            // Or ... an unknown product has been purchased by this user.
            else 
            {
                // Unrecognized IDs still fall through to Complete, so the store will not deliver
                // them again.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// Logs the store-specific ID, which differs from the general ID only for the mapped
        /// subscription.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
