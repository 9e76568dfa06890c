// Stand-in for Unity Purchasing's Product, ProductDefinition and ProductMetadata (Unity IAP, not
// available here). The price string is the one Unity IAP's own fake store gives ("$0.01").
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata("$0.01");
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// Always true in this stub, whereas Unity IAP reports whether the store actually offers
        /// the product.
        /// </summary>
        public bool availableToPurchase
        {
            get { return true; }
        }

        public string receipt { get; internal set; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; private set; }
    }
}
