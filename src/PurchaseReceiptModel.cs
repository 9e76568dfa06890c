/// <summary>
/// Purchase receipt data: raw receipt, platform, package name, order id and a debug flag.
/// </summary>
public class PurchaseReceiptModel
{
	public string receipt;
	public string platform;
	public string packageName;
	public string orderId;
	public bool debug;
}
