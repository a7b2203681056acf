/*
 * Sets up Unity IAP with six consumable products when the object starts. Purchases are possible
 * only after initialization reports back through OnInitialized. Every purchase ends in
 * ProcessPurchase, which credits coins through MainUIManager for a known ID, logs an unknown one,
 * and completes both.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Coin packs bought through the store, one product a pack of TableValue's coin shop, by index. A
/// processed purchase credits the pack clicked last (MainUIManager.PlusCoinResult).
/// </summary>
public class InApp : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Six IDs, one for each of the six Grid coin buttons that Scenes builds.
    /// </summary>
    public static string[] productId = { "tier1", "tier2", "tier3", "tier4", "tier5", "tier6" };

    IStoreController m_StoreController;
    IExtensionProvider m_StoreExtensionProvider;

    void Start()
    {
        // The store is set up only once; after OnInitialized the controller is set and Start
        // builds nothing more.
        if (m_StoreController == null)
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string id in productId)
            {
                builder.AddProduct(id, ProductType.Consumable);
            }
            // Initialization is asynchronous, and its outcome arrives in OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }
    }

    public void BuyProductID(string id)
    {
        // Before OnInitialized runs, or after initialization fails, both stay null, so the request
        // is only logged.
        if (m_StoreController == null || m_StoreExtensionProvider == null)
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }
        Product product = m_StoreController.products.WithID(id);
        // A product the store does not know, or cannot sell right now, is only logged.
        if (product != null && product.availableToPurchase)
        {
            Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (Array.IndexOf(productId, args.purchasedProduct.definition.id) >= 0)
        {
            MainUIManager.Instance.PlusCoinResult();
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Complete tells the store the purchase is consumed, so it is not delivered again, even
        // for an unrecognised ID.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
