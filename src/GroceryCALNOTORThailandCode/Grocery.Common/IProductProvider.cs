/*
 * Core ProductEntity list provider: count, enumeration, lookup and catch weight by product id,
 * data and offers flags, a basket-refresh event, per-item updating and updated events, and
 * CleanUp.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public interface IProductProvider : IEntityListProvider<ProductEntity>
	{
		int ProductCount();
		IEnumerable<ProductEntity> ProductList();
		ProductEntity ProductWithId(string productId);
		bool IsDataAvailable();
		bool IncludeOffers();
		float CatchWeightForProductWithId(string productId);

		event ProviderUpdateHandler ProviderBasketRefresh;
		event ProviderItemHandler ProviderItemUpdating;
		event ProviderItemHandler ProviderItemUpdated;
		void CleanUp();
	}
}
