// Stand-in for Unity Purchasing's UnityPurchasing entry point (Unity IAP, not available here):
// Initialize answers the listener at once with a controller holding the builder's products.
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            Console.WriteLine("[STORE] initialized with " + builder.products.Count + " products");
            listener.OnInitialized(store, store);
        }
    }
}
