/// <summary>
/// Result types built from a OnePF.JSON object: the base reads an integer "response" and a
/// "message", and each subclass runs that base constructor first, then parses the nested "data"
/// object into a Purchase or an Inventory.
/// </summary>
public class IABResult {
    public int response;
    public string message;

    public IABResult() {
    }
    
    public IABResult(OnePF.JSON jsonData) {
        response = jsonData.ToInt("response");
        message = jsonData.ToString("message");
    }
}

public class IABPurchaseResult : IABResult {
    public Purchase data;
    
    public IABPurchaseResult() {
    }
    
    public IABPurchaseResult(OnePF.JSON jsonData) : base(jsonData) {
        // The nested object goes whole to the Purchase constructor, so its key-by-key parsing
        // applies here.
        OnePF.JSON jsonObject = jsonData.ToJSON("data");
        data = new Purchase(jsonObject);
    }
}

public class IABInventoryResult : IABResult {
    public Inventory data;
    
    public IABInventoryResult() {
    }
    
    public IABInventoryResult(OnePF.JSON jsonData) : base(jsonData) {
        OnePF.JSON jsonObject = jsonData.ToJSON("data");
        data = new Inventory(jsonObject);
    }
}
