/// <summary>
/// Nested purchase receipt shape: a response holds Payload, which holds json with the order id and
/// purchase token.
/// </summary>
public class PurchaseReceiptPayloadJson
{
	public string orderId;
	public string purchaseToken;
}

public class PurchaseReceiptPayload
{
	public PurchaseReceiptPayloadJson json;
}

public class PurchaseReceiptResponse
{
	public PurchaseReceiptPayload Payload;
}
