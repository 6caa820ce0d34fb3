using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's link to the store's billing: asks the store for product details and to sell a
/// product, and reads its JSON replies into IABInventoryResult / IABPurchaseResult.
/// </summary>
/// <remarks>
/// No store can be reached from this platform, so the store's side is a billing stand-in: it knows
/// none of the products and answers every purchase unpaid (cancelled by the user). Only a test's own
/// call to PayNextPurchase makes it answer the next purchase paid; the buyer still checks that reply
/// against its request.
/// </remarks>
public class UnityIAPManager
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

    private static UnityIAPManager _instance;

    private readonly Dictionary<string, SKUDetails> _products = new Dictionary<string, SKUDetails>();
    private bool _payNextPurchase;

    public static UnityIAPManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new UnityIAPManager();
            return _instance;
        }
    }

    /// <summary>
    /// The store's price text of the product, or an empty string when the store has not given its
    /// details.
    /// </summary>
    public string GetProductLocalizedPrice(string productId)
    {
        SKUDetails details;
        return _products.TryGetValue(productId, out details) ? details.price : string.Empty;
    }

    /// <summary>
    /// Asks the store for the details of the products and keeps those it gives.
    /// </summary>
    public void QueryInventory(IEnumerable<string> productIds)
    {
        IABInventoryResult result = new IABInventoryResult(new OnePF.JSON(StoreInventoryReply(productIds)));
        if (result.response != BILLING_RESPONSE_RESULT_OK)
        {
            Debug.Log("Store inventory not available: " + result.response + " " + result.message);
            return;
        }
        foreach (SKUDetails details in result.data.skus)
            _products[details.productId] = details;
    }

    /// <summary>
    /// Asks the store to sell the product; the developer payload comes back in a paid purchase so
    /// that the buyer can tell the reply is to its own request.
    /// </summary>
    public IABPurchaseResult BuyProduct(string productId, string developerPayload)
    {
        return new IABPurchaseResult(new OnePF.JSON(StorePurchaseReply(productId, developerPayload)));
    }

    /// <summary>
    /// For tests only: the billing stand-in answers the next purchase request paid.
    /// </summary>
    public void PayNextPurchase()
    {
        _payNextPurchase = true;
    }

    // The billing stand-in: the store's replies, as JSON text.

    private string StoreInventoryReply(IEnumerable<string> productIds)
    {
        // The stand-in has no product details for any of the products asked about.
        var reply = new Dictionary<string, object>
        {
            { "response", BILLING_RESPONSE_RESULT_OK },
            { "message", "OK" },
            { "data", new Dictionary<string, object> { { "purchases", new object[0] }, { "skus", new object[0] } } }
        };
        return JsonSerializer.Serialize(reply);
    }

    private string StorePurchaseReply(string productId, string developerPayload)
    {
        if (!_payNextPurchase)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "response", BILLING_RESPONSE_RESULT_USER_CANCELED },
                { "message", "User canceled" },
                { "data", new Dictionary<string, object>() }
            });
        }

        _payNextPurchase = false;
        var purchase = new Dictionary<string, object>
        {
            { "purchaseState", 0 },
            { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
            { "orderId", Guid.NewGuid().ToString("N") },
            { "purchaseToken", Guid.NewGuid().ToString("N") },
            { "developerPayload", developerPayload },
            { "packageName", string.Empty },
            { "productId", productId }
        };
        return JsonSerializer.Serialize(new Dictionary<string, object>
        {
            { "response", BILLING_RESPONSE_RESULT_OK },
            { "message", "OK" },
            { "data", purchase }
        });
    }
}
