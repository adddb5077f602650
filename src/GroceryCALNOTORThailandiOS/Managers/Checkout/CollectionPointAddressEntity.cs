/*
 * Immutable pair of collection point address text and postcode. CollectionPointAddressProvider
 * builds it from a successful response, and both values are exposed read-only.
 */
namespace Grocery.Common
{
    public class CollectionPointAddressEntity
    {
        private string collectionPointAddress;
        private string postcode;

        public CollectionPointAddressEntity(string collectionPointAddress, string postcode)
        {
            this.collectionPointAddress = collectionPointAddress;
            this.postcode = postcode;

        }
        public string CollectionPointAddress
        {
            get { return collectionPointAddress; }
        }

        public string Postcode
        {
            get { return postcode; }
        }
    }
}
