/*
 * Wraps Unity IAP in a lazily created singleton that registers five products, two non-consumable
 * and three consumable, on first access. The store answers through IStoreListener. OnInitialized
 * stores the controller and extensions, after which the shop can read localized prices.
 * ProcessPurchase validates the receipt, reports analytics and grants the product's effect. The
 * price getters, buying and restoring all do nothing or return empty text until initialization has
 * succeeded.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class PurchaseManager : IStoreListener
{
    /// <summary>
    /// These product ids are shared by the builder registration, the price lookups and the reward
    /// dispatch in ProcessPurchase. Dispatch uses ordinal comparison, so each id must match
    /// exactly.
    /// </summary>
    public static string CoinMultiplier = "com.lorneza.vikings.coins_multiplier";
    public static string RemoveAds = "com.lorneza.vikings.remove_ads";

    public static string BronzePack = "com.lorneza.vikings.bronze_pack";
    public static string SilverPack = "com.lorneza.vikings.silver_pack";
    public static string GoldPack = "com.lorneza.vikings.gold_pack";

    private CrossPlatformValidator validator;

    static PurchaseManager _instance;



    IStoreController m_StoreController;
    IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Private, so the only instance comes through Instance. Construction starts initialization,
    /// which finishes later in OnInitialized or OnInitializeFailed.
    /// </summary>
    private PurchaseManager()
    {
        InitializePurchasing();
        
    }

    public static PurchaseManager Instance
    {
        get
        {
            // Created on first access, and that first access is what starts store setup.
            if (_instance == null)
            {
                _instance = new PurchaseManager();
            }
            return _instance;
        }
    }

    public void InitializePurchasing()
    {
        // This only returns early once OnInitialized has stored both the controller and the
        // extensions.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(CoinMultiplier, ProductType.NonConsumable);
        builder.AddProduct(RemoveAds, ProductType.NonConsumable);
        builder.AddProduct(BronzePack, ProductType.Consumable);
        builder.AddProduct(SilverPack, ProductType.Consumable);
        builder.AddProduct(GoldPack, ProductType.Consumable);

        // This object is passed as the listener, so the result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);

        // ProcessPurchase uses this validator to check each receipt against the Google Play and
        // Apple data and this app's identifier.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
    }

    public bool IsInitialized()
    {
        // Both fields are set together, and only in OnInitialized.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Lets the shop redraw now that prices and products can be read.
        MenuShop.Instance.UpdateArticles();
    }

    /// <summary>
    /// Scans all products for an exact id match and returns its localized price text. Returns empty
    /// text when the store is not initialized or the id is absent. The other four price getters
    /// differ only in the id they look for.
    /// </summary>
    public string GetDoubleCoinPrice()
    {
        if (!IsInitialized())
        {
            return string.Empty;
        }

        foreach (Product p in this.m_StoreController.products.all)
        {
            if (p.definition.id == CoinMultiplier)
            {
                return p.metadata.localizedPriceString;
            }
        }
        return string.Empty;
    }

    public string GetNoAdsPrice()
    {
        if (!IsInitialized())
        {
            return string.Empty;
        }

        foreach (Product p in this.m_StoreController.products.all)
        {
            if (p.definition.id == RemoveAds)
            {
                return p.metadata.localizedPriceString;
            }
        }
        return string.Empty;
    }

    public string GetBronzePackPrice()
    {
        if (!IsInitialized())
        {
            return string.Empty;
        }

        foreach (Product p in this.m_StoreController.products.all)
        {
            if (p.definition.id == BronzePack)
            {
                return p.metadata.localizedPriceString;
            }
        }
        return string.Empty;
    }

    public string GetSilverPackPrice()
    {
        if (!IsInitialized())
        {
            return string.Empty;
        }

        foreach (Product p in this.m_StoreController.products.all)
        {
            if (p.definition.id == SilverPack)
            {
                return p.metadata.localizedPriceString;
            }
        }
        return string.Empty;
    }

    public string GetGoldPackPrice()
    {
        if (!IsInitialized())
        {
            return string.Empty;
        }

        foreach (Product p in this.m_StoreController.products.all)
        {
            if (p.definition.id == GoldPack)
            {
                return p.metadata.localizedPriceString;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Only logs. IsInitialized stays false, so the price getters, buying and restoring keep
    /// returning early.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    /// <summary>
    /// Passes the id unchanged to BuyProductID.
    /// </summary>
    public void BuyNonConsumable(string itemId)
    {
        BuyProductID(itemId);
    }

    /// <summary>
    /// Does nothing when the store is not initialized, the id is unknown, or the product is not
    /// available. The analytics event records that a purchase was started; the outcome arrives
    /// later in ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
                AnalyticsManager.NewDesignEvent("Shop:StartPurchase:"+productId);
            }
        }
    }


    /// <summary>
    /// Matches the top-level receipt JSON. JsonUtility fills fields by name, so these names must
    /// match the receipt's keys. Payload holds the store's own nested JSON as a string.
    /// </summary>
    [Serializable]
    private class StoreReceipe
    {
        public string Store;
        public string TransactionID;
        public string Payload;
        
    }

    /// <summary>
    /// Parsed from Payload for Google Play receipts, so that the purchase data and its signature
    /// can be sent to analytics.
    /// </summary>
    [Serializable]
    private class AndroidPayLoad
    {
        public string json;
        public string signature;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        try
        {
            // Validate throws IAPSecurityException when a receipt fails; on success, the loop only
            // logs the parsed contents.
            var result = validator.Validate(e.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log(google.purchaseState);
                    Debug.Log(google.purchaseToken);
                }

                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    Debug.Log(apple.originalTransactionIdentifier);
                    Debug.Log(apple.subscriptionExpirationDate);
                    Debug.Log(apple.cancellationDate);
                    Debug.Log(apple.quantity);
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            AnalyticsManager.NewDesignEvent("Shop:InvalidReceipt:" + e.purchasedProduct.definition.id);
            // Complete is returned even for a rejected receipt, so the store finishes the
            // transaction without any reward being given.
            return PurchaseProcessingResult.Complete;
        }

        var product = e.purchasedProduct;
        if (product.hasReceipt)
        {
            StoreReceipe storeReceipe = JsonUtility.FromJson<StoreReceipe>(product.receipt);
            if (storeReceipe != null && storeReceipe.Store == "GooglePlay")
            {
                AndroidPayLoad androidPayLoad = JsonUtility.FromJson<AndroidPayLoad>(storeReceipe.Payload);
                // The price is sent in hundredths, truncated by the int cast: a localized price of
                // 1.99 becomes 199.
                AnalyticsManager.NewBusinessEventGooglePlay(product.metadata.isoCurrencyCode, (int) (product.metadata.localizedPrice*100), "purchase", product.definition.id, "shop", androidPayLoad.json, androidPayLoad.signature);
            }

        }
        AnalyticsManager.NewDesignEvent("Shop:PurchaseDone:"+e.purchasedProduct.definition.id);

        // The reward is chosen by ordinal comparison with the registered ids. An id that matches
        // none gives no reward, but Complete is still returned.
        if (String.Equals(e.purchasedProduct.definition.id, CoinMultiplier, StringComparison.Ordinal))
        {
            // The two non-consumables set flags on GamePlayVariables and refresh the shop; the
            // packs instead credit currency through MenuShop.
            GamePlayVariables.Instance.CoinDoublerActive = true;
            MenuShop.Instance.UpdateArticles();
        }
        else if (String.Equals(e.purchasedProduct.definition.id, RemoveAds, StringComparison.Ordinal))
        {
            GamePlayVariables.Instance.NoAdsActive = true;
            MenuShop.Instance.UpdateArticles();
        }
        else if (String.Equals(e.purchasedProduct.definition.id, BronzePack, StringComparison.Ordinal))
        {
            MenuShop.Instance.OnCurencyPackBought(1000);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, SilverPack, StringComparison.Ordinal))
        {
            MenuShop.Instance.OnCurencyPackBought(15000);
        }
        else if (String.Equals(e.purchasedProduct.definition.id, GoldPack, StringComparison.Ordinal))
        {
            MenuShop.Instance.OnCurencyPackBought(200000);
        }
        return PurchaseProcessingResult.Complete;

    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Only the product id is reported; failureReason is not used.
        AnalyticsManager.NewDesignEvent("Shop:PurchaseFailed:"+product.definition.id);
        
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }
        // Restoring is only requested on iPhone and macOS players; on other platforms nothing
        // happens. The callback passed to RestoreTransactions ignores its result, and restored
        // non-consumables come back through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => { });
        }
    }
}
