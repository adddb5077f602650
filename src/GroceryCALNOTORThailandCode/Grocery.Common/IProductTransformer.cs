/*
 * Declares a product-list transformer and two callback types, one taking a request id and one
 * taking a product.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public interface IProductTransformer
	{
		void TransformProducts(List<ProductEntity> productsToTransform);
	}

	public delegate void ProductCacheHandler(int requestId);
	public delegate void ProductItemCacheHandler(ProductEntity product);
}
