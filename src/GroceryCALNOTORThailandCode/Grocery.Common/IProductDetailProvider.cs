/*
 * Product provider that also exposes a single product, its detail entity, and whether that detail
 * is available.
 */
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public interface IProductDetailProvider : IProductProvider
	{
		ProductEntity Product();
		ProductDetailEntity ProductDetail();
		bool IsProductDetailAvaialable();
	}
}
