// Stand-in for Unity Purchasing's ConfigurationBuilder (Unity IAP, not available here): collects
// the product definitions.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            // Always takes the GooglePlay id; Unity takes the running store's id.
            products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.ForStore(GooglePlay.Name, id), type));
            return this;
        }
    }
}
