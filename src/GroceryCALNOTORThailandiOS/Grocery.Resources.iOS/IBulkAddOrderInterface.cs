/*
 * Receives either the collected order product list or a notice that collecting it failed.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public interface IBulkAddOrderInterface
	{
		void DidFailOfCollectOrderProductList();

		void DidFinishOfCollectOrderProductList(List<ProductEntity> productList);
	}
}
