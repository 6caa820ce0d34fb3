/*
 * Builds an Inventory from JSON by reading the "purchases" and "skus" arrays and turning each
 * element, in order, into a Purchase or SKUDetails; the parameterless constructor leaves both
 * arrays null.
 */
using System.Collections.Generic;
using OnePF;

public class Inventory {
    public Purchase[] purchases;
    public SKUDetails[] skus;

    public Inventory() {
    }
    
    public Inventory(JSON jsonData) {
        JSON[] jsonPurchases = jsonData.ToArray<JSON>("purchases");
        JSON[] jsonSkus = jsonData.ToArray<JSON>("skus");

        List<Purchase> purchasesList = new List<Purchase>();
        foreach (JSON jsonPurchase in jsonPurchases) {
            purchasesList.Add(new Purchase(jsonPurchase));
        }

        // An empty "purchases" array gives a zero-length result, not null.
        purchases = purchasesList.ToArray();
        
        List<SKUDetails> skusList = new List<SKUDetails>();
        foreach (JSON jsonSku in jsonSkus) {
            skusList.Add(new SKUDetails(jsonSku));
        }
        
        skus = skusList.ToArray();
    }
}
