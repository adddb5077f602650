using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Dashboard
{
	/// <summary>
	/// Carousel that grows as further products are added to the original items; a failed fetch is
	/// reported without details.
	/// </summary>
	public interface IDashboardCarouselItemDisplayer
	{
		/// <summary>
		/// Add additional products to the original items.
		/// </summary>
		/// <param name="productList">New products to display</param>
		void AddProducts(List<ProductEntity> productList);

		/// <summary>
		/// Indicates failure in fetching more products.
		/// </summary>
		void FetchProductsFailed();
	}
}
