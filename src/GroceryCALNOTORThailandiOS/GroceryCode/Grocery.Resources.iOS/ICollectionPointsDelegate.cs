/*
 * Reports a changed collection point by postcode, virtual store id and page, or a changed address.
 */
namespace Grocery.iOS
{
	public interface ICollectionPointsDelegate
	{
		void CollectionPointChanged(string postcode, string virtualStoreId, string pageNo);
		void AddressChanged();
	}
}
