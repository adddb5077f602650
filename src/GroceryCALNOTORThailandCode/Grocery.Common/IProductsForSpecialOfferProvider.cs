/*
 * Paged, sortable and filterable product list that is initialised with a special offer id.
 */
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public interface IProductsForSpecialOfferProvider : IEntityListProvider<ProductEntity>, ISortFilterProvider, IPagedProductProvider
	{
		void InitialiseWithOfferId (string offerId);
	}
}
