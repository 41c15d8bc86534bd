using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppItem {
    public int Id;
    public bool Allowed;
}

public class InAppProduct {
    public string Code;
    public InAppItem[] Requires;
    public int reward;
}

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;
    public static List<InAppProduct> products = new List<InAppProduct>(){
        new InAppProduct { Code = "5btc", reward = 5 },
        new InAppProduct { Code = "10btc", reward = 10 },
        new InAppProduct { Code = "20btc", reward = 20 },
        new InAppProduct { Code = "50btc", reward = 50 },
    };

    public static string productIdNoads = "noads";

    public static readonly Dictionary<SmasherType, int> smashersPrice = new Dictionary<SmasherType, int>()
    {
        { SmasherType.Standart, 0 },
        { SmasherType.Metallic, 5 },
        { SmasherType.Slipper, 4 },
    };

    public static readonly Dictionary<AdvancedItemType, int> advancedItemsPrice = new Dictionary<AdvancedItemType, int>()
    {
        { AdvancedItemType.Poison, 2 },
        { AdvancedItemType.Life, 1 },
    };

    private Callback callback;

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private void Awake()
    {
        instance = this;
    }

    public static void BuyGold(int id, Callback _callback)
    {
        instance.callback = _callback;
        instance.BuyCoins(id);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        var productNoAds = GetProduct(productIdNoads);
        if (productNoAds != null)
        {
            AdsManager.isIntersitialAdsEnabled = !productNoAds.hasReceipt;
            ApplicationManager.playerSettings.isIntersitialAdsEnabled = !productNoAds.hasReceipt;
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(products[0].Code, ProductType.Consumable);
        builder.AddProduct(products[1].Code, ProductType.Consumable);
        builder.AddProduct(products[2].Code, ProductType.Consumable);
        builder.AddProduct(products[3].Code, ProductType.Consumable);

        builder.AddProduct(productIdNoads, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyCoins(int id)
    {
        BuyProductID(products[id].Code);
    }

    public void BuyNoads()
    {
        BuyProductID(productIdNoads);
    }

    void BuyProductID(string productId)
    {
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
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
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
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        InAppProduct _product = products.Find(f => f.Code == args.purchasedProduct.definition.id);
        if (_product != null)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ApplicationManager.OnShopBuyGold(_product.reward);
            if (instance.callback != null)
            {
                instance.callback();
            }
        }
        else if (string.Equals(args.purchasedProduct.definition.id, productIdNoads, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            AdsManager.isIntersitialAdsEnabled = false;
            ApplicationManager.playerSettings.isIntersitialAdsEnabled = false;
            foreach (var f in FindObjectsOfType<ButtonNoAds>())
            {
                f.Init();
            }
        }
        else
        {
            // Or ... an unknown product has been purchased by this user.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public static ProductMetadata GetProductInfo(string key)
    {
        if (m_StoreController == null || m_StoreController.products == null)
        {
            return null;
        }

        Product res = m_StoreController.products.WithID(key);
        if (res != null)
        {
            return res.metadata;
        }

        return null;
    }

    public static Product GetProduct(string key)
    {
        if (m_StoreController == null || m_StoreController.products == null)
        {
            return null;
        }

        Product res = m_StoreController.products.WithID(key);
        if (res != null)
        {
            return res;
        }

        return null;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
