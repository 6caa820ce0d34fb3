/*
 * Holds one product's details parsed from JSON: five strings copied from same-named keys, price
 * included, so no number parsing is done.
 */
using OnePF;

public class SKUDetails {
    public string price;
    public string title;
    public string type;
    public string description;
    public string productId;

    /// <summary>
    /// With no parameterless constructor, every instance must be built from JSON.
    /// </summary>
    public SKUDetails(JSON jsonData) {
        price = jsonData.ToString("price");
        title = jsonData.ToString("title");
        type = jsonData.ToString("type");
        description = jsonData.ToString("description");
        productId = jsonData.ToString("productId");
    }

    /// <summary>
    /// Fields print in a different order than declared, title first.
    /// </summary>
    public override string ToString() {
        return "title: " + title + ", type: " + type + ", productId: " + productId + ", price: " + price + ", description: " + description; 
    }
}
