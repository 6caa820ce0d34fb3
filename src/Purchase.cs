/// <summary>
/// Purchase record with seven public fields, each copied from the same-named key of a OnePF.JSON
/// object, with purchaseState read as an int and purchaseTime as a long; the empty constructor
/// leaves default values, and ToString lists all seven as "name: value" pairs in declaration order.
/// </summary>
public class Purchase {
    public int purchaseState;
    public long purchaseTime;
    public string orderId;
    public string purchaseToken;
    public string developerPayload;
    public string packageName;
    public string productId;
    
    public Purchase() {
    }
    
    public Purchase(OnePF.JSON jsonData) {
        purchaseState = jsonData.ToInt("purchaseState");
        purchaseTime = jsonData.ToLong("purchaseTime");
        orderId = jsonData.ToString("orderId");
        purchaseToken = jsonData.ToString("purchaseToken");
        developerPayload = jsonData.ToString("developerPayload");
        packageName = jsonData.ToString("packageName");
        productId = jsonData.ToString("productId");
    }
    
    /// <summary>
    /// A null string field prints as empty text, since string concatenation treats null as "".
    /// </summary>
    public override string ToString() {
        return "purchaseState: " + purchaseState + ", purchaseTime: " + purchaseTime + ", orderId: " + orderId + ", purchaseToken: " + purchaseToken +
            ", developerPayload: " + developerPayload + ", packageName: " + packageName + ", productId: " + productId;
    }
}
