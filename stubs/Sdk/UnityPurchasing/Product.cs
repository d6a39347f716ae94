// Stand-in for Unity IAP's product (UnityEngine.Purchasing.Product, ProductMetadata): what a finished purchase hands back; the store is not here.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }

        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(string id, string transactionID, ProductMetadata metadata)
        {
            this.id = id;
            this.transactionID = transactionID;
            this.metadata = metadata;
        }

        internal readonly string id;
        public string transactionID { get; }
        public ProductMetadata metadata { get; }
    }
}
