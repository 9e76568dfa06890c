using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;

using UnityEngine.Purchasing;

/// <summary>
/// Builds the IAP catalog from shop items, starts purchases and routes results to callbacks through
/// a per-product token.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public Action afterRestore;

	/// <summary>
	/// Product id to the latest token from BuyProductID. A repeat buy of the same product replaces
	/// it.
	/// </summary>
	static Dictionary<string,string> tokens = new Dictionary<string,string>();
	static private int level = 0;

	/// <summary>
	/// Replaced on each Initialize, so callers need the promise from the latest call.
	/// </summary>
	public static RSG.Promise initialized = new RSG.Promise();

    void Start()
    {
 
    }

	// Call this to initialize the purchaser with latest
	// store items.
	public RSG.Promise Initialize()
	{
		// Resolved in OnInitialized, rejected in OnInitializeFailed.
		initialized = new RSG.Promise();
		if ( GlobalConfig.debug ) Debug.Log( "[PURCHASER] Initializing store to level " + level );
		GameConnect.GetShopItems().Done( (items) => {
			Console.WriteLine("items={0}", items);
			InitializePurchasing(items);
		});
		return initialized;
	}

    public void InitializePurchasing( List<ShopItemModel> items )
    {
		Console.WriteLine("items={0}", items);

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach ( var item in items )
		{
			// The Apple id is the lowercased team name, an underscore, then the base id, for
			// example "reds_coins100". Google Play uses the base id as is.
			builder.AddProduct(item.baseProductId, ProductType.Consumable, new IDs
				{
					{ GlobalConfig.teamProps.team.ToLower() + "_" + item.baseProductId, AppleAppStore.Name },
					{ item.baseProductId, GooglePlay.Name }
				});
		}
        // The result arrives later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId, string token)
    {
        // If Purchasing has been initialized ...
        try
		{
			// Tokens are recorded only when initialized and before InitiatePurchase, because the
			// purchase callbacks look them up by product id.
			if (IsInitialized())
			{
				// Register action for after successful product validation
				if ( !tokens.ContainsKey( productId ) ) tokens.Add( productId, token  );
				else tokens[productId] = token;

	            // ... look up the Product reference with the general product identifier and the Purchasing 
	            // system's products collection.
	            Product product = m_StoreController.products.WithID(productId);
	            
	            // If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					if ( GlobalConfig.debug ) Debug.Log(string.Format("[PURCHASER] Purchasing product asychronously: '{0}'", product.definition.id));
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} // Otherwise. ..
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
				if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] BuyProductID FAIL. Not initialized.");
			}
		}
		catch (Exception e)
		{
			// Exceptions are swallowed, and nothing is logged unless debug is set.
			if ( GlobalConfig.debug ) Debug.LogError("[PURCHASER] BuyProductID: FAIL. Exception during purchase. " + e);
		}
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
				if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				// Runs once the restore request answers, whether result is true or false.
				if ( afterRestore != null ) afterRestore();
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
			if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

	public static Product GetProduct( string id ) {
		// Needs OnInitialized to have run first, since the controller is set there.
		return m_StoreController.products.WithID( id );
	}


    //  
    // --- IStoreListener
    //

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] OnInitialized: PASS");
        
        // Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		initialized.Resolve();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] OnInitializeFailed InitializationFailureReason:" + error);

        initialized.Reject( new System.Exception( "Failed init: " + error ) );
    }


	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
		// Expects a token registered by BuyProductID for this product. The indexer throws
		// otherwise.
		string token = tokens[args.purchasedProduct.definition.id];
		// The token must also have an entry in successActions.
		Action<PurchaseReceiptModel> action = ShopItemController.successActions[token];
		if ( action != null ) {
			string json = args.purchasedProduct.receipt;
			// workaround for unity bug - doesn't unescape properly
			Debug.Log("GOT RECEIPT JSON --> " + args.purchasedProduct.definition.id );
			// Removes every backslash, then unquotes nested objects and arrays, so a string value
			// "{\"k\":1}" becomes the object {"k":1}.
			json = json
					.Replace("\\", string.Empty)
					.Replace("\"{","{")
					.Replace("}\"","}")
					.Replace("\"[","[")
					.Replace("]\"","]");
		    PurchaseReceiptResponse response = Utils.FromJson<PurchaseReceiptResponse>( json );

			PurchaseReceiptModel receipt = new PurchaseReceiptModel();
			try {
				receipt.receipt = response.Payload.json.purchaseToken;
				receipt.orderId = response.Payload.json.orderId;
			} catch ( System.Exception e ) {
				receipt.receipt = "fake-reciept";
				receipt.orderId = "fake-orderid";
				if ( GlobalConfig.isProd ) Coola.TrackEvent( new ErrorEvent( ErrorType.bad_inapp_response, "purchaser_reciept", e, json ) );
			}
			// Marked as debug outside production.
			receipt.debug = !GlobalConfig.isProd;
			receipt.packageName = GlobalConfig.teamProps.appBundle;
			receipt.platform = "android";
			
			action(receipt);
		}
		
		if ( GlobalConfig.debug ) Debug.Log("[PURCHASER] ProcessPurchase success");
		// Returned even when no action ran, so the store treats the purchase as finished.
		return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
		// Same token lookup as ProcessPurchase, and it throws if none was registered.
		string token = tokens[product.definition.id];
		Action action = ShopItemController.failureActions[token];
		if ( action != null ) action();

    	if ( GlobalConfig.debug ) Debug.Log(string.Format("[PURCHASER] OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
